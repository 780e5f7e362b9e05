using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

// The test hub and its scenes, the in-game debug menu, the plugins' lifecycle, the hall of fame and the web-link button.
public class DebugTests
{
	// A test scene as the hub reaches it from the menu: the game's data and plugins already set up.
	static void Open(string scene, string script, bool online = true)
	{
		TestGame.Fresh(online);
		_ = Config.instance;
		_ = GlobalManager.instance;
		Program.Wait(Program.FRAME);
		EngineHost.LoadScene(scene);
		Assert.True(TestGame.Until(() => TestGame.Loaded(script), 1f));
	}

	[Fact]
	public void HubAddsCurrencyMovesToTheNextChapterAndClearsTheSave()
	{
		Open("main_test_scene", "Main_Test_Script");
		SaveManager save = SaveManager.instance;
		int soft = save.softCurrency, hard = save.hardCurrency;
		Program.Play("click Add 10000");
		Program.Play("click Add 1000");
		Assert.Equal(soft + 10000, save.softCurrency);
		Assert.Equal(hard + 1000, save.hardCurrency);
		Assert.Contains(TestGame.Log, l => l.Contains("build tag: unknown") && l.Contains("SC: " + (soft + 10000)));

		// The missions of chapter 1 count as played; the menu then opens chapter 2.
		Program.Play("click Next Chapter");
		Assert.True(save.needNextChapter);
		Assert.True(TestGame.Until(() => TestGame.Loaded("LoadingScreen"), 1f));

		EngineHost.LoadScene("main_test_scene");
		Program.Play("click Clear save");
		Assert.Equal(1, SaveManager.instance.currentChapter.number);
		Assert.Equal(soft, SaveManager.instance.softCurrency);
	}

	[Fact]
	public void MissionTestRunsTheChosenMission()
	{
		Open("mission_test_scene", "Mission_Test_Script");
		Program.Play("click 2: BOSS!> The boss - chapter 1 - time limit (0) =NotUsed - 2 waves");
		Assert.True(TestGame.Until(() => TestGame.Loaded("PlayerEngine")));
		Assert.Equal("m3", SessionData.instance.missionData.id_string);
	}

	[Fact]
	public void MissionsTestPlaysEveryMissionInTurnWithoutPayingThenReturnsToTheHub()
	{
		Open("missions_test_scene", "Missions_Test_Script");
		int soft = SaveManager.instance.softCurrency;
		HashSet<string> played = new HashSet<string>();
		Assert.True(TestGame.Until(() =>
		{
			if (SessionData.instance.missionData != null) played.Add(SessionData.instance.missionData.id_string);
			return TestGame.Loaded("Main_Test_Script");
		}, 300f));
		Assert.Equal(Config.instance.allLocationData.Sum(l => l.missions.Count), played.Count);
		Assert.False(SessionData.instance.MissionsTestBehaviour);
		Assert.Equal(soft, SaveManager.instance.softCurrency);
	}

	[Fact]
	public void WeaponsListShowsTheChosenWeaponAndATapGoesBack()
	{
		Open("weapons_test_scene", "Weapons_Test_Script");
		Program.Play("click weapon_sniper_rifle_01");
		WeaponBehaviour weapon = null;
		Assert.True(TestGame.Until(() => (weapon = (WeaponBehaviour)UnityEngine.Object.FindObjectOfType(typeof(WeaponBehaviour))) != null, 1f));
		Assert.Equal("weapon_sniper_rifle_01", weapon.m_weaponItemID);
		Program.Play("click");
		Assert.True(TestGame.Until(() => TestGame.Loaded("Weapons_Test_Script"), 1f));

		// With no weapon chosen the viewer goes straight back to the list.
		Weapon_Test_script.WeaponID = null;
		EngineHost.LoadScene("weapon_test_scene");
		Assert.True(TestGame.Until(() => TestGame.Loaded("Weapons_Test_Script"), 1f));
	}

	[Fact]
	public void IapTestAsksForProductDataAndTheUnpaidBillingHasNone()
	{
		Open("iap_test_scene", "IAP_Test_Script");
		Program.Play("click REQUEST PRODUCT DATA");
		Program.Wait(Program.FRAME);
		Assert.True(GlobalManager.instance.IAPRequestDataComplete);
		Assert.Null(GlobalManager.instance.IAPGetProductData());
		Assert.Contains(TestGame.Log, l => l.Contains("request product data complete: True"));
	}

	[Fact]
	public void DlcTestShowsTheUpdateStatus()
	{
		Open("dlc_test_scene", "DLC_Test_Script", false);
		Program.Wait(1f);
		Assert.Contains(TestGame.Log, l => l.Contains("update flow status: UPD_IDLE") && l.Contains("filename: dlc_toc.xml"));
		Program.Play("click CLOSE");
		Assert.True(TestGame.Until(() => TestGame.Loaded("Main_Test_Script"), 1f));
	}

	[Fact]
	public void EmptySceneLoadsWeaponsAndSoldiersAndAsksForAnOffer()
	{
		Open("test_empty_scene", "TestEmptySceneScript");
		Program.Play("click LOAD WEAPONS");
		// The nine weapons it names are all in the data.
		Assert.Equal(9, UnityEngine.Object.FindObjectsOfType(typeof(WeaponBehaviour)).Length);
		Program.Play("click LOAD REBELS");
		Assert.Equal(4, UnityEngine.Object.FindObjectsOfType(typeof(EnemyModelHuman)).Length);
		Program.Play("click PLAYHAVEN");
		Assert.Contains("PlayHaven: offers off, placement game_launch not shown", TestGame.Log);
		Assert.True(GlobalManager.instance.PlayHavenRequestHandled);
		// Unloading loads the scene again, and it lists what it listed the first time.
		Program.Play("click UNLOAD ALL");
		Assert.True(TestGame.Until(() => TestGame.Log.Count(l => l.StartsWith("All ")) == 2, 1f));
		Assert.Single(TestGame.Log.Where(l => l.StartsWith("All ")).Distinct());
	}

	[Fact]
	public void HudTestLoadsTheHudOnTop()
	{
		Open("hud_test_scene", "TestHUDScript");
		Assert.True(TestGame.Until(() => TestGame.Loaded("HUD"), 1f));
		Assert.True(TestGame.Loaded("TestHUDScript"));
		// The scene holds the player and managers the HUD's scripts look up.
		Program.Wait(1f);
		Assert.DoesNotContain(TestGame.Log, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void FlashTestOpensTheHubOnItsCommandAndIgnoresOthers()
	{
		Open("scaleform_test_scene", "ScaleformTest");
		Program.Play("flash something 1");
		Assert.Contains("OnScaleformCommand something 1", TestGame.Log);
		Assert.True(TestGame.Loaded("ScaleformTest"));
		Program.Play("flash debug_menu");
		Assert.True(TestGame.Until(() => TestGame.Loaded("Main_Test_Script"), 1f));
	}
}

public class DebugMenuTests
{
	// The first mission, past the loading screen's tap.
	static void PlayFirstMission()
	{
		TestGame.Mission("m1");
		Program.Wait(1f);
	}

	// Pause, the pause menu's debug button, then the debug menu's button.
	static void Debug(string button)
	{
		Program.Wait(0.1f);
		Program.Play("press pauseButton");
		Program.Play("release buttonDebug");
		Program.Wait(0.1f);
		Program.Play("release " + button);
	}

	[Fact]
	public void DebugMenuSetsHealthGodModeBlurAndSwapsTheHudForTheFrameCounter()
	{
		PlayFirstMission();
		float health = Config.commonSettings.PlayerHealth;
		// 1 % health; the first mission is a tutorial, which keeps the player at 5 % at least.
		Debug("Button1");
		Assert.Equal(health * 0.05f, PlayerBehaviour.m_Instance.currentHealth, 3);
		Debug("Button3");
		Assert.Equal(100500f, PlayerBehaviour.m_Instance.currentHealth);
		// The blur goes on, then switches itself off: the device has no image effects.
		Debug("Button2");
		BlurEffect blur = Camera.main.GetComponent<BlurEffect>();
		Assert.True(blur.enabled);
		Program.Wait(Program.FRAME);
		Assert.False(blur.enabled);
		// The back key closes the debug menu, which stays open after this button.
		EngineHost.PressKey(KeyCode.Escape);
		Program.Wait(0.1f);
		Debug("Button5");
		Assert.False(HUD_ControlsEventsHandling.Instance.camera.enabled);
		Program.Wait(1f);
		Assert.Contains(TestGame.Log, l => l.Contains("m1: m1_w1 (wave 1 of 2)"));
	}

	[Fact]
	public void DebugMenuSkipsTheTutorialRestartsAndWinsTheMission()
	{
		PlayFirstMission();
		Debug("Button4");
		Assert.Equal(3, SaveManager.instance.GetLocationCurrentMissionIndex("location_0"));
		Assert.False(TutorialManager.enabled);

		Debug("RestartMission");
		Assert.True(TestGame.Until(() => TestGame.Loaded("LoadingScreen"), 1f));
		Assert.True(TestGame.Until(() => TestGame.Loaded("PlayerEngine")));
		Program.Play("click");
		Debug("Debug_InstantWin");
		Assert.True(SessionData.instance.isWon);
		Assert.Equal(GameplayManager.Status.Win, GameplayManager.m_Instance.status);
	}

	[Fact]
	public void PluginsAreAskedForTheSessionAdsOffersAndPushAndSayTheyAreOff()
	{
		TestGame.Fresh();
		GlobalManager manager = GlobalManager.instance;
		Program.Wait(Program.FRAME);
		manager.ShowAd();
		manager.SendPlayHavenContentRequest("game_launch", true);
		// A failed request clears the way for the next.
		manager.OpenPlayHavenInterface();
		EngineHost.Broadcast("OnApplicationPause", true);
		EngineHost.Broadcast("OnApplicationPause", false);
		Application.Quit();
		foreach (string line in new[] { "CFlurry: analytics off, no session started", "TapjoyInterface: offers off, nothing will be shown",
			"CAdManager: ads off, BANNER at TOP_CENTER not shown", "CPushNotification: push off, not registered", "IAP -> Sync transaction.",
			"PlayHaven: offers off, placement game_launch not shown", "PlayHaven: offers off, placement more_games not shown",
			"*** Stopping Flurry Session ***", "*** Starting Flurry Session ***", "CFlurry: analytics off, no session to stop" })
		{
			Assert.Contains(line, TestGame.Log);
		}
		Assert.Contains(TestGame.Log, l => l.StartsWith("CFlurry: analytics off, event not sent: FC_APP_STOP"));
		Assert.True(manager.PlayHavenRequestHandled);
	}

	[Fact]
	public void TheLaunchIsLoggedAndTheQuitCountsOnlyTheSessionsMissions()
	{
		TestGame.Fresh();
		SaveManager.gameStatistic.addStatisticValue("completed_missions", 3);
		_ = GlobalManager.instance;
		Program.Wait(Program.FRAME);
		Assert.Contains(TestGame.Log, l => l.StartsWith("CFlurry: analytics off, event not sent: FC_APP_START") && l.EndsWith(" 0"));
		SaveManager.gameStatistic.addStatisticValue("completed_missions", 1);
		Application.Quit();
		Assert.Contains(TestGame.Log, l => l.StartsWith("CFlurry: analytics off, event not sent: FC_APP_STOP") && l.EndsWith(" 1"));
	}

	[Fact]
	public void LoggerWritesToTheDocumentsFolderOnlyInDevelopmentBuilds()
	{
		// The host's work folder is the device's home, with its Documents folder.
		string work = TestGame.Fresh();
		try
		{
			Logger.log("first");
			Configuration.Instance.IS_DEVELOPMENT_BUILD = false;
			Logger.log("second");
			string[] lines = File.ReadAllLines(Path.Combine(work, "Documents", "log.txt"));
			Assert.EndsWith("\tStart session", lines[1]);
			Assert.EndsWith("\tfirst", lines[2]);
			Assert.Equal(3, lines.Length);
		}
		finally
		{
			Configuration.Instance.IS_DEVELOPMENT_BUILD = true;
		}
	}

	[Fact]
	public void HallOfFameHoldsTheRifleAndTurns()
	{
		PlayFirstMission();
		GameObject player = GameObject.Find("Player");
		PlayerHallOfFame fame = player.AddComponent<PlayerHallOfFame>();
		float before = player.transform.eulerAngles.y;
		Program.Wait(0.5f);
		Transform hand = Utils.FindTransform(player.transform, "dummy_assault_right_hand");
		Assert.Contains(hand.GetComponentsInChildren<WeaponBehaviour>(), w => w.m_weaponItemID == "weapon_assault_rifle_01");
		Assert.Equal(18f, (player.transform.eulerAngles.y - before + 360f) % 360f, 0);
	}

	[Fact]
	public void WebLinkButtonOpensItsUrlOnlyWhenOnline()
	{
		foreach (bool online in new[] { true, false })
		{
			TestGame.Fresh(online);
			UIBtnWWW button = UIBtnWWW.Create("www", Vector3.zero);
			button.URL = "http://example.org/";
			button.delay = 0.2f;
			POINTER_INFO tap = new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP };
			button.OnInput(ref tap);
			Program.Wait(0.5f);
			Assert.Equal(online, TestGame.Log.Remove("[engine] open URL http://example.org/"));
		}
	}
}
