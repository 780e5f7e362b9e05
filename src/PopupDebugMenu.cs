/*
 * Development menu whose buttons change the running game for testing: health, blur, mission
 * progress, HUD camera and FPS counters, instant win and restart. Each button acts on global
 * singletons.
 */
using UnityEngine;

public class PopupDebugMenu : PopupBase {

	void Button1()
	{
		// Sets health to 1% of the configured maximum; for example, 2 when PlayerHealth is 200.
		PlayerBehaviour.m_Instance.currentHealth = Config.commonSettings.PlayerHealth * 0.01f;
		this.Close();
	}
	
	void Button2()
	{
		BlurEffect blur = Camera.main.transform.GetComponent<BlurEffect>();
		blur.enabled = !blur.enabled;
	}
	
	void Button3()
	{		
		this.Close();
		Config.commonSettings.PlayerHealth = 100500;
		// Sets the configured health and the current weapon's bullet total to the same large
		// value, then fills current health to it.
		PlayerBehaviour.m_Instance.getCurrentWeapon().SetBulletsTotal(100500);
		
		PlayerBehaviour.m_Instance.currentHealth = Config.commonSettings.PlayerHealth;
	}
	
	void Button4()
	{
		this.Close();
		// Advances location_0 one mission at a time until its index is above 2; starting from 0,
		// it stops at 3.
		while (SaveManager.instance.GetLocationCurrentMissionIndex("location_0") <= 2)
		{
			SaveManager.instance.IncreaseLocationCurrentMissionIndex("location_0");
		}
		
		TutorialManager.Instance.Finish();
	}
	
	void Button5()
	{
		this.Close();
		HUD_ControlsEventsHandling.Instance.camera.enabled = !HUD_ControlsEventsHandling.Instance.camera.enabled;
		FPSCounterBehaviour[] fpss = (FPSCounterBehaviour[])FindSceneObjectsOfType(typeof(FPSCounterBehaviour));
		foreach(FPSCounterBehaviour fps in fpss)
		{
			fps.enabled = !fps.enabled;
		}
	}
	
	void Debug_InstantWin()
	{
		this.Close();
		GameplayManager.m_Instance.ProcessGameEvent(GameplayManager.GameEvent.InstantWin);
	}
	
	private void RestartMission()
	{
		this.Close();
		
		SessionData.instance.RestartLevel();
	}
}
