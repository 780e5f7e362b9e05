using UnityEngine;

/// <summary>
/// The jeep itself: it sets up its crew on every spawn, runs the engine sound while it drives and
/// takes the hits on its engine. When its health runs out it explodes once: the burnt jeep lies for
/// JeepDeathTime1 seconds, the explosion stays JeepDeathTime2 seconds, the car stops and the instance
/// hides the live jeep and frees it after m_layAfterDeathTime seconds.
/// </summary>
public class EnemyBehaviourJeep : EnemyBehaviour, IEnemyTarget
{
	public float m_layAfterDeathTime = 5.0f;

	private float m_health;
	private float m_healthTotal;
	private bool m_dead = false;
	private EnemyTypeDataJeep m_enemyType;
	private EnemyModelJeep m_model;
	private CarShooterBehaviour m_shooter;
	private DriverBehaviour m_driver;

	public bool Dead { get { return m_dead; } }

	public override void OnInstantiate()
	{
		m_model = GetComponent<EnemyModelJeep>();
		m_shooter = m_model.GetShooter().GetComponent<CarShooterBehaviour>();
		m_driver = m_model.GetDriver().GetComponent<DriverBehaviour>();
	}

	/// <summary>
	/// DoIdle and DoDrive also bring the crew back from a previous death.
	/// </summary>
	public void OnSpawn()
	{
		m_enemyType = GetComponent<EnemyInstanceJeep>().GetEnemyType() as EnemyTypeDataJeep;
		m_health = m_healthTotal = m_enemyType.Health;
		m_dead = false;

		m_shooter.SetHealth(m_enemyType.ShooterHealth);
		m_shooter.SetIdleTime(m_enemyType.ShooterIdleTime);
		m_shooter.SetShootingTime(m_enemyType.ShooterShootingTime);
		m_shooter.SetShotDamage(m_enemyType.ShotDamage);
		m_shooter.SetBulletsPerSecod(m_enemyType.BulletsPerSecond);
		m_shooter.SetShotsCount(m_enemyType.BurstShotsCount);
		m_shooter.SetBulletTrialType(m_enemyType.TrailType);
		m_shooter.DoIdle();

		m_driver.SetHealth(m_enemyType.DriverHealth);
		m_driver.DoDrive();
	}

	void DoMove(Vector3 target)
	{
		if (!audio.isPlaying)
		{
			audio.Play();
		}
	}

	void DoStop()
	{
		audio.Stop();
	}

	public void OnHit(HitParametersObject hitParams)
	{
		if (m_dead)
		{
			return;
		}
		m_health -= hitParams.m_damage;
		if (m_health <= 0.0f)
		{
			m_dead = true;
			GameStatistics.addValue("kills");
			GameStatistics.addKillByWeapon(hitParams.m_weaponType);
			if (m_enemyType.ThreatStatus == EnemyTypeData.ThreatStatusType.Boss)
			{
				GameStatistics.addValue("bosses_kills");
			}

			Transform jeep = m_model.GetJeep().transform;
			Leave(m_model.m_burnJeepObject, jeep, m_enemyType.JeepDeathTime1);
			Leave(EnemiesManager.Data.JeepExplosionPrefab, jeep, m_enemyType.JeepDeathTime2);

			SendMessage("OnStopCar", SendMessageOptions.DontRequireReceiver);
			SendMessage("OnDead", m_layAfterDeathTime, SendMessageOptions.DontRequireReceiver);
			m_enemyType.ProcessDeath();
		}
		if (Debug.isDebugBuild)
		{
			Utils.ShowEnemiesDamage(transform.position, hitParams.m_damage);
		}
	}

	/// <summary>
	/// A copy of the prefab, if there is one, at the jeep's pose for the given time.
	/// </summary>
	private void Leave(GameObject prefab, Transform at, float time)
	{
		if (prefab != null)
		{
			Destroy(Instantiate(prefab, at.position, at.rotation), time);
		}
	}

	/// <summary>
	/// The jeep moves along its spline away from this root, so its own position is the one to aim at.
	/// </summary>
	public Vector3 GetHeadPosition()
	{
		return m_model.GetJeep().transform.position;
	}

	public float GetHealthPercentage()
	{
		return m_health / m_healthTotal;
	}
}
