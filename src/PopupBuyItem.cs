/*
 * Offers one store item for soft or hard currency, using a UseableButton passed as param, and can
 * hand that same param on to the IAP bank popup. Build fills in the name, title, prices, balance
 * and icon, and disables the buy button when the player lacks the money. Buy purchases the item
 * and uses it at once if any are held, while GotoBank closes into m_popupBuyIAP. The class also
 * exposes a hint popup that Awake finds.
 */
using UnityEngine;
using System;

public class PopupBuyItem : PopupBase {

	private const float ITEM_SCALE_WIDTH = 1.35f;
	private const float ITEM_SCALE_HEIGHT = 0.914f;

	public GameObject	m_popupBuyIAP;

	private UseableButton	m_useableButton;
	private StoreItem		m_storeItem;

	private string	m_itemId;
	private string	m_itemAsset;
	private int		m_priceSoft;
	private int		m_priceHard;

	private static PopupBuyItem m_instance = null;
	
	public static PopupBuyItem Instance
	{
		get
		{
			return m_instance;
		}
	}

	private PopupSubtleHint m_hintPopup;
	/// <summary>
	/// Black at 30% alpha, used to grey out the buy button's text.
	/// </summary>
	Color COLOR_DISABLED = new Color(0.0f,0.0f,0.0f,0.3f);

	protected override void Awake(){
				
		base.Awake ();
		// Found in Awake, before Start, so ShowHintPopup and HideHintPopup work once Awake has
		// run.
		m_hintPopup = transform.FindChild("MapCamera/popupSubtleHint").GetComponent<PopupSubtleHint>();
	}
	
	protected override void Start()
	{
		base.Start();
		
		Build();
	}

	/// <summary>
	/// A price of zero or less hides every renderer in the group and leaves its text unset, so a
	/// currency the item is not sold in stays hidden.
	/// </summary>
	private void InitPriceGroup(GameObject grp, int price) {
		bool enable = (price>0);

		if (price > 0) {
			Utils.SetCurrencyText(grp, price, 7);
		}
		Renderer[] renderers = grp.GetComponentsInChildren<Renderer>();
		
		foreach( Renderer r in renderers ) {
			r.enabled = enable;
		}
	}

	private void InitCurrentMoneySlot() {
		SaveManager save = SaveManager.instance;
		// The shown balances add the fake amounts to the saved real ones.
		int soft_amnt = save.softCurrency + save.fakeSoftCurrency;
		int hard_amnt = save.hardCurrency + save.fakeHardCurrency;

		SpriteText soft_amount = base.transform.FindChild("money/soft/quantity").GetComponentInChildren<SpriteText>();
		SpriteText hard_amount = base.transform.FindChild("money/hard/quantity").GetComponentInChildren<SpriteText>();
		
		Utils.SetCurrencyText(base.transform.FindChild("money/soft").gameObject, soft_amnt);
		Utils.SetCurrencyText(base.transform.FindChild("money/hard").gameObject, hard_amnt);
	}

	private void Build() {
		m_useableButton = (UseableButton)param;
		m_itemId = m_useableButton.item.ID;
		m_storeItem = m_useableButton.GetStoreItem();

		// Without a store item, only the bank and close buttons are set up and the item view is
		// left as authored.
		if(m_storeItem != null) {
			InitCurrentMoneySlot();

			m_priceSoft = m_storeItem.PriceSoft;
			m_priceHard = m_storeItem.PriceHard;
			
			SpriteText storeItemName = base.transform.FindChild("item/nameBack/nameText").GetComponentInChildren<SpriteText>();
			SpriteText title = base.transform.FindChild("base/title").GetComponentInChildren<SpriteText>();

			InitPriceGroup(base.transform.FindChild("item/soft").gameObject, m_priceSoft);
			InitPriceGroup(base.transform.FindChild("item/hard").gameObject, m_priceHard);

			storeItemName.Text		= m_storeItem.Name;
			title.Text				= String.Format(TextManager.getString("buy_item_title"), m_storeItem.Name ).ToUpper();

			UIButton button_ok					= base.transform.FindChild("item/buttonOk").GetComponent<UIButton>();
			SpriteText button_ok_text			= button_ok.transform.FindChild("text").GetComponent<SpriteText>();
			if (!m_storeItem.EnoughMoneyForBuy()) {
				button_ok_text.SetColor(COLOR_DISABLED);
				button_ok.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
			button_ok_text.Text					= TextManager.getString("btn_buy_item");

			m_itemAsset = m_storeItem.Image;
			Texture2D tex = Resources.Load("UsableItems/"+m_itemAsset) as Texture2D;
			SimpleSprite iconSprite = base.transform.FindChild("item/image").GetComponent<SimpleSprite>();
			iconSprite.SetUVs(new Rect(0,0,1,1));
			iconSprite.renderer.material.mainTexture = tex;
			// The icon is stretched from the texture's pixel size; for example, a 100×100 texture
			// becomes 135×91.4.
			iconSprite.SetSize(tex.width*ITEM_SCALE_WIDTH, tex.height*ITEM_SCALE_HEIGHT);
		}

		// Outside development builds, the bank button and its label are hidden.
		if (!Configuration.Instance.IS_DEVELOPMENT_BUILD) {
			transform.FindChild("buttonBank").GetComponent<UIButton>().Hide(true);
			transform.FindChild("buttonBank/text").GetComponent<SpriteText>().Hide(true);
		}

		// The close button is hidden while the tutorial is on.
		base.transform.FindChild("base/buttonClose").GetComponentInChildren<UIButton>().Hide(TutorialManager.enabled);
		
		m_instance = this;
	}
	
	private void Buy() {
		SaveManager.inventory.BuyStoreItemFromGameplay(m_storeItem);
		// The bought item is used at once only if its quantity is now above zero.
		if(m_useableButton.item.quantity>0) {
			m_useableButton.UseItem();
		}
		this.Close();
	}
	
	private void GotoBank() {
		m_nextMenu = m_popupBuyIAP;
		// Passes the same UseableButton param on, which PopupBuyIAP.Start casts back.
		m_nextParam = param;
		this.Close();
	}

	public void ShowHintPopup(String message)
	{
		m_hintPopup.ShowHintPopup(message);
	}
	
	public void HideHintPopup()
	{
		m_hintPopup.HideHintPopup();
	}
}
