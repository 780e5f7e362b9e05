// The debug and test scenes: the test hub, the scenes its buttons open, the empty, HUD and Flash test scenes.
using UnityEngine;

static partial class Scenes
{
	static void RegisterTestScenes()
	{
		EngineHost.RegisterScene("main_test_scene", () => TestScene<Main_Test_Script>());
		EngineHost.RegisterScene("mission_test_scene", () => TestScene<Mission_Test_Script>());
		EngineHost.RegisterScene("missions_test_scene", () => TestScene<Missions_Test_Script>());
		EngineHost.RegisterScene("weapons_test_scene", () => TestScene<Weapons_Test_Script>());
		EngineHost.RegisterScene("weapon_test_scene", WeaponTest);
		EngineHost.RegisterScene("dlc_test_scene", () => TestScene<DLC_Test_Script>());
		EngineHost.RegisterScene("iap_test_scene", () => TestScene<IAP_Test_Script>());
		EngineHost.RegisterScene("test_empty_scene", EmptyTest);
		EngineHost.RegisterScene("hud_test_scene", HudTest);
		// The HUD that TestHUDScript loads is the one the missions load; both have the debug menu's buttons.
		EngineHost.RegisterScene("hud_scene", HudWithDebugMenu);
		EngineHost.RegisterScene("hud2_scene", HudWithDebugMenu);
		EngineHost.RegisterScene("scaleform_test_scene", ScaleformTest);
	}

	// A test scene: its script on the main camera, whose size the OnGUI layouts read.
	static T TestScene<T>() where T : Component
	{
		GameObject go = Make.Obj(typeof(T).Name);
		Make.Camera(go, true);
		return go.AddComponent<T>();
	}

	static void HudWithDebugMenu()
	{
		Hud();
		// The frame counter stays off until the debug menu swaps it with the HUD.
		Make.Obj("FPSCounter").AddComponent<FPSCounterBehaviour>().enabled = false;
		// The blur that the debug menu switches is an image effect on the mission's camera, off at first.
		GameObject camera = GameObject.Find("Main Camera");
		if (camera != null)
		{
			camera.AddComponent<BlurEffect>().enabled = false;
		}
		// The debug menu's buttons, each calling the method it is named after, as the scene wires them.
		PopupDebugMenu debug = GameObject.Find("HUD").GetComponent<HUD_ControlsEventsHandling>().m_pauseMenu.GetComponent<PopupPauseMenu>().m_debugMenu.GetComponent<PopupDebugMenu>();
		foreach (string method in new[] { "Button1", "Button2", "Button3", "Button4", "Button5", "Debug_InstantWin", "RestartMission" })
		{
			UIButton button = Make.Sprite<UIButton>(debug.transform, method);
			button.scriptWithMethodToInvoke = debug;
			button.methodToInvoke = method;
		}
	}

	// The chosen weapon on show; the weapons are loaded from Resources, as the weapon list names them.
	static void WeaponTest()
	{
		RegisterMissionResources();
		TestScene<Weapon_Test_script>().gameObject.AddComponent<TestWeaponInfoManager>();
	}

	// The scene that loads weapons and soldiers from Resources on demand.
	static void EmptyTest()
	{
		RegisterMissionResources();
		TestScene<TestEmptySceneScript>();
		// The soldiers read the enemies' data (shadow, sounds) from the manager; it stays off, so no wave starts.
		Make.Obj("EnemiesManager").AddComponent<EnemiesManager>().enabled = false;
	}

	// The HUD's test: the player, gameplay and enemies' manager (off: no wave starts) that the HUD's scripts look up; the script loads the HUD.
	static void HudTest()
	{
		RegisterMissionResources();
		Make.Obj("GameplayManager").AddComponent<GameplayManager>();
		Player();
		Make.Obj("EnemiesManager").AddComponent<EnemiesManager>().enabled = false;
		Make.Obj("TestHUDScript").AddComponent<TestHUDScript>();
	}

	// A Flash movie whose commands the test script takes.
	static void ScaleformTest()
	{
		GameObject go = Make.Obj("ScaleformTest");
		Make.Camera(go, true);
		go.AddComponent<ScaleformMovie>();
		go.AddComponent<Scaleform_Test_Script>();
	}
}
