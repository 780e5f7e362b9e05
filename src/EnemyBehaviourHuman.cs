/*
 * Runs one human enemy as a timed state machine: spawn, check, aim, fire bursts, reload, use
 * cover, throw grenades or launch rockets, take wounds and die. Update counts down
 * m_stateTimeLeft, OnStateTimeExpired picks the next state, and SetState starts its animation on
 * EnemyModelHuman and sets the new timer. Run, Aim, Fire and Grenade also get per-frame work, such
 * as moving, checking line of sight and shooting. Firing rights come from EnemiesManager's firing
 * tickets and grenade allowance. OnSpawn must run before Start and before the first Update,
 * because both read m_enemyType.
 */
using System;
using UnityEngine;

public class EnemyBehaviourHuman : EnemyBehaviour, IEnemyTarget
{
	public enum State
	{
		None,
		Spawn,
		Run,
		Check,
		Aim,
		Fire,
		Grenade,
		Rocket,
		Suicide,
		Reload,
		CoverEnter,
		CoverReload,
		CoverHide,
		CoverExit,
		Wound,
		Dead
	}

	/// <summary>
	/// Launch pitch for grenades in degrees; ThrowGrenadeModel solves the throw speed for this
	/// fixed angle.
	/// </summary>
	private const float m_grenadeAngle = 45f;

	public float m_layAfterDeathTime = 1f;

	private EnemyModelHuman m_model;

	private EnemyInstanceHuman m_enemyInstance;

	private EnemyTypeDataHuman m_enemyType;

	private HitParametersObject m_hitParams;

	private EnemyBehaviourHuman.State m_state;

	private float m_stateTimeLeft;

	/// <summary>
	/// State restored when a wound times out, unless the instance's ActionAfterWound takes over.
	/// </summary>
	private EnemyBehaviourHuman.State m_stateBeforeWound;

	protected WeaponParameters.WeaponType m_weaponType;

	public float m_rotationTime = 0.3f;

	private CapsuleCollider m_playerBodyCollider;

	private float m_health;

	private AudioSource m_audio;

	private Vector3 m_normalizedDirection;

	private float m_runDistanceLeft;

	/// <summary>
	/// Counts down from m_rotationTime or a given time; updateRotation blends the facing only while
	/// this is positive.
	/// </summary>
	private float m_rotationTimeLeft;

	private Quaternion m_rotationSource;

	private Quaternion m_rotationTarget;

	private float m_timeToNextShot;

	/// <summary>
	/// Cooldown between shots; set to 1 / BulletsPerSecond by MakeShot and counted down only in the
	/// Fire state.
	/// </summary>
	private float m_timeBetweenShots;

	private const float AIM_CHECK_PERIOD = 1f;

	private float m_aimCheckTimeLeft;

	private Transform m_playerTransform;

	private Transform m_playerTargetTransform;

	private int m_obstaclesLayerMask;

	protected int m_shotsLeft;

	protected int m_bulletsInClipLeft;

	/// <summary>
	/// A pitch of -45 degrees about X tilts the hand's forward axis upward before the grenade is
	/// spawned.
	/// </summary>
	private Vector3 m_grenadeEulerAngles = new Vector3(-m_grenadeAngle, 0f, 0f);

	protected float m_lastShotTime = float.NegativeInfinity;

	protected float m_lastHitTime = float.NegativeInfinity;

	/// <summary>
	/// Player position taken when a grenade throw starts; it is the grenade's target and the
	/// reference for IsPlayerChangerPosition.
	/// </summary>
	private Vector3 m_oldPlayerPosition = Vector3.zero;

	/// <summary>
	/// Running aim offset of the burst: it starts as a relative offset, and the first free shot
	/// adds the player's position to it.
	/// </summary>
	protected Vector3 m_shootingStartPos;

	protected Vector2 m_shootingDelta = new Vector2(0f, 0f);

	public float minThrowGrenadeDist = 10f;

	public float maxThrowGrenadeDist = 30f;

	private int m_playerLayer;

	private int m_playerLayerMask;

	private RaycastHit m_hitInfo;

	private const float COVER_TIME__TODO_PUT_IN_AI = 2f;

	private bool m_isFirstShot;

	private bool m_isShootingPositionFixed;

	private Vector3 m_fixedShootingPosition = Vector3.zero;

	private bool m_grenadeWasThrown;

	public bool Firing => m_state == EnemyBehaviourHuman.State.Fire;

	public bool Running => m_state == EnemyBehaviourHuman.State.Run;

	public bool Checking => m_state == EnemyBehaviourHuman.State.Check;

	public bool Throwing => m_state == EnemyBehaviourHuman.State.Grenade;

	public bool Aiming => m_state == EnemyBehaviourHuman.State.Aim;

	public bool Spawning => m_state == EnemyBehaviourHuman.State.Spawn;

	public bool Dead => m_state == EnemyBehaviourHuman.State.Dead;

	public float StateTimeLeft => m_stateTimeLeft;

	public override void OnInstantiate()
	{
		// Player layer is used both to filter raycasts and to confirm that the first hit belongs
		// to the player.
		m_playerLayer = LayerMask.NameToLayer("Player");
		m_playerLayerMask = 1 << m_playerLayer;
		m_hitParams = ScriptableObject.CreateInstance<HitParametersObject>();
		m_model = GetComponent<EnemyModelHuman>();
		PlayerModelBehaviour playerModelBehaviour = PlayerBehaviour.m_Instance.getPlayerModelBehaviour();
		m_playerTransform = PlayerModelBehaviour.Instance.GetModelTransform();
		// The head collider's position is the aim point of the first shot in a burst.
		m_playerBodyCollider = playerModelBehaviour.headCollider;
		// The spine bone is the target of the line-of-sight ray in CanSeePlayer.
		m_playerTargetTransform = Utils.FindTransform(m_playerTransform, "Bip01 Spine3");
		m_obstaclesLayerMask = 1 << LayerMask.NameToLayer("Collision Geometry");
	}

	private void Start()
	{
		SimLighted simLighted = GetComponent<SimLighted>();
		if (simLighted)
		{
			simLighted.Init(base.transform);
		}
		// m_enemyType is assigned only in OnSpawn, so this relies on OnSpawn having run first.
		if (m_enemyType.m_hasLaserPointer)
		{
			EnemyLaserPointer enemyLaserPointer = base.gameObject.AddComponent<EnemyLaserPointer>();
			enemyLaserPointer.m_lineRendererMaterial = m_enemyType.m_laserPointerMaterial;
			enemyLaserPointer.m_startWidth = m_enemyType.m_laserPointerStartWidth;
			enemyLaserPointer.m_endWidth = m_enemyType.m_laserPointerEndWidth;
			enemyLaserPointer.m_timeToAiming = m_enemyType.m_laserPointerTimeToPlayer;
			enemyLaserPointer.m_timeToFlash = m_enemyType.m_laserPointerTimeToFlash;
			enemyLaserPointer.m_flashDuration = m_enemyType.m_laserPointerFlashDuration;
			enemyLaserPointer.m_maxDeltaX = m_enemyType.m_laserPointerMaxDeltaX;
			enemyLaserPointer.m_maxDeltaY = m_enemyType.m_laserPointerMaxDeltaY;
			enemyLaserPointer.m_minMovingTime = m_enemyType.m_laserPointerMinMovingTime;
			enemyLaserPointer.m_maxMovingTime = m_enemyType.m_laserPointerMaxMovingTime;
		}
	}

	public void OnSpawn()
	{
		m_enemyInstance = GetComponent<EnemyInstanceHuman>();
		m_enemyType = (m_enemyInstance.GetEnemyType() as EnemyTypeDataHuman);
		m_audio = base.audio;
		// Health, burst length and clip are refilled from the type data on every spawn.
		m_health = m_enemyType.Health;
		m_shotsLeft = m_enemyType.ShotsCount;
		m_bulletsInClipLeft = m_enemyType.ClipSize;
		SetState(EnemyBehaviourHuman.State.Spawn);
	}

	public void OnHit(HitParametersObject hitParams)
	{
		// Hits on a dead enemy are ignored, so Die and the kill statistics run once.
		if (m_state != EnemyBehaviourHuman.State.Dead)
		{
			// This local copy is only passed to the debug damage display; m_health is reduced
			// separately in each case.
			float damage = hitParams.m_damage;
			switch (hitParams.m_bodyPart)
			{
			case HitParametersObject.BodyPart.Head:
				damage *= hitParams.m_weaponParameters.m_damageHeadshotCoef;
				// A headshot costs damage times the weapon's headshot coefficient: 20 damage with
				// coefficient 3 on 50 health leaves -10, which counts a headshot and then kills.
				m_health -= hitParams.m_damage * hitParams.m_weaponParameters.m_damageHeadshotCoef;
				if (m_health <= 0f)
				{
					GameStatistics.addValue("headshots");
					GameplayManager.m_Instance.ProcessGameEvent(GameplayManager.GameEvent.Headshot);
				}
				break;
			case HitParametersObject.BodyPart.Body:
				m_health -= hitParams.m_damage;
				break;
			}
			if (Debug.isDebugBuild)
			{
				Utils.ShowEnemiesDamage(base.transform.position, damage);
			}
			// Any hit that leaves health above zero tries to wound; Wound decides whether the
			// current state allows it.
			if (m_health <= 0f)
			{
				Die(hitParams);
			}
			else
			{
				Wound();
			}
		}
	}

	private NavigationNode.NodeCoverType GetCoverType()
	{
		NavigationNode.NodeCoverType result = NavigationNode.NodeCoverType.None;
		// Any cover on the current node is reported as Center; None means no node or no cover.
		NavigationNode currentNavigationNode = GetComponent<EnemyInstance>().GetCurrentNavigationNode();
		if (currentNavigationNode && currentNavigationNode.HaveCover())
		{
			result = NavigationNode.NodeCoverType.Center;
		}
		return result;
	}

	private void updateRotation()
	{
		// t falls from 1 to 0, and Slerp goes from target to source, so the facing moves from
		// source toward target. With m_rotationTime 0.3 and 0.2 left, t is about 0.67, two thirds
		// of the way back toward the source.
		if (m_rotationTimeLeft > 0f)
		{
			m_rotationTimeLeft -= Time.deltaTime;
			// The last step snaps to the exact target, so a large final frame cannot overshoot.
			if (m_rotationTimeLeft <= 0f)
			{
				base.transform.rotation = m_rotationTarget;
				return;
			}
			float t = m_rotationTimeLeft / m_rotationTime;
			base.transform.rotation = Quaternion.Slerp(m_rotationTarget, m_rotationSource, t);
		}
	}

	public void DoRotateToFacePlayer()
	{
		DoRotateToFacePlayer(m_rotationTime);
	}

	public void DoRotateToFacePlayer(float rotationTime)
	{
		Vector3 forward = m_playerTransform.position - base.transform.position;
		// Flattening the direction keeps the enemy upright, turning only around the vertical axis.
		forward.y = 0f;
		m_rotationSource = base.transform.rotation;
		m_rotationTarget = Quaternion.LookRotation(forward);
		m_rotationTimeLeft = rotationTime;
	}

	public bool CanSeePlayer()
	{
		Vector3 targetPosition = m_playerTargetTransform.position;
		Vector3 headPosition = m_model.Head.position;
		// The ray hits obstacle and player layers, so the player counts as seen only when the
		// first thing hit is on the player layer; any obstacle in between blocks it.
		if (Physics.Raycast(headPosition, targetPosition - headPosition, out m_hitInfo, float.PositiveInfinity, m_obstaclesLayerMask | m_playerLayerMask) && m_hitInfo.collider.gameObject.layer == m_playerLayer)
		{
			return true;
		}
		return false;
	}

	public float getTimeFromLastShot()
	{
		return Time.time - m_lastShotTime;
	}

	public float getTimeFromLastHit()
	{
		return Time.time - m_lastHitTime;
	}

	public Vector3 GetHeadPosition()
	{
		return m_model.Head.position;
	}

	public float GetStartHealth()
	{
		return m_enemyType.Health;
	}

	public float GetHealthPercentage()
	{
		// Returns a fraction, not a percent: 25 of 100 gives 0.25. It can drop below zero after an
		// overkill hit.
		return m_health / GetStartHealth();
	}

	public bool IsPlayerChangerPosition()
	{
		// Compares against the position stored when the last grenade throw began, not against the
		// last frame.
		return m_playerTransform.position != m_oldPlayerPosition;
	}

	private void SetState(EnemyBehaviourHuman.State state)
	{
		// Leaving Fire clears any fixed shooting position, so a later burst aims at the player
		// again.
		switch (m_state)
		{
		case EnemyBehaviourHuman.State.Fire:
			onShootingFinished();
			break;
		}
		m_state = state;
		switch (m_state)
		{
		case EnemyBehaviourHuman.State.Spawn:
			// Spawn, Aim, Check, Reload, the four cover states, Grenade, Suicide and Wound set a
			// timer; Run, Fire and Dead set none and leave the state through other calls.
			m_stateTimeLeft = m_model.DoSpawn();
			break;
		case EnemyBehaviourHuman.State.Aim:
			DoRotateToFacePlayer();
			m_model.DoShootPrepare(m_enemyType.m_aimDuration);
			m_stateTimeLeft = m_enemyType.m_aimDuration;
			// Line of sight is rechecked once per AIM_CHECK_PERIOD while aiming, not every frame.
			m_aimCheckTimeLeft = AIM_CHECK_PERIOD;
			switch (m_enemyType.ThreatStatus)
			{
			case EnemyTypeData.ThreatStatusType.Rocketeer:
				HUD_MessageManager.Instance.AddMessage(TextManager.getString("missile_threat"), (int)HUD_MessageManager.Type.RocketLauncher, 1f, false);
				break;
			}
			break;
		case EnemyBehaviourHuman.State.Check:
			m_stateTimeLeft = m_enemyType.CheckDuration;
			m_model.DoIdle();
			break;
		case EnemyBehaviourHuman.State.Run:
			m_model.DoRun(m_enemyType.RunSpeed);
			break;
		case EnemyBehaviourHuman.State.Reload:
			m_stateTimeLeft = m_enemyType.ReloadDuration;
			m_model.DoReload(m_stateTimeLeft);
			break;
		case EnemyBehaviourHuman.State.CoverEnter:
			m_stateTimeLeft = m_enemyType.CoverEnterDuration;
			m_model.DoCoverEnter(m_enemyInstance.GetCurrentNavigationNode().CoverType, m_stateTimeLeft);
			break;
		case EnemyBehaviourHuman.State.CoverReload:
			m_stateTimeLeft = m_enemyType.CoverReloadDuration;
			m_model.DoCoverReload(m_enemyInstance.GetCurrentNavigationNode().CoverType, m_stateTimeLeft);
			break;
		case EnemyBehaviourHuman.State.CoverHide:
			m_stateTimeLeft = m_enemyType.CoverHideDuration;
			m_model.DoCoverHide(m_enemyInstance.GetCurrentNavigationNode().CoverType, m_stateTimeLeft);
			break;
		case EnemyBehaviourHuman.State.CoverExit:
			m_stateTimeLeft = m_enemyType.CoverExitDuration;
			m_model.DoCoverExit(m_enemyInstance.GetCurrentNavigationNode().CoverType, m_stateTimeLeft);
			break;
		case EnemyBehaviourHuman.State.Grenade:
			m_stateTimeLeft = m_model.DoThrowGrenade();
			break;
		case EnemyBehaviourHuman.State.Suicide:
			m_model.DoIdle();
			m_stateTimeLeft = 1f;
			break;
		case EnemyBehaviourHuman.State.Wound:
			m_stateTimeLeft = m_enemyType.WoundRecoverDuration;
			break;
		}
		// Listeners on the same GameObject get the state just entered; no receiver is required.
		base.gameObject.SendMessage("onEnemySetState", m_state, SendMessageOptions.DontRequireReceiver);
	}

	private void Update()
	{
		// Rotation runs first. An expiring timer can switch state, and the switch below then runs
		// the update of the new state in the same frame.
		updateRotation();
		if (m_stateTimeLeft > 0f)
		{
			m_stateTimeLeft -= Time.deltaTime;
			if (m_stateTimeLeft <= 0f)
			{
				// Clamping to zero stops the countdown, so expiry fires once per timed state.
				m_stateTimeLeft = 0f;
				OnStateTimeExpired();
			}
		}
		switch (m_state)
		{
		case EnemyBehaviourHuman.State.Run:
			updateStateRun();
			break;
		case EnemyBehaviourHuman.State.Aim:
			updateStateAim();
			break;
		case EnemyBehaviourHuman.State.Fire:
			updateStateFire();
			break;
		case EnemyBehaviourHuman.State.Grenade:
			UpdateStateGrenade();
			break;
		}
	}

	private void OnStateTimeExpired()
	{
		switch (m_state)
		{
		case EnemyBehaviourHuman.State.Spawn:
			// After spawning and after a grenade throw the enemy looks around once more before
			// acting.
			SetState(EnemyBehaviourHuman.State.Check);
			break;
		case EnemyBehaviourHuman.State.Aim:
			SetState(EnemyBehaviourHuman.State.Fire);
			break;
		case EnemyBehaviourHuman.State.Check:
		{
			// Cover is preferred over reloading or firing whenever the node has cover and the type
			// allows it.
			if (GetCoverType() != NavigationNode.NodeCoverType.None && m_enemyType.AllowCovers)
			{
				CoverEnter();
			}
			else if (m_bulletsInClipLeft <= 0)
			{
				Reload();
			}
			else
			{
				Fire();
			}
			break;
		}
		case EnemyBehaviourHuman.State.Grenade:
			SetState(EnemyBehaviourHuman.State.Check);
			break;
		case EnemyBehaviourHuman.State.Reload:
			// Reload refills the clip and resets the burst count before trying to fire again.
			m_bulletsInClipLeft = m_enemyType.ClipSize;
			m_shotsLeft = m_enemyType.ShotsCount;
			Fire();
			break;
		case EnemyBehaviourHuman.State.CoverEnter:
			if (m_bulletsInClipLeft <= 0)
			{
				CoverReload();
			}
			else
			{
				CoverHide();
			}
			break;
		case EnemyBehaviourHuman.State.CoverReload:
			m_bulletsInClipLeft = m_enemyType.ClipSize;
			m_shotsLeft = m_enemyType.ShotsCount;
			CoverHide();
			break;
		case EnemyBehaviourHuman.State.CoverHide:
			// Spies leave cover without a firing ticket; other types stay hidden for another
			// CoverHideDuration until a ticket is granted.
			if (m_enemyType.ThreatStatus == EnemyTypeData.ThreatStatusType.Spy)
			{
				CoverExit();
			}
			else if (EnemiesManager.Instance.RegisterFiringTicket(m_enemyInstance))
			{
				CoverExit();
			}
			else
			{
				CoverHide();
			}
			break;
		case EnemyBehaviourHuman.State.CoverExit:
			switch (m_enemyType.ThreatStatus)
			{
			case EnemyTypeData.ThreatStatusType.Spy:
				Check();
				break;
			default:
				Fire();
				break;
			}
			break;
		case EnemyBehaviourHuman.State.Wound:
		{
			if (!m_enemyInstance.ActionAfterWound())
			{
				// SetState restarts the saved state from its beginning, so a wounded Aim plays
				// again in full with a fresh timer.
				SetState(m_stateBeforeWound);
			}
			break;
		}
		case EnemyBehaviourHuman.State.Suicide:
			Suicide();
			break;
		}
		// By this point m_state is the state just entered, not the one that expired.
		base.gameObject.SendMessage("onEnemyStateExpired", m_state, SendMessageOptions.DontRequireReceiver);
	}

	private void Check()
	{
		// Releasing the ticket on every Check lets other enemies fire while this one waits.
		EnemiesManager.Instance.UnregisterFiringTicket(m_enemyInstance);
		DoRotateToFacePlayer();
		SetState(EnemyBehaviourHuman.State.Check);
	}

	public void RunTo(Vector3 targetPosition)
	{
		Vector3 toTarget = targetPosition - base.transform.position;
		// Distance and direction are 3D, so the enemy can move vertically, while the facing below
		// uses only the flattened direction.
		m_runDistanceLeft = toTarget.magnitude;
		m_normalizedDirection = toTarget.normalized;
		m_rotationSource = base.transform.rotation;
		toTarget.y = 0f;
		m_rotationTarget = Quaternion.LookRotation(toTarget);
		m_rotationTimeLeft = m_rotationTime;
		SetState(EnemyBehaviourHuman.State.Run);
	}

	private void updateStateRun()
	{
		float step = m_enemyType.RunSpeed * Time.deltaTime;
		base.transform.position += step * m_normalizedDirection;
		m_runDistanceLeft -= step;
		if (m_runDistanceLeft <= 0f)
		{
			// Moving continues in the Run state after the distance is used up; only the rotation
			// toward the player starts here.
			DoRotateToFacePlayer();
		}
	}

	public void Fire()
	{
		// Civilians and enemies without line of sight go straight to Check; everyone else needs a
		// firing ticket first.
		if (!m_enemyType.IsCivilian && CanSeePlayer())
		{
			if (!EnemiesManager.Instance.RegisterFiringTicket(m_enemyInstance))
			{
				Check();
				return;
			}
			switch (m_enemyType.ThreatStatus)
			{
			case EnemyTypeData.ThreatStatusType.Rocketeer:
				// Rockets share the grenade allowance: a rocketeer gives up when it is not
				// granted, and MakeShotRocket spends it.
				if (!EnemiesManager.Instance.GrenadeAllowed)
				{
					Check();
					return;
				}
				break;
			}
			if (EnemiesManager.Instance.GrenadeAllowed && CanThrowGrenade() && (UnityEngine.Random.Range(0f, 1f) < m_enemyType.GrenadeProbability))
			{
				ThrowGrenade();
				EnemiesManager.Instance.GrenadeThrowed();
			}
			else
			{
				// Spreads the burst sideways. For example ShotsCount 3 and a delta of 0.5 give a
				// start offset of -1.0, so the shots land at -1.0, -0.5 and 0.0 from the first aim
				// point.
				m_shootingDelta.x = UnityEngine.Random.Range(m_enemyType.ShootingDeltaMin.x, m_enemyType.ShootingDeltaMax.x);
				if (UnityEngine.Random.Range(0f, 1f) > 0.5f)
				{
					m_shootingDelta.x = -m_shootingDelta.x;
				}
				m_shootingDelta.y = 0f;
				m_shootingStartPos.x = -(m_enemyType.ShotsCount - 1) * m_shootingDelta.x;
				m_shootingStartPos.y = -(m_enemyType.ShotsCount - 1) * m_shootingDelta.y;
				m_shootingStartPos.z = 0f;
				m_isFirstShot = true;
				// Firing starts only when the Aim timer runs out, after m_aimDuration.
				SetState(EnemyBehaviourHuman.State.Aim);
			}
		}
		else
		{
			Check();
		}
	}

	private void updateStateAim()
	{
		m_aimCheckTimeLeft -= Time.deltaTime;
		if (m_aimCheckTimeLeft <= 0f)
		{
			// Losing sight while aiming drops back to Check; the period is reset either way.
			if (!CanSeePlayer())
			{
				Check();
			}
			m_aimCheckTimeLeft = AIM_CHECK_PERIOD;
		}
	}

	public void fixShootingPosition(Vector3 pos)
	{
		m_isShootingPositionFixed = true;
		m_fixedShootingPosition = pos;
	}

	private void onShootingFinished()
	{
		m_isShootingPositionFixed = false;
	}

	/// <summary>
	/// The cooldown keeps going down past zero and is reset only by MakeShot, so the next burst's
	/// first shot happens on the first Fire frame.
	/// </summary>
	private void updateStateFire()
	{
		m_timeBetweenShots -= Time.deltaTime;
		if (m_timeBetweenShots > 0f)
		{
			return;
		}
		if (CanSeePlayer())
		{
			TryToMakeShot();
		}
		else
		{
			Check();
		}
	}

	private void TryToMakeShot()
	{
		// Both counters drop on every call, including the one that ends the burst. With ShotsCount
		// 3 the calls take shotsLeft to 2, 1 and 0 and shoot, and the fourth takes it to -1 and
		// returns to Check.
		m_shotsLeft--;
		m_bulletsInClipLeft--;
		if (m_shotsLeft >= 0)
		{
			MakeShot();
			return;
		}
		// Ending the burst cuts off the shot sound and readies the count for the next burst; the
		// clip is refilled only by reload states.
		m_audio.Stop();
		m_shotsLeft = m_enemyType.ShotsCount;
		Check();
	}

	private void MakeShot()
	{
		// Each shot turns toward the player again, so the body follows the target during a burst.
		DoRotateToFacePlayer();
		m_model.DoShoot();
		m_timeBetweenShots = 1f / m_enemyType.BulletsPerSecond;
		m_audio.clip = EnemiesManager.Data.ShotSound;
		m_audio.Play();
		switch (m_enemyType.ThreatStatus)
		{
		case EnemyTypeData.ThreatStatusType.Rocketeer:
			MakeShotRocket();
			break;
		default:
			MakeShotBullet();
			break;
		}
		// Cleared after the shot, so only the first shot of a burst anchors m_shootingStartPos to
		// the player.
		m_isFirstShot = false;
		m_lastShotTime = Time.time;
	}

	private void MakeShotBullet()
	{
		// A fixed position takes the place of the player anchor; otherwise later shots keep the
		// anchor from the first shot and do not follow the player's movement.
		Vector3 aimPoint = m_shootingStartPos;
		if (m_isShootingPositionFixed)
		{
			aimPoint += m_fixedShootingPosition;
		}
		else if (m_isFirstShot)
		{
			m_shootingStartPos += m_playerBodyCollider.transform.position;
			aimPoint += m_playerBodyCollider.transform.position;
		}
		int splashesLayer = LayerMask.NameToLayer("Splashes Collision Geometry");
		// Splash geometry and the player are the only layers that can take this hit; a ray that
		// reaches neither counts as a miss.
		int layerMask = (1 << splashesLayer) | m_playerLayerMask;
		RaycastHit hitInfo;
		if (Physics.Raycast(m_model.Head.position, aimPoint - m_model.Head.position, out hitInfo, float.PositiveInfinity, layerMask))
		{
			m_lastHitTime = Time.time;
			m_hitParams.m_weaponType = m_weaponType;
			m_hitParams.m_damage = m_enemyType.ShotDamage;
			m_hitParams.m_hit = hitInfo;
			// Splash geometry gets its own onHit message; any other hit in this mask is on the
			// player layer and damages the player.
			if (hitInfo.transform.gameObject.layer == splashesLayer)
			{
				m_hitParams.m_hit.transform.SendMessage("onHit", m_hitParams, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				HUD_ControlsEventsHandling.Instance.AddPainIndicator(m_model.Weapon.position);
				PlayerBehaviour.m_Instance.onHit(m_hitParams);
			}
			BulletTrailsManager.Instance.Shoot(m_enemyType.TrailType, m_model.Weapon.position, hitInfo.point);
		}
		else
		{
			if (m_enemyType.SoundMiss != null)
			{
				AudioManager.Play(m_enemyType.SoundMiss);
			}
			Vector3 point = Vector3.zero;
			// The second ray uses every layer only to find where the miss trail ends.
			if (Physics.Raycast(m_model.Head.position, aimPoint - m_model.Head.position, out hitInfo, float.PositiveInfinity))
			{
				point = hitInfo.point;
			}
			else
			{
				// When nothing at all is hit, the trail runs 10 units past the aim point along the
				// weapon-to-aim direction.
				point = aimPoint + (aimPoint - m_model.Weapon.position).normalized * 10f;
			}
			BulletTrailsManager.Instance.Shoot(m_enemyType.TrailType, m_model.Weapon.position, point);
		}
		m_shootingStartPos.x += m_shootingDelta.x;
		m_shootingStartPos.y += m_shootingDelta.y;
	}

	private void MakeShotRocket()
	{
		Vector3 launchPosition = m_model.Weapon.position;
		// Aims one unit above the player's root position.
		Vector3 target = m_playerTransform.position + Vector3.up;
		GameObject rocket = (GameObject)UnityEngine.Object.Instantiate(EnemiesManager.Data.RocketPrefab);
		Projectile projectile = rocket.GetComponent<Projectile>();
		projectile.m_damage = m_enemyType.ShotDamage;
		rocket.transform.position = launchPosition;
		rocket.transform.LookAt(target);
		Rigidbody rocketBody = rocket.GetComponent<Rigidbody>();
		// Ignoring the shooter's own colliders stops the rocket from hitting its launcher at
		// spawn.
		if (m_model.Body.collider)
		{
			Physics.IgnoreCollision(rocketBody.collider, m_model.Body.collider);
		}
		if (m_model.Head.collider)
		{
			Physics.IgnoreCollision(rocketBody.collider, m_model.Head.collider);
		}
		rocketBody.useGravity = false;
		// Gravity is off and the velocity is the displacement over RocketFlyTime, so the rocket
		// reaches the aimed point in exactly that time; the destroyer removes it one second later.
		rocketBody.velocity = (target - launchPosition) / m_enemyType.RocketFlyTime;
		DelayedDestroyer delayedDestroyer = rocket.AddComponent<DelayedDestroyer>();
		delayedDestroyer.Delay = m_enemyType.RocketFlyTime + 1f;
		HUD_MessageManager.Instance.AddMessage(TextManager.getString("missile_launch"), (int)HUD_MessageManager.Type.RocketLauncher, m_enemyType.RocketFlyTime, false);
		EnemiesManager.Instance.GrenadeThrowed();
	}

	public void CoverEnter()
	{
		SetState(EnemyBehaviourHuman.State.CoverEnter);
	}

	private void CoverReload()
	{
		SetState(EnemyBehaviourHuman.State.CoverReload);
	}

	private void CoverHide()
	{
		SetState(EnemyBehaviourHuman.State.CoverHide);
	}

	private void CoverExit()
	{
		SetState(EnemyBehaviourHuman.State.CoverExit);
	}

	private void Reload()
	{
		SetState(EnemyBehaviourHuman.State.Reload);
	}

	private bool CanThrowGrenade()
	{
		return true;
	}

	private void ThrowGrenade()
	{
		m_grenadeWasThrown = false;
		DoRotateToFacePlayer();
		// The target is sampled after SetState, so the grenade flies at where the player stood
		// when the throw began.
		SetState(EnemyBehaviourHuman.State.Grenade);
		m_oldPlayerPosition = m_playerTransform.position;
	}

	private void UpdateStateGrenade()
	{
		// Releases once the throw animation reaches 56% of its length; the flag stops a second
		// grenade during the same throw.
		if (!m_grenadeWasThrown && !(m_model.ThrowGrenadeNormalizedTime < 0.56f))
		{
			ThrowGrenadeModel();
		}
	}

	private void ThrowGrenadeModel()
	{
		Transform leftHand = m_model.LeftHand;
		// Works in the horizontal plane; subtracting the unit direction aims one unit short of the
		// player.
		Vector3 toTarget = m_oldPlayerPosition - leftHand.position;
		toTarget.y = 0f;
		Vector3 direction = toTarget.normalized;
		toTarget -= direction;
		float distance = toTarget.magnitude;
		float cosAngle = Mathf.Cos(m_grenadeAngle * Mathf.Deg2Rad);
		float tanAngle = Mathf.Tan(m_grenadeAngle * Mathf.Deg2Rad);
		float handHeight = leftHand.position.y;
		float targetHeight = m_oldPlayerPosition.y;
		// Height is the peak estimate: horizontal distance times tan 45 plus the hand height,
		// minus the target height when the sum is above it.
		float height = distance * tanAngle + handHeight;
		if (height > targetHeight)
		{
			height -= targetHeight;
		}
		// This is one over the time to fall that height, sqrt(2h / g). Example: distance 10, hand
		// 1.5, target 0 gives height 11.5, about 0.653 per second, speed about 9.24 and a flight
		// time of about 1.53 s.
		float inverseFallTime = Mathf.Sqrt(9.81f / (2f * height));
		float speed = distance / cosAngle * inverseFallTime;
		leftHand.rotation = Quaternion.LookRotation(direction);
		leftHand.Rotate(m_grenadeEulerAngles);
		GameObject grenade = (GameObject)UnityEngine.Object.Instantiate(EnemiesManager.Data.GrenadePrefab, leftHand.position, leftHand.rotation);
		Rigidbody grenadeBody = grenade.GetComponent<Rigidbody>();
		if (m_model.Body.collider)
		{
			Physics.IgnoreCollision(grenadeBody.collider, m_model.Body.collider);
		}
		if (m_model.Head.collider)
		{
			Physics.IgnoreCollision(grenadeBody.collider, m_model.Head.collider);
		}
		// The speed goes along the hand's tilted forward axis, so its horizontal part is speed
		// times cos 45.
		grenadeBody.velocity = leftHand.TransformDirection(new Vector3(0f, 0f, speed));
		GrenadeHandler grenadeHandler = grenade.GetComponent<GrenadeHandler>();
		// Flight time is horizontal distance over the horizontal part of the launch speed.
		grenadeHandler.FlyTime = distance / (speed * cosAngle);
		Projectile projectile = grenade.GetComponent<Projectile>();
		Assert.Test(projectile != null, "Grenade prefab has not Projectile component");
		projectile.m_damage = m_enemyType.GrenadeDamage;
		// The grenade's floor level is the player's height when the throw began.
		projectile.m_destroyFloorLevelY = m_oldPlayerPosition.y;
		m_grenadeWasThrown = true;
	}

	public void PrepareSuicide()
	{
		Suicide();
	}

	private void Suicide()
	{
	}

	private void Die(HitParametersObject hitParams)
	{
		// Guards against a second death when more than one hit arrives before the state changes.
		if (m_state != EnemyBehaviourHuman.State.Dead)
		{
			EnemiesManager.Instance.UnregisterFiringTicket(m_enemyInstance);
			SetState(EnemyBehaviourHuman.State.Dead);
			m_model.DoDeath(hitParams);
			AudioClip clip = EnemiesManager.Data.BulletDieSound;
			// Explosion deaths use their own sound, sniper headshots another, and all other deaths
			// use the bullet sound.
			if (hitParams.m_isAreaHit)
			{
				clip = EnemiesManager.Data.ExplodeDieSound;
			}
			else if (hitParams.m_weaponType == WeaponParameters.WeaponType.SniperRifle && hitParams.m_bodyPart == HitParametersObject.BodyPart.Head)
			{
				clip = EnemiesManager.Data.HeadshotDieSound;
			}
			m_audio.clip = clip;
			m_audio.Play();
			GameStatistics.addValue("kills");
			GameStatistics.addKillByWeapon(hitParams.m_weaponType);
			if (m_enemyType.ThreatStatus == EnemyTypeData.ThreatStatusType.Sniper && hitParams.m_weaponType == WeaponParameters.WeaponType.SniperRifle)
			{
				GameStatistics.addValue("snipers_kills_with_sniperrifle");
			}
			m_enemyType.ProcessDeath();
			// OnDead is sent after the death animation plus m_layAfterDeathTime, so the body stays
			// visible until then.
			float t = m_model.DeathAnimaionLength() + m_layAfterDeathTime;
			StartCoroutine(DeadAfterTime(t));
		}
	}

	private System.Collections.IEnumerator DeadAfterTime(float t)
	{
		yield return new WaitForSeconds(t);
		SendMessage("OnDead", SendMessageOptions.DontRequireReceiver);
	}

	private void Wound()
	{
		// Only Check, Aim, Fire, Grenade and Rocket can be interrupted by a wound; in Run, Reload,
		// Spawn or cover states a hit lowers health but the current action goes on.
		switch (m_state)
		{
		case EnemyBehaviourHuman.State.Check:
		case EnemyBehaviourHuman.State.Aim:
		case EnemyBehaviourHuman.State.Fire:
		case EnemyBehaviourHuman.State.Grenade:
		case EnemyBehaviourHuman.State.Rocket:
			if (m_state != EnemyBehaviourHuman.State.Wound)
			{
				m_stateBeforeWound = m_state;
				SetState(EnemyBehaviourHuman.State.Wound);
			}
			else
			{
				m_stateTimeLeft = m_enemyType.WoundRecoverDuration;
			}
			m_model.DoWound();
			break;
		}
	}
}
