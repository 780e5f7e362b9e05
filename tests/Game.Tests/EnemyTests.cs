/*
 * Each test starts one mission, waits for an active enemy with the wanted component, and hurts it
 * by sending onHit to a chosen part. It then checks health fractions, death, the kill statistics
 * and removal from EnemiesManager's active list. TestGame.Until with a condition that is always
 * false just runs frames for a fixed time. The marker test reads private arrays of EnemiesMarkers
 * by reflection.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

// The enemy kinds of missions m4 (soldiers with covers and a jeep), m5 (a rocketeer and a tank) and m6 (a helicopter).
public class EnemyTests
{
	static T Enemy<T>(float seconds = 20f) where T : Component
	{
		T found = null;
		// The lambda stores its last result in found, so the enemy seen when the wait ends is
		// returned; Select gives null for enemies without T, and FirstOrDefault skips those.
		TestGame.Until(() => (found = EnemiesManager.Instance.ActiveEnemies.Select(e => e.GetComponent<T>()).FirstOrDefault(c => c != null)) != null, seconds);
		Assert.NotNull(found);
		return found;
	}

	static void Hit(Transform part, float damage, WeaponParameters.WeaponType weapon = WeaponParameters.WeaponType.Gun)
	{
		// RequireReceiver makes Unity log an error when nothing on the part handles onHit, which
		// shows up a wrong part name.
		part.SendMessage("onHit", HitParametersObject.create(damage, weapon), SendMessageOptions.RequireReceiver);
	}

	static Transform Part(Component enemy, string name)
	{
		// The true argument includes inactive children; First throws when no child has the name.
		return enemy.GetComponentsInChildren<Transform>(true).First(t => t.name == name);
	}

	static Transform Body(Component enemy)
	{
		return enemy.GetComponentsInChildren<EnemyTargetBehaviour>(true).First(t => t.bodyPart == HitParametersObject.BodyPart.Body).transform;
	}

	[Fact]
	public void ARocketeerFiresRocketsAndAWoundedSoldierDiesOnce()
	{
		TestGame.Mission("m5");
		EnemyBehaviourHuman rocketeer = Enemy<EnemyBehaviourHuman>();
		Assert.True(TestGame.Until(() => TestGame.Loaded("rocket(Clone)"), 40f));
		int kills = GameStatistics.getValue("kills");
		Hit(Body(rocketeer), 5f);
		// The 5 hit leaves 10 of 15 health, so the fraction is 10/15 ≈ 0.667; the second 20 hit
		// lands on a dead soldier and must not add a second kill.
		Assert.Equal(10f / 15f, rocketeer.GetHealthPercentage(), 3);
		Hit(Body(rocketeer), 20f);
		Hit(Body(rocketeer), 20f);
		Assert.True(rocketeer.Dead);
		Assert.Equal(kills + 1, GameStatistics.getValue("kills"));
	}

	[Fact]
	public void AJeepDrivesItsRouteStopsWhenItsDriverDiesAndCountsOneKill()
	{
		TestGame.Mission("m4");
		EnemyModelJeep jeep = Enemy<EnemyModelJeep>();
		Transform body = jeep.GetJeep().transform;
		Vector3 start = body.position;
		Assert.True((GameObject.Find("road_0").transform.position - start).magnitude < 3f);
		// Always false, so this runs three seconds of frames, in which the jeep must move more
		// than one unit along x.
		TestGame.Until(() => false, 3f);
		Assert.True(body.position.x > start.x + 1f);
		Hit(Body(jeep.GetDriver().transform), 50f);
		// Two seconds let the jeep come to rest after its driver dies, and the next second must
		// leave its position exactly the same.
		TestGame.Until(() => false, 2f);
		Vector3 stopped = body.position;
		TestGame.Until(() => false, 1f);
		Assert.Equal(stopped, body.position);

		int kills = GameStatistics.getValue("kills");
		EnemyInstance instance = jeep.GetComponent<EnemyInstance>();
		Hit(Part(jeep, "engine_collider"), 100f);
		// Hits on the burnt jeep count nothing.
		Hit(Part(jeep, "engine_collider"), 100f);
		Assert.Equal(kills + 1, GameStatistics.getValue("kills"));
		// The burnt jeep must leave the active list within seven seconds.
		Assert.True(TestGame.Until(() => !EnemiesManager.Instance.ActiveEnemies.Contains(instance), 7f));
	}

	[Fact]
	public void ATankFollowsItsPathAndTwoKillingHitsInOneFrameCountOneDeath()
	{
		TestGame.Mission("m5");
		EnemyBehaviourTank tank = Enemy<EnemyBehaviourTank>(30f);
		Vector3 start = tank.transform.position;
		TestGame.Until(() => false, 2f);
		Assert.NotEqual(start, tank.transform.position);
		int kills = GameStatistics.getValue("kills");
		Hit(Part(tank, "hull"), 100f);
		// 100 damage leaves 50 of 150 health, so the fraction is 50/150 ≈ 0.333.
		Assert.Equal(50f / 150f, tank.GetHealthPercentage(), 3);
		Hit(Part(tank, "hull"), 100f);
		// No frame runs between the two killing hits, so the dead tank takes a second killing hit
		// in the same frame; the kill count rises by only one and the tank leaves the active list
		// at once.
		Hit(Part(tank, "hull"), 100f);
		Assert.True(tank.Dead);
		Assert.Equal(kills + 1, GameStatistics.getValue("kills"));
		Assert.DoesNotContain(tank.GetComponent<EnemyInstance>(), EnemiesManager.Instance.ActiveEnemies);
	}

	[Fact]
	public void AHelicopterFiresARocketAlongASplineAndOnlyALauncherHurtsItsBody()
	{
		TestGame.Mission("m6");
		EnemyBehaviourHelicopter helicopter = Enemy<EnemyBehaviourHelicopter>();
		Assert.True(TestGame.Until(() => TestGame.Loaded("helicopter_rocket(Clone)"), 30f));
		Assert.NotNull(GameObject.Find("helicopter_rocket(Clone)").GetComponent<SplineController>());
		Hit(Part(helicopter, "helicopter_body"), 50f);
		// A gun hit on the body leaves health at the full fraction of 1.
		Assert.Equal(1f, helicopter.GetHealthPercentage());
		Hit(Part(helicopter, "helicopter_body"), 50f, WeaponParameters.WeaponType.Launcher);
		Hit(Part(helicopter, "pitch_collider"), 50f);
		Assert.True(helicopter.Dead);
		// The statistic starts from a fresh save, so exactly one takedown is expected.
		Assert.Equal(1, GameStatistics.getValue("takedown_helicopters"));
	}

	[Fact]
	public void MissionCoversTakeFreeSpotsAndABlownCoverLeavesItsNodeWithout()
	{
		TestGame.Mission("m4");
		EnemyCover[] covers = UnityEngine.Object.FindObjectsOfType(typeof(EnemyCover)).Cast<EnemyCover>().ToArray();
		Assert.Equal(2, covers.Length);
		Assert.NotEqual(covers[0].transform.position, covers[1].transform.position);
		// The node within two units of the first cover must report that it has cover before the
		// box is blown.
		NavigationNode node = UnityEngine.Object.FindObjectsOfType(typeof(NavigationNode)).Cast<NavigationNode>().First(n => (n.transform.position - covers[0].transform.position).magnitude < 2f);
		Assert.True(node.HaveCover());
		Transform box = Part(covers[0], "box");
		// The mission's defence coefficient 1.5 makes a 20 hit take only two thirds of the box's 20.
		Hit(box, 20f);
		Assert.False(covers[0].Exploded);
		// Each 20 hit does 20 / 1.5 ≈ 13.33, so the first leaves about 6.67 and the second goes
		// past the box's 20.
		Hit(box, 20f);
		Assert.True(covers[0].Exploded);
		Assert.False(node.HaveCover());
		Assert.Equal(1, GameStatistics.getValue("destroyed_covers"));
	}

	[Fact]
	public void TheEnemyUnderTheCrosshairShowsItsHealthAndAFiringSoldierGetsAMarker()
	{
		TestGame.Mission("m6");
		EnemyBehaviourHuman soldier = Enemy<EnemyBehaviourHuman>();
		Transform camera = Camera.main.transform;
		Hit(Body(soldier), 4f);
		// The soldier is moved by the offset that puts its body 20 units straight ahead of the
		// camera, under the crosshair; one frame lets the HUD pick the soldier up.
		soldier.transform.position += camera.position + camera.forward * 20f - Body(soldier).position;
		EngineHost.Step(Program.FRAME);
		UIProgressBar bar = GameObject.Find("enemyHealthBar").transform.FindChild("filler").GetComponent<UIProgressBar>();
		Assert.False(bar.IsHidden());
		// A bar value of 0.6 means the 4 hit took four tenths of this soldier's health.
		Assert.Equal(0.6f, bar.Value, 3);
		EnemiesMarkers markers = EnemiesManager.Instance.GetComponent<EnemiesMarkers>();
		Array kinds = (Array)typeof(EnemiesMarkers).GetField("m_textureMarkers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(markers);
		// Looking away hides the bar once its time is up.
		soldier.transform.position += Vector3.right * 30f;
		TestGame.Until(() => false, 1.5f);
		Assert.True(bar.IsHidden());
		// A soldier who fires at the player gets a marker, and his shots draw their trails.
		Assert.True(TestGame.Until(() => kinds.Cast<object>().Any(k => k.ToString() != "None"), 40f));
		// Brought straight in front of the turned camera, the marked soldier's marker stands straight above the crosshair.
		Program.Play("drag 100 0");
		// The same index is used for the marker arrays and for the soldiers under the markers
		// object.
		int marked = Array.FindIndex(kinds.Cast<object>().ToArray(), k => k.ToString() != "None");
		markers.GetComponentsInChildren<EnemyBehaviourHuman>(true)[marked].transform.position = camera.position + camera.forward * 20f;
		EngineHost.Step(Program.FRAME);
		float[] angles = (float[])typeof(EnemiesMarkers).GetField("m_markerAngles", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(markers);
		// The angle is compared with 0 decimal places, so it has to round to 0.
		Assert.Equal(0f, angles[marked], 0);
		Assert.True(TestGame.Until(() => TestGame.Loaded("TRAIL_BULLET(Clone)"), 5f));
		// A marked soldier taken out of the pool while his marker shows leaves no marker behind.
		Assert.True(TestGame.Until(() => kinds.GetValue(marked).ToString() != "None", 40f));
		UnityEngine.Object.Destroy(markers.GetComponentsInChildren<EnemyBehaviourHuman>(true)[marked].gameObject);
		// Unity's Destroy takes effect at the end of the frame, so a second frame is needed before
		// the marker can have cleared.
		EngineHost.Step(Program.FRAME);
		EngineHost.Step(Program.FRAME);
		Assert.Equal("None", kinds.GetValue(marked).ToString());
	}

	[Fact]
	public void ASoldierWithALaserPointerButNoLineMaterialAimsWithoutAnError()
	{
		TestGame.Mission("m6");
		((EnemyTypeDataHuman)Resources.Load("Enemy/Type/rebel1_1", typeof(EnemyTypeData))).m_hasLaserPointer = true;
		EnemyBehaviourHuman soldier = Enemy<EnemyBehaviourHuman>();
		Assert.True(TestGame.Until(() => soldier.Aiming, 40f));
		Assert.NotNull(soldier.GetComponent<EnemyLaserPointer>());
		Assert.DoesNotContain(TestGame.Log, line => line.StartsWith("Exception"));
	}

	[Fact]
	public void ATankShootsAPlayerInViewWithAWallBehindHim()
	{
		TestGame.Mission("m5");
		// The 50 hit is more than the 15 health traced in the rocketeer test, so the rocketeer is
		// out of the fight.
		Hit(Body(Enemy<EnemyBehaviourHuman>()), 50f);
		Enemy<EnemyBehaviourTank>(30f);
		GameObject wall = new GameObject("wall");
		wall.AddComponent<BoxCollider>().size = new Vector3(20f, 5f, 1f);
		wall.layer = LayerMask.NameToLayer("Collision Geometry");
		// The wall is 20 wide, sits five units behind the player on the collision layer, and is
		// given three seconds before the player's health is watched.
		wall.transform.position = PlayerBehaviour.m_Instance.transform.position + Vector3.back * 5f;
		TestGame.Until(() => false, 3f);
		float health = PlayerBehaviour.m_Instance.currentHealth;
		Assert.True(TestGame.Until(() => PlayerBehaviour.m_Instance.currentHealth < health, 25f));
	}
}
