/*
 * Yes/no confirmation whose four texts come from params, defaulting to the forfeit wording. Yes
 * sends InstantLose, and any other close returns to the pause menu.
 */
using UnityEngine;

public class PopupYesNo : PopupBase {

	public GameObject	m_pauseMenu;

	protected override void Start()
	{
		base.Start();

		Build();
	}

	private void Build() {
		int i=0;
		Utils.InitSpriteText(base.transform, "base/title", GetStringFromParams(i++, "forfeit_title"), true);
		Utils.InitSpriteText(base.transform, "message", GetStringFromParams(i++, "forfeit_message"));
		Utils.InitSpriteText(base.transform, "buttonYes/text", GetStringFromParams(i++, "btn_yes"));
		Utils.InitSpriteText(base.transform, "buttonNo/text", GetStringFromParams(i++, "btn_no"));
	}

	private void Action()
	{
		// base.Close bypasses the override below, so the pause menu is not reopened after
		// forfeiting.
		base.Close();
		
		GameplayManager.m_Instance.ProcessGameEvent(GameplayManager.GameEvent.InstantLose);
	}
	
	protected override void Close() {
		base.Close();
		
		m_nextMenu = m_pauseMenu;
	}
}
