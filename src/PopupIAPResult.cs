/*
 * Reports an IAP outcome from two params: the UseableButton, then either a RewardData or a text
 * key. The item's quantity decides which. Above zero counts as success and shows the reward and
 * item name; otherwise the second param is shown as the failure text.
 */
using UnityEngine;

public class PopupIAPResult : PopupBase {

	private UseableButton m_useableButton;
	public GameObject	m_popupBuyIAP;

	protected override void Start()
	{
		base.Start();

		m_useableButton = (UseableButton)PopParamsFromList(param, 0);

		if (m_useableButton.item.quantity > 0) {
			Utils.InitSpriteText(base.transform, "base/title", "iap_result_title_success");
			Utils.InitSpriteText(base.transform, "buttonAction/text", "iap_result_button_success");
			
			RewardData rewardData = (RewardData)PopParamsFromList(param, 1);
			SpriteText message = transform.FindChild("message").GetComponent<SpriteText>();
			message.Text = string.Format(TextManager.getString("iap_result_message_success"), rewardData.ToString(), m_useableButton.GetStoreItem().Name);
		}
		else {
			Utils.InitSpriteText(base.transform, "base/title", "iap_result_title_fail");
			Utils.InitSpriteText(base.transform, "buttonAction/text", "iap_result_button_fail");
			
			string message = (string)PopParamsFromList(param, 1);
			Utils.InitSpriteText(base.transform, "message", message);
		}
	}

	/// <summary>
	/// On success the item is used right away, before the popup closes.
	/// </summary>
	private void Action() {
		if (m_useableButton.item.quantity > 0) {
			m_useableButton.UseItem();
		}
		
		this.Close();
	}
}
