/*
 * Asks whether to turn on gesture controls. Answering through Action turns them on, while any
 * other close turns them off, and both write the choice to the save.
 */
using UnityEngine;

public class PopupGestures : PopupBase {

	public GameObject	m_pauseMenu;

	private static PopupGestures m_instance = null;
	
	public static PopupGestures Instance
	{
		get
		{
			return m_instance;
		}
	}

	protected override void Start()
	{
		base.Start();

		Build();
	}

	private void Build() {
		Utils.InitSpriteText(base.transform, "base/title", "tutorial_gestures_title", true);
		Utils.InitSpriteText(base.transform, "buttonYes/text", "btn_yes");
		Utils.InitSpriteText(base.transform, "buttonNo/text", "btn_no");
		Utils.InitSpriteText(base.transform, "message", "tutorial_gestures_message");

		m_instance = this;
	}
	
	private void Action() {
		HUD_ControlsEventsHandling.m_gesturesEnabled = true;
		SaveManager.instance.settingsGesturesEnabled = HUD_ControlsEventsHandling.m_gesturesEnabled;
		// base.Close skips the override below, which would switch gestures back off.
		base.Close();
	}
	
	protected override void Close()
	{
		HUD_ControlsEventsHandling.m_gesturesEnabled = false;
		SaveManager.instance.settingsGesturesEnabled = HUD_ControlsEventsHandling.m_gesturesEnabled;
		base.Close();
	}
}
