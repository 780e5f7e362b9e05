/*
 * Pause menu that resumes, opens settings or the debug menu, or asks to forfeit through a yes/no
 * popup. The debug button is shown only in development builds, and forfeit is hidden during the
 * tutorial.
 */
using UnityEngine;

public class PopupPauseMenu : PopupBase {

	public GameObject	m_settingsMenu;
	public GameObject	m_yesNoMenu;
	public GameObject	m_debugMenu;

	protected override void Start()
	{
		base.Start();
		
		Utils.InitSpriteText(base.transform, "base/title", "pause_menu_title", true);
		Utils.InitSpriteText(base.transform, "buttonResume/text", "pause_menu_item_resume");
		Utils.InitSpriteText(base.transform, "buttonForfeit/text", "pause_menu_item_forfeit");
		Utils.InitSpriteText(base.transform, "buttonSettings/text", "pause_menu_item_settings");

		if (!Configuration.Instance.IS_DEVELOPMENT_BUILD) {
			transform.FindChild("buttonDebug").GetComponent<UIButton>().Hide(true);
			transform.FindChild("buttonDebug/text").GetComponent<SpriteText>().Hide(true);
		}

		if (TutorialManager.enabled) {
			transform.FindChild("buttonForfeit").GetComponent<UIButton>().Hide(true);
			transform.FindChild("buttonForfeit/text").GetComponent<SpriteText>().Hide(true);
			UIButton button;
			button = transform.FindChild("buttonResume").GetComponent<UIButton>();
			// With forfeit hidden, resume moves by minus half its height and settings by plus half
			// its height along y.
			button.transform.Translate(0,-button.height/2,0);
			button = transform.FindChild("buttonSettings").GetComponent<UIButton>();
			button.transform.Translate(0,button.height/2,0);
		}
	}

	private void ExitToMap()
	{
		this.Close();

		m_nextMenu = m_yesNoMenu;
		// The four keys fill PopupYesNo's title, message, yes text and no text, in that order.
		m_nextParam = PushParamsToList( new object[] { "forfeit_title", "forfeit_message", "btn_yes", "btn_no" } );
	}

	private void Settings()
	{
		this.Close();
		m_nextMenu = m_settingsMenu;
	}

	private void DebugMenu()
	{
		this.Close();
		m_nextMenu = m_debugMenu;
	}
}
