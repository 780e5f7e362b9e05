/*
 * Shows in-app purchase offers in the currency a store item is priced in, runs the chosen purchase
 * and hands the outcome to a result popup. Start reads a UseableButton from param, fills one slot
 * per eligible IAP item and names each slot's button with that item's ID. A tap looks that name up
 * and asks GlobalManager for product data. Update then polls GlobalManager every frame: first for
 * the data, then for the purchase, and always for a purchased product to reward. One timeout
 * counter covers both waiting phases, and the close button stays hidden while either wait is
 * active.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupBuyIAP : PopupBase
{
	private const bool WAIT_BANK_ITEMS_ON_START = false;
	private const float SIMULATION_REQUEST_TIME = 3f;
	/// <summary>
	/// Popup opened after this one closes; every exit path passes it the UseableButton plus either
	/// a RewardData or a text key.
	/// </summary>
	public GameObject	m_popupIAPResult;

	/// <summary>
	/// True when the store item has a soft price; offers are then filtered by their soft reward,
	/// otherwise by their hard reward.
	/// </summary>
	private bool m_isPriceSoft = false;
	/// <summary>
	/// Direct children of "items" in hierarchy order; slot n shows the n-th accepted offer.
	/// </summary>
	private Transform[] m_itemSlots;
	/// <summary>
	/// Set near the end of Start, so Instance is null until this popup has started.
	/// </summary>
	private static PopupBuyIAP m_instance = null;
	/// <summary>
	/// Set after a tap while product data is requested; Update clears it only when the data arrives
	/// without an error code.
	/// </summary>
	private bool m_waitingBankItems = false;
	/// <summary>
	/// Set by BuyItemCall once the purchase starts; Update clears it when the purchase completes or
	/// the network drops.
	/// </summary>
	private bool m_waitingIAPpurchase = false;
	private float m_iapSimulationRequestTimeLeft = 0;
	/// <summary>
	/// Seconds left, shared by both waiting phases. It is reset on a tap but not when the purchase
	/// starts, so with a 30 s setting and 4 s spent on product data, the purchase gets 26 s.
	/// </summary>
	private float m_iapTimeout = 0;
	private IAPItem m_iapItem;
	private UseableButton m_useableButton;
	private StoreItem m_storeItem;
	private UIButton m_closeButton;
	private SpriteText m_resultText;
	private Renderer m_waitAnimRenderer;
	private Renderer m_waitAnimBackRenderer;
	private ManualAnimation m_animWait;
	/// <summary>
	/// IAP item chosen by the last tap; BuyItemCall and the purchase result logging read it.
	/// </summary>
	private IAPItem m_buyItem;
	

	public static PopupBuyIAP Instance
	{
		get
		{
			return m_instance;
		}
	}
	
	/// <summary>
	/// Shows or hides a whole slot: its button stops taking input and every renderer under it is
	/// switched along with it.
	/// </summary>
	private void EnableSlot(Transform slot, bool enable) {
		UIButton button = slot.GetComponentInChildren<UIButton>();
		
		button.enabled = enable;
		
		Renderer[] renderers = slot.GetComponentsInChildren<Renderer>();
		
		foreach( Renderer r in renderers ) {
			r.renderer.enabled = enable;
		}
	}

	/// <summary>
	/// Writes the saved real soft and hard balances into the money labels, without the fake
	/// balances that PopupBuyItem adds.
	/// </summary>
	private void InitCurrentMoneySlot() {
		int soft = SaveManager.instance.softCurrency;
		int hard = SaveManager.instance.hardCurrency;

		SpriteText soft_amount = base.transform.FindChild("money/soft/quantity").GetComponentInChildren<SpriteText>();
		SpriteText hard_amount = base.transform.FindChild("money/hard/quantity").GetComponentInChildren<SpriteText>();
		
		Utils.SetCurrencyText(base.transform.FindChild("money/soft").gameObject, soft);
		Utils.SetCurrencyText(base.transform.FindChild("money/hard").gameObject, hard);
	}

	/// <summary>
	/// Returns only the direct children, by index, so objects nested inside a slot are not treated
	/// as slots.
	/// </summary>
	private Transform[] GetAllChilds(Transform parent) {
		int count = parent.GetChildCount();
		Transform[]trs = new Transform[count];
		
		for(int i = 0; i < count; i++)
			trs[i] = parent.GetChild(i);
		
		return trs;
	}
	
	protected override void Start()
	{
		base.Start();
		// param must be the UseableButton that PopupBuyItem.GotoBank passes on; an object of any
		// other type makes the cast throw.
		m_useableButton = (UseableButton)param;
		m_storeItem = m_useableButton.GetStoreItem();
		
		// A soft price above zero wins. For example, PriceSoft 50 and PriceHard 5 give price 50
		// and the soft currency name.
		m_isPriceSoft = (m_storeItem.PriceSoft>0);
		int price = m_isPriceSoft ? m_storeItem.PriceSoft : m_storeItem.PriceHard;
		string currency = TextManager.getString( m_isPriceSoft ? "sc_name" : "hc_name_gc" );

		GameObject items_container = base.transform.FindChild("items").gameObject;
		SpriteText messageText = base.transform.FindChild("messageText").GetComponent<SpriteText>();
		messageText.Text = String.Format(TextManager.getString("buy_iap_message"), m_storeItem.Name, price, currency);

        SpriteText titleText = base.transform.FindChild("base/title").GetComponent<SpriteText>();
        titleText.Text = String.Format(TextManager.getString("buy_iap_title"), m_storeItem.Name).ToUpper();

		m_waitAnimBackRenderer = base.transform.FindChild("waitAnim/back").GetComponent<Renderer>();
		m_waitAnimRenderer = base.transform.FindChild("waitAnim/anim").GetComponent<Renderer>();
		m_animWait = new ManualAnimation(base.transform.FindChild("waitAnim/anim").GetComponent<PackedSprite>(), "animWait");	
		m_animWait.Play();
		
		m_resultText = base.transform.FindChild("resultText").GetComponent<SpriteText>();
		m_resultText.renderer.enabled = false;
		
		m_closeButton = base.transform.FindChild("base/buttonClose").GetComponent<UIButton>();
		
		m_itemSlots = GetAllChilds(items_container.transform);
		
		// All slots start hidden, and AddBankItem reveals only the ones it fills, so unused slots
		// stay invisible.
		foreach(Transform t in m_itemSlots)
			EnableSlot(t, false);

		InitCurrentMoneySlot();

		CFlurry.LogCustomEvent("FC_BANK_ENTER","game",SaveManager.instance.currentChapter.number);

		m_instance = this;
		// Runs after the slots are hidden and m_isPriceSoft is known, because SendBankItems relies
		// on both.
		RequestBankItems();
	}

	private void RequestBankItems() {
		// Starts the countdown, although Update only counts it down while a wait flag is set.
		m_iapTimeout = Config.commonSettings.iap_request_timeout_sec;
		SendBankItems();
	}

	private void AddBankItem(int n, string id, string name, string asset) {
		// n counts accepted offers; once they outnumber the slots, the rest are logged and
		// dropped.
		if (n >= m_itemSlots.Length) {
			Debug.Log("Too many available IAP items. Not enought slots. :-(");
			return;
		}

		Transform slot = m_itemSlots[n];

		SpriteText text = slot.FindChild("nameBack/nameText").GetComponentInChildren<SpriteText>();
		Texture2D tex = Resources.Load("UsableItems/"+asset) as Texture2D;
		SimpleSprite sprite = slot.FindChild("image").GetComponent<SimpleSprite>();
		// Full-texture UVs and a size equal to the texture's pixel size show the loaded image
		// unscaled.
		sprite.SetUVs(new Rect(0,0,1,1));
		sprite.renderer.material.mainTexture = tex;
		sprite.SetSize(tex.width, tex.height);
		Debug.Log("storeItem.image: " + tex);

		text.Text = name;
		UIButton button = slot.GetComponentInChildren<UIButton>();

		button.transform.FindChild("text").GetComponent<SpriteText>().Text = TextManager.getString("btn_buy_iap");
		button.SetInputDelegate(BuyButton_InputDelegate);
		// The button's name carries the store item ID, which BuyButton_InputDelegate reads back to
		// know which offer was tapped.
		button.name = id;

		EnableSlot(slot, true);
	}

	private void SendBankItems() {
		int slot_id = 0;

		// An offer is shown only when three things hold: the store item has a matching IAP item,
		// that IAP item rewards more than zero of this popup's currency, and the store item is
		// marked available in gameplay.
		foreach(StoreItem store_item in Config.store.Items) {
			IAPItem iap_item = Config.IAP_List.GetItemByID(store_item.ID);
			
			if (iap_item == null)
				continue;
			
			int price = m_isPriceSoft ? iap_item.reward.soft : iap_item.reward.hard;

			if (price <= 0)
				continue;

			if (!store_item.gameplay_available)
				continue;
			
			AddBankItem(slot_id, store_item.ID, store_item.Name, store_item.Image);
			// Advanced only for accepted items, so filled slots stay contiguous from slot 0.
			slot_id++;
		}
	}
	
	/// <summary>
	/// Only taps are handled; other pointer events fall through the switch.
	/// </summary>
	public void BuyButton_InputDelegate(ref POINTER_INFO ptr)
	{
		string itemId;
		switch( ptr.evt )
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
		{
			UIButton button = (UIButton)ptr.targetObj;
			itemId = button.name;
			
			// All offers are hidden at once, so a second purchase cannot be started while this one
			// runs.
			foreach(Transform t in m_itemSlots)
				EnableSlot(t, false);

			// Restarts the shared timeout for the product-data wait and the purchase that follows
			// it.
			m_iapTimeout = Config.commonSettings.iap_request_timeout_sec;

			if(NativeUtils.IsNetworkAvailable()){
			m_buyItem = Config.IAP_List.GetItemByID(itemId);
			
			// If no IAP item matches the ID, no request is made and no wait begins.
			if (m_buyItem != null)
			{
				// Requests data for just the chosen product, by its lower-cased product ID; Update
				// then waits on IAPRequestDataComplete.
				GlobalManager.instance.IAPRequestProductData(new String[] { m_buyItem.iap_product.ToLower() });
				m_waitingBankItems = true;
			}
			}else{
				// Without a network, the popup closes straight into the result popup with the
				// network failure text.
				ShowNetworkFailResultPopup();
			}
			break;
		}
		}
	}

	/// <summary>
	/// Starts the store purchase for the chosen product and switches Update to the purchase wait.
	/// The logged value is the soft reward when it is nonzero, otherwise the hard reward.
	/// </summary>
	void BuyItemCall(){
		List<IAPItem> availableItems = Config.IAP_List.availableItems;
		Debug.Log("Item price = " + m_buyItem.price);
		
		GlobalManager.instance.IAPBuyProduct(m_buyItem.iap_product);
		
		m_waitingIAPpurchase = true;
        int value = m_buyItem.reward.hard;
        if (m_buyItem.reward.soft != 0) {
            value = m_buyItem.reward.soft;
		}
        CFlurry.LogCustomEvent("FC_IAP_CLICKED",m_buyItem.iap_product,value,2);
	}
	
	/// <summary>
	/// Credits the IAP reward, buys the original store item, refreshes the balances, then closes
	/// into the result popup with the button and the reward.
	/// </summary>
	private void BuyBankItem(IAPItem iapItem)
	{
		Debug.Log("BuyBankItem, id = "+iapItem.ID);
		SaveManager.instance.ApplyReward(iapItem.reward);
		
		SaveManager.inventory.BuyStoreItemFromGameplay(m_storeItem);
		
		InitCurrentMoneySlot();

		m_nextMenu = m_popupIAPResult;
		m_nextParam = PushParamsToList(new object[] { m_useableButton, iapItem.reward});
		
		// base.Close is called directly, skipping this class's Close override, which refuses to
		// close while the close button is hidden; the Show methods below do the same.
		base.Close();
	}
	
	/// <summary>
	/// Each result path sets the same next popup and differs only in the text key passed as the
	/// second parameter.
	/// </summary>
	private void ShowFailResultPopup() {
		m_nextMenu = m_popupIAPResult;
		m_nextParam = PushParamsToList(new object[] { m_useableButton, "iap_result_message_fail"});
		
		base.Close();
	}
	
	private void ShowNetworkFailResultPopup() {
		m_nextMenu = m_popupIAPResult;
		m_nextParam = PushParamsToList(new object[] { m_useableButton, "iap_result_message_fail_network"});
		
		base.Close();
	}
	
	private void ShowIAPDisableResultPopup() {
		m_nextMenu = m_popupIAPResult;
		m_nextParam = PushParamsToList(new object[] { m_useableButton, "iap_disabled_text"});
		
		base.Close();
	}
	
	
	protected override void Update()
	{
		base.Update();

		if (m_waitingBankItems) {
			m_iapTimeout -= Realtime.deltaTime;

			// Running out of time during the data wait closes with the generic failure text and
			// skips the rest of this frame.
			if (m_iapTimeout <= 0f) {
				ShowFailResultPopup();
				return;
			}
			if (GlobalManager.instance.IAPRequestDataComplete) {

                // Success clears the data wait and starts the purchase; the purchase block further
                // down then runs in this same frame.
                if (GlobalManager.instance.IAPErrorCodeValue == GlobalManager.IAPErrorCode.IAPOperationComplete)
                {
                    m_waitingBankItems = false;
                    BuyItemCall();

                }
                else
                {
                    // On an error, all known product IDs are requested again and the wait
                    // continues, so retries repeat until the shared timeout ends them.
                    GlobalManager.instance.IAPRequestProductData(Config.IAP_List.productIDs);
                    m_waitingBankItems = true;
                    Debug.Log("IAp Request data fail.");
                }

                Debug.Log( "Hello 3" + m_waitingBankItems.ToString());
			}
		}
		
		// Polled every frame, not only while waiting; any product ID returned here is rewarded.
		string purchased_product_id = GlobalManager.instance.IAPRetrievePurchasedProduct();
		if (purchased_product_id != null) {
			// The product ID is matched against iap_product across all IAP items, not only the one
			// tapped.
			IAPItem item = Config.IAP_List.Items.Find(delegate(IAPItem item_) { return (item_.iap_product == purchased_product_id); });
			Debug.Log("applying reward for purchase " + purchased_product_id );
			BuyBankItem(item);
            // Logs the hard reward if it is above zero, otherwise the soft one, with the price
            // rounded to the nearest integer; for example, 0.99 is logged as 1.
            int value = item.reward.hard>0?item.reward.hard:item.reward.soft;
            CFlurry.LogCustomEvent("FC_IAP_PURCHASED", purchased_product_id, value,Mathf.RoundToInt(item.price));
            Debug.Log("Purchased price (float) = "+item.price+"  int = "+Mathf.RoundToInt(item.price));
		}
		
		if (m_waitingIAPpurchase)
		{
			m_iapTimeout -= Realtime.deltaTime;
			
			if (m_iapTimeout <= 0f) {
				ShowFailResultPopup();
				return;
			}

            // The wait ends on completion or on a lost network, whichever comes first.
            if (GlobalManager.instance.IAPBuyProductComplete || !NativeUtils.IsNetworkAvailable())
			{
				m_waitingIAPpurchase = false;

				// Failure or a lost network closes with the failure text. On success nothing
				// closes here, because the reward path above waits for IAPRetrievePurchasedProduct
				// to report the product.
				if (GlobalManager.instance.IAPErrorCodeValue != GlobalManager.IAPErrorCode.IAPOperationComplete || !NativeUtils.IsNetworkAvailable()) {
					ShowFailResultPopup();
				}

                // curr_type is 1 for a hard reward and 0 when the soft reward is nonzero; the
                // logged value follows the same choice.
                int curr_type = 1;
                int value = m_buyItem.reward.hard;
                if (m_buyItem.reward.soft != 0) {
                    curr_type = 0;
                    value = m_buyItem.reward.soft;
                }
                // Only the cancel and failure codes are logged; any other code logs nothing here.
                if (GlobalManager.instance.IAPErrorCodeValue == GlobalManager.IAPErrorCode.IAPBuyProductCancel) {
                    CFlurry.LogCustomEvent("FC_IAP_PURCHASE_CANCELLED",m_buyItem.iap_product,value,curr_type);
                }else if (GlobalManager.instance.IAPErrorCodeValue == GlobalManager.IAPErrorCode.IAPOperationFailed ){
                    CFlurry.LogCustomEvent("FC_IAP_PURCHASE_FAILED",m_buyItem.iap_product,value,curr_type);
                }
			}
		}

		// Reached unless a timeout closed the popup earlier in this frame.
		UpdateWaitAnimationVisible();
	}

	private void ShowResultMessage(string text) {
		m_resultText.Text = text;
		m_resultText.renderer.enabled = true;
	}

	/// <summary>
	/// Shows the wait animation and its backing, and hides the close button, whenever either wait
	/// is active. The animation is advanced every frame, even while hidden.
	/// </summary>
	private void UpdateWaitAnimationVisible() {
		m_waitAnimRenderer.enabled = m_waitingIAPpurchase||m_waitingBankItems;
		m_waitAnimBackRenderer.enabled = m_waitingIAPpurchase||m_waitingBankItems;
		m_animWait.Update(Realtime.deltaTime);
		m_closeButton.Hide(m_waitingIAPpurchase||m_waitingBankItems);
	}
	
	/// <summary>
	/// Ignores close requests while the close button is hidden, so the player cannot leave during a
	/// request.
	/// </summary>
	protected override void Close()
	{
		if(!m_closeButton.IsHidden())
			base.Close();
	}
}
