// The enemy kinds beyond the plain soldiers (rocketeers, jeeps, tanks, helicopters), their paths and types,
// the mission's cover spots and prefabs, and the enemy markers and health bars of a mission level.
using UnityEngine;

static partial class Scenes
{
	// Called by Level once the manager and the soldiers' walkway are in place.
	static void Vehicles(int number, EnemiesManager manager)
	{
		EnemiesManagerData data = (EnemiesManagerData)Resources.Load("Enemy/EnemiesManagerData", typeof(EnemiesManagerData));
		// The grenade's beeps (its prefab comes with the soldiers).
		SetSounds(data.GrenadePrefab.GetComponent<GrenadeHandler>());
		data.JeepExplosionPrefab = Effect("jeep_explosion");
		data.HelicopterExplosionPrefab = Effect("helicopter_explosion");
		data.MuzzleFlashPrefab = Effect("muzzle_flash");
		data.HelicopterRocketPrefab = Projectile("helicopter_rocket");
		// No collisions here: the rocket explodes when its spline brings it down to the ground.
		data.HelicopterRocketPrefab.GetComponent<Projectile>().m_destroyFloorLevelY = 0.5f;
		manager.m_machineHitEffectPrefab = Effect("machine_hit_effect");
		manager.m_helicopterHitEffectPrefab = Effect("helicopter_hit_effect");
		manager.m_jeepDestroyedPrefab = Effect("jeep_destroyed");
		manager.m_heliDestroyedPrefab = Effect("helicopter_destroyed");
		manager.m_helicopterSound = Make.Sound("helicopter");
		manager.m_helicopterShotSound = Make.Sound("helicopter_shot", 0.1f);

		EnemyTypeDataHuman rocketeer = (EnemyTypeDataHuman)Resources.Load("Enemy/Type/rocketeer_1", typeof(EnemyTypeData));
		rocketeer.m_threatStatus = EnemyTypeData.ThreatStatusType.Rocketeer;
		EnemyTypeDataJeep jeep = VehicleType<EnemyTypeDataJeep>("jeep_1");
		jeep.m_model = ScriptableObject.CreateInstance<EnemyModelDataJeep>();
		jeep.m_model.m_model = JeepModel();
		EnemyTypeDataTank tank = VehicleType<EnemyTypeDataTank>("tank_1");
		tank.m_model = ScriptableObject.CreateInstance<EnemyModelDataTank>();
		tank.m_model.m_model = TankModel();
		EnemyTypeDataHelicopter helicopter = VehicleType<EnemyTypeDataHelicopter>("helicopter_1");
		helicopter.m_model = ScriptableObject.CreateInstance<EnemyModelDataHelicopter>();
		helicopter.m_model.m_model = HelicopterModel();

		// The jeeps' road: a spawn node on the left, then three nodes across the ground, linked in a row.
		GameObject road = Make.Obj("jeep_mesh");
		road.AddComponent<NavigationPath>();
		NavigationNode previous = null;
		for (int i = 0; i < 4; i++)
		{
			GameObject go = Make.Obj("road_" + i, road.transform);
			go.transform.position = new Vector3(-30f + 20f * i, 0f, 30f + 4f * number);
			NavigationNode node = go.AddComponent<NavigationNode>();
			node.m_isSpawnNode = i == 0;
			node.m_isFireNode = i > 0;
			if (previous != null)
			{
				Link(node, previous);
			}
			previous = node;
		}
		Route("tank_path", 0f, 50f + 4f * number, 40f);
		Route("heli_path", 15f, 40f + 4f * number, 30f);

		// Cover spots just in front of the middle row of the walkway.
		GameObject covers = Make.Obj("EnemiesCovers");
		for (int i = 0; i < 3; i++)
		{
			Make.Obj("spot_" + i, covers.transform).transform.position = new Vector3(-12f + 12f * i, 0f, 35f + 4f * number);
		}
		covers.AddComponent<EnemiesCoversController>();
		RegisterCover("Covers/sandbags");

		EnemiesMarkers markers = manager.gameObject.AddComponent<EnemiesMarkers>();
		markers.shotingMarkerTexture = Make.Texture("marker_shooting");
		markers.hittingMarkerTexture = Make.Texture("marker_hitting");
		markers.grenadeMarkerTexture = Make.Texture("marker_grenade");
		manager.gameObject.AddComponent<EnemiesHealthBars>().m_healthBarShowDuration = 1f;
	}

	static T VehicleType<T>(string name) where T : EnemyTypeData
	{
		T type = ScriptableObject.CreateInstance<T>();
		type.name = name;
		EngineHost.RegisterResource("Enemy/Type/" + name, type);
		return type;
	}

	// An animated path: four waypoints on a loop at the given height around (0, z).
	static void Route(string name, float height, float z, float width)
	{
		GameObject path = Make.Obj(name);
		path.transform.position = new Vector3(0f, 0f, z);
		Vector3[] corners = { new Vector3(-width / 2f, height, 0f), new Vector3(width / 2f, height, 0f), new Vector3(width / 2f, height, 15f), new Vector3(-width / 2f, height, 15f) };
		for (int i = 0; i < corners.Length; i++)
		{
			Make.Obj("waypoint_" + i, path.transform).transform.localPosition = corners[i];
		}
		path.AddComponent<AnimatedPath>().m_duration = 40f;
	}

	// The jeep: body colliders, the gunner on his gun and the driver, each with a skeleton and clips.
	static GameObject JeepModel()
	{
		GameObject jeep = EngineHost.CreatePrefab("jeep_1_mesh");
		Transform t = jeep.transform;
		BoxCollider engine = Make.Add<BoxCollider>(t, "engine_collider");
		engine.size = new Vector3(2f, 1f, 1.5f);
		engine.transform.localPosition = new Vector3(0f, 1f, 1.5f);
		Make.Path(t, "car_collider");
		// In the gun's axes, which the game turns -90 degrees about x once aimed: z up, y away from the target.
		Transform gunner = Make.Path(t, "jeep_shooter/car_gun_shooter/Bip01").transform;
		gunner.localPosition = new Vector3(0f, 0.5f, 2f);
		Make.Path(gunner, "Bip01 Head").transform.localPosition = new Vector3(0f, 0f, 0.6f);
		Make.Path(t, "jeep_shooter/dummy_car_fire");
		Make.Anim(Make.Path(t, "jeep_shooter"), "shooter_idle", 2f, "shoot", 0.2f, "shooter_death", 1.5f);
		Transform driver = Make.Path(t, "jeep_driver/Bip01").transform;
		driver.localPosition = new Vector3(-0.5f, 1.2f, 0.5f);
		Make.Path(driver, "Bip01 Head").transform.localPosition = new Vector3(0f, 0.5f, 0f);
		Make.Anim(Make.Path(t, "jeep_driver"), "driver_idle", 2f, "driver_death", 1.5f);
		Make.Path(t, "wheels/Wheel_F_L");
		Make.Path(t, "wheels/Wheel_F_R");
		return jeep;
	}

	// The tank: its hull (with a box the size of the hull, since rays do not meet mesh colliders here) and tracks.
	static GameObject TankModel()
	{
		GameObject tank = EngineHost.CreatePrefab("tank_1_mesh");
		BoxCollider hull = Make.Add<BoxCollider>(tank.transform, "hull");
		hull.size = new Vector3(3f, 2f, 6f);
		hull.center = new Vector3(0f, 1f, 0f);
		Make.Path(tank.transform, "Track_line_left");
		Make.Path(tank.transform, "Track_line_right");
		return tank;
	}

	// The helicopter: the pitch (its weak spot, with a renderer), the body with its rocket dummies and the gun.
	static GameObject HelicopterModel()
	{
		GameObject helicopter = EngineHost.CreatePrefab("helicopter_1_mesh");
		Transform t = helicopter.transform;
		// The pitch sits behind the box that EnemyModelHelicopter puts over the whole model, where shots reach it.
		Make.Add<Renderer>(t, "pitch_collider").transform.localPosition = new Vector3(0f, 0f, 3.3f);
		Make.Path(t, "helicopter_body/Dummy_rocket_1").transform.localPosition = new Vector3(0f, -0.5f, -1.5f);
		Make.Path(t, "helicopter_body/Dummy_rocket_2").transform.localPosition = new Vector3(0f, -0.5f, 1.5f);
		Make.Path(t, "helicopter_gun/Dummy_splash");
		return helicopter;
	}

	// A cover: sandbags that blow up when shot enough, each bag an important part.
	static void RegisterCover(string path)
	{
		GameObject cover = EngineHost.CreatePrefab(path.Substring(path.LastIndexOf('/') + 1));
		cover.AddComponent<EnemyCover>();
		GameObject bags = Make.Obj("bags", cover.transform);
		bags.AddComponent<EnemyCoversPart>().m_important = true;
		GameObject box = Make.Obj("box", bags.transform);
		box.transform.localPosition = new Vector3(0f, 0.5f, 0f);
		box.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 0.5f);
		Explosive explosive = box.AddComponent<Explosive>();
		explosive.m_health = 20f;
		explosive.m_explosionTemplate = Effect("cover_explosion");
		box.AddComponent<Defence>().m_parameters = new[] { new Defence.DefenceItem { m_weaponType = WeaponParameters.WeaponType.Gun, m_damageCoeff = 1f } };
		EngineHost.RegisterResource(path, cover);
	}
}
