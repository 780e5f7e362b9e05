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
	public void AnUnreadableSaveStartsANewGame()
	{
		string work = TestGame.Fresh();
		File.WriteAllText(Path.Combine(work, Const.SAVE_FILENAME), "not a save");
		Assert.Equal(Config.instance.GetInitialReward().soft, SaveManager.instance.softCurrency);
		Assert.True(SaveManager.instance.needToLoadFirstTutorialMission);
	}
}
