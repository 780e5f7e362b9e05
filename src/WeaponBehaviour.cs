/*
 * Drives one player weapon. On wake it loads the model, the muzzle flash, an optional secondary
 * weapon and a launcher path renderer. Each frame it handles firing, reloading, ammo refill and
 * aiming spread. DoShot spends clip rounds together with the reserve count in m_currentParams,
 * jitters the crosshair position by the current wander coefficient, and passes each pellet to
 * proccessShot. proccessShot spawns a projectile, calls the LTS manager, or raycasts with optional
 * target homing and range-scaled damage. Spread rises through incWanderCoef and onUpdate eases it
 * back after a delay. Launcher paths are rebuilt each frame into a static point buffer shared by
 * every instance.
 */
using System;
using LitJson;
using UnityEngine;

public class WeaponBehaviour : MonoBehaviour
{
	/// <summary>
	/// Capacity of the shared trajectory buffer; CreateGrenadePathCurve stops adding points once it
	/// is reached.
	/// </summary>
	private const int MAX_TRAJECTORY_POINTS_COUNT = 100;
	private static string WEAPON_ASSET_PREFIX = "Weapon/";
	/// <summary>
	/// Shared by all instances. CreateGrenadePathCurve overwrites it and updateLaunchPath reads it
	/// straight after, so its contents hold only until the next path is built.
	/// </summary>
	private static Vector3[] s_curvePoints = new Vector3[MAX_TRAJECTORY_POINTS_COUNT];
	private static int s_curvePointsCount = 0;

	public string m_weaponModel;

	[HideInInspector]
	public string m_weaponItemID;

	/// <summary>
	/// Seconds counted toward the next clip refill in RefillAmmoFromPlayerPosition; time above one
	/// refill period carries over.
	/// </summary>
	private float m_timeToRefillAmmo;

	protected LineRenderer m_launchPathRenderer;

	public bool m_alwaysShowLaunchPath;

	public WeaponParameters m_baseParams;

	/// <summary>
	/// Set from m_baseParams.duplicate() in onAwake; ammo counts are read and written here, not in
	/// m_baseParams.
	/// </summary>
	protected WeaponParameters m_currentParams;

	private Transform m_handDummy;

	public GameObject m_secondayWeaponPrefab;

	private WeaponBehaviour m_secondaryWeapon;

	private bool m_isShooting;

	public GameObject m_muzzleFlashModel;

	private MuzzleFlash m_muzzleFlash;

	private Transform m_muzzleFlashDummyTransform;

	private Transform m_projectileLaunchPosition;

	/// <summary>
	/// Rounds loaded in the clip. DoShot lowers this and m_currentParams.m_bulletsCount together,
	/// so that count is a total that includes these rounds.
	/// </summary>
	private int m_bullets;

	/// <summary>
	/// Cooldown in seconds; DoShot refuses to fire while it is above zero, and onUpdate counts it
	/// down.
	/// </summary>
	private float m_timeToNextShot;

	private RaycastHit m_hit;

	protected bool m_isScopeMode;

	private GameObject m_holeObj;

	/// <summary>
	/// Delay before spread starts easing back to its minimum; incWanderCoef arms it and onUpdate
	/// counts it down.
	/// </summary>
	protected float m_timeBeforeResetWander;

	private float m_wanderAnimTime;

	private float m_wanderCurrentTime;

	private WeaponBehaviour m_parentWeapon;

	private BulletShellsEmitter m_bulletShellsEmitter;

	private int m_playerLayerMask;

	private Animation m_modelAnimation;

	/// <summary>
	/// Squared ranges, so hit distances can be compared without a square root; recomputed in
	/// onAwake from the current parameters.
	/// </summary>
	protected float m_effectiveRange1Sqr = 10000f;

	protected float m_effectiveRange2Sqr = 10000f;

	/// <summary>
	/// Spread easing: m_wanderCurrentCoef moves from m_wanderLastCoef toward this target over
	/// m_wanderAnimTime seconds.
	/// </summary>
	private float m_wanderResultCoef = 1f;

	private float m_wanderCurrentCoef = 1f;

	private float m_wanderLastCoef = 1f;

	/// <summary>
	/// Fixed easing time for spread increases; decreases use a time scaled by how far the spread
	/// drops.
	/// </summary>
	private float m_wanderIncTime = 0.05f;

	public WeaponBehaviour getSecondaryWeapon()
	{
		return m_secondaryWeapon;
	}

	public void resetTimeToRefillAmmo()
	{
		m_timeToRefillAmmo = 0f;
	}

	public void setShootingFlag(bool isShooting)
	{
		m_isShooting = isShooting;
		// SendMessage reaches every component on this GameObject that defines the method; none is
		// required.
		SendMessage((!isShooting) ? "onShootingStop" : "onShootingStart", SendMessageOptions.DontRequireReceiver);
		// For launchers that fire on release, the path preview shows while the button is held and
		// hides when it is released.
		if (m_currentParams.m_weaponType == WeaponParameters.WeaponType.Launcher && m_currentParams.m_shootByReleaseFireButton)
		{
			enableLaunchPathRenderer(m_isShooting);
		}
	}

	public void setSecondaryShootingFlag(bool isShooting)
	{
		if ((bool)m_secondaryWeapon)
		{
			m_secondaryWeapon.setShootingFlag(isShooting);
		}
	}

	public void setSecondaryWeapon(WeaponBehaviour weapon)
	{
		m_secondaryWeapon = weapon;
	}

	public bool hasSecondaryWeapon()
	{
		return m_secondaryWeapon != null;
	}

	public float GetBulletsInClipPercentage()
	{
		// Uses integer arithmetic, so the result is truncated: 7 rounds in a 30-round clip gives
		// 700 / 30 = 23.
		return 100 * GetBullets() / GetClipSize();
	}

	public Transform getHandDummy()
	{
		return m_handDummy;
	}

	public WeaponParameters getCurrentParams()
	{
		return m_currentParams;
	}

	public bool IsScopeMode
	{
		get
		{
			return m_isScopeMode;
		}
	}

	public float currentWanderCoeff
	{
		get
		{
			return m_wanderCurrentCoef;
		}
	}

	private void Awake()
	{
		onAwake();
		// Set after onAwake runs, so overrides of onAwake cannot use this mask yet.
		m_playerLayerMask = 1 << LayerMask.NameToLayer("Player");
	}

	private void Start()
	{
		onStart();
	}

	private void setParentWeapon(WeaponBehaviour parentWeapon)
	{
		// Parenting comes first so that the zeroed local position places this weapon on the
		// parent's origin.
		base.transform.parent = parentWeapon.transform;
		m_parentWeapon = parentWeapon;
		base.transform.localPosition = Vector3.zero;
	}

	protected virtual void onAwake()
	{
		// Only logs; loading still goes ahead with the "Weapon/" prefix alone.
		if (m_weaponModel == null || m_weaponModel.Length == 0)
		{
			Debug.Log("ERROR!!!!!!!! WeaponBehaviour::onAwake() m_weaponModel doesn't setted");
		}
		GameObject model = Resources.Load(WEAPON_ASSET_PREFIX + m_weaponModel) as GameObject;
		if (model != null)
		{
			model = (UnityEngine.Object.Instantiate(model) as GameObject);
			if (model != null)
			{
				model.transform.parent = base.gameObject.transform;
				model.transform.localPosition = Vector3.zero;
				model.transform.localRotation = Quaternion.identity;
			}
			// The loaded model needs an Animation component; PlayShotAnimation later plays "shot"
			// through this reference.
			m_modelAnimation = model.animation;
			m_modelAnimation.playAutomatically = false;
		}
		else
		{
			Debug.Log("ERROR!!!!!!!! WeaponBehaviour::onAwake() resource with name \"" + m_weaponModel + "\" not found");
		}
		if ((bool)m_secondayWeaponPrefab)
		{
			// The secondary weapon is created from its prefab and attached under this weapon with
			// zero offset by setParentWeapon.
			GameObject secondaryWeaponObject = (GameObject)UnityEngine.Object.Instantiate(m_secondayWeaponPrefab);
			m_secondaryWeapon = secondaryWeaponObject.GetComponent<WeaponBehaviour>();
			m_secondaryWeapon.gameObject.transform.localPosition = Vector3.zero;
			m_secondaryWeapon.setParentWeapon(this);
		}
		// This dummy also serves as the start point for trails and as the origin for self-guided
		// distance checks in proccessShot.
		m_muzzleFlashDummyTransform = Utils.FindTransform(base.gameObject.transform, "dummy_muzzleFlash");
		if ((bool)m_muzzleFlashDummyTransform && (bool)m_muzzleFlashModel)
		{
			GameObject muzzleFlashObject = (GameObject)UnityEngine.Object.Instantiate(m_muzzleFlashModel, m_muzzleFlashDummyTransform.position, m_muzzleFlashDummyTransform.rotation);
			muzzleFlashObject.transform.parent = base.gameObject.transform;
			m_muzzleFlash = muzzleFlashObject.AddComponent<MuzzleFlash>();
		}
		m_handDummy = base.transform;
		if ((bool)m_baseParams)
		{
			// Config values are applied to the base asset before it is duplicated, so the working
			// copy carries them.
			m_baseParams.updateFromConfig(m_weaponItemID);
			m_currentParams = m_baseParams.duplicate();
		}
		// The clip starts full, whatever the reserve holds.
		m_bullets = m_currentParams.m_clipSize;
		m_timeToNextShot = 0f;
		// For example, an effective range of 20 is stored as 400.
		m_effectiveRange1Sqr = m_currentParams.m_effectiveRange1 * m_currentParams.m_effectiveRange1;
		m_effectiveRange2Sqr = m_currentParams.m_effectiveRange2 * m_currentParams.m_effectiveRange2;
		m_timeBeforeResetWander = 0f;
		m_wanderCurrentCoef = m_currentParams.m_wanderCoefMin;
		m_wanderResultCoef = m_wanderCurrentCoef;
		m_projectileLaunchPosition = Utils.FindTransform(base.gameObject.transform, "dummy_launchPosition");
		// A path renderer is built only for launchers that have both a launch dummy and a path
		// material.
		if (m_currentParams.m_weaponType == WeaponParameters.WeaponType.Launcher && m_projectileLaunchPosition != null && m_currentParams.m_launchPathMaterial != null)
		{
			GameObject lineRendererObject = new GameObject("lineRendererObject");
			lineRendererObject.transform.parent = base.gameObject.transform;
			m_launchPathRenderer = lineRendererObject.AddComponent<LineRenderer>();
			if (m_currentParams.m_launchPathMaterial != null)
			{
				lineRendererObject.renderer.material = m_currentParams.m_launchPathMaterial;
			}
			enableLaunchPathRenderer(m_alwaysShowLaunchPath);
		}
		if (m_currentParams.m_trailObject != null)
		{
			// The trail is registered under the item ID, and proccessShot fires trails using the
			// same ID.
			PlayerTrailsManager.instance.addPlayerTrail(m_weaponItemID, m_currentParams.m_trailObject);
		}
		resetTimeToRefillAmmo();
	}

	private void enableLaunchPathRenderer(bool enable)
	{
		// Does nothing for weapons that never built a path renderer.
		if (!(m_launchPathRenderer == null))
		{
			m_launchPathRenderer.renderer.enabled = enable;
			if (enable)
			{
				m_launchPathRenderer.SetWidth(m_currentParams.m_launchPathStartWidth, m_currentParams.m_launchPathEndWidth);
			}
		}
	}

	protected virtual void onStart()
	{
		// Takes the first emitter found in the scene; it may be null, and DoShot checks for that.
		m_bulletShellsEmitter = (UnityEngine.Object.FindObjectOfType(typeof(BulletShellsEmitter)) as BulletShellsEmitter);
	}

	public bool DoSecondaryShot()
	{
		if ((bool)m_secondaryWeapon)
		{
			return m_secondaryWeapon.DoShot();
		}
		return false;
	}

	public bool DoShot()
	{
		HUD_ControlsEventsHandling hud = HUD_ControlsEventsHandling.Instance;
		if (m_timeToNextShot > 0f)
		{
			return false;
		}
		// The cooldown restarts even when the magazine is empty, so dry-firing is rate-limited
		// too.
		m_timeToNextShot = m_currentParams.m_shotDuration;
		if (m_currentParams.m_bulletsCount <= 0)
		{
			DisplayMessageNoAmmo();
			PlayWeaponSound(m_currentParams.m_reloadSound);
			return false;
		}
		PlayWeaponSound(m_currentParams.m_shootSound);
		PlayShotAnimation();
		// A multi-pellet shot never draws more than the clip holds: shotCount 8 with 3 rounds
		// loaded fires 3 pellets.
		int pelletCount = Mathf.Min(m_currentParams.m_shotCount, m_bullets);
		for (int i = 0; i < pelletCount; i++)
		{
			m_bullets--;
			if ((bool)m_bulletShellsEmitter)
			{
				m_bulletShellsEmitter.Shoot();
			}
			Vector3 aimPos = hud.CrosshairScreenPos();
			// Spread is a fraction of screen height applied on each axis: a coefficient of 0.05 on
			// a 1080-pixel screen gives up to ±27 pixels.
			float spread = m_wanderCurrentCoef * (float)Screen.height / 2f;
			aimPos.x += UnityEngine.Random.Range(0f - spread, spread);
			aimPos.y += UnityEngine.Random.Range(0f - spread, spread);
			proccessShot(aimPos);
			m_currentParams.m_bulletsCount--;
		}
		incWanderCoef(m_currentParams.m_wanderIncreasingStep);
		// The flash is suppressed only in scope mode when the weapon hides the player in scope.
		if (!IsScopeMode || !m_currentParams.m_hidePlayerInScope)
		{
			if (m_muzzleFlash != null)
			{
				m_muzzleFlash.Flash();
			}
		}
		hud.SetCrosshairShootQuake();
		// Once the reserve is spent, the player is taken out of scope.
		if (m_currentParams.m_bulletsCount <= 0)
		{
			DisplayMessageNoAmmo();
			if (IsScopeMode)
			{
				PlayerBehaviour.m_Instance.switchScope();
			}
		}
		return true;
	}

	private void DisplayMessageNoAmmo()
	{
		HUD_MessageManager.Instance.AddMessage(TextManager.getString("gameplay_no_ammo"), HUD_MessageManager.EMessagePriority.PRIORITY_HIGH);
		HUD_MessageManager.Instance.AddMessage(TextManager.getString("gameplay_goto_ammo_box"), HUD_MessageManager.EMessagePriority.PRIORITY_LOW, 3f, false, HUD_MessageManager.MESSAGE_COLOR_MEDIUM_PRIORITY);
	}

	private bool isEnemyCivilianForSelfGuided(EnemyTypeData type)
	{
		return type.m_threatStatus == EnemyTypeData.ThreatStatusType.Civilian || type.m_threatStatus == EnemyTypeData.ThreatStatusType.Spy;
	}

	protected virtual void proccessShot(Vector3 screenPos)
	{
		// LTS weapons hand the shot to their manager and skip the raycast, the trails and the
		// Shoot message below.
		if (m_currentParams.m_weaponType == WeaponParameters.WeaponType.LTS)
		{
			WeaponLTSManager.Instance.shoot();
			return;
		}
		if (m_currentParams.m_weaponType == WeaponParameters.WeaponType.Launcher)
		{
			if (m_currentParams.m_projectile != null)
			{
				int projectilesLayer = LayerMask.NameToLayer("Projectiles");
				Ray ray = Camera.mainCamera.ScreenPointToRay(screenPos);
				m_projectileLaunchPosition.rotation = Quaternion.LookRotation(ray.direction);
				m_projectileLaunchPosition.Rotate(m_currentParams.m_launchAngleDelta);
				Projectile projectile = (Projectile)UnityEngine.Object.Instantiate(m_currentParams.m_projectile, m_projectileLaunchPosition.position, m_projectileLaunchPosition.rotation);
				projectile.m_damage = m_currentParams.m_damage1;
				projectile.m_explosionSoundPrefab = m_currentParams.m_explosionSoundPrefab;
				Rigidbody rigidbody = projectile.rigidbody;
				rigidbody.gameObject.layer = projectilesLayer;
				// Projectiles are made to ignore each other, and the weapon's own collider when it
				// has one.
				Physics.IgnoreLayerCollision(projectilesLayer, projectilesLayer);
				if (base.collider != null)
				{
					Physics.IgnoreCollision(rigidbody.collider, base.collider);
				}
				// Speed is applied along the launch dummy's forward axis, after the angle offset
				// has been added.
				rigidbody.velocity = m_projectileLaunchPosition.TransformDirection(new Vector3(0f, 0f, m_currentParams.m_projectileInitialSpeed));
			}
			return;
		}
		Ray shotRay = Camera.mainCamera.ScreenPointToRay(screenPos);
		// Hits anything except the Player layer.
		int layerMask = ~m_playerLayerMask;
		if (m_currentParams.m_ignoreCollisions)
		{
			// Restricts the ray to the Enemy layer, so other geometry cannot block the shot.
			layerMask = 1 << LayerMask.NameToLayer("Enemy");
		}
		if (!m_currentParams.m_selfGuidedIgnoreCivilians)
		{
			// The Civilian layer bit is added when civilians are not ignored; masking with 0x1F
			// keeps the shift count within 0 to 31.
			layerMask |= 1 << (LayerMask.NameToLayer("Civilian") & 0x1F);
		}
		if (m_currentParams.m_isSelfGuided)
		{
			System.Collections.Generic.List<EnemyInstance> activeEnemies = EnemiesManager.Instance.ActiveEnemies;
			if (activeEnemies.Count > 0)
			{
				bool targetFound = false;
				Vector3 targetPos = Vector3.zero;
				Vector3 targetScreenPos = Vector3.zero;
				// The first enemy inside the screen radius is accepted unconditionally through
				// !targetFound, so this starting value only limits comparisons.
				float targetDistanceSqr = 1000000f;
				float selfGuidedScreenRadius = m_currentParams.m_selfGuidedScreenRadius;
				float screenRadiusSqr = selfGuidedScreenRadius * selfGuidedScreenRadius;
				foreach (EnemyInstance enemy in activeEnemies)
				{
					if (enemy.IsDead() || (m_currentParams.m_selfGuidedIgnoreCivilians && isEnemyCivilianForSelfGuided(enemy.GetEnemyType())))
					{
						continue;
					}
					// Aims half a unit above the model centre, or at the head collider when head
					// targeting is on and the model is human.
					Vector3 aimPoint = enemy.GetComponent<EnemyModel>().Center() + new Vector3(0f, 0.5f, 0f);
					if (m_currentParams.m_isSeflGuidedTargetedToHead)
					{
						EnemyModelHuman humanModel = enemy.GetComponent<EnemyModelHuman>();
						if (humanModel != null)
						{
							aimPoint = humanModel.HeadCollider.transform.position;
						}
					}
					Vector3 aimScreenPoint = Camera.main.WorldToScreenPoint(aimPoint);
					float dx = aimScreenPoint.x - screenPos.x;
					float dy = aimScreenPoint.y - screenPos.y;
					float distanceSqr = (aimPoint - m_muzzleFlashDummyTransform.position).sqrMagnitude;
					// An enemy qualifies if its aim point is within the screen radius. Later
					// candidates replace the current one only if they are no farther from the
					// muzzle dummy and a random roll falls below m_selfGuidedRandom. With 0 the
					// first qualifier is always kept; with 1 the nearest one wins.
					if (dx * dx + dy * dy <= screenRadiusSqr && (!targetFound || (distanceSqr <= targetDistanceSqr && UnityEngine.Random.Range(0f, 1f) < m_currentParams.m_selfGuidedRandom)))
					{
						targetDistanceSqr = distanceSqr;
						targetPos = aimPoint;
						targetScreenPos = aimScreenPoint;
						targetFound = true;
					}
				}
				if (targetFound)
				{
					BulletTrailsManager.Instance.Shoot(BulletTrailsManager.ETrailType.TRAIL_SELF_GUIDED, m_muzzleFlashDummyTransform.position, m_muzzleFlashDummyTransform.position + m_muzzleFlashDummyTransform.right * 10f, targetPos);
					// The ray is re-aimed at the target's screen point; the raycast still applies
					// the layer mask.
					shotRay = Camera.mainCamera.ScreenPointToRay(targetScreenPos);
				}
			}
		}
		if (Physics.Raycast(shotRay, out m_hit, float.PositiveInfinity, layerMask))
		{
			// Damage falloff interpolates on squared distance. With ranges 10 and 30 (100 and 900)
			// and a hit at 20 (400), t = 300 / 800 = 0.375, so damage1 50 and damage2 10 give 50 −
			// 40 × 0.375 = 35.
			float hitDistanceSqr = m_hit.distance * m_hit.distance;
			float damage = m_currentParams.m_damage1;
			if (hitDistanceSqr > m_effectiveRange1Sqr && hitDistanceSqr <= m_effectiveRange2Sqr)
			{
				float t = 0f;
				if (m_effectiveRange1Sqr != m_effectiveRange2Sqr)
				{
					t = (hitDistanceSqr - m_effectiveRange1Sqr) / (m_effectiveRange2Sqr - m_effectiveRange1Sqr);
				}
				damage = m_currentParams.m_damage1 + (m_currentParams.m_damage2 - m_currentParams.m_damage1) * t;
			}
			else if (hitDistanceSqr > m_effectiveRange2Sqr)
			{
				damage = m_currentParams.m_damage2;
			}
			// A hit with zero or negative damage sends no onHit.
			if (damage > 0f)
			{
				m_hit.collider.SendMessage("onHit", HitParametersObject.create(m_hit, shotRay.origin, damage, m_currentParams), SendMessageOptions.DontRequireReceiver);
			}
		}
		// The trail always extends 1000 units along the ray, whether or not anything was hit.
		PlayerTrailsManager.instance.Shoot(m_weaponItemID, m_muzzleFlashDummyTransform.position, shotRay.origin + shotRay.direction * 1000f);
		base.gameObject.SendMessage("Shoot", SendMessageOptions.DontRequireReceiver);
	}

	private void updateLaunchPath()
	{
		if (HUD_ControlsEventsHandling.Instance == null)
		{
			return;
		}
		if ((bool)m_launchPathRenderer && (bool)m_launchPathRenderer.renderer)
		{
			Vector3 crosshairPos = HUD_ControlsEventsHandling.Instance.CrosshairScreenPos();
			// Shown when always shown, or while a launcher that fires on release is held.
			enableLaunchPathRenderer(m_alwaysShowLaunchPath || (m_currentParams.m_shootByReleaseFireButton && m_isShooting));
			// These player states override the visibility set just above.
			if (PlayerBehaviour.m_Instance.IsInCover() || PlayerBehaviour.m_Instance.IsRunning() || PlayerBehaviour.m_Instance.IsReloading() || PlayerBehaviour.m_Instance.IsWin() || PlayerBehaviour.m_Instance.IsLose())
			{
				enableLaunchPathRenderer(false);
			}
			if (m_launchPathRenderer.renderer.enabled)
			{
				Ray ray = Camera.mainCamera.ScreenPointToRay(crosshairPos);
				m_projectileLaunchPosition.rotation = Quaternion.LookRotation(ray.direction);
				m_projectileLaunchPosition.Rotate(m_currentParams.m_launchAngleDelta);
				if (m_currentParams.m_launchPathType == WeaponParameters.LaunchPathType.SPLINE)
				{
					// Converts the angle from straight up into elevation above the horizon, then
					// removes the x offset that Rotate added.
					float elevation = Vector3.Angle(Vector3.up, m_projectileLaunchPosition.forward);
					elevation = 90f - elevation - m_currentParams.m_launchAngleDelta.x;
					CreateGrenadePathCurve(m_projectileLaunchPosition, m_currentParams.m_projectileInitialSpeed, elevation);
					m_launchPathRenderer.SetVertexCount(s_curvePointsCount);
					for (int i = 0; i < s_curvePointsCount; i++)
					{
						m_launchPathRenderer.SetPosition(i, s_curvePoints[i]);
					}
				}
				else
				{
					m_launchPathRenderer.SetVertexCount(2);
					// Straight mode uses a fixed width and a line from 5 units behind the launch
					// point to 100 units ahead of it.
					m_launchPathRenderer.SetWidth(0.3f, 0.3f);
					m_launchPathRenderer.SetPosition(0, m_projectileLaunchPosition.position - m_projectileLaunchPosition.forward * 5f);
					m_launchPathRenderer.SetPosition(1, m_projectileLaunchPosition.position + m_projectileLaunchPosition.forward * 100f);
				}
			}
		}
	}

	/// <summary>
	/// Samples the parabola y = tan·z − g·z²/(2v²cos²) in the launch plane at 0.5-unit steps. Each
	/// point is rotated by the launcher's yaw and pitch combined with the elevation angle, then
	/// offset to world space. Sampling continues while the world point's y stays above zero, and
	/// stores the first point at or below it, or stops at 100 points (about z = 50.5).
	/// </summary>
	public static void CreateGrenadePathCurve(Transform transform, float velocity, float angle)
	{
		float tan = Mathf.Tan(angle * Mathf.Deg2Rad);
		float cos = Mathf.Cos(angle * Mathf.Deg2Rad);
		// Gravity term, for example 9.81 / (2 × 400 × 0.5) ≈ 0.0245 at speed 20 and 45°.
		float drop = 9.81f / (2f * velocity * velocity * cos * cos);
		float x = 0f;
		// Starting at infinity lets the first loop test pass before any point has been computed.
		float y = float.PositiveInfinity;
		float z = 0f;
		Vector3 v = new Vector3(x, y, z);
		Quaternion pitchRotation = Quaternion.identity;
		Quaternion launcherRotation = Quaternion.identity;
		pitchRotation.eulerAngles = new Vector3(angle, 0f, 0f);
		launcherRotation.eulerAngles = new Vector3(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, 0f);
		Quaternion rotation = launcherRotation * pitchRotation;
		s_curvePointsCount = 0;
		while (v.y > 0f)
		{
			y = tan * z - drop * z * z;
			v.x = x;
			v.y = y;
			v.z = z;
			v = rotation * v + transform.position;
			// Samples at z ≤ 0.5 are skipped, so the first stored point lies at z = 1.
			if (z > 0.5f)
			{
				s_curvePoints[s_curvePointsCount++] = v;
				if (s_curvePointsCount >= MAX_TRAJECTORY_POINTS_COUNT)
				{
					Debug.LogWarning("Trajectory points count exceeds max value");
					break;
				}
			}
			z += 0.5f;
		}
	}

	public void ReloadStart()
	{
		if ((bool)m_launchPathRenderer)
		{
			m_launchPathRenderer.enabled = false;
		}
		PlayWeaponSound(m_currentParams.m_reloadSound);
	}

	public void ReloadFinish()
	{
		if ((bool)m_launchPathRenderer)
		{
			m_launchPathRenderer.enabled = true;
		}
		// Loads min(reserve, clip size); the reserve already includes loaded rounds, so nothing is
		// subtracted from it.
		if (m_currentParams.m_bulletsCount < m_currentParams.m_clipSize)
		{
			m_bullets = m_currentParams.m_bulletsCount;
		}
		else
		{
			m_bullets = m_currentParams.m_clipSize;
		}
	}

	public bool NotShooting()
	{
		return m_timeToNextShot <= 0f;
	}

	public bool HaveBulletsInClip()
	{
		// Returns false only when the clip is empty and reserve remains, so a weapon with no ammo
		// at all reports true.
		if (m_bullets <= 0 && m_currentParams.m_bulletsCount > 0)
		{
			return false;
		}
		return true;
	}

	public bool HaveFullClip()
	{
		return m_bullets == m_currentParams.m_clipSize;
	}

	public int GetClipSize()
	{
		return m_currentParams.m_clipSize;
	}

	public int GetBullets()
	{
		return m_bullets;
	}

	public void SetBullets(int bullets)
	{
		m_bullets = bullets;
	}

	public void SetBulletsTotal(int bullets)
	{
		// The clip is capped at clip size, while the total is stored as given.
		if (bullets > m_currentParams.m_clipSize)
		{
			m_bullets = m_currentParams.m_clipSize;
		}
		else
		{
			m_bullets = bullets;
		}
		m_currentParams.m_bulletsCount = bullets;
	}

	public int clipCount
	{
		get
		{
			// Full or partial clips beyond the loaded rounds: a total of 95 with 5 loaded and clip
			// size 30 gives ceil(90/30) = 3, and clipCountTotal adds ceil(5/30) = 1 for 4.
			return Mathf.CeilToInt((float)(m_currentParams.m_bulletsCount - m_bullets) / (float)m_currentParams.m_clipSize);
		}
	}

	public int clipCountTotal
	{
		get
		{
			return clipCount + Mathf.CeilToInt((float)m_bullets / (float)m_currentParams.m_clipSize);
		}
	}

	public void switchScope()
	{
		m_isScopeMode = !m_isScopeMode;
		PlayWeaponSound((!m_isScopeMode) ? m_currentParams.m_scopeOffSound : m_currentParams.m_scopeOnSound);
		m_timeBeforeResetWander = 0f;
		m_wanderCurrentTime = 0f;
		m_wanderAnimTime = 0f;
		// Entering or leaving scope snaps spread to that mode's minimum and cancels any easing.
		m_wanderCurrentCoef = ((!m_isScopeMode) ? m_currentParams.m_wanderCoefMin : m_currentParams.m_aimingWanderCoefMin);
		m_wanderResultCoef = m_wanderCurrentCoef;
		// With a normal FOV of 60 and an aiming FOV of 30, the camera gets −30 on entering scope
		// and +30 on leaving.
		float fovDifference = m_currentParams.m_aimingFov - m_currentParams.m_fov;
		if (!m_isScopeMode)
		{
			fovDifference = 0f - fovDifference;
		}
		applyState(fovDifference);
	}

	public HUD_Crosshair CurrentCrosshairPrefab
	{
		get
		{
			if (m_isScopeMode)
			{
				return getCurrentParams().m_scopeCrosshair;
			}
			return getCurrentParams().m_Crosshair;
		}
	}

	public float GetFOV()
	{
		return (!m_isScopeMode) ? m_currentParams.m_fov : m_currentParams.m_aimingFov;
	}

	public void applyState(float fovDifference)
	{
		CameraController.Instance.AddFOV(fovDifference);
		CameraController.Instance.SetShift(Vector3.zero);
	}

	private void Update()
	{
		onUpdate();
	}

	public bool NeedToRefill()
	{
		return clipCountTotal < m_currentParams.clipCountMax;
	}

	public bool RefillAmmoFromPlayerPosition(ref float refillAmmoProgress)
	{
		// Each full m_refillOneAmmoTime adds one clip to the reserve, at most one per frame.
		// Progress is reported as the fraction of the current period.
		if (clipCountTotal < m_currentParams.clipCountMax)
		{
			m_timeToRefillAmmo += Time.deltaTime;
			if (m_timeToRefillAmmo >= m_currentParams.m_refillOneAmmoTime)
			{
				m_currentParams.m_bulletsCount += m_currentParams.m_clipSize;
				m_timeToRefillAmmo -= m_currentParams.m_refillOneAmmoTime;
				// Reloads automatically when this is the held weapon, its clip is empty and no
				// reload is already running.
				if (!HaveBulletsInClip() && !PlayerBehaviour.m_Instance.IsReloading() && PlayerBehaviour.m_Instance.getCurrentWeapon() == this)
				{
					if (PlayerBehaviour.m_Instance.IsSittingInCover())
					{
						PlayerBehaviour.m_Instance.DoReloadCover();
					}
					else
					{
						PlayerBehaviour.m_Instance.DoReload();
					}
				}
				GameStatistics.addValue("clips_refilled");
			}
			refillAmmoProgress = m_timeToRefillAmmo / m_currentParams.m_refillOneAmmoTime;
			return true;
		}
		// At maximum clips, the timer clears so the next refill starts from zero.
		resetTimeToRefillAmmo();
		return false;
	}

	private int calcBulletsCap()
	{
		return m_currentParams.m_maxBulletsCount - m_currentParams.m_clipSize + m_bullets;
	}

	public void incWanderCoef(float value)
	{
		// Steps smaller than 0.0001 are ignored entirely.
		if (!(Mathf.Abs(value) < 0.0001f))
		{
			m_wanderLastCoef = m_wanderCurrentCoef;
			m_wanderResultCoef = m_wanderCurrentCoef + value;
			float wanderMin = (!m_isScopeMode) ? m_currentParams.m_wanderCoefMin : m_currentParams.m_aimingWanderCoefMin;
			float wanderMax = (!m_isScopeMode) ? m_currentParams.m_wanderCoefMax : m_currentParams.m_aimingWanderCoefMax;
			if (m_wanderResultCoef < wanderMin)
			{
				m_wanderResultCoef = wanderMin;
			}
			else if (m_wanderResultCoef > wanderMax)
			{
				m_wanderResultCoef = wanderMax;
			}
			if (Mathf.Abs(m_wanderLastCoef - m_wanderResultCoef) > 0.0001f)
			{
				m_wanderCurrentTime = 0f;
				if (m_wanderCurrentCoef < m_wanderResultCoef)
				{
					m_wanderAnimTime = m_wanderIncTime;
				}
				else
				{
					// Decrease time scales with the drop: a full time of 2 with a 0.1 drop across
					// a 0.2 range gives 1 second.
					m_wanderAnimTime = m_currentParams.m_wanderDecreaseFullTime * (m_wanderCurrentCoef - m_wanderResultCoef) / (wanderMax - wanderMin);
				}
			}
			// The reset delay is armed unless spread already sits at its minimum; adding the
			// easing time makes the delay start after the easing ends.
			if (Mathf.Abs(m_wanderResultCoef - wanderMin) > 0.0001f)
			{
				m_timeBeforeResetWander = m_currentParams.m_wanderTimeBeforeReset + m_wanderAnimTime;
			}
		}
	}

	protected virtual void onUpdate()
	{
		m_timeToNextShot -= Time.deltaTime;
		if (m_timeBeforeResetWander > 0.0001f)
		{
			m_timeBeforeResetWander -= Time.deltaTime;
			if (m_timeBeforeResetWander <= 0f)
			{
				// Passing the negative current value drives the target below zero, and the clamp
				// in incWanderCoef brings it to the minimum.
				incWanderCoef(0f - m_wanderCurrentCoef);
			}
		}
		if (m_wanderCurrentTime < m_wanderAnimTime)
		{
			m_wanderCurrentTime += Time.deltaTime;
			// Interpolates by elapsed time, then snaps to the target on the last frame so rounding
			// leaves no gap.
			m_wanderCurrentCoef = Mathf.Lerp(m_wanderLastCoef, m_wanderResultCoef, m_wanderCurrentTime / m_wanderAnimTime);
			if (m_wanderCurrentTime >= m_wanderAnimTime)
			{
				m_wanderCurrentTime = m_wanderAnimTime;
				m_wanderCurrentCoef = m_wanderResultCoef;
			}
		}
		if (m_currentParams.m_weaponType == WeaponParameters.WeaponType.Launcher && PlayerBehaviour.m_Instance != null)
		{
			updateLaunchPath();
		}
	}

	public void SetVisible(bool visible)
	{
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>())
		{
			renderer.enabled = visible;
		}
		if (m_muzzleFlash != null)
		{
			m_muzzleFlash.SetVisible(visible);
		}
	}

	private void PlayShotAnimation()
	{
		// Plays the animation only if the model has a "shot" clip.
		if (m_modelAnimation["shot"] != null)
		{
			m_modelAnimation.Play("shot");
		}
	}

	private static void PlayWeaponSound(AudioClip clip)
	{
		if ((bool)clip)
		{
			AudioManager.Play(clip);
		}
	}
}
