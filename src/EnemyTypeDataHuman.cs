/*
 * Configures human enemies. It holds the model data, navigation target distance, scale, and the
 * flags for movement, cover and wound reactions. It also holds shooting, grenade and laser-pointer
 * tuning, plus durations for aiming, reloading and cover steps. Each value is exposed through a
 * read-only property. InitComponents scales the new enemy and adds its behaviour with fixed timing
 * values, then an audio source, the instance component, and a model component linked to this model
 * and the manager's human hit-effect prefab. AppendFromXML first calls the base, then overwrites
 * the human fields with any XML attributes that are present.
 */
using UnityEngine;
using System.Xml;

public class EnemyTypeDataHuman : EnemyTypeData
{
	public EnemyModelDataHuman m_model = null;
	/// <summary>
	/// Has no initializer, so it holds the enum's zero value unless the target_distance XML
	/// attribute sets it.
	/// </summary>
	public NavigationNode.NodeDistanceType m_targetDistance;
	/// <summary>
	/// Applied to all three axes of the enemy's localScale in InitComponents. For example, 1.2
	/// gives a local scale of (1.2, 1.2, 1.2).
	/// </summary>
	public float m_scale = 1.0f;

	public bool m_changePositions = false;
	public float m_changePositionsTime = 8.0f;

	public bool m_allowCovers = false;
	public bool m_coverWhenWounded = false;
	public bool m_runWhenWounded = false;
	public bool m_shootDuringPassPoints = false;

	/// <summary>
	/// None of the laser-pointer fields are read from XML here. They keep their initializer or
	/// serialized values, and this type has no properties for them.
	/// </summary>
	public bool m_hasLaserPointer = false;
	public Material m_laserPointerMaterial = null;
	public float m_laserPointerStartWidth = 0.1f;
	public float m_laserPointerEndWidth = 0.1f;
	public float m_laserPointerTimeToPlayer = 2.0f;
	public float m_laserPointerTimeToFlash = 1.0f;
	public float m_laserPointerFlashDuration = 1.0f;
	public float m_laserPointerMaxDeltaX = 2.0f;
	public float m_laserPointerMaxDeltaY = 1.0f;
	public float m_laserPointerMinMovingTime = 1.0f;
	public float m_laserPointerMaxMovingTime = 2.0f;

	public float m_runSpeed = 4.0f;
	public float m_shotDamage = 1.0f;
	public int m_shotsCount = 20;
	public int m_clipSize = 20;
	public float m_bulletsPerSecond = 5.0f;
	public float m_grenadeProbability = 0.22f;
	public float m_grenadeDamage = 10.0f;
	public float m_rocketFlyTime = 1.0f;

	public float m_aimDuration = 0.5f;
	public float m_checkDuration = 1.0f;
	public float m_reloadDuration = 2.0f;
	public float m_coverEnterDuration = 1.0f;
	public float m_coverReloadDuration = 2.0f;
	public float m_coverHideDuration = 1.0f;
	public float m_coverExitDuration = 1.0f;

	/// <summary>
	/// Each component can be set on its own from XML, so the minimum and maximum vectors may be
	/// overridden one axis at a time.
	/// </summary>
	public Vector2 m_shootingDeltaMin = new Vector2(0.1f, 0.05f);
	public Vector2 m_shootingDeltaMax = new Vector2(0.3f, 0.1f);

	public AudioClip m_soundMiss;

	public float m_woundRecoverDuration = 0.5f;

	/// <summary>
	/// Sets a lower starting health (10) than the vehicle types, which use 100. Base XML parsing
	/// can still change it.
	/// </summary>
	public EnemyTypeDataHuman()
	{
		m_health = 10.0f;
	}

	public override EnemyModelData Model() { return m_model; }

	public override EnemyTypeData.eMoveType MoveType() { return EnemyTypeData.eMoveType.OnFoot; }

	public override GameplayManager.GameEvent DeathEvent() { return GameplayManager.GameEvent.EnemyHumanKilled; }

	public NavigationNode.NodeDistanceType TargetDistance { get { return m_targetDistance; } }
	public float Scale { get { return m_scale; } }

	public bool ChangePositions { get { return m_changePositions; } }
	public float ChangePositionsTime { get { return m_changePositionsTime; } }

	public bool AllowCovers { get { return m_allowCovers; } }
	public bool CoverWhenWounded { get { return m_coverWhenWounded; } }
	public bool RunWhenWounded { get { return m_runWhenWounded; } }
	public bool ShootDuringPassPoints { get { return m_shootDuringPassPoints; } }

	public float RunSpeed { get { return m_runSpeed; } }
	public float ShotDamage { get { return m_shotDamage; } }
	public int ShotsCount { get { return m_shotsCount; } }
	public int ClipSize { get { return m_clipSize; } }
	public float BulletsPerSecond { get { return m_bulletsPerSecond; } }
	public float GrenadeProbability { get { return m_grenadeProbability; } }
	public float GrenadeDamage { get { return m_grenadeDamage; } }
	public float RocketFlyTime { get { return m_rocketFlyTime; } }

	public float AimDuration { get { return m_aimDuration; } }
	public float CheckDuration { get { return m_checkDuration; } }
	public float ReloadDuration { get { return m_reloadDuration; } }
	public float CoverEnterDuration { get { return m_coverEnterDuration; } }
	public float CoverReloadDuration { get { return m_coverReloadDuration; } }
	public float CoverHideDuration { get { return m_coverHideDuration; } }
	public float CoverExitDuration { get { return m_coverExitDuration; } }

	public Vector2 ShootingDeltaMin { get { return m_shootingDeltaMin; } }
	public Vector2 ShootingDeltaMax { get { return m_shootingDeltaMax; } }

	public AudioClip SoundMiss { get { return m_soundMiss; } }

	public float WoundRecoverDuration { get { return m_woundRecoverDuration; } }

	/// <summary>
	/// The scale is applied before any components are added. The behaviour receives fixed values
	/// here: a 1 s lay-after-death time, a 0.3 s rotation time, and a grenade throw range of 10 to
	/// 30. These are not taken from the type data or XML.
	/// </summary>
	protected override void InitComponents(GameObject enemy, EnemiesManager em)
	{
		enemy.transform.localScale = Vector3.one * m_scale;

		EnemyBehaviourHuman ebh = enemy.AddComponent<EnemyBehaviourHuman>();
		ebh.m_layAfterDeathTime = 1.0f;
		ebh.m_rotationTime = 0.3f;
		ebh.minThrowGrenadeDist = 10.0f;
		ebh.maxThrowGrenadeDist = 30.0f;
		// No clip is assigned here. Linear rolloff spans 1 to 60 units, and playOnAwake is off, so
		// other code has to pick and play the sounds.
		AudioSource enemyAudioSource = enemy.AddComponent<AudioSource>();
		enemyAudioSource.minDistance = 1;
		enemyAudioSource.maxDistance = 60;
		enemyAudioSource.rolloffMode = AudioRolloffMode.Linear;
		enemyAudioSource.playOnAwake = false;
		enemyAudioSource.bypassEffects = true;
		enemy.AddComponent<EnemyInstanceHuman>();

		EnemyModelHuman emh = enemy.AddComponent<EnemyModelHuman>();
		emh.m_modelData = m_model;
		emh.m_hitEffectObject = em.m_humanHitEffectPrefab;
	}

	/// <summary>
	/// The base call comes first so these human attributes win over anything it set. Attributes
	/// left out keep their current values. For example, giving only min_shooting_delta_x="0.2"
	/// changes m_shootingDeltaMin from (0.1, 0.05) to (0.2, 0.05).
	/// </summary>
	protected override void AppendFromXML(XmlNode node)
	{
		base.AppendFromXML(node);
		AppendAttributeFloat(node, "scale", ref m_scale);
		AppendAttributeFloat(node, "run_speed", ref m_runSpeed);
		AppendAttributeBool(node, "change_positions", ref m_changePositions);
		AppendAttributeFloat(node, "change_positions_time", ref m_changePositionsTime);
		AppendAttributeBool(node, "allow_covers", ref m_allowCovers);
		AppendAttributeBool(node, "cover_when_wounded", ref m_coverWhenWounded);
		AppendAttributeBool(node, "run_when_wounded", ref m_runWhenWounded);
		AppendAttributeDistance(node, "target_distance", ref m_targetDistance);
		AppendAttributeBool(node, "shoot_during_pass", ref m_shootDuringPassPoints);
		AppendAttributeFloat(node, "shot_damage", ref m_shotDamage);
		AppendAttributeInt(node, "shots_count", ref m_shotsCount);
		AppendAttributeInt(node, "clip_size", ref m_clipSize);
		AppendAttributeFloat(node, "bullets_per_second", ref m_bulletsPerSecond);
		AppendAttributeFloat(node, "grenade_probability", ref m_grenadeProbability);
		AppendAttributeFloat(node, "grenade_damage", ref m_grenadeDamage);
		AppendAttributeFloat(node, "rocket_fly_time", ref m_rocketFlyTime);
		AppendAttributeFloat(node, "aim_duration", ref m_aimDuration);
		AppendAttributeFloat(node, "check_duration", ref m_checkDuration);
		AppendAttributeFloat(node, "reload_duration", ref m_reloadDuration);
		AppendAttributeFloat(node, "cover_enter_duration", ref m_coverEnterDuration);
		AppendAttributeFloat(node, "cover_reload_duration", ref m_coverReloadDuration);
		AppendAttributeFloat(node, "cover_hide_duration", ref m_coverHideDuration);
		AppendAttributeFloat(node, "cover_exit_duration", ref m_coverExitDuration);
		// Passing ref to a component of a Vector2 field changes that field's x or y in place,
		// because the field is a variable and not a property copy.
		AppendAttributeFloat(node, "min_shooting_delta_x", ref m_shootingDeltaMin.x);
		AppendAttributeFloat(node, "min_shooting_delta_y", ref m_shootingDeltaMin.y);
		AppendAttributeFloat(node, "max_shooting_delta_x", ref m_shootingDeltaMax.x);
		AppendAttributeFloat(node, "max_shooting_delta_y", ref m_shootingDeltaMax.y);
		AppendAttributeFloat(node, "wound_recover_duration", ref m_woundRecoverDuration);
	}

	/// <summary>
	/// If the attribute is absent, the parameter is left unchanged. If present, its text is
	/// converted by NavigationNode.NodeDistanceTypeFromString, and that method decides how unknown
	/// text is handled.
	/// </summary>
	private static void AppendAttributeDistance(XmlNode node, string attrName, ref NavigationNode.NodeDistanceType param)
	{
		XmlAttribute attr = node.Attributes[attrName];
		if (attr != null)
		{
			param = NavigationNode.NodeDistanceTypeFromString(attr.Value);
		}
	}
}
