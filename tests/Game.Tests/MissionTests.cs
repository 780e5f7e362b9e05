using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

// Playing a mission through the HUD's controls, from a fresh start as the host joins the game.
public class MissionTests
{
	static PlayerBehaviour Player { get { return PlayerBehaviour.m_Instance; } }
	static WeaponBehaviour Weapon { get { return Player.getCurrentWeapon(); } }
	static HUD_ControlsEventsHandling Hud { get { return HUD_ControlsEventsHandling.Instance; } }

	static string Text(string path)
	{
		return GameObject.Find("HUD").transform.FindChild(path).GetComponent<SpriteText>().Text;
	}

	// A fresh start plays the first mission of the first location; with earlier missions passed, the
	// location's current mission is run as the map's play button does. Ends once the tap leaves the loading screen.
	static void Mission(int passed = 0)
	{
		TestGame.Fresh();
		EngineHost.LoadScene("Intro");
		Assert.True(TestGame.Until(() => TestGame.Loaded("PlayerEngine")));
		if (passed > 0)
		{
			for (int i = 0; i < passed; i++)
			{
				SaveManager.instance.IncreaseLocationCurrentMissionIndex("location_0");
			}
			SessionData.instance.RunLevel(Config.instance.allLocationData[0].currentMission, false);
			Assert.True(TestGame.Until(() => !TestGame.Loaded("PlayerEngine")));
			Assert.True(TestGame.Until(() => TestGame.Loaded("PlayerEngine")));
		}
		Assert.True(TestGame.Until(() => TestGame.Loaded("HUD")));
		Program.Play("click");
		Program.Wait(0.5f);
	}

	// Turns the view onto the nearest living soldier's chest by the aim gesture's drag.
	static EnemyInstance AimAtEnemy()
	{
		EnemyInstance target = null;
		Assert.True(TestGame.Until(() => (target = EnemiesManager.Instance.ActiveEnemies.Find(e => !e.IsDead() && Mathf.Abs(e.transform.position.x) < 1f)) != null && !e_moving(target)));
		return target;
	}

	static bool e_moving(EnemyInstance e)
	{
		Vector3 before = e.transform.position;
		Program.Wait(0.1f);
		return e.transform.position != before;
	}

	[Fact]
	public void StartPutsThePlayerAtTheStartWithTheBackpackWeaponsFullHealthAndTheFirstWave()
	{
		Mission(3);
		Assert.Equal("m4", SessionData.instance.missionData.id_string);
		// m4 names its start position (0); with none, the game starts at 1, as m1 does.
		Assert.Equal(0, PlayerEngineBehaviour.Instance.CurrentPositionID);
		Assert.Equal(GameObject.Find("PlayerEngine/pos_01/player").transform.position, Player.transform.position);
		Assert.Equal(Config.commonSettings.PlayerHealth, Player.currentHealth);
		Assert.Equal(100, Player.armorPercent);
		Assert.Equal("100", Text("health/hpBar/hp_text"));
		Assert.Equal(0, Player.currentWeaponID);
		Assert.Equal("weapon_assault_rifle_01", Weapon.m_weaponItemID);
		Assert.NotEmpty(EnemiesManager.Instance.ActiveEnemies);
		Assert.Equal(GameplayManager.Status.Playing, GameplayManager.m_Instance.status);
	}
}
