/*
 * Configures helicopter enemies. It sets their default weapon and timing values, their model data,
 * a flying move type and the HelicopterKilled death event. When an enemy object is set up,
 * InitComponents adds the instance, behaviour and model components to it. It passes this type's
 * model and muzzle settings to the model component, along with the hit-effect prefab, destroyed
 * prefab and shot sound taken from the manager. It also adds a looping audio source. AppendFromXML
 * first lets the base read its attributes, then applies the helicopter-specific attributes over
 * the field defaults.
 */
using UnityEngine;
using System.Xml;

public class EnemyTypeDataHelicopter : EnemyTypeData
{
	public EnemyModelDataHelicopter m_model = null;

	public int m_burstShotsCount = 70;
	public float m_shotDamage = 10.0f;
	public int m_bulletsPerSecond = 10;
	public float m_rocketDamage = 100.0f;

	public float m_idleTime = 3.0f;
	public float m_gunShootingTime = 3.0f;
	public float m_rocketFlyTime = 2.0f;
	public float m_missileThreatTime = 3.0f;

	public float m_muzzleSplashScale = 7.0f;
	public float m_muzzleSplashTime = 0.04f;

	public AudioClip m_soundMiss;

	/// <summary>
	/// Replaces the inherited health with 100 for helicopters. XML parsed in the base AppendFromXML
	/// can still change it.
	/// </summary>
	public EnemyTypeDataHelicopter()
	{
		m_health = 100.0f;
	}

	public override EnemyModelData Model() { return m_model; }

	public override EnemyTypeData.eMoveType MoveType() { return EnemyTypeData.eMoveType.Flying; }

	public override GameplayManager.GameEvent DeathEvent() { return GameplayManager.GameEvent.HelicopterKilled; }

	public AudioClip SoundMiss { get { return m_soundMiss; } }

	/// <summary>
	/// The model component gets its prefabs and sound from the EnemiesManager passed in. Muzzle
	/// scale and time come from this type's own fields.
	/// </summary>
	protected override void InitComponents(GameObject enemy, EnemiesManager em)
	{
		enemy.AddComponent<EnemyInstanceHelicopter>();
		enemy.AddComponent<EnemyBehaviourHelicopter>();
		EnemyModelHelicopter emodel = enemy.AddComponent<EnemyModelHelicopter>();
		emodel.m_modelData = m_model;
		emodel.m_hitEffectObject = em.m_helicopterHitEffectPrefab;
		emodel.m_destroyedHelicopterObject = em.m_heliDestroyedPrefab;
		emodel.m_helicopterShotSound = em.m_helicopterShotSound;
		emodel.m_muzzleSplashScale = m_muzzleSplashScale;
		emodel.m_muzzleSplashTime = m_muzzleSplashTime;

		// Volume falls off linearly from 1 to 100 units. playOnAwake is false, so the engine loop
		// sound stays silent until some other code calls Play. loop makes it repeat until stopped.
		AudioSource enemyHelicopterSource = enemy.AddComponent<AudioSource>();
		enemyHelicopterSource.clip = em.m_helicopterSound;
		enemyHelicopterSource.minDistance = 1;
		enemyHelicopterSource.maxDistance = 100;
		enemyHelicopterSource.rolloffMode = AudioRolloffMode.Linear;
		enemyHelicopterSource.playOnAwake = false;
		enemyHelicopterSource.bypassEffects = true;
		enemyHelicopterSource.loop = true;
	}

	/// <summary>
	/// Some XML names do not match the field names. check_duration sets m_idleTime, and
	/// aim_duration sets m_missileThreatTime. m_shotDamage, m_rocketDamage and the muzzle splash
	/// fields are not read here, so they keep their initial or serialized values.
	/// </summary>
	protected override void AppendFromXML(XmlNode node)
	{
		base.AppendFromXML(node);
		AppendAttributeInt(node, "shots_count", ref m_burstShotsCount);
		AppendAttributeInt(node, "bullets_per_second", ref m_bulletsPerSecond);
		AppendAttributeFloat(node, "check_duration", ref m_idleTime);
		AppendAttributeFloat(node, "rocket_fly_time", ref m_rocketFlyTime);
		AppendAttributeFloat(node, "aim_duration", ref m_missileThreatTime);
		AppendAttributeFloat(node, "gun_shooting_time", ref m_gunShootingTime);
	}

}
