// The mission scenes (their levels and the additive HUD scene), the player, weapon and enemy prefabs.
using System.Reflection;
using System.Xml;
using UnityEngine;

static partial class Scenes
{
	// The player's clips and lengths (cover clips for the centre state, the one the positions use).
	static readonly object[] PlayerClips =
	{
		"idle", 2f, "idle_scope", 2f, "shoot", 0.2f, "shoot_scope", 0.2f, "reload", 2f, "run", 1f, "death", 1.5f,
		"weapon_swap_01", 0.4f, "weapon_swap_02", 0.4f, "win", 3f, "lose", 2f,
		"cover_center_enter", 0.5f, "cover_center_exit", 0.5f, "cover_center_idle", 2f, "cover_center_refill", 2f,
		"cover_center_reload", 2.5f, "cover_center_weapon_swap_01", 0.4f, "cover_center_weapon_swap_02", 0.4f,
		"cover_center_death", 1.5f,
	};

	static void RegisterMissionScenes()
	{
		EngineHost.RegisterScene("level_1", () => Level(1));
		EngineHost.RegisterScene("level_2", () => Level(2));
	}

	// A mission level: the player's positions, the player, camera, managers and the enemies' paths.
	static void Level(int number)
	{
		RegisterMissionResources();
		Make.Obj("Realtime").AddComponent<Realtime>();
		Make.Obj("MusicController").AddComponent<MusicController>().m_sources = Make.Sounds("level_" + number + "_music", 2);
		Make.Obj("GameplayManager").AddComponent<GameplayManager>();
		// The ground, its top level with the positions' floor: what falls comes to rest on it.
		BoxCollider ground = Make.Obj("ground").AddComponent<BoxCollider>();
		ground.center = new Vector3(0f, -0.5f, 0f);
		ground.size = new Vector3(400f, 1f, 400f);
		Player();
		Enemies(number);
	}

	// The player with his camera and his positions.
	static void Player()
	{
		GameObject engine = Make.Obj("PlayerEngine");
		Transform et = engine.transform;
		Transform player = Make.Path(et, "PlayerController/Player").transform;
		Transform spine = Make.Path(player, "model/Bip01/Bip01 Pelvis/Bip01 Spine1/Bip01 Spine3").transform;
		spine.localPosition = new Vector3(0f, 1.3f, 0f);
		Make.Path(spine, "Bip01 Head").transform.localPosition = new Vector3(0f, 0.4f, 0f);
		Make.Path(spine, "dummy_assault_right_hand");
		Make.Anim(player.FindChild("model").gameObject, PlayerClips);
		player.gameObject.AddComponent<PlayerBehaviour>();
		player.gameObject.AddComponent<PlayerModelBehaviour>();
		Transform camera = Make.Path(et, "CameraController/Main Camera").transform;
		camera.parent.gameObject.AddComponent<CameraController>();
		// At the field of view of the weapons' data (m_fov): the game only applies changes to it.
		Make.Camera(camera.gameObject, true).fov = 45f;
		PlayerEngineBehaviour engineBehaviour = engine.AddComponent<PlayerEngineBehaviour>();
		engineBehaviour.m_playerPositionMarkTexture = Make.Texture("position_mark");
		// Four positions in a row, 4 m apart, facing the enemies' ground (+z); pos_02 looks straight up the middle of it.
		for (int i = 0; i < 4; i++)
		{
			GameObject position = Make.Obj("pos_0" + (i + 1), et);
			position.AddComponent<PlayerPosition>();
			Make.Anim(Make.Path(position.transform, "player"), "player_move_left", 1f, "player_move_right", 1f);
			GameObject view = Make.Path(position.transform, "camera");
			view.transform.localPosition = new Vector3(0f, 1.7f, -2f);
			Make.Anim(view, "camera_move_left", 1f, "camera_move_right", 1f, "camera_move_left_cover", 1f, "camera_move_right_cover", 1f);
			Make.Path(position.transform, "dispenser");
			// Placed once its dummies exist: a child keeps its world position when parented.
			position.transform.position = new Vector3(-4f + 4f * i, 0f, 0f);
		}
	}

	// The enemies' manager and walkway, the airstrike and the vehicles.
	static void Enemies(int number)
	{
		GameObject enemies = Make.Obj("EnemiesManager");
		EnemiesManager manager = enemies.AddComponent<EnemiesManager>();
		manager.m_wavesFilename = "waves";
		manager.m_humanHitEffectPrefab = Effect("hit_effect");
		NavMesh(number);
		Airstrike();
		Vehicles(number, manager);
	}

	// The airstrike: a marker point on each fire node of the walkway (marker points are struck first, one bomb each),
	// the plane that flies over, and the bombs' explosion.
	static void Airstrike()
	{
		GameObject strike = Make.Obj("Airstrike");
		foreach (Transform node in GameObject.Find("nav_mesh").transform)
		{
			if (node.GetComponent<NavigationNode>().m_isFireNode)
			{
				Make.Obj("Marker_" + node.name, strike.transform).transform.position = node.position;
			}
		}
		AirstrikePoints points = strike.AddComponent<AirstrikePoints>();
		points.airstrikePlaneObject = Make.Obj("airstrike_plane");
		Make.Anim(points.airstrikePlaneObject, "fly_over", 3f);
		points.airstrikePlaneObject.active = false;
		FakeStrike fakeStrike = strike.AddComponent<FakeStrike>();
		fakeStrike.m_explosionPrefab = Blast("airstrike_explosion");
		fakeStrike.m_explosionsCount = strike.transform.childCount;
	}

	// The soldiers' walkway: two spawn nodes at the back, then rows of far, middle and near fire nodes,
	// each node linked (on both ends) to its neighbours in the row and to the row in front.
	static void NavMesh(int number)
	{
		GameObject mesh = Make.Obj("nav_mesh");
		mesh.AddComponent<NavigationPath>();
		NavigationNode.NodeDistanceType[] rows = { NavigationNode.NodeDistanceType.Far, NavigationNode.NodeDistanceType.Middle, NavigationNode.NodeDistanceType.Near };
		NavigationNode[] previous = new NavigationNode[3];
		for (int row = -1; row < rows.Length; row++)
		{
			NavigationNode[] current = new NavigationNode[3];
			for (int i = 0; i < 3; i++)
			{
				GameObject go = Make.Obj("node_" + (row + 1) + "_" + i, mesh.transform);
				go.transform.position = new Vector3(-12f + 12f * i, 0f, 60f - 12f * (row + 1) + 4f * number);
				go.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
				NavigationNode node = current[i] = go.AddComponent<NavigationNode>();
				node.m_isSpawnNode = row < 0;
				node.m_isFireNode = row >= 0;
				node.m_distanceType = row < 0 ? NavigationNode.NodeDistanceType.Any : rows[row];
				if (i > 0)
				{
					Link(node, current[i - 1]);
				}
				if (previous[i] != null)
				{
					Link(node, previous[i]);
				}
			}
			previous = current;
		}
	}

	static void Link(NavigationNode a, NavigationNode b)
	{
		a.m_linkedNodes.Add(b);
		b.m_linkedNodes.Add(a);
	}

	// The additive HUD scene: the HUD root with the controls, texts and popups its scripts look up.
	static void Hud()
	{
		GameObject hud = Make.Obj("HUD");
		Transform t = hud.transform;
		Make.Camera(hud, false);
		hud.AddComponent<UIManager>().uiCameras[0].camera = hud.GetComponent<Camera>();
		foreach (string name in new[] { "fireButton", "pauseButton", "weaponChangeButton", "reloadButton", "moveLeftButton", "moveLeftButton/leftAmmoIcon", "moveRightButton", "moveRightButton/rightAmmoIcon" })
		{
			Make.Sprite<UIButton>(t, name);
		}
		Make.Sprite<UIStateToggleBtn>(t, "scopeButton");
		Make.Sprite<UIStateToggleBtn>(t, "coverButton");
		foreach (UseableItem item in Config.useable.Items)
		{
			Make.Sprite<UIButton>(t, item.assetName);
			Make.Sprite<PackedSprite>(t, item.assetName + "/count_back");
			Make.Text(t, item.assetName + "/count_back/value");
			GameObject useable = Make.Path(t, item.assetName);
			if (item.assetName.StartsWith("medikit"))
			{
				useable.AddComponent<MedikitScript>();
			}
			else
			{
				useable.AddComponent<AirstrikeScript>();
			}
		}
		Make.Sprite<UIProgressBar>(t, "reloadButton/refillAmmoBar");
		Make.Anim(Make.Sprite<PackedSprite>(t, "reloadButton/ammoIndicator").gameObject, "blink", 0.5f);
		Make.Text(t, "reloadButton/ammoCounter");
		Make.Text(t, "reloadButton/clipCounter");
		Make.Text(t, "reloadButton/separator");
		Make.Sprite<SimpleSprite>(t, "reloadButton/weaponIcon");
		Make.Sprite<PackedSprite>(t, "health");
		Make.Anim(Make.Sprite<UIProgressBar>(t, "health/hpBar").gameObject, "blink", 0.5f);
		Make.Sprite<UIProgressBar>(t, "health/armorBar");
		Make.Text(t, "health/hpBar/hp_text");
		Make.Text(t, "health/armorBar/armor_text");
		Make.Anim(Make.Text(t, "timer").gameObject, "blink", 0.5f);
		Make.Text(t, "enemyDistanceText");
		Make.Sprite<PackedSprite>(t, "enemyHealthBar");
		Make.Sprite<UIProgressBar>(t, "enemyHealthBar/filler");
		Make.Sprite<PackedSprite>(t, "grenadeMarker");
		Make.Sprite<PackedSprite>(t, "shootingMarker");
		Make.Sprite<PackedSprite>(t, "reloadAnim").animations = new[] { new UVAnimation { name = "Reload" } };
		for (int i = 1; i <= 4; i++)
		{
			Make.Anim(Make.Sprite<PackedSprite>(t, "blood_spots/blood_" + i).gameObject, "blood", 1f);
		}
		Make.Anim(Make.Sprite<PackedSprite>(t, "blood_flash/flash").gameObject, "lowHealthBlood", 1f, "lowHealthBloodFast", 0.5f);
		Make.Anim(Make.Sprite<PackedSprite>(t, "painIndicator").gameObject, "pain", 1f);
		Make.Anim(Make.Path(t, "tint"), "tint", 1f);
		Make.Sprite<PackedSprite>(t, "tutorialArrow");
		Make.Anim(Make.Sprite<UIButton>(t, "popupSubtleHint/button").gameObject, "appearance", 0.5f);
		Make.Text(t, "popupSubtleHint/button/message");
		Make.Add<PopupSubtleHint>(t, "popupSubtleHint");
		foreach (string name in new[] { "messageVeryHigh", "messageHigh", "messageMedium", "messageLow" })
		{
			Make.Anim(Make.Text(t, name).gameObject, "appearance", 0.5f, "messageFlashing", 0.5f);
		}
		Make.Sprite<PackedSprite>(t, "messageEffect");

		HUD_ControlsEventsHandling controls = hud.AddComponent<HUD_ControlsEventsHandling>();
		hud.AddComponent<HUD_JestureRecognizer>();
		PopupGestures gestures = Popup<PopupGestures>("popupGestures", "buttonYes", "buttonNo");
		Make.Text(gestures.transform, "message");
		Wire(gestures, "buttonYes", "Action", "buttonNo", "Close");
		hud.AddComponent<HUD_TutorialHandler>().m_gesturesMenu = gestures.gameObject;
		hud.AddComponent<HUD_MessageManager>();
		hud.AddComponent<PixelPerfectCamera>();

		PopupPauseMenu pause = Popup<PopupPauseMenu>("popupPauseMenu", "buttonResume", "buttonForfeit", "buttonSettings", "buttonDebug");
		PopupSettingsMenu settings = Popup<PopupSettingsMenu>("popupSettingsMenu");
		foreach (string name in new[] { "buttonSound", "buttonMusic", "buttonGestures" })
		{
			Make.Sprite<UIStateToggleBtn>(settings.transform, name);
			Make.Text(settings.transform, name + "/label");
			Make.Text(settings.transform, name + "/on");
			Make.Text(settings.transform, name + "/off");
		}
		PopupYesNo yesNo = Popup<PopupYesNo>("popupYesNo", "buttonYes", "buttonNo");
		Make.Text(yesNo.transform, "message");
		Wire(pause, "buttonResume", "Close", "buttonForfeit", "ExitToMap", "buttonSettings", "Settings", "buttonDebug", "DebugMenu");
		Wire(settings, "buttonSound", "SwitchSound", "buttonMusic", "SwitchMusic", "buttonGestures", "SwitchGestures");
		Wire(yesNo, "buttonYes", "Action", "buttonNo", "Close");
		pause.m_settingsMenu = settings.gameObject;
		pause.m_yesNoMenu = yesNo.gameObject;
		pause.m_debugMenu = Popup<PopupDebugMenu>("popupDebugMenu").gameObject;
		settings.m_pauseMenu = yesNo.m_pauseMenu = pause.gameObject;
		controls.m_pauseMenu = pause.gameObject;
		controls.m_popupBuyItem = BuyItemPopup();
		controls.m_popupBuyIAP = BuyIAPPopup();
		controls.m_popupBuyItem.GetComponent<PopupBuyItem>().m_popupBuyIAP = controls.m_popupBuyIAP;
	}

	// A popup prefab: its script, camera, title, close button and the named buttons with their texts.
	static T Popup<T>(string name, params string[] buttons) where T : Component
	{
		GameObject popup = EngineHost.CreatePrefab(name);
		Make.Camera(Make.Path(popup.transform, "camera"), false);
		Make.Text(popup.transform, "base/title", true);
		Make.Sprite<UIButton>(popup.transform, "base/buttonClose");
		foreach (string button in buttons)
		{
			Make.Sprite<UIButton>(popup.transform, button);
			Make.Text(popup.transform, button + "/text");
		}
		return popup.AddComponent<T>();
	}

	// Wires each named button of a popup (and its close button) to the popup script's method, as the scene's buttons are set.
	static void Wire(MonoBehaviour popup, params string[] buttonsAndMethods)
	{
		for (int i = -2; i < buttonsAndMethods.Length; i += 2)
		{
			GameObject button = popup.transform.FindChild(i < 0 ? "base/buttonClose" : buttonsAndMethods[i]).gameObject;
			string method = i < 0 ? "Close" : buttonsAndMethods[i + 1];
			UIButton plain = button.GetComponent<UIButton>();
			UIStateToggleBtn toggle = button.GetComponent<UIStateToggleBtn>();
			if (plain != null)
			{
				plain.scriptWithMethodToInvoke = popup;
				plain.methodToInvoke = method;
			}
			else
			{
				toggle.scriptWithMethodToInvoke = popup;
				toggle.methodToInvoke = method;
			}
		}
	}

	static GameObject BuyItemPopup()
	{
		PopupBuyItem popup = Popup<PopupBuyItem>("popupBuyItem", "item/buttonOk", "buttonBank");
		Transform t = popup.transform;
		Make.Anim(Make.Sprite<UIButton>(t, "MapCamera/popupSubtleHint/button").gameObject, "appearance", 0.5f);
		Make.Text(t, "MapCamera/popupSubtleHint/button/message");
		Make.Add<PopupSubtleHint>(t, "MapCamera/popupSubtleHint");
		Money(t, "money/soft", "money/hard", "item/soft", "item/hard");
		Make.Text(t, "item/nameBack/nameText");
		Make.Sprite<SimpleSprite>(t, "item/image");
		Wire(popup, "item/buttonOk", "Buy", "buttonBank", "GotoBank");
		return popup.gameObject;
	}

	static GameObject BuyIAPPopup()
	{
		PopupBuyIAP popup = Popup<PopupBuyIAP>("popupBuyIAP");
		Transform t = popup.transform;
		Money(t, "money/soft", "money/hard");
		// A slot for each bank pack: its button (named after the pack when shown), name and picture.
		for (int i = 0; i < Config.IAP_List.Items.Count; i++)
		{
			Make.Sprite<UIButton>(t, "items/slot_" + i + "/button");
			Make.Text(t, "items/slot_" + i + "/button/text");
			Make.Text(t, "items/slot_" + i + "/nameBack/nameText");
			Make.Sprite<SimpleSprite>(t, "items/slot_" + i + "/image");
		}
		popup.m_popupIAPResult = IAPResultPopup();
		Make.Text(t, "messageText");
		Make.Text(t, "resultText");
		Make.Sprite<PackedSprite>(t, "waitAnim/back");
		Make.Anim(Make.Sprite<PackedSprite>(t, "waitAnim/anim").gameObject, "animWait", 1f);
		Wire(popup);
		return popup.gameObject;
	}

	static GameObject IAPResultPopup()
	{
		PopupIAPResult popup = Popup<PopupIAPResult>("popupIAPResult", "buttonAction");
		Make.Text(popup.transform, "message");
		Wire(popup, "buttonAction", "Action");
		return popup.gameObject;
	}

	// Each currency figure: its digits and the padded text behind them.
	static void Money(Transform t, params string[] groups)
	{
		foreach (string group in groups)
		{
			Make.Text(t, group + "/quantity");
			Make.Text(t, group + "/back");
		}
	}

	// A visual effect prefab (hit, explosion): a renderer and a short clip.
	static GameObject Effect(string name)
	{
		GameObject effect = EngineHost.CreatePrefab(name);
		effect.AddComponent<Renderer>();
		Make.Anim(effect, name, 0.5f);
		return effect;
	}

	// The Resources assets the mission code loads, from the lists in the game's data; registered once, as a build holds them.
	static void RegisterMissionResources()
	{
		if (Resources.Load("Player/PlayerData") != null)
		{
			return;
		}
		PlayerData playerData = ScriptableObject.CreateInstance<PlayerData>();
		SetSounds(playerData);
		EngineHost.RegisterResource("Player/PlayerData", playerData);

		foreach (CfgWeaponItem item in Config.weaponsCollection.Items)
		{
			GameObject weapon = EngineHost.CreatePrefab(item.assetFilename);
			Make.Path(weapon.transform, "dummy_muzzleFlash");
			// A mount for each part the weapon takes.
			foreach (string part in item.parts)
			{
				Make.Path(weapon.transform, WeaponsHelper.getPartDummyName(Config.weaponsPartsCollection.GetItemByID(part).type));
			}
			WeaponBehaviour behaviour = weapon.AddComponent<WeaponBehaviour>();
			behaviour.m_weaponModel = item.assetFilename + "_model";
			behaviour.m_baseParams = ScriptableObject.CreateInstance<WeaponParameters>();
			behaviour.m_baseParams.name = item.assetFilename;
			behaviour.m_baseParams.m_weaponType = item.recommend_type == "sniper" ? WeaponParameters.WeaponType.SniperRifle : WeaponsHelper.WeaponTypeFromString(item.recommend_type);
			SetSounds(behaviour.m_baseParams);
			EngineHost.RegisterResource("Weapon/" + item.assetFilename, weapon);
			GameObject model = EngineHost.CreatePrefab(behaviour.m_weaponModel);
			Make.Anim(model, "shot", 0.1f);
			EngineHost.RegisterResource("Weapon/" + behaviour.m_weaponModel, model);
			EngineHost.RegisterResource("WeaponHUD/" + item.hud_image, Make.Texture(item.hud_image));
		}
		foreach (WeaponPartItem item in Config.weaponsPartsCollection.Items)
		{
			EngineHost.RegisterResource("WeaponPart/prefabs/" + item.assetFilename, EngineHost.CreatePrefab(item.assetFilename));
		}
		foreach (StoreItem item in Config.store.Items)
		{
			EngineHost.RegisterResource("UsableItems/" + item.Image, Make.Texture(item.Image));
		}

		EnemiesManagerData data = ScriptableObject.CreateInstance<EnemiesManagerData>();
		SetSounds(data);
		data.ShadowPrefab = EngineHost.CreatePrefab("shadow");
		data.ShadowPrefab.AddComponent<Renderer>();
		data.ShadowPrefab.AddComponent<EnemyShadow>();
		data.GrenadePrefab = Projectile("grenade");
		data.GrenadePrefab.AddComponent<GrenadeHandler>();
		data.RocketPrefab = Projectile("rocket");
		// The ragdoll an explosion's kill falls as: the bones of a skeleton, the spine's body taking the push.
		data.RagdollPrefab = Skeleton("ragdoll");
		Make.Add<Rigidbody>(data.RagdollPrefab.transform, "Bip01/Bip01 Pelvis/Bip01 Spine2");
		EngineHost.RegisterResource("Enemy/EnemiesManagerData", data);

		// One soldier type per soldier (one that runs) in enemies.xml, each with its own model; Vehicles builds the vehicles'.
		foreach (XmlNode node in DLC_Manager.instance.GetPackageXML("enemies.xml").SelectNodes("enemies/enemy[@run_speed]"))
		{
			string type = node.Attributes["type"].Value;
			EnemyTypeDataHuman enemy = ScriptableObject.CreateInstance<EnemyTypeDataHuman>();
			enemy.name = type;
			enemy.m_model = SoldierModel(type);
			EngineHost.RegisterResource("Enemy/Type/" + type, enemy);
		}
		Trail<BulletTrail>(BulletTrailsManager.ETrailType.TRAIL_BULLET);
		Trail<BulletSplineTrail>(BulletTrailsManager.ETrailType.TRAIL_SELF_GUIDED);
	}

	// A shot's trail (Trail/<type>): a line of two points that fades.
	static void Trail<T>(BulletTrailsManager.ETrailType type) where T : BulletTrail
	{
		GameObject trail = EngineHost.CreatePrefab(type.ToString());
		trail.AddComponent<LineRenderer>().SetVertexCount(2);
		trail.AddComponent<T>().m_trailTime = 0.2f;
		EngineHost.RegisterResource("Trail/" + type, trail);
	}

	static GameObject Projectile(string name)
	{
		GameObject projectile = EngineHost.CreatePrefab(name);
		projectile.AddComponent<Rigidbody>();
		projectile.AddComponent<SphereCollider>().radius = 0.1f;
		Projectile behaviour = projectile.AddComponent<Projectile>();
		behaviour.m_damage = 20f;
		behaviour.m_explosionPrefab = Blast(name + "_explosion");
		return projectile;
	}

	// An explosion: the effect with its growing damage sphere, gone after 2 s.
	static GameObject Blast(string name)
	{
		GameObject explosion = Effect(name);
		explosion.AddComponent<Explosion>();
		explosion.AddComponent<Autodestruct>().m_time = 2f;
		return explosion;
	}

	// A soldier: a model and a skeleton with the bones the scripts look up, and one clip per clip list.
	static EnemyModelDataHuman SoldierModel(string type)
	{
		EnemyModelDataHuman model = ScriptableObject.CreateInstance<EnemyModelDataHuman>();
		model.name = type + "_model";
		model.m_model = Skeleton(type + "_mesh");
		model.m_skeleton = Skeleton(type + "_skeleton");
		Animation anim = model.m_skeleton.AddComponent<Animation>();
		foreach (FieldInfo field in typeof(EnemyModelDataHuman).GetFields())
		{
			if (field.FieldType == typeof(AnimationClip[]))
			{
				string name = field.Name.Substring(2);
				AnimationClip clip = Make.Clip(name, name.Contains("Idle") || name == "idle" ? 2f : name.Contains("eload") ? 2f : name.Contains("eath") ? 1.5f : 0.5f);
				anim.AddClip(clip, clip.name);
				field.SetValue(model, new[] { clip });
			}
		}
		model.m_weapon = EngineHost.CreatePrefab(type + "_weapon");
		Make.Anim(model.m_weapon, "shoot", 0.2f);
		return model;
	}

	static GameObject Skeleton(string name)
	{
		// As a biped comes in: its root at the hips with local z up, so the body capsule (along z) stands.
		GameObject root = EngineHost.CreatePrefab(name);
		Transform spine = Make.Path(root.transform, "Bip01/Bip01 Pelvis/Bip01 Spine2").transform;
		spine.localPosition = new Vector3(0f, 0f, 0.3f);
		Make.Path(spine, "Bip01 Head").transform.localPosition = new Vector3(0f, 0f, 0.5f);
		// The hands are up beside the head, clear of the body and head colliders, as a grenade or a rocket leaves them.
		Make.Path(spine, "Bip01 L Hand").transform.localPosition = new Vector3(-0.5f, 0f, 0.5f);
		Make.Path(spine, "Bip01 R Hand").transform.localPosition = new Vector3(0.5f, 0f, 0.5f);
		root.transform.position = new Vector3(0f, 0.9f, 0f);
		root.transform.rotation = Quaternion.Euler(-90f, 0f, 0f);
		return root;
	}

	// Every AudioClip field gets a blank clip named after it; every AudioClip[] field gets two.
	static void SetSounds(object target)
	{
		foreach (FieldInfo field in target.GetType().GetFields())
		{
			if (field.FieldType == typeof(AudioClip))
			{
				field.SetValue(target, Make.Sound(field.Name, 2f));
			}
			else if (field.FieldType == typeof(AudioClip[]))
			{
				field.SetValue(target, Make.Sounds(field.Name, 2));
			}
		}
	}
}
