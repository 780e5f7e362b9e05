using System.Globalization;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

public class DataTests
{
	[Fact]
	public void SettingsAndStorePackagesFeedTheMissionsTheStoreAndTheWeapons()
	{
		// The data's numbers read the same on a device whose locale writes a decimal comma.
		try
		{
			foreach (string culture in new[] { "", "de-DE" })
			{
				TestGame.Fresh();
				CultureInfo.CurrentCulture = new CultureInfo(culture);
				List<MissionData> missions = Config.instance.GetLocationDataForID("location_0").missions;
				Assert.Equal("m1", missions[0].id_string);
				Assert.Equal(100, missions[0].reward_per_mission.soft);
				Assert.Equal(1.5f, missions.Find(m => m.id_string == "m4").covers[0].defenceCoeff);
				Assert.Equal(100, Config.store.GetItemByID("medikit_01").PriceSoft);
				Assert.Equal(0.3f, Config.playerHitsReactionData.m_max_hit_damage_camera_delta);
				float reloadTime = 0;
				Assert.True(Config.weaponsCollection.GetItemByID("weapon_assault_rifle_01").updateFloatParameter("m_reloadTime", ref reloadTime));
				Assert.Equal(2.2f, reloadTime);
			}
		}
		finally
		{
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		}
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
