using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

public class DataTests
{
	[Fact]
	public void SettingsAndStorePackagesFeedTheMissionsTheStoreAndTheWeapons()
	{
		TestGame.Fresh();
		MissionData m1 = Config.instance.GetLocationDataForID("location_0").missions[0];
		Assert.Equal("m1", m1.id_string);
		Assert.Equal(100, m1.reward_per_mission.soft);
		Assert.Equal(100, Config.store.GetItemByID("medikit_01").PriceSoft);
		float reloadTime = 0;
		Assert.True(Config.weaponsCollection.GetItemByID("weapon_sniper_rifle_01").updateFloatParameter("m_reloadTime", ref reloadTime));
		Assert.Equal(3f, reloadTime);
	}

	[Fact]
	public void AFreshSaveManagerReadsBackWhatWasSaved()
	{
		string work = TestGame.Fresh();
		SaveManager save = SaveManager.instance;
		save.softCurrency = 1234;
		save.hardCurrency = 56;
		SaveManager.inventory.AddItem("weapon_shotgun_03", 1);
		SaveManager.backpack.EquipWeapon("weapon_shotgun_03", 1);
		SaveManager.gameStatistic.addStatisticValue("kills", 7);
		save.IncreaseLocationCurrentMissionIndex("location_0");
		save.Save();
		Assert.DoesNotContain("modwarsniper_save", File.ReadAllText(Path.Combine(work, Const.SAVE_FILENAME)));

		EngineHost.Reset();
		Program.Setup(work);
		Assert.NotSame(save, SaveManager.instance);
		Assert.Equal(1234, SaveManager.instance.softCurrency);
		Assert.Equal(56, SaveManager.instance.hardCurrency);
		Assert.NotNull(SaveManager.inventory.GetItemByID("weapon_shotgun_03"));
		Assert.Equal("weapon_shotgun_03", SaveManager.backpack.weapons[1].ID);
		Assert.Equal(7, SaveManager.gameStatistic.getStatisticValue("kills"));
		Assert.Equal(1, SaveManager.instance.GetLocationCurrentMissionIndex("location_0"));
	}

	[Fact]
	public void AnUnreadableSaveStartsANewGame()
	{
		string work = TestGame.Fresh();
		File.WriteAllText(Path.Combine(work, Const.SAVE_FILENAME), "not a save");
		Assert.Equal(Config.instance.GetInitialReward().soft, SaveManager.instance.softCurrency);
		Assert.True(SaveManager.instance.needToLoadFirstTutorialMission);
	}
}
