/*
 * Drives a helicopter enemy through a state machine that Update advances each frame. In Flying it
 * counts down the idle time, then StartShooting plans a sideways sweep of aim offsets and enters
 * Shooting. In Shooting, DoShoot fires one raycast shot per interval, and Reloading refills the
 * burst. When the gun time runs out, the helicopter waits a random delay in LaunchRocket, fires a
 * rocket along a three-node spline and returns to Flying. OnInstantiate caches the player
 * transforms and layer masks, and OnSpawn loads the type data that Start's DoFlying reads. Update
 * has no case for Dying or FlyingAway, so both end all activity.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

using Object = UnityEngine.Object;


public class EnemyBehaviourHelicopter : EnemyBehaviour, IEnemyTarget
{
	private const int splinePoints = 3;
		
	private enum State
	{
		Flying,
		FlyingAway,
		Shooting,
		LaunchRocket,
		Reloading,
		Dying
	};
	
	/// <summary>
	/// Player position captured near the end of the gun phase and used as the rocket target; a zero
	/// value makes DoLaunchRocket use the live position instead.
	/// </summary>
	private Vector3		m_oldPlayerPosition = Vector3.zero;
	
	/// <summary>
	/// Bounds in seconds of the random delay StartLaunchRocket waits before a rocket is fired.
	/// </summary>
	private float		m_timeBetweenShootMin = 0.5f;
	private float 		m_timeBetweenShootMax = 1f;
	
	/// <summary>
	/// Start and end of the aim sweep, added to the player position as offsets; DoShoot swaps them
	/// after each burst so the next sweep runs back the other way.
	/// </summary>
	private Vector3		m_shootingStartPos = Vector3.zero;	// in model's local space
	private Vector3		m_shootingEndPos = Vector3.zero;	// in model's local space
	
	private Vector3		m_shootingCurPos = Vector3.zero;	// in model's local space
	
	private Vector2		m_shootingDelta = Vector2.zero;
	/// <summary>
	/// x is the sideways sweep scale and y the vertical one; StartShooting picks each between Min
	/// and Max.
	/// </summary>
	private Vector2		m_shootingDeltaMin = new Vector2(0.2f, 0.4f);
	private Vector2		m_shootingDeltaMax = new Vector2(0.3f, 1f);
	private Vector2		m_shootingDeltaY = new Vector2(0.1f, 0.2f);
	
	
	private float		m_health;
	private float		m_healthTotal;
	
	private EnemyTypeDataHelicopter m_enemyType;
	
	private EnemyModelHelicopter	m_enemyModelHelicopter;
	
	private float		m_timeBeforeBurst;
	private float		m_timeBeforeShot;

	private Transform	m_playerTransform;
	private Transform	m_playerTargetTransform;

	/// <summary>
	/// Nodes are created once in Start and repositioned for every rocket launch.
	/// </summary>
	private GameObject[]	m_spline = new GameObject[splinePoints];

	private int 		m_collisionGeometryMask;
	private int 		m_playerLayer;
	private int 		m_playerLayerMask;
	
	private int			m_splashesLayer;
	private int			m_splashesLayerMask;

	private HitParametersObject m_hitParams;
	
	private float		m_gunShootingTime;
	private float		m_timeToRocketLaunch;
	private float		m_timeBetweenShots;
	private float		m_timeToNextShot;
	
	private int			m_shotsCount;
	private int			m_shotsLeft;
	
	private GameObject	m_launchedRocket;
	
	private GameObject	m_splineRoot;

	private Vector3		a = Vector3.zero;
	private Vector3		b = Vector3.zero;

	private Vector3		gizmoCubeSize = new Vector3(0.25f, 0.25f, 0.25f);

	private State 		m_state;

	
	public bool Dead { get { return (State.Dying == m_state); }}
	
	
	private void Start() 
	{
		m_splineRoot = new GameObject("Rocket Spline Root");
		m_splineRoot.transform.position = Vector3.zero;
		for (int i = 0; i < splinePoints; ++i)
		{
            m_spline[i] = new GameObject("Spline Node " + i.ToString());
			m_spline[i].transform.position = Vector3.zero;
			m_spline[i].transform.parent = m_splineRoot.transform;
		}

		DoFlying();
		audio.Play();
	}
	
	public override void OnInstantiate()
	{
		m_enemyModelHelicopter = GetComponent<EnemyModelHelicopter>();
		
		PlayerModelBehaviour playerModelBehaviour = FindObjectOfType(typeof(PlayerModelBehaviour)) as PlayerModelBehaviour;
		m_playerTransform = playerModelBehaviour.GetModelTransform();
		m_playerTargetTransform = Utils.FindTransform(m_playerTransform ,"Bip01 Spine3");
		
		// Raycasts need bit masks, while collider layer checks compare against the plain layer
		// index, so both forms are kept.
		m_collisionGeometryMask = 1 << LayerMask.NameToLayer("Collision Geometry");
		m_playerLayer = LayerMask.NameToLayer("Player");
		m_playerLayerMask = 1 << m_playerLayer;
		
		m_splashesLayer = LayerMask.NameToLayer("Splashes Collision Geometry");
		m_splashesLayerMask = 1 << m_splashesLayer;
		
		m_hitParams = ScriptableObject.CreateInstance<HitParametersObject>();
	}
	
	public void OnSpawn()
	{
		// Must run before Start, since DoFlying reads m_enemyType.m_idleTime.
		m_enemyType = GetComponent<EnemyInstanceHelicopter>().GetEnemyType() as EnemyTypeDataHelicopter;
		
		m_health = m_healthTotal = m_enemyType.Health;
		
		m_state = State.Flying;
		
		m_shotsLeft = m_shotsCount = m_enemyType.m_burstShotsCount;
	}
	
	private void Update()
	{
		switch (m_state)
		{
			case State.Flying:
			{
				updateFlying();
				break;
			}
			case State.Reloading:
			{
				updateReloading();
				break;
			}
		case State.LaunchRocket:
			{
				updateLaunchRocket();
				break;
			}
		case State.Shooting:
			{
				updateShooting();
				break;
			}
		}
		
	}
	
	private void updateFlying()
	{
        m_timeToNextShot -= Time.deltaTime;

        if (m_timeToNextShot <= 0.0f)
        {
			StartShooting();
        }
	}
	
	private void updateReloading()
	{
		// This state is set when a burst runs out; it retries every frame until DoShoot sees the
		// player and switches back to Shooting.
		m_shotsLeft = m_shotsCount;
		DoShoot();
	}
	
	private void updateShooting()
	{
		m_gunShootingTime -= Time.deltaTime;
		if (m_gunShootingTime > 0.0f)
		{
			m_timeBetweenShots -= Time.deltaTime;
			if (m_timeBetweenShots <= 0.0f)
			{
				--m_shotsLeft;
				if (m_shotsLeft > 0)
					DoShoot();
				else
				{
					m_state = State.Reloading;
				}
			}
			
			// Keeps overwriting the stored player position until the gun time ends, so the rocket
			// aims where the player stood at the last moment of the missile threat window.
			if (m_gunShootingTime <= m_enemyType.m_missileThreatTime)
			{
				m_oldPlayerPosition = m_playerTransform.position;
			}
		}
		else
		{
			m_enemyModelHelicopter.GetGun().audio.Stop();
			
			StartLaunchRocket();
		}
	}
	
	private void updateLaunchRocket()
	{
		m_timeToRocketLaunch -= Time.deltaTime;
		
		if (m_timeToRocketLaunch <= 0.0f)
		{
			DoLaunchRocket();
		}
	}
	
	public bool CanSeePlayer(Vector3 helicopterPosition)
	{
		// The ray is blocked by collision geometry: it returns true only when the first collider
		// hit is on the player layer.
		Vector3 targetPosition = m_playerTargetTransform.position;
		Vector3 fromPosition = helicopterPosition;
		
		RaycastHit hitInfo;
		if (Physics.Raycast(fromPosition, targetPosition - fromPosition, out hitInfo, float.PositiveInfinity, m_collisionGeometryMask | m_playerLayerMask))
		{
			if (hitInfo.collider.gameObject.layer == m_playerLayer)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public void StartShooting()
	{
		m_shootingDelta.x = UnityEngine.Random.Range(m_shootingDeltaMin.x, m_shootingDeltaMax.x);
		if (UnityEngine.Random.Range(0.0f, 1.0f) > 0.5f)
		{
			m_shootingDelta.x = -m_shootingDelta.x;
		}
		m_shootingDelta.y = UnityEngine.Random.Range(m_shootingDeltaMin.y, m_shootingDeltaMax.y);
		
		// Example with 5 shots, delta (0.25, 0.5): start is (-0.25, -0.1, 0) and end is (0.25,
		// 0.1, 0), so wider bursts sweep farther.
		Vector3 shootingDelta = new Vector3(-(float)m_shotsCount * 0.2f * m_shootingDelta.x, -0.2f * m_shootingDelta.y, 0.0f);
		m_shootingStartPos = shootingDelta;
		m_shootingEndPos = -shootingDelta;
		m_shootingCurPos = m_shootingStartPos;
		
		m_gunShootingTime = m_enemyType.m_gunShootingTime; // time in seconds till end of shooting

		m_state = State.Shooting;
	}
	
	private void StartLaunchRocket()
	{
		m_timeToRocketLaunch = UnityEngine.Random.Range(m_timeBetweenShootMin, m_timeBetweenShootMax);
		
		m_state = State.LaunchRocket;
	}


	public void DoFlying()
	{
		m_state = State.Flying;
        m_timeToNextShot = m_enemyType.m_idleTime;
	}
	
	/// <summary>
	/// Returns without changing any state when the gun has no line of sight, so the caller's state
	/// repeats next frame.
	/// </summary>
	public void DoShoot()
	{
		if (!CanSeePlayer(m_enemyModelHelicopter.GunPosition))
			return;
			
		m_state = State.Shooting;
		// For example, 10 bullets per second gives 0.1 s between shots.
		m_timeBetweenShots = 1f / m_enemyType.m_bulletsPerSecond; // time between shots
		
		m_enemyModelHelicopter.GetGun().audio.Play();
		
		float yDelta = UnityEngine.Random.Range(m_shootingDeltaY.x, m_shootingDeltaY.y);
		if (UnityEngine.Random.Range(0.0f, 1.0f) > 0.5f)
		{
			yDelta = -yDelta;
		}
		m_shootingCurPos.y += yDelta;

		// Interpolates along the sweep by shots already used: with 5 shots, 5 left gives 0 (start)
		// and 1 left gives 0.8.
		m_shootingCurPos = m_shootingStartPos + (m_shootingEndPos - m_shootingStartPos) * (1.0f - (float)m_shotsLeft / (float)m_shotsCount);
		// On the burst's last shot the endpoints are swapped so the next burst sweeps in the
		// opposite direction.
		if (m_shotsLeft == 1)
		{
			Vector3 tempStartPos = m_shootingStartPos;
			m_shootingStartPos = m_shootingEndPos;
			m_shootingEndPos = tempStartPos;
		}


		Vector3 targetPos = m_shootingCurPos + m_playerTransform.position + Vector3.up;

		Vector3 basePos = m_enemyModelHelicopter.GunPosition;

		// Only splash geometry and the player can register a hit; other geometry is ignored here.
		int layerMask = m_splashesLayerMask | m_playerLayerMask;

		RaycastHit hit;
		bool hitIt = Physics.Raycast(basePos, targetPos - basePos, out hit, float.PositiveInfinity, layerMask);
		
		if (hitIt == true)
		{
			m_hitParams.m_weaponType = WeaponParameters.WeaponType.Gun;
			m_hitParams.m_damage = m_enemyType.m_shotDamage;
			m_hitParams.m_hit = hit;
			
			// Splash surfaces get the hit by message; any other hit in this mask is the player,
			// who takes damage and sees a pain indicator pointing at the gun.
			if (hit.collider.gameObject.layer == m_splashesLayer)
			{
				hit.transform.SendMessage("onHit", m_hitParams, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				HUD_ControlsEventsHandling.Instance.AddPainIndicator(basePos);
				PlayerBehaviour.m_Instance.onHit(m_hitParams);
			}
			
			BulletTrailsManager.Instance.Shoot(m_enemyType.TrailType, basePos, hit.point);

		}
		else
		{
			Vector3 finishTrailPos = Vector3.zero;
			// On a miss, a second unmasked ray finds where the trail should end; with nothing hit,
			// the trail extends 10 units past the target.
			if (Physics.Raycast(basePos, targetPos - basePos, out hit, float.PositiveInfinity))
			{
				finishTrailPos = hit.point;
			}
			else
			{
				finishTrailPos = targetPos + (targetPos - basePos).normalized * 10;
			}
			
			BulletTrailsManager.Instance.Shoot(m_enemyType.TrailType, basePos, finishTrailPos);
		}
		
		m_enemyModelHelicopter.DoMuzzleFlash();
	}
	
	private void DoLaunchRocket()
	{
		// Only one rocket at a time: Unity's null comparison lets a new launch happen once the
		// previous rocket object is destroyed. Until then the state stays LaunchRocket and this is
		// retried each frame.
		if (null != m_launchedRocket)
		{
			return;
		}
		
		bool canLaunchByRight = CanSeePlayer(m_enemyModelHelicopter.GetRocketDummy1Position);
		bool canLaunchByLeft = CanSeePlayer(m_enemyModelHelicopter.GetRocketDummy2Position);
		if (!canLaunchByRight && !canLaunchByLeft)
		{
			return;
		}
		
		Vector3 playerPosition = m_oldPlayerPosition;
		if (playerPosition == Vector3.zero)
		{
			playerPosition = m_playerTransform.position;
		}
		
		float sqLength1 = (playerPosition - m_enemyModelHelicopter.GetRocketDummy1Position).sqrMagnitude;	
		float sqLength2 = (playerPosition - m_enemyModelHelicopter.GetRocketDummy2Position).sqrMagnitude;	
		
		Vector3 startPos = Vector3.zero;
		// When both rocket dummies see the player, the closer one fires.
		if (canLaunchByRight && canLaunchByLeft)
		{
			if (sqLength1 < sqLength2)
			{
				startPos = m_enemyModelHelicopter.GetRocketDummy1Position;
			}
			else
			{
				startPos = m_enemyModelHelicopter.GetRocketDummy2Position;
			}
		}
		else if (canLaunchByRight)
		{
			startPos = m_enemyModelHelicopter.GetRocketDummy1Position;
		}
		else if (canLaunchByLeft)
		{
			startPos = m_enemyModelHelicopter.GetRocketDummy2Position;
		}

		m_launchedRocket = (GameObject)Instantiate(EnemiesManager.Data.HelicopterRocketPrefab, startPos, Quaternion.identity);
			
		Collider collider = m_enemyModelHelicopter.GetModel().collider;
		if (collider)
		{
			// Prevents the rocket from colliding with the helicopter that launched it.
			Physics.IgnoreCollision(m_launchedRocket.rigidbody.collider, collider);
        }
		
		Projectile projectile = m_launchedRocket.GetComponent<Projectile>();
		if (projectile)
		{
			projectile.m_damage = m_enemyType.m_rocketDamage;
		}
			
		Vector3 rocketDirection = playerPosition - startPos;
		// The end point sits one unit short of the player on the launch line and is flattened to
		// height zero.
		Vector3 endLookingPos = playerPosition - rocketDirection.normalized;
		endLookingPos.y = 0;


		Vector3 forward = m_enemyModelHelicopter.GetModel().transform.right;
		Vector3 pos2 = endLookingPos;

		Vector3 flyDir = (endLookingPos - startPos).normalized;

		float dist = (pos2 - startPos).magnitude;
		
		m_splineRoot.SetActiveRecursively(true);

		m_spline[0].transform.position = startPos;
		// Bends the path sideways along the model's right axis by a tenth of the flight distance;
		// for example, 20 units of distance gives a 2-unit bulge.
		m_spline[1].transform.position = (startPos + pos2) / 2f + forward.normalized * dist / 10f;
		m_spline[2].transform.position = pos2;

		SplineController splineController = m_launchedRocket.gameObject.AddComponent<SplineController>();

		splineController.SplineRoot = m_splineRoot;
		splineController.Duration = m_enemyType.m_rocketFlyTime;
		// With the ONCE wrap mode, the rocket travels the curve a single time over m_rocketFlyTime
		// seconds.
		splineController.WrapMode = eWrapMode.ONCE;
		
		HUD_MessageManager.Instance.AddMessage(TextManager.getString("missile_launch"), (int)HUD_MessageManager.Type.RocketLauncher, m_enemyType.m_rocketFlyTime, true);

		m_enemyModelHelicopter.DoMuzzleFlash();

		// Restarts the idle countdown, so the next burst waits m_idleTime after launch.
		DoFlying();
	}

	void OnDrawGizmos() 
	{
		
		Gizmos.color = Color.green;
		Gizmos.DrawCube (a, gizmoCubeSize);
		if (m_spline != null && m_spline.Length >= 3)
		{
			Gizmos.color = Color.red;
			for( int i = 0; i < m_spline.Length; ++i)
			{
				if ( m_spline[i] != null)
				{
					Gizmos.DrawCube (m_spline[i].transform.position, gizmoCubeSize);
				}
			}
		}
		
	}
	
	public void OnHit(HitParametersObject hitParams)
	{
		// showing damage - DEBUG
		bool showDamage = false;
		
		// helicopter can be attacked by rocket launcher (main weapon) or if head is attacked (in this case we are not considering
		// weapon but you know most weapon can attack head by default)
		if (hitParams.m_bodyPart == HitParametersObject.BodyPart.Body)
		{
			// Body hits only hurt when they come from the launcher; any other body part takes
			// damage from every weapon.
			if (hitParams.m_weaponType == WeaponParameters.WeaponType.Launcher)
			{
				m_health -= hitParams.m_damage;
				showDamage = true;
			}
		}
		else
		{
			m_health -= hitParams.m_damage;
			showDamage = true;
		}
		
		// The Dying check keeps further hits on a dead helicopter from counting the kill again.
		if (m_health <= 0.0f && m_state != State.Dying)
		{
			GameStatistics.addValue("kills");
			GameStatistics.addKillByWeapon(hitParams.m_weaponType);
			if (m_enemyType.ThreatStatus == EnemyTypeData.ThreatStatusType.Boss)
			{
				GameStatistics.addValue("bosses_kills");
			}
            
			GameStatistics.addValue("takedown_helicopters");
			
			DoDeath();
		}
		
		// showing damage - DEBUG
		if (Debug.isDebugBuild && showDamage)
		{
			Utils.ShowEnemiesDamage(transform.position, hitParams.m_damage);
		}
	}

    public void DoDeath()
    {
        // Guarded so repeated calls spawn only one wreck and process the death once.
        if (m_state != State.Dying)
        {
            m_state = State.Dying;

            GameObject model = m_enemyModelHelicopter.GetModel();
            GameObject destroyedModel = (GameObject)Instantiate(m_enemyModelHelicopter.GetDestroyedModel(), model.transform.position, model.transform.rotation);
            SendMessage("OnDead", destroyedModel, SendMessageOptions.DontRequireReceiver);

            m_enemyType.ProcessDeath();
        }
    }

    public void DoFlyAway()
    {
        m_state = State.FlyingAway;

        GameObject model = m_enemyModelHelicopter.GetModel();
        // Clones the intact model, not the destroyed one, and hands it to OnFlyAway receivers.
        GameObject destroyedModel = (GameObject)Instantiate(model, model.transform.position, model.transform.rotation);
        SendMessage("OnFlyAway", destroyedModel, SendMessageOptions.DontRequireReceiver);
    }
    
    public Vector3 GetHeadPosition()
    {
    	return transform.position;
    }
    
    public float GetHealthPercentage()
    {
        // For example, 30 of 120 health gives 0.25; the value can go below zero after an overkill
        // hit.
        return m_health / m_healthTotal;
    }
}
