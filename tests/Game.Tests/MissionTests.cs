/*
 * Drives the game as a player would, through Program.Play gestures and waits, and checks what the
 * player, weapon, enemies, HUD, session and save data show afterwards. Mission begins almost every
 * test from TestGame.Fresh and returns only after the loading screen's tap has set the time scale
 * back to 1, so each test starts in live play. The static properties read the singletons again on
 * every access. Several tests change weapon parameters or enemy type assets in place, or write
 * private fields through Set, to force a case that normal play would reach only by chance.
 */
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

// Playing a mission through the HUD's controls, from a fresh start as the host joins the game.
public class MissionTests
{
	/// <summary>
	/// A getter runs on every access, so each property reads whatever its singleton holds at that
	/// moment, including after Mission loads a new scene.
	/// </summary>
	static PlayerBehaviour Player { get { return PlayerBehaviour.m_Instance; } }
	/// <summary>
	/// Follows the player's current weapon, so after a weaponChangeButton press it is the second
	/// weapon and Hit takes that weapon's parameters.
	/// </summary>
	static WeaponBehaviour Weapon { get { return Player.getCurrentWeapon(); } }
	static HUD_ControlsEventsHandling Hud { get { return HUD_ControlsEventsHandling.Instance; } }

	/// <summary>
	/// Reads a HUD label by a path below the HUD object, such as "reloadButton/ammoCounter". A
	/// missing HUD or child gives null and ends in a NullReferenceException, not in an empty
	/// string.
	/// </summary>
	static string Text(string path)
	{
		return GameObject.Find("HUD").transform.FindChild(path).GetComponent<SpriteText>().Text;
	}

	// A fresh start plays the first mission of the first location; with the tutorial missions passed, the
	// location's current mission is run as the map's play button does. Ends once the tap leaves the loading screen.
	static void Mission(bool passed = false, int location = 0)
	{
		TestGame.Fresh();
		// Loading Intro starts the game's own flow, and Tap then waits for the first level's
		// loading screen.
		EngineHost.LoadScene("Intro");
		Tap();
		if (passed)
		{
			TestGame.PassTutorial();
			SessionData.instance.RunLevel(Config.instance.allLocationData[location].currentMission, false);
			// Waits for PlayerEngine to unload first, so that Tap's check for a loaded HUD and a
			// stopped clock applies to the level being started and not to the one being left.
			Assert.True(TestGame.Until(() => !TestGame.Loaded("PlayerEngine")));
			Tap();
		}
		// Gives the level half a second of play after the tap before the test acts.
		Program.Wait(0.5f);
	}

	// The loading screen pauses the loaded level until a tap.
	static void Tap()
	{
		// Until's result is asserted, so a loading screen that never comes fails the test instead
		// of letting it run on.
		Assert.True(TestGame.Until(() => TestGame.Loaded("HUD") && Time.timeScale == 0f));
		Program.Play("click");
		// Checked with no wait: the click must restart time at once.
		Assert.Equal(1f, Time.timeScale);
	}

	static int Quantity(string id)
	{
		InventoryItem item = SaveManager.backpack.GetItemByID(id);
		// An item the backpack doesn't hold reads as 0, so a used-up stack and a missing one look
		// the same.
		return item != null ? item.Quantity : 0;
	}

	static void Set(object target, string field, object value)
	{
		// GetField with NonPublic | Instance finds only fields declared on the object's own
		// runtime type. A misspelt name makes GetField return null, and SetValue then throws. A
		// value of the wrong type makes SetValue throw ArgumentException.
		target.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(target, value);
	}

	static HitParametersObject Hit(float damage, HitParametersObject.BodyPart part = HitParametersObject.BodyPart.Body)
	{
		// The damage goes to onHit or OnHit as given. The weapon parameters come from whatever
		// weapon is current when Hit is called, which is how the sniper-rifle test gets its kill
		// counted under that weapon. The body part defaults to Body.
		HitParametersObject hit = HitParametersObject.create(HitParametersObject.m_identity, Vector3.zero, damage, Weapon.getCurrentParams());
		hit.m_bodyPart = part;
		return hit;
	}

	// The first mission's middle soldier, once he stands at his fire node straight ahead of pos_02: in front of the
	// spawn nodes (z 64), where a soldier may stand still before he runs, behind another one spawned there.
	static EnemyBehaviourHuman SoldierAhead()
	{
		EnemyInstance target = null;
		Vector3 last = Vector3.zero;
		Assert.True(TestGame.Until(() =>
		{
			// The soldier wanted is on the centre line (|x| < 0.1) and ahead of z 60, so one still
			// standing at the spawn nodes around z 64 doesn't match.
			target = EnemiesManager.Instance.ActiveEnemies.Find(e => !e.IsDead() && Mathf.Abs(e.transform.position.x) < 0.1f && e.transform.position.z < 60f);
			// A soldier counts as standing only when two polls in a row find him at the same
			// position. A different soldier, or one still moving, gives a different position and
			// resets the check.
			bool still = target != null && target.transform.position == last;
			last = target != null ? target.transform.position : Vector3.zero;
			return still;
		}));
		// Returns null if the soldier found has no EnemyBehaviourHuman.
		return target.GetComponent<EnemyBehaviourHuman>();
	}

	[Fact]
	public void StartPutsThePlayerAtTheStartWithTheBackpackWeaponsFullHealthAndTheFirstWave()
	{
		Mission(true);
		// With the tutorial passed, the first location's current mission is m4.
		Assert.Equal("m4", SessionData.instance.missionData.id_string);
		// m4 names its start position (0); with none, the game starts at 1, as m1 does.
		Assert.Equal(0, PlayerEngineBehaviour.Instance.CurrentPositionID);
		// Position IDs start one below the node names: ID 0 is the pos_01 node, and ID 1 is
		// pos_02, as the move test checks.
		Assert.Equal(GameObject.Find("PlayerEngine/pos_01/player").transform.position, Player.transform.position);
		Assert.Equal(Config.commonSettings.PlayerHealth, Player.currentHealth);
		Assert.Equal(100, Player.armorPercent);
		Assert.Equal("100", Text("health/hpBar/hp_text"));
		Assert.Equal(0, Player.currentWeaponID);
		Assert.Equal("weapon_assault_rifle_01", Weapon.m_weaponItemID);
		// By the time Mission returns, the first wave has already spawned.
		Assert.NotEmpty(EnemiesManager.Instance.ActiveEnemies);
		Assert.Equal(GameplayManager.Status.Playing, GameplayManager.m_Instance.status);
	}

	[Fact]
	public void AShotInTheCrosshairHitsThroughTheRayWithRangeFallOffAndAKillingHeadshotCounts()
	{
		// Without the tutorial passed this is m1, whose tutorial first locks every control.
		Mission();
		// The tutorial's first step locks the controls; its second asks for a shot.
		Assert.True(TestGame.Until(() => GameObject.Find("fireButton").GetComponent<UIButton>().enabled, 5f));
		EnemyBehaviourHuman soldier = SoldierAhead();
		WeaponParameters p = Weapon.getCurrentParams();
		// Semi-automatic means one shot per press, and no wander sends the shot straight along the
		// crosshair ray.
		p.m_isFullAutomatic = false;
		p.m_wanderCoefMin = p.m_wanderCoefMax = 0f;
		// m_damage1 applies at the first effective range and m_damage2 at the second. The expected
		// damage below is read between them by squared distance.
		p.m_damage1 = 2f;
		p.m_damage2 = 1f;
		// Ranges of 10 and 1000 m, as the weapon squares them when it starts, and no spread yet.
		Set(Weapon, "m_effectiveRange1Sqr", 100f);
		Set(Weapon, "m_effectiveRange2Sqr", 1000000f);
		Set(Weapon, "m_wanderCurrentCoef", 0f);
		// Worked out before the shot, while the soldier stands still, because the expected damage
		// depends on it.
		float distance = Vector3.Distance(Camera.main.transform.position, soldier.GetComponent<EnemyModelHuman>().HeadCollider.transform.position) - 0.15f;
		int bullets = Weapon.GetBullets();

		Program.Play("press fireButton");
		Program.Play("release fireButton");
		Program.Play("press fireButton");
		Program.Play("release fireButton");

		// One shot per press for a semi-automatic weapon, and the cooldown swallows the second press.
		Assert.Equal(bullets - 1, Weapon.GetBullets());
		// With ranges of 10 and 1000 m, a head 20 m away gives 2 - (400 - 100) / 999900 ≈ 1.9997.
		// The difference m_damage1 - m_damage2 is 1, so the fraction needs no factor.
		float damage = 2f - (distance * distance - 100f) / (1000000f - 100f);
		// The headshot coefficient scales the damage, and the health fraction is compared to two
		// decimal places.
		Assert.Equal(1f - damage * p.m_damageHeadshotCoef / soldier.GetStartHealth(), soldier.GetHealthPercentage(), 2);

		// Any distance now deals 100 before the headshot coefficient, enough for the kill.
		p.m_damage1 = p.m_damage2 = 100f;
		// Waits one shot's duration so that the cooldown doesn't swallow this press.
		Program.Wait(p.m_shotDuration);
		Program.Play("press fireButton");
		Program.Play("release fireButton");
		Assert.True(soldier.GetComponent<EnemyInstance>().IsDead());
		Assert.Equal(1, SessionData.instance.kill_human);
		Assert.Equal(1, SessionData.instance.headshots_total);
		// The headshot kill is announced in the low message slot.
		Assert.Equal(TextManager.getString("headshot"), Text("messageLow"));
	}

	[Fact]
	public void FullAutoFiresWhileHeldAndFireIsIgnoredWhileMoving()
	{
		Mission(true);
		Program.Play("press fireButton");
		Program.Wait(1f);
		Program.Play("release fireButton");
		// Holding fire for one second of full-auto fire leaves 18 to 22 rounds. The range allows
		// for where the shots fall in the frames.
		Assert.InRange(Weapon.GetBullets(), 18, 22);
		// The HUD's ammo counter shows the same count as the weapon.
		Assert.Equal(Weapon.GetBullets().ToString(), Text("reloadButton/ammoCounter"));

		int bullets = Weapon.GetBullets();
		Program.Play("press moveRightButton");
		// Movement starts on the press, with no wait.
		Assert.True(PlayerEngineBehaviour.Instance.isMoving);
		Program.Play("press fireButton");
		Program.Wait(0.3f);
		Program.Play("release fireButton");
		// A press while moving spends no round.
		Assert.Equal(bullets, Weapon.GetBullets());
	}

	[Fact]
	public void ALauncherThatFiresOnReleaseShowsItsPathWhileHeldAndEndsAReloadUnderTheHeldButton()
	{
		Mission(true);
		WeaponParameters p = Weapon.getCurrentParams();
		p.m_weaponType = WeaponParameters.WeaponType.Launcher;
		p.m_shootByReleaseFireButton = true;
		LineRenderer path = new GameObject("path").AddComponent<LineRenderer>();
		// The weapon draws its path on this new renderer and launches from that renderer's own
		// transform.
		Set(Weapon, "m_launchPathRenderer", path);
		Set(Weapon, "m_projectileLaunchPosition", path.transform);
		Program.Wait(0.1f);
		// A new LineRenderer starts enabled, so finding it off after 0.1 s shows that the weapon
		// hides the path while fire isn't held.
		Assert.False(path.enabled);
		Program.Play("press fireButton");
		Program.Wait(0.1f);
		// Fire is pressed and never released, so with fire-on-release nothing has been fired yet.
		Assert.True(path.enabled);

		// Leaves one round, because a full clip isn't reloaded.
		Set(Weapon, "m_bullets", 1);
		Program.Play("press reloadButton");
		// The reload must finish while fire is still held, allowing 0.2 s beyond the reload time.
		Program.Wait(p.m_reloadTime + 0.2f);
		Assert.False(Player.IsReloading());
	}

	[Fact]
	public void ReloadSwitchScopeCoverAndMoveEachTakeTheirAnimationsTime()
	{
		Mission(true);
		// A full clip is not reloaded.
		Program.Play("press reloadButton");
		Assert.False(Player.IsReloading());
		// Spends some rounds so that the reload has something to refill.
		Program.Play("press fireButton");
		Program.Wait(0.3f);
		Program.Play("release fireButton");
		Program.Play("press reloadButton");
		Assert.True(Player.IsReloading());
		Program.Wait(Weapon.getCurrentParams().m_reloadTime + 0.2f);
		// The current weapon's clip holds 30.
		Assert.Equal(30, Weapon.GetBullets());

		Program.Play("press weaponChangeButton");
		Program.Wait(1f);
		Assert.Equal(1, Player.currentWeaponID);
		Program.Play("press scopeButton");
		Program.Wait(0.3f);
		Assert.True(Weapon.IsScopeMode);
		// The camera's field of view is compared with the weapon's aiming value to one decimal
		// place.
		Assert.Equal(Weapon.getCurrentParams().m_aimingFov, Camera.main.fov, 1);
		// Turns the scope off before cover is tried, so that cover is entered from plain aim.
		Program.Play("press scopeButton");
		Program.Wait(0.3f);

		Program.Play("press coverButton");
		Program.Wait(0.7f);
		Assert.True(Player.IsInCover());
		Program.Play("press coverButton");
		Program.Wait(0.7f);
		Assert.False(Player.IsInCover());

		Program.Play("press moveRightButton");
		Program.Wait(1.2f);
		// Moving right takes position 0 to 1, which is the pos_02 node.
		Assert.Equal(1, PlayerEngineBehaviour.Instance.CurrentPositionID);
		Assert.Equal(GameObject.Find("PlayerEngine/pos_02/player").transform.position, Player.transform.position);
	}

	[Fact]
	public void CoverTurnsTheScopeOffAndKeepsTheAimWithinThePositionsLimits()
	{
		Mission(true);
		// Aimed as far left as the position allows.
		for (int i = 0; i < 4; i++)
		{
			// Four 100-pixel drags to the left reach the position's left limit, so that forward is
			// the limit's direction.
			Program.Play("drag -100 0");
		}
		Vector3 left = Camera.main.transform.forward;
		Program.Play("press scopeButton");
		Program.Wait(0.3f);
		// The player's own toggle, with the scope on (the HUD's button turns it off first).
		Player.SwitchCover();
		Program.Wait(0.7f);
		// Entering cover turns the scope off by itself, with no HUD press.
		Assert.False(Weapon.IsScopeMode);
		Assert.True(Player.IsSittingInCover());
		Program.Play("drag -100 0");
		// A further drag left in cover leaves the view's x unchanged to three decimals, so the
		// position's limit still holds.
		Assert.Equal(left.x, Camera.main.transform.forward.x, 3);
	}

	[Fact]
	public void LeavingCoverBeforeItsEntryEndsLeavesTheBodyFollowingTheAim()
	{
		Mission(true);
		PlayerEngineBehaviour engine = PlayerEngineBehaviour.Instance;
		// Cover entry is given 1 s and cut off after 0.2 s by an exit of 0.5 s. The 0.6 s wait
		// lets the exit finish.
		engine.EnterCover(1f);
		Program.Wait(0.2f);
		engine.ExitCover(0.5f);
		Program.Wait(0.6f);
		Vector3 body = engine.PlayerTransform.forward;
		Program.Play("drag 50 0");
		Program.Wait(0.5f);
		// After a drag to the right, the body has turned more than 5 degrees toward the new aim,
		// so it isn't left stuck at the interrupted entry's facing.
		Assert.True(Vector3.Angle(body, engine.PlayerTransform.forward) > 5f);
	}

	[Fact]
	public void AKillWithTheSniperRifleCountsUnderIt()
	{
		Mission(true);
		Program.Play("press weaponChangeButton");
		Program.Wait(1f);
		EnemyInstance soldier = null;
		// Polls until any human soldier is active. The assignment inside the condition keeps the
		// one found.
		Assert.True(TestGame.Until(() => (soldier = EnemiesManager.Instance.ActiveEnemies.Find(e => e.GetComponent<EnemyBehaviourHuman>() != null)) != null));
		// The hit is built after the switch, so it carries the second weapon's parameters, and
		// 1000 damage kills outright.
		soldier.GetComponent<EnemyBehaviourHuman>().OnHit(Hit(1000f));
		Assert.Equal(1, GameStatistics.getValue("kill_with_sniperrifle"));
	}

	[Fact]
	public void AMedikitHealsOverTimeAndWithNoneLeftTheBuyPopupSellsOneForSoftCurrency()
	{
		Mission(true);
		// A 150 hit gets past the armour, so health drops below full and the cure has something to
		// heal.
		Player.onHit(Hit(150f));
		float hurt = Player.currentHealth;
		Program.Play("release medikit_01");
		// The cure runs over time, and the button waits for it.
		Program.Play("release medikit_01");
		// Two releases spent only one medikit, because the second came while the cure was running.
		Assert.Equal(1, Quantity("medikit_01"));
		// The cure brings health back to full within five seconds.
		Assert.True(TestGame.Until(() => Player.currentHealth == Config.commonSettings.PlayerHealth, 5f));
		Assert.True(Player.currentHealth > hurt);
		Program.Wait(0.1f);
		Player.onHit(Hit(30f));
		Program.Play("release medikit_01");
		Assert.Equal(0, Quantity("medikit_01"));
		// Waits for the cure to finish. The release after that, with none left, opens the buy
		// popup in the same step.
		Program.Wait(3f);
		Program.Play("release medikit_01");
		Assert.True(TestGame.Loaded("popupBuyItem(Clone)"));
		Assert.Equal("BUY MEDKIT", GameObject.Find("popupBuyItem(Clone)").transform.FindChild("base/title").GetComponent<SpriteText>().Text);
		int soft = SaveManager.instance.softCurrency;
		Program.Play("release buttonOk");
		// Paying with soft currency lowers the balance and puts one medikit back.
		Assert.True(SaveManager.instance.softCurrency < soft);
		Assert.Equal(1, Quantity("medikit_01"));

		// A cure under way when the player dies stops and gives the medikits back.
		Program.Wait(0.1f);
		Player.onHit(Hit(30f));
		Program.Play("release medikit_01");
		Assert.Equal(0, Quantity("medikit_01"));
		Player.onHit(Hit(1000f));
		Program.Wait(0.1f);
		// After death the medikit button is back in its normal state.
		Assert.Equal(UIButton.CONTROL_STATE.NORMAL, GameObject.Find("medikit_01").GetComponent<UIButton>().controlState);
	}

	[Fact]
	public void HitsTakeArmourFirstThenHealthHalvedInCoverAndAtZeroTheMissionIsLost()
	{
		Mission(true);
		Player.onHit(Hit(50f));
		// The whole 50 hit goes to armour, and health stays full.
		Assert.Equal(Config.commonSettings.PlayerHealth, Player.currentHealth);
		Program.Play("press coverButton");
		Program.Wait(0.7f);
		Player.onHit(Hit(300f));
		// The expected loss of 100 fits the 300 hit being halved to 150 in cover and the 50 armour
		// points left after the first hit taking the rest.
		Assert.Equal(Config.commonSettings.PlayerHealth - 100f, Player.currentHealth);
		Player.onHit(Hit(1000f));
		// Health at zero kills the player and fails the mission at once.
		Assert.True(Player.Dead);
		Assert.Equal(GameplayManager.Status.Fail, GameplayManager.m_Instance.status);
		// A hit after death changes nothing.
		Player.onHit(Hit(10f));
		Assert.Equal(GameplayManager.Status.Fail, GameplayManager.m_Instance.status);
	}

	[Fact]
	public void TheCameraEasesItsViewFromWhereItIsAndLooksAtTheGivenPoint()
	{
		Mission(true);
		CameraController camera = CameraController.Instance;
		float fov = Camera.main.fov;
		// Each change is followed by the camera's shift, as the game's calls are.
		camera.SetFOV(fov + 20f, 1f);
		camera.SetShift(Vector3.zero);
		Program.Wait(0.5f);
		float midway = Camera.main.fov;
		camera.SetFOV(fov - 20f, 1f);
		camera.SetShift(Vector3.zero);
		Program.Wait(Program.FRAME);
		// One frame after a new target, the field of view is within 1 below its midway value, so
		// the new ease starts from where the camera is and doesn't jump back to the start.
		Assert.InRange(Camera.main.fov, midway - 1f, midway);

		// The point lies 10 m to the side and 10 m ahead of the camera.
		Vector3 point = Camera.main.transform.position + new Vector3(10f, 0f, 10f);
		camera.StarCameraFOVShiftChange(0.5f);
		camera.SetShift(Vector3.zero);
		camera.LookAt(point);
		Program.Wait(0.6f);
		// After 0.6 s the camera faces the point to within half a degree.
		Assert.InRange(Vector3.Angle(point - Camera.main.transform.position, Camera.main.transform.forward), 0f, 0.5f);
	}

	[Fact]
	public void ASplinePathSlowsTheGameUntilItEndsOrIsDestroyed()
	{
		TestGame.Fresh();
		Transform[] nodes = { new GameObject("a").transform, new GameObject("b").transform };
		SplinePath ended = new GameObject("ended").AddComponent<SplinePath>();
		ended.path = nodes;
		ended.betweenNodeCount = 2;
		// Adding the path slows the game to 0.2 at once.
		Assert.Equal(0.2f, Time.timeScale);
		Program.Wait(0.2f);
		// A path with nodes and betweenNodeCount set ends within the 0.2 s wait, and normal speed
		// comes back.
		Assert.Equal(1f, Time.timeScale);

		SplinePath destroyed = new GameObject("destroyed").AddComponent<SplinePath>();
		destroyed.path = nodes;
		Program.Wait(Program.FRAME);
		// This path has no betweenNodeCount set. Destroying it restores the normal speed too.
		UnityEngine.Object.Destroy(destroyed.gameObject);
		Program.Wait(Program.FRAME);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void WinningTheThirdTutorialMissionPaysItsRewardAndTheTutorialRewardOnce()
	{
		TestGame.Fresh();
		SaveManager save = SaveManager.instance;
		// Two increments move location_0's current mission on twice, making it m3.
		save.IncreaseLocationCurrentMissionIndex("location_0");
		save.IncreaseLocationCurrentMissionIndex("location_0");
		// m5, won while m3 is the first location's current mission, runs the tutorial's third part and pays its 200 alone.
		int soft = save.softCurrency;
		WinWithTheTutorial(Config.instance.allLocationData[1].missions[0]);
		Assert.Equal(soft + 200, save.softCurrency);
		// After the win the game returns to the menu, answers its flash messages and clicks
		// through to the next level.
		Assert.True(TestGame.Until(() => TestGame.Loaded("Menu")));
		Program.Play("flash get_player_info");
		Program.Play("flash get_locations");
		Program.Play("click");
		Assert.True(TestGame.Until(() => !TestGame.Loaded("LoadingScreen")));
		// m3 pays 200, the tutorial 500.
		soft = save.softCurrency;
		WinWithTheTutorial(Config.instance.allLocationData[0].currentMission);
		// 700 is m3's 200 plus the tutorial's 500.
		Assert.Equal(soft + 700, save.softCurrency);
	}

	/// <summary>
	/// Starts the mission, taps through its loading screen, checks that the tutorial is running and
	/// wins at once. The tutorial must have switched itself off within 0.1 s of the win.
	/// </summary>
	static void WinWithTheTutorial(MissionData mission)
	{
		SessionData.instance.RunLevel(mission, false);
		Tap();
		Assert.True(TutorialManager.enabled);
		GameplayManager.m_Instance.ProcessGameEvent(GameplayManager.GameEvent.InstantWin);
		Program.Wait(0.1f);
		Assert.False(TutorialManager.enabled);
	}

	[Fact]
	public void KillingEveryWaveWinsPaysTheRewardAndGoesBackToTheMenu()
	{
		Mission();
		int soft = SaveManager.instance.softCurrency;
		Assert.True(TestGame.Until(() =>
		{
			// Iterates a snapshot, so the loop isn't affected if a kill changes ActiveEnemies.
			// Each poll kills every live enemy until later waves are done, for up to 120 s.
			foreach (EnemyInstance e in EnemiesManager.Instance.ActiveEnemies.ToArray())
			{
				if (!e.IsDead())
					e.GetComponent<EnemyBehaviourHuman>().OnHit(Hit(1000f));
			}
			return GameplayManager.m_Instance.status != GameplayManager.Status.Playing;
		}, 120f));
		Assert.Equal(GameplayManager.Status.Win, GameplayManager.m_Instance.status);
		// The camera controller steps the mission's camera back from the player.
		Assert.True(TestGame.Until(() => Camera.main.transform.localPosition.z < -1.4f, 2f));
		Assert.True(SessionData.instance.isWon);
		int kills = SessionData.instance.kill_human;
		Assert.True(kills > 0);
		Assert.True(SaveManager.instance.softCurrency > soft);
		// The win advances the first location's current mission from m1 to m2.
		Assert.Equal("m2", Config.instance.allLocationData[0].currentMission.id_string);
		// Kills after the end are not counted.
		SessionData.instance.ProcessGameEvent(GameplayManager.GameEvent.EnemyHumanKilled);
		// An EnemyHumanKilled event after the win leaves the count unchanged.
		Assert.Equal(kills, SessionData.instance.kill_human);
		Assert.True(TestGame.Until(() => TestGame.Loaded("LoadingScreen")));
		Assert.True(TestGame.Until(() => TestGame.Loaded("Menu")));
	}

	[Fact]
	public void PauseStopsTimeAndTheHudSettingsSwitchAndForfeitLoses()
	{
		Mission(true);
		Program.Play("press pauseButton");
		Assert.Equal(0f, Time.timeScale);
		// Pausing stops time and disables the HUD in the same step.
		Assert.False(Hud.GetEnabled());
		Program.Play("release buttonResume");
		Program.Wait(0.1f);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Hud.GetEnabled());

		// With a second popup open, closing one keeps the HUD off; closing all resumes play and sound.
		Program.Play("press pauseButton");
		// Opens a second modal popup over the pause menu, so one popup is still open after the
		// first one closes.
		PopupsManager.instance.RunModalPopup(Hud.m_pauseMenu);
		PopupsManager.instance.ClosePopup(GameObject.Find("popupPauseMenu(Clone)"));
		Assert.False(Hud.GetEnabled());
		PopupsManager.instance.CloseAllPopups();
		Program.Wait(0.1f);
		// Compares the time scale and the listener volume together; both must be back at 1.
		Assert.Equal((1f, 1f), (Time.timeScale, AudioListener.volume));
		Assert.True(Hud.GetEnabled());

		Program.Play("press pauseButton");
		Program.Play("release buttonSettings");
		Program.Wait(0.1f);
		bool sound = SaveManager.instance.settingsSound;
		Program.Play("release buttonSound");
		// The sound setting flips on a single release.
		Assert.NotEqual(sound, SaveManager.instance.settingsSound);
		// The toggle shows it: state 0 is On, 1 Off.
		Assert.Equal(sound ? 1 : 0, GameObject.Find("buttonSound").GetComponent<UIStateToggleBtn>().state);
		Program.Play("release buttonClose");
		Program.Wait(0.1f);
		Program.Play("release buttonForfeit");
		Program.Wait(0.1f);
		Program.Play("release buttonYes");
		Program.Wait(0.1f);
		// Forfeit and its confirmation end the mission as lost.
		Assert.Equal(GameplayManager.Status.Fail, GameplayManager.m_Instance.status);
	}

	[Fact]
	public void ALevelOpenedWithoutAMissionTakesAMedikitAndAForfeit()
	{
		TestGame.Fresh();
		// Reading the property creates the global manager, because Intro isn't loaded here.
		_ = GlobalManager.instance;
		TestGame.PassTutorial();
		// As the editor plays a level's scene: no mission runs.
		EngineHost.LoadScene("level_1");
		// Only the HUD is awaited, because no loading screen pauses a level opened this way.
		Assert.True(TestGame.Until(() => TestGame.Loaded("HUD")));
		Program.Wait(0.5f);
		Assert.Null(SessionData.instance.missionData);
		int medikits = Quantity("medikit_01");
		Player.onHit(Hit(150f));
		Program.Play("release medikit_01");
		// One medikit is spent even without mission data.
		Assert.Equal(medikits - 1, Quantity("medikit_01"));
		Program.Play("press pauseButton");
		Program.Play("release buttonForfeit");
		Program.Wait(0.1f);
		Program.Play("release buttonYes");
		Assert.Equal(GameplayManager.Status.Fail, GameplayManager.m_Instance.status);
		// No logged line may start with "Exception".
		Assert.DoesNotContain(TestGame.Log, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void TheFirstThreeMissionsRunTheirTutorialAndLaterOnesDoNot()
	{
		Mission();
		Assert.True(TutorialManager.enabled);
		// The first step locks every control: a press on fire does nothing.
		Program.Play("press fireButton");
		// The press during the locked first step starts no shooting.
		Assert.False(Player.IsShooting());
		Assert.True(TestGame.Until(() => GameObject.Find("fireButton").GetComponent<UIButton>().enabled, 5f));
		// The second step opens fire but leaves cover locked.
		Assert.False(GameObject.Find("coverButton").GetComponent<UIStateToggleBtn>().enabled);
		Program.Play("press fireButton");
		Program.Play("release fireButton");
		Assert.True(GameObject.Find("fireButton").GetComponent<UIButton>().enabled);

		// Starts again from fresh with the tutorial passed, which gives m4, a later mission.
		Mission(true);
		Assert.False(TutorialManager.enabled);
		Assert.True(GameObject.Find("coverButton").GetComponent<UIStateToggleBtn>().enabled);
	}

	[Fact]
	public void NoAmmoShowsItsWarningsAndAHighMessageOutranksALowOne()
	{
		Mission(true);
		// Sets the weapon's total, including the clip, to zero.
		Weapon.getCurrentParams().m_bulletsCount = 0;
		Program.Play("press fireButton");
		Program.Play("release fireButton");
		Assert.Equal(TextManager.getString("gameplay_no_ammo"), Text("messageHigh"));
		Assert.Equal(TextManager.getString("gameplay_goto_ammo_box"), Text("messageLow"));
	}

	static T Type<T>(string name) where T : EnemyTypeData
	{
		// Loads a shared enemy type asset. Changes made to it apply to enemies that use it. An
		// asset of another subtype makes the cast throw InvalidCastException.
		return (T)Resources.Load("Enemy/Type/" + name, typeof(EnemyTypeData));
	}

	static float Distance(string name)
	{
		// Measures from the first object GameObject.Find returns under that name, such as a newly
		// spawned clone.
		return Vector3.Distance(GameObject.Find(name).transform.position, Player.transform.position);
	}

	[Fact]
	public void AtTheDispenserTheReserveRefillsAClipAtATimeOnlyInCover()
	{
		// m4 starts at position 0, left of the dispenser at 1.
		Mission(true);
		// No reserve left: the total is what the clip holds.
		WeaponParameters p = Weapon.getCurrentParams();
		// Sets the total equal to what the clip holds, so no reserve is left.
		int clip = p.m_bulletsCount = Weapon.GetBullets();
		Program.Wait(0.1f);
		// The ammo icon on the move-right button shows that the dispenser lies to the right.
		Assert.False(GameObject.Find("HUD/moveRightButton/rightAmmoIcon").GetComponent<UIButton>().IsHidden());
		Program.Play("press moveRightButton");
		// The move takes up to 1.2 s. One more refill interval passes, and the total must stay the
		// same, because there's no refill outside cover.
		Program.Wait(1.2f + p.m_refillOneAmmoTime);
		Assert.True(PlayerEngineBehaviour.Instance.IsRefillerHere());
		Assert.Equal(clip, p.m_bulletsCount);
		Program.Play("press coverButton");
		Program.Wait(0.7f + p.m_refillOneAmmoTime);
		// After cover plus one refill interval, exactly one clip's worth has been added.
		Assert.Equal(clip + p.m_clipSize, p.m_bulletsCount);
		Program.Wait(0.1f);
		Assert.Equal(p.m_clipSize.ToString(), Text("reloadButton/clipCounter"));
	}

	[Fact]
	public void TheAirstrikeKillsThroughItsBlastsAndWithNoneLeftAndNoMoneyTheBankEndsUnpaid()
	{
		Mission(true);
		// A soldier standing still at one of the fire nodes, where the level's airstrike marks its targets (one walking by leaves before his bomb).
		Transform[] marks = GameObject.Find("Airstrike").GetComponentsInChildren<Transform>();
		EnemyInstance soldier = null;
		Vector3 last = Vector3.zero;
		Assert.True(TestGame.Until(() =>
		{
			// A soldier counts only within 0.5 m of a Marker child and at the same spot on two
			// polls in a row, for up to 30 s.
			soldier = EnemiesManager.Instance.ActiveEnemies.Find(e => !e.IsDead() && Array.Exists(marks, m => m.name.StartsWith("Marker") && Vector3.Distance(m.position, e.transform.position) < 0.5f));
			bool still = soldier != null && soldier.transform.position == last;
			last = soldier != null ? soldier.transform.position : Vector3.zero;
			return still;
		}, 30f));
		UIButton airstrike = GameObject.Find("airstrike_02").GetComponent<UIButton>();
		Program.Play("release airstrike_02");
		// The release used the only airstrike.
		Assert.Equal(0, Quantity("airstrike_02"));
		Program.Wait(0.1f);
		// The button stays disabled while the strike runs and comes back to normal within five
		// seconds.
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, airstrike.controlState);
		Assert.True(TestGame.Until(() => TestGame.Loaded("airstrike_explosion(Clone)"), 2f));
		Assert.True(TestGame.Until(() => soldier.IsDead(), 5f));
		Assert.True(SessionData.instance.kill_human > 0);
		Assert.True(TestGame.Until(() => airstrike.controlState == UIButton.CONTROL_STATE.NORMAL, 5f));

		// The airstrike costs hard currency: with none, the bank offers a pack, and billing answers unpaid.
		SaveManager.instance.hardCurrency = 0;
		Program.Play("release airstrike_02");
		Assert.True(TestGame.Loaded("popupBuyIAP(Clone)"));
		Program.Play("release popupBuyIAP(Clone)/items/slot_0/hc_pack_01");
		Assert.True(TestGame.Until(() => TestGame.Loaded("popupIAPResult(Clone)"), 5f));
		Program.Wait(0.1f);
		Assert.Equal(TextManager.getString("iap_result_message_fail"), GameObject.Find("popupIAPResult(Clone)/message").GetComponent<SpriteText>().Text);
		Program.Play("release buttonAction");
		// An unpaid purchase adds neither currency nor airstrikes.
		Assert.Equal((0, 0), (SaveManager.instance.hardCurrency, Quantity("airstrike_02")));
	}

	[Fact]
	public void ASoldiersGrenadeLandsByThePlayerAndItsBlastHurts()
	{
		Mission();
		EnemyTypeDataHuman soldier = Type<EnemyTypeDataHuman>("rebel1_1");
		// The soldier type always throws and its shots deal nothing, so only the grenade can lower
		// the armour.
		soldier.m_grenadeProbability = 1f;
		soldier.m_shotDamage = 0f;
		Assert.True(TestGame.Until(() => TestGame.Loaded("grenade(Clone)"), 30f));
		Assert.True(TestGame.Until(() => TestGame.Loaded("grenade_explosion(Clone)"), 5f));
		Assert.InRange(Distance("grenade_explosion(Clone)"), 0f, 2f);
		Program.Wait(0.2f);
		// Armour drops by the grenade damage truncated to int. A GrenadeDamage of 25.0, for
		// example, would leave 75.
		Assert.Equal(100 - (int)soldier.GrenadeDamage, Player.armorPercent);
	}

	[Fact]
	public void OutOfTimeATimedMissionIsLost()
	{
		Mission(true, 1);
		Assert.Equal(MissionData.TimeLimit.Loose, SessionData.instance.missionData.TimeLimitType);
		// Invulnerability leaves the clock as the only way to lose, within the 125 s poll.
		Player.SetInvulnerable(true);
		Assert.True(TestGame.Until(() => GameplayManager.m_Instance.status != GameplayManager.Status.Playing, 125f));
		Assert.Equal(GameplayManager.Status.Fail, GameplayManager.m_Instance.status);
		Assert.Equal(TextManager.getString("recap_fail_reason_time_out"), SessionData.instance.failReason);
		// The session time ends within the last second of the limit.
		Assert.InRange(SessionData.instance.time, SessionData.instance.missionData.TimeLimitValue - 1f, SessionData.instance.missionData.TimeLimitValue);
		Assert.Equal("00:00", Text("timer"));
	}

	[Fact]
	public void ARocketeerWarnsOfHisRocketThatFliesToThePlayerAndHurts()
	{
		Mission(true, 1);
		// The tank's shots deal nothing, so the armour change below comes only from the rocket.
		Type<EnemyTypeDataTank>("tank_1").m_shotDamage = 0f;
		Assert.True(TestGame.Until(() => Text("messageHigh") == TextManager.getString("missile_threat"), 40f));
		// The launch message follows the threat message within 3 s.
		Assert.True(TestGame.Until(() => Text("messageHigh") == TextManager.getString("missile_launch"), 3f));
		// A rocket that meets the tank on its way blows up there; the first to get through hits the player.
		Assert.True(TestGame.Until(() => TestGame.Loaded("rocket_explosion(Clone)") && Distance("rocket_explosion(Clone)") < 2f, 40f));
		Program.Wait(0.2f);
		// Armour drops by the rocketeer's ShotDamage truncated to int.
		Assert.Equal(100 - (int)Type<EnemyTypeDataHuman>("rocketeer_1").ShotDamage, Player.armorPercent);
	}
}
