using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

// The menu's jobs, as the Flash movie's taps reach Menu.OnScaleformCommand.
public class MenuTests
{
	// Starts the host up to the menu: on the given save folder, or on a fresh save whose three tutorial missions
	// of the first location are passed (through the save's own code), so the game opens the menu.
	static string Menu(string work = null)
	{
		if (work == null)
		{
			work = TestGame.Fresh();
			TestGame.PassTutorial();
			SaveManager.instance.Save();
		}
		else
		{
			TestGame.Fresh();
			Program.Setup(work);
		}
		EngineHost.LoadScene("Intro");
		Assert.True(TestGame.Until(() => TestGame.Loaded("Menu")));
		Flash("get_texts", "get_player_info", "get_all_store_data", "get_locations");
		Program.Wait(1);
		return work;
	}

	static void Flash(params string[] commands)
	{
		foreach (string command in commands)
		{
			Program.Play("flash " + command);
		}
	}

	static string Last()
	{
		return StartTests.LastInvoke();
	}

	// Plays a mission from the map, wins it, and comes back to the menu past the recap.
	static void Win(string mission)
	{
		Flash("play_location_mission " + mission);
		Assert.True(TestGame.Until(() => TestGame.Loaded("PlayerEngine")));
		Program.Play("click");
		GameplayManager.m_Instance.ProcessGameEvent(GameplayManager.GameEvent.InstantWin);
		Assert.True(TestGame.Until(() => TestGame.Loaded("Menu")));
		Flash("get_player_info", "get_locations");
		Program.Play("click");
		Assert.True(TestGame.Until(() => !TestGame.Loaded("LoadingScreen")));
	}

	static void NoErrors()
	{
		Assert.DoesNotContain(TestGame.Log, line => line.StartsWith("Exception") || line.StartsWith("Error"));
	}

	[Fact]
	public void MapShowsTheOpenMissionsAndPlaysOneThroughTheLoadingScreen()
	{
		Menu();
		Flash("get_location_mission location_1 elite");
		Assert.Equal("_root.showMission(\"location_1\", \"Helicopter\", \"Hold out for 60 seconds.\", \"weapon_sniper_rifle_01\", \"elite\", \"m6\")", Last());
		// Any type but elite shows the current mission.
		Flash("get_location_mission location_1 bogus");
		Assert.Equal("_root.showMission(\"location_1\", \"Tank attack\", \"Destroy the tank and kill the rocketeer.\", \"weapon_assault_rifle_01\", \"bogus\", \"m5\")", Last());
		NoErrors();

		Flash("play_location_mission location_1 normal");
		Assert.True(TestGame.Loaded("LoadingScreen"));
		Assert.True(TestGame.Until(() => TestGame.Loaded("PlayerEngine")));
		Assert.Equal("m5", SessionData.instance.missionData.id_string);
		Assert.Equal("level_2", SessionData.instance.SceneToLoad);
	}

	[Fact]
	public void StoreCommandsChangeCurrenciesInventoryPartsAndBackpack()
	{
		Menu();
		SaveManager save = SaveManager.instance;
		Flash("buy_equip medikit_01 5 400 0");
		Assert.Equal((600, 7), (save.softCurrency, SaveManager.inventory.GetItemByID("medikit_01").Quantity));
		Flash("buy_weapon weapon_shotgun_03 0 10");
		Assert.Equal(0, save.hardCurrency);
		Assert.NotNull(SaveManager.weaponInstances.GetItemByID("weapon_shotgun_03"));
		// The part's store price is paid; a trailing space adds no empty part.
		Flash("buy_upgrades weapon_assault_rifle_01 part_clip_01 ");
		Assert.True(SaveManager.weaponInstances.GetItemByID("weapon_assault_rifle_01").hasPart("part_clip_01"));
		Assert.Equal(400, save.softCurrency);
		Flash("buy_pack pack_01 300 0");
		Assert.Equal((10, 2), (SaveManager.inventory.GetItemByID("medikit_01").Quantity, SaveManager.inventory.GetItemByID("airstrike_02").Quantity));
		// The exchange costs 10 gold (the balance stops at 0) and gives 1000 cash.
		Flash("buy_bank_item sc_exchange_01");
		Assert.Equal("_global.setPlayerInfo(1, 0, 1100, 0, \"Private\", 75)", Last());
		Flash("buy_equip armor_02 100 0 0");
		Assert.Equal("_global.setPlayerBackpack(\"weapon_assault_rifle_01\", \"weapon_sniper_rifle_01\", \"armor_02\")", Last());

		// An unknown id sends nothing.
		Flash("update_store_item nothing");
		Assert.Equal("_global.setPlayerBackpack(\"weapon_assault_rifle_01\", \"weapon_sniper_rifle_01\", \"armor_02\")", Last());
		Flash("update_store_item weapon_shotgun_03");
		Assert.StartsWith("_global.setStoreItem(\"weapons\", \"weapon_shotgun_03\", 1, \"Shotgun\", 2, \"0\", \"weapon_shotgun_03\", \"\", \"\", \"\", 0, \"inventory\"", Last());
		NoErrors();
	}

	[Fact]
	public void EquippingAWeaponOfTheOtherSlotSwapsThem()
	{
		Menu();
		Flash("buy_weapon weapon_shotgun_03 0 20", "equip_weapon weapon_shotgun_03 0");
		Assert.Equal(new[] { "weapon_shotgun_03", "weapon_sniper_rifle_01" }, SaveManager.backpack.weapons.Select(w => w.ID));
		Flash("equip_weapon weapon_sniper_rifle_01 0");
		Assert.Equal(new[] { "weapon_sniper_rifle_01", "weapon_shotgun_03" }, SaveManager.backpack.weapons.Select(w => w.ID));
		// Not a weapon: nothing changes.
		Flash("equip_weapon armor_02 1");
		Assert.Equal(new[] { "weapon_sniper_rifle_01", "weapon_shotgun_03" }, SaveManager.backpack.weapons.Select(w => w.ID));
		NoErrors();
	}

	[Fact]
	public void UnpaidPurchaseShowsTheFailBoxAndAddsNothing()
	{
		Menu();
		Flash("request_bank_items");
		Assert.Equal("_root.reloadBankContainer(\"\")", Last());
		// No product is on sale and the exchange has a price: no pack is offered.
		Flash("request_iaps_for_item medikit_01 5");
		Assert.Equal("_root.setIapsForItem(\"\", \"\")", Last());

		Flash("panel_action hc_pack_01 iap default");
		Program.Wait(0.5f);
		Assert.Equal("_global.runMessageBox(\"PURCHASE FAILED\", \"The purchase could not be completed.\", \"OK\", \"\", \"true\", \"purchase_fail\")", Last());
		Assert.Equal(10, SaveManager.instance.hardCurrency);
		// An unknown item or a short command starts no purchase.
		Flash("panel_action nothing iap default", "panel_action hc_pack_01 iap");
		Assert.Single(TestGame.Log, line => line.StartsWith("IAP -> Buy product"));
		NoErrors();

		// Only this test's own call lets the billing stand-in sell: the pack's gold arrives.
		CInAppPurchase.succeedNextPurchase = true;
		Flash("panel_action hc_pack_01 iap default");
		Program.Wait(0.5f);
		Assert.Equal(60, SaveManager.instance.hardCurrency);
		Assert.Contains("applying reward for purchase hc_pack_01", TestGame.Log);
	}

	[Fact]
	public void SettingsSwitchTheAudioAndAreSentBack()
	{
		Menu();
		Flash("setting_switched sound off", "setting_switched music off", "setting_switched controls on", "get_player_info");
		Assert.Equal("_global.setPlayerSettings(\"off\", \"off\", \"on\")", Last());
		Assert.Equal(0f, AudioListener.volume);
		Assert.True(GameObject.Find("MusicController").GetComponent<AudioSource>().mute);
		// Any state but "on" is off; an unknown setting is ignored.
		Flash("setting_switched sound ON", "setting_switched volume on", "get_player_info");
		Assert.Equal("_global.setPlayerSettings(\"off\", \"off\", \"on\")", Last());
		NoErrors();
	}

	[Fact]
	public void MenuFlowCommandsReachTheirCode()
	{
		Menu();
		Flash("enable_map 0");
		Assert.False(GameObject.Find("map_background").renderer.enabled);
		Flash("enable_map 1");
		Assert.True(GameObject.Find("map_background").renderer.enabled);
		Flash("play_sound Sound.EquipWeapon");
		Assert.Equal("EquipWeapon", GameObject.Find("One shot audio").GetComponent<AudioSource>().clip.name);
		MusicController.Instance.enabled = false;
		Flash("resume_music_if_paused");
		Assert.True(MusicController.Instance.enabled);
		// The analytics events carry the chapter, the pack's gold and the weapon's price.
		Flash("log_analytics ev info", "log_analytics_buyiap hc_pack_01 2", "log_analytics_buyweapon weapon_shotgun_03 shop");
		Assert.Contains("CFlurry: analytics off, event not sent: ev info 1", TestGame.Log);
		Assert.Contains("CFlurry: analytics off, event not sent: FC_IAP_CLICKED hc_pack_01 50 2", TestGame.Log);
		Assert.Contains("CFlurry: analytics off, event not sent: FC_WEAPON_PURCHASED weapon_shotgun_03 1 20", TestGame.Log);
		Flash("debug_log hello", "on_open_store bank", "get_free_gold", "get_more_games");
		Assert.Contains("[Scaleform]: hello", TestGame.Log);
		Assert.Contains("OnOpenStore bank", TestGame.Log);
		Assert.Contains("TapjoyInterface: offers off, offer wall not shown", TestGame.Log);
		Assert.Contains(TestGame.Log, line => line.StartsWith("[engine] open URL market://"));
		Vector3 map = GameObject.Find("map_background").transform.localPosition;
		Flash("scroll_map 100 50");
		Assert.Equal("_root.MoveMap(100, 50)", Last());
		Assert.NotEqual(map, GameObject.Find("map_background").transform.localPosition);

		// The rating box's OK pays 5 gold.
		Flash("message_box_button_pressed 1 rategame");
		Program.Wait(0.5f);
		Assert.Equal("_global.setPlayerInfo(1, 15, 1000, 0, \"Private\", 75)", Last());

		Flash("openfeint_pressed", "request_exitprompt");
		Assert.Equal("_global.runMessageBox(\"EXIT\", \"Do you want to quit the game?\", \"OK\", \"Cancel\", \"true\", \"exitprompt\")", Last());
		// A non-numeric button counts as 0 and quits nothing; a wrong argument count is not logged.
		Flash("message_box_button_pressed x exitprompt", "log_analytics one");
		Program.Wait(0.5f);
		Assert.False(EngineHost.QuitRequested);
		Assert.DoesNotContain(TestGame.Log, line => line.Contains("event not sent: one"));
		NoErrors();
		Flash("message_box_button_pressed 1 exitprompt");
		Program.Wait(0.5f);
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void PassingAChaptersMissionsOpensTheNextThenTheGameFinishedBox()
	{
		Menu();
		// m5 is chapter 1's last open mission: back on the map, chapter 2 opens with the shotgun it unlocks.
		Win("location_1 normal");
		Assert.Equal("_root.showNextChapter(\"weapon_shotgun_03\")", Last());
		Assert.Equal(2, SaveManager.instance.currentChapter.number);

		// With chapter 2's missions passed too, closing an outro shows the game-finished box.
		SaveManager.instance.IncreaseLocationCurrentMissionIndex("location_0");
		SaveManager.instance.IncreaseLocationCurrentMissionIndex("location_1");
		Flash("mission_outro_closed");
		Assert.Equal("_global.runMessageBox(\"CONGRATULATIONS\", \"You have passed all the missions.\", \"OK\", \"\", \"true\", \"gamefinished\")", Last());
	}

	[Fact]
	public void ABoughtScopeIsOnItsWeaponInTheMission()
	{
		Menu();
		Flash("buy_upgrades weapon_assault_rifle_01 part_scope_01", "play_location_mission location_1 normal");
		Assert.True(TestGame.Until(() => PlayerBehaviour.m_Instance != null && PlayerBehaviour.m_Instance.getCurrentWeapon() != null));
		Assert.NotNull(PlayerBehaviour.m_Instance.getCurrentWeapon().transform.FindChild("dummy_scope/part_scope_01(Clone)"));
	}

	[Fact]
	public void PurchasesAndProgressSurviveARestart()
	{
		string work = Menu();
		Flash("buy_weapon weapon_shotgun_03 0 5", "buy_upgrades weapon_assault_rifle_01 part_scope_01", "equip_weapon weapon_shotgun_03 1");
		Win("location_1 normal");
		Program.Wait(4);

		Menu(work);
		SaveManager save = SaveManager.instance;
		Assert.Equal((2, 5, 700), (save.currentChapter.number, save.hardCurrency, save.softCurrency));
		Assert.Equal(new[] { "weapon_assault_rifle_01", "weapon_shotgun_03" }, SaveManager.backpack.weapons.Select(w => w.ID));
		Assert.True(SaveManager.weaponInstances.GetItemByID("weapon_assault_rifle_01").hasPart("part_scope_01"));
		// m5 passed: location_1 is at m6, which chapter 2 opens.
		Flash("get_location_mission location_1 normal");
		Assert.StartsWith("_root.showMission(\"location_1\", \"Helicopter\"", Last());
	}
}
