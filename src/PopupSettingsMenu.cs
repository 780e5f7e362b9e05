/*
 * Settings popup with on/off toggles for sound, music and gestures. Each switch flips its setting,
 * then re-syncs all three toggles; gestures are also saved. Closing returns to the pause menu.
 */
using UnityEngine;

public class PopupSettingsMenu : PopupBase {

	/// <summary>
	/// Toggle state indices: 0 shows on, 1 shows off.
	/// </summary>
	const int BTN_STATE_ON = 0;
	const int BTN_STATE_OFF = 1;
	Color COLOR_ON = Color.black;
	Color COLOR_OFF = Color.white;

	public GameObject			m_pauseMenu;
	private UIStateToggleBtn	m_soundButton;
	private UIStateToggleBtn	m_musicButton;
	private UIStateToggleBtn	m_gesturesButton;

	private bool m_firstUpdate;

	protected override void Start()
	{
		base.Start();
		// Set before Build so the first Update syncs the toggles a second time.
		m_firstUpdate = true;

		Build();
	}

	private void Build() {
		Utils.InitSpriteText(base.transform, "base/title", "settings_title", true);
		Utils.InitSpriteText(base.transform, "buttonSound/label", "settings_item_sound");
		Utils.InitSpriteText(base.transform, "buttonMusic/label", "settings_item_music");
		Utils.InitSpriteText(base.transform, "buttonGestures/label", "settings_item_gestures");
		Utils.InitSpriteText(base.transform, "buttonSound/on", "settings_value_on");
		Utils.InitSpriteText(base.transform, "buttonSound/off", "settings_value_off");
		Utils.InitSpriteText(base.transform, "buttonMusic/on", "settings_value_on");
		Utils.InitSpriteText(base.transform, "buttonMusic/off", "settings_value_off");
		Utils.InitSpriteText(base.transform, "buttonGestures/on", "settings_value_on");
		Utils.InitSpriteText(base.transform, "buttonGestures/off", "settings_value_off");

		m_soundButton	= transform.FindChild("buttonSound").GetComponent<UIStateToggleBtn>();
		m_musicButton	= transform.FindChild("buttonMusic").GetComponent<UIStateToggleBtn>();
		m_gesturesButton= transform.FindChild("buttonGestures").GetComponent<UIStateToggleBtn>();

		InitControls();
	}

	protected override void Update()
	{
		base.Update();
		// Runs once, repeating Build's sync on the first frame after Start.
		if (m_firstUpdate)
		{
			InitControls();
			m_firstUpdate = false;
		}
	}
	
	private void InitControls()
	{
		m_soundButton.SetState(AudioManager.Instance.sound ? BTN_STATE_ON : BTN_STATE_OFF);
		m_musicButton.SetState(AudioManager.Instance.music ? BTN_STATE_ON : BTN_STATE_OFF);
		m_gesturesButton.SetState(HUD_ControlsEventsHandling.m_gesturesEnabled ? BTN_STATE_ON : BTN_STATE_OFF);
	}
	
	protected override void Close() {
		base.Close();
		
		// m_nextMenu is set after base.Close, as in the other popups that return to the pause
		// menu.
		m_nextMenu = m_pauseMenu;
	}
	
	private void SwitchSound() {
		// Sound and music change only on AudioManager; nothing is written to SaveManager here.
		AudioManager.Instance.sound = !AudioManager.Instance.sound;
		InitControls();
	}
	
	private void SwitchMusic() {
		AudioManager.Instance.music = !AudioManager.Instance.music;
		InitControls();
	}
	
	private void SwitchGestures() {
		HUD_ControlsEventsHandling.m_gesturesEnabled = !HUD_ControlsEventsHandling.m_gesturesEnabled;
		// Gestures are also written to SaveManager, as PopupGestures does.
		SaveManager.instance.settingsGesturesEnabled = HUD_ControlsEventsHandling.m_gesturesEnabled;
		InitControls();
	}
}
