/*
 * Configures jeep enemies. It holds the model data, separate shooter and driver health, shooter
 * idle and shooting times, burst settings, driving time, two death times, and muzzle splash
 * values, each exposed by a read-only property. InitComponents adds the instance, a behaviour with
 * a 5 s lay-after-death time, a model, and an audio source. Hit-effect and destroyed prefabs come
 * from the EnemiesManager argument, while the shot and engine sounds come from the static
 * EnemiesManager.Data.
 */
using UnityEngine;
using System.Xml;

public class EnemyTypeDataJeep : EnemyTypeData
{
	public EnemyModelDataJeep m_model = null;

	/// <summary>
	/// These are separate from the inherited m_health, which the constructor sets to 100 for the
	/// vehicle itself.
	/// </summary>
	public float m_shooterHealth = 10.0f;
	public float m_driverHealth = 10.0f;

	public float m_shooterIdleTime = 5.0f;
	public float m_shooterShootingTime = 4.0f;
	public float m_shotDamage = 5.0f;
	public int m_bulletsPerSecond = 10;
	public int m_burstShotsCount = 70;
	public float m_jeepDrivingTime = 50.0f;
	public float m_jeepDeathTime1 = 5.0f;
	public float m_jeepDeathTime2 = 4.0f;
	public float m_muzzleSplashScale = 2.5f;
	public float m_muzzleSplashTime = 0.04f;

	public AudioClip m_soundMiss;

	public EnemyTypeDataJeep()
	{
		m_health = 100.0f;
	}

	public override EnemyModelData Model() { return m_model; }

	public override EnemyTypeData.eMoveType MoveType() { return EnemyTypeData.eMoveType.OnWheel; }

	public override GameplayManager.GameEvent DeathEvent() { return GameplayManager.GameEvent.VehicleKilled; }

	public float ShooterHealth { get { return m_shooterHealth; } }
	public float DriverHealth { get { return m_driverHealth; } }
	public float ShooterIdleTime { get { return m_shooterIdleTime; } }
	public float ShooterShootingTime { get { return m_shooterShootingTime; } }
	public float ShotDamage { get { return m_shotDamage; } }
	public int BurstShotsCount { get { return m_burstShotsCount; } }
	public int BulletsPerSecond { get { return m_bulletsPerSecond; } }
	public float JeepDrivingTime { get { return m_jeepDrivingTime; } }
	public float JeepDeathTime1 { get { return m_jeepDeathTime1; } }
	public float JeepDeathTime2 { get { return m_jeepDeathTime2; } }
	public float MuzzleSplashScale { get { return m_muzzleSplashScale; } }
	public float MuzzleSplashTime { get { return m_muzzleSplashTime; } }

	public AudioClip SoundMiss { get { return m_soundMiss; } }

	/// <summary>
	/// The model gets two hit effects, the machine prefab and the human prefab, besides the
	/// burning-jeep prefab and this type's muzzle settings.
	/// </summary>
	protected override void InitComponents(GameObject enemy, EnemiesManager em)
	{
		enemy.AddComponent<EnemyInstanceJeep>();

		EnemyBehaviourJeep ebehaviour = enemy.AddComponent<EnemyBehaviourJeep>();
		ebehaviour.m_layAfterDeathTime = 5.0f;

		EnemyModelJeep emodel = enemy.AddComponent<EnemyModelJeep>();
		emodel.m_modelData = m_model;
		emodel.m_jeepHitEffectObject = em.m_machineHitEffectPrefab;
		emodel.m_enemyHitEffectObject = em.m_humanHitEffectPrefab;
		emodel.m_burnJeepObject = em.m_jeepDestroyedPrefab;
		emodel.m_muzzleSplashScale = m_muzzleSplashScale;
		emodel.m_muzzleSplashTime = m_muzzleSplashTime;
		emodel.m_shooterShotSound = EnemiesManager.Data.ShotSound;

		// Unlike the helicopter source, this one is not set to loop, and its linear rolloff
		// reaches only 60 units.
		AudioSource jeepAudioSource = enemy.AddComponent<AudioSource>();
		jeepAudioSource.clip = EnemiesManager.Data.VehicleSound;
		jeepAudioSource.minDistance = 1;
		jeepAudioSource.maxDistance = 60;
		jeepAudioSource.rolloffMode = AudioRolloffMode.Linear;
		jeepAudioSource.playOnAwake = false;
		jeepAudioSource.bypassEffects = true;
	}

	/// <summary>
	/// Only the health values and the driving and death times are read from XML. Shot damage, burst
	/// count, bullets per second, shooter times and muzzle values keep their initial or serialized
	/// values.
	/// </summary>
	protected override void AppendFromXML(XmlNode node)
	{
		base.AppendFromXML(node);
		AppendAttributeFloat(node, "shooter_health", ref m_shooterHealth);
		AppendAttributeFloat(node, "driver_health", ref m_driverHealth);
		AppendAttributeFloat(node, "jeep_driving_time", ref m_jeepDrivingTime);
		AppendAttributeFloat(node, "jeep_death_time1", ref m_jeepDeathTime1);
		AppendAttributeFloat(node, "jeep_death_time2", ref m_jeepDeathTime2);
	}
}
