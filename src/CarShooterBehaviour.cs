/*
 * Drives a vehicle-mounted gunner that cycles between waiting, firing bursts at the player and
 * dying. Update dispatches on m_state: Idle counts down and calls StartShooting, which plans a
 * sideways sweep across the player and enters Reloading. Reloading refills the burst and fires.
 * Shooting fires every 1/bulletsPerSecond seconds until the burst or the shooting time runs out.
 * Each shot raycasts from the gunner's head and stores the aimed point, which LateUpdate turns the
 * gunner toward. Hits through OnHit lower health until DoDeath swaps the animated body for a
 * short-lived static clone.
 */
using UnityEngine;
using System.Collections;

public class CarShooterBehaviour : MonoBehaviour, IEnemyTarget
{
    //constants
    private const string shotAnimation		= "shoot";
    private const string idleAnimation		= "shooter_idle";
    private const string deathAnimation		= "shooter_death";

    //private variables
    private Vector3 m_eulerAngles = new Vector3(-90, 0, 0);
    /// <summary>
    /// Seconds the cloned corpse exists before it is destroyed.
    /// </summary>
    private float m_layAfterDeathTime		= 5.0f;

	/// <summary>
	/// Copied into m_startHealth in Awake; SetHealth replaces both values.
	/// </summary>
	private float m_health 					= 25; 
    
    private HitParametersObject				m_hitParams;
    private WeaponParameters.WeaponType		m_weaponType;

    protected Vector2						m_shootingDelta = new Vector2(0.0f, 0.0f);
    /// <summary>
    /// The x of the min and max vectors bound the sideways sweep factor, and their y bound the
    /// vertical one; StartShooting draws from each pair.
    /// </summary>
    private Vector2							m_shootingMinWander = new Vector2(0.2f, 0.4f);
    private Vector2							m_shootingMaxWander = new Vector2(0.3f, 1.0f);
    /// <summary>
    /// Per-shot vertical jitter range; DoShoot picks a magnitude here and a random sign.
    /// </summary>
    private Vector2							m_shootingYWander = new Vector2(0.1f, 0.2f);
    /// <summary>
    /// Last aimed world point, set by DoShoot and read by LateUpdate and the debug line; stays at
    /// the origin until the first shot.
    /// </summary>
    private Vector3							m_shotTargetPos = Vector3.zero;

    //cached variables by awakening
    private GameObject						m_shooter;
    private Transform						m_shooterTransform;
    private Transform						m_headShooterTransform;
    private Transform						m_bodyShooterTransform;
    private Transform						m_playerTransform;
    private Transform						m_playerTargetTransform;

    //set variables
    public MuzzleFlash						muzzleFlash;
    private float							m_idleTime;
    private float							m_shootingTime;
    private float							m_shotDamage;

    private int								m_bulletsPerSecond;
    /// <summary>
    /// m_shotsCount is the burst size; m_shotsLeft counts down within a burst and is refilled on
    /// each reload.
    /// </summary>
    private int								m_shotsCount;
    private int								m_shotsLeft;

    private float							m_curShootingTime;
    private float							m_timeBetweenShots;
    private float							m_timeToNextShot;

    private float							m_startHealth;

    private BulletTrailsManager.ETrailType		m_bulletTrialType;

    //shooting pos
    protected Vector3						m_shootingStartPos;
    protected Vector3						m_shootingEndPos;
    protected Vector3						m_shootingCurPos;

    //states
    public State							m_state;
    public enum State
    {
        None = -1,
        Idle = 0,
        Shooting,
        Reloading,
        Dying
    };

    //Layers
    private int m_splashesLayer;
    private int m_splashesLayerMask;
    private int m_playerLayer;
    private int m_playerLayerMask;
    private int m_collisionGeometryMask;

    //sound
    private AudioSource						m_audio;

    public void SetAudioSource(AudioSource audioSource)
    {
        m_audio = audioSource;
    }
 
    void Awake()
    {
        // NameToLayer gives a layer index. The splashes and player layers are kept for layer
        // comparisons; the *LayerMask fields hold the bit masks.
        m_collisionGeometryMask = (1 << LayerMask.NameToLayer("Collision Geometry"));

        m_splashesLayer = LayerMask.NameToLayer("Splashes Collision Geometry");
        m_splashesLayerMask = (1 << m_splashesLayer);

        m_playerLayer = LayerMask.NameToLayer("Player");
        m_playerLayerMask = (1 << m_playerLayer);

        m_hitParams = ScriptableObject.CreateInstance<HitParametersObject>();

        // Requires a PlayerModelBehaviour in the scene, and the child transforms below must exist
        // by these names, or the lookups fail.
        PlayerModelBehaviour playerModelBehaviour = FindObjectOfType(typeof(PlayerModelBehaviour)) as PlayerModelBehaviour;
        m_playerTransform = playerModelBehaviour.GetModelTransform();
        m_playerTargetTransform = Utils.FindTransform(m_playerTransform, "Bip01 Spine3");

        m_shooter = Utils.FindTransform(transform, "jeep_shooter").gameObject;
        m_shooterTransform = Utils.FindTransform(m_shooter.transform, "car_gun_shooter");
        m_bodyShooterTransform = Utils.FindTransform(m_shooterTransform, "Bip01");
        m_headShooterTransform = Utils.FindTransform(m_shooterTransform, "Bip01 Head");

        m_startHealth = m_health;
    }

    void Start ()
    {
        // m_timeToNextShot is still 0 here, so the first Idle update starts shooting at once;
        // setters and SetAudioSource must be called before that frame.
        m_state = State.Idle;
    }

    void Update()
    {
        // Dying has no case, so a dead gunner stops updating entirely.
        switch (m_state)
        {
            case State.Idle: updateIdle(); break;
            case State.Reloading: updateReloading(); break;
            case State.Shooting: updateShooting(); break;
        }
        
        if (m_state != State.Dying)
        {
            Debug.DrawLine(m_shotTargetPos, m_headShooterTransform.position, Color.blue); 
        }
    }

    void LateUpdate()
    {
        // LateUpdate runs after animation, so this aim overrides the animated pose each frame.
        m_shooterTransform.LookAt(m_shotTargetPos);
        m_shooterTransform.Rotate(m_eulerAngles);
    }

    private void updateIdle()
    {
        m_timeToNextShot -= Time.deltaTime;

        if (m_timeToNextShot <= 0)
        {
            StartShooting();
        }
    }

    private void updateReloading()
    {
        // Reloading lasts a single frame: the burst is refilled and the next shot fires
        // immediately.
        m_shotsLeft = m_shotsCount;

        DoShoot();
    }

    private void updateShooting()
    {
        m_curShootingTime -= Time.deltaTime;

        // When the shooting time expires, the burst ends even with shots left.
        if (m_curShootingTime > 0 )
        {
            m_timeBetweenShots -= Time.deltaTime;

            if (m_timeBetweenShots <= 0)
            {
                // DoShoot resets m_timeBetweenShots, so each shot schedules the next; on the last
                // shot DoReload refills the burst next frame while m_curShootingTime keeps
                // running.
                m_shotsLeft--;
                
                if (m_shotsLeft > 0)
                {
                    DoShoot();
                }
                else
                {
                    DoReload();
                }
            }
        }
        else
        {
            m_audio.Stop();
            DoIdle();
        }
    }

    public bool CanSeePlayer()
    {
        Vector3 playerPos = m_playerTargetTransform.position;
        Vector3 headerPos = m_headShooterTransform.position;

        RaycastHit hit;

        // Geometry is in the mask so walls block sight; only a first hit on the player layer
        // counts as visible.
        bool isHitting = Physics.Raycast(headerPos, (playerPos - headerPos), out hit, Mathf.Infinity, m_collisionGeometryMask | m_playerLayerMask);

        if (isHitting && hit.collider.gameObject.layer == m_playerLayer)
        {
            return true;
        }

        return false;
    }

    public void StartShooting()
    {
        m_shootingDelta.x = Random.Range(m_shootingMinWander.x, m_shootingMaxWander.x);

        // Flips the sweep direction whenever the previous sweep ended on the +x side, so
        // consecutive sweeps alternate; on the first call the end is zero, and the sweep runs from
        // -x to +x.
        if (m_shootingEndPos.x > 0)
        {
            m_shootingDelta.x = -m_shootingDelta.x;
        }

        m_shootingDelta.y = Random.Range(m_shootingMinWander.y, m_shootingMaxWander.y);

        // Example: 5 shots gives w = -1; with delta (0.25, 0.5), start = (-0.25, -0.1, 0) and end
        // = (0.25, 0.1, 0).
        float w = - m_shotsCount * 0.2f;
        Vector3 x = new Vector3(w * m_shootingDelta.x, -0.2f * m_shootingDelta.y, 0);

        m_shootingStartPos = x;
        m_shootingEndPos = -x;

        m_shootingCurPos = m_shootingStartPos;
        m_curShootingTime = m_shootingTime;
        DoReload();
    }
    
    public void DoShoot()
    {
        //check visibility
        if (CanSeePlayer() == false)
        {
            m_audio.Stop();
            DoIdle();
            return;
        }

        m_state = State.Shooting;

        m_shooter.animation.CrossFade(shotAnimation);
        // For 10 bullets per second this is 0.1 s between shots.
        m_timeBetweenShots = 1 / (float)m_bulletsPerSecond;        
        m_audio.Play();

        //do hit point
        float y = Random.Range(m_shootingYWander.x, m_shootingYWander.y);

        if (Random.Range(0.0f, 1.0f) > 0.5f)
        {
            y = -y;
        }

        // The jitter is added to the current offset only for this shot, because m_shootingCurPos
        // is reassigned after hitPos is taken.
        m_shootingCurPos.y += y;
        
        Vector3 hitPos = m_shootingCurPos + m_playerTransform.position;

        // Advances the offset for the next shot. With 5 shots the burst aims at fractions 0, 0,
        // 0.2, 0.4, 0.6, then 0.8 on the shot after reload.
        m_shootingCurPos = m_shootingStartPos + (m_shootingEndPos - m_shootingStartPos) * (1 - m_shotsLeft / (float)m_shotsCount);
     
        //add shoot elevate
        hitPos.y += 1;

        int layerMask = m_splashesLayerMask | m_playerLayerMask;
        RaycastHit hit;
        // Only splash geometry and the player can take the hit; other colliders are ignored by
        // this mask.
        bool isHitting = Physics.Raycast(m_headShooterTransform.position, hitPos - m_headShooterTransform.position, out hit, Mathf.Infinity, layerMask);

        if (isHitting)
        {
            m_hitParams.m_weaponType = m_weaponType;
            m_hitParams.m_damage = m_shotDamage;
            m_hitParams.m_hit = hit;

            // Splash surfaces receive the hit by message; any other hit in this mask is on the
            // player layer and damages the player directly.
            if (hit.collider.gameObject.layer == m_splashesLayer)
            {
                m_hitParams.m_hit.transform.SendMessage("onHit", m_hitParams, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                HUD_ControlsEventsHandling.Instance.AddPainIndicator(m_headShooterTransform.position);
                PlayerBehaviour.m_Instance.onHit(m_hitParams);
            }

            BulletTrailsManager.Instance.Shoot(m_bulletTrialType, m_headShooterTransform.position, hit.point);
        }
        else
        {
            Vector3 targetPos = Vector3.zero;

            // A miss is retested against all layers only to place the bullet trail; with nothing
            // hit, the trail ends 10 units beyond the aimed point.
            if (Physics.Raycast(m_headShooterTransform.position, hitPos - m_headShooterTransform.position, out hit, Mathf.Infinity))
            {
                targetPos = hit.point;
            }
            else
            {
                targetPos = hitPos + (hitPos - m_headShooterTransform.position).normalized * 10.0f;
            }

            BulletTrailsManager.Instance.Shoot(m_bulletTrialType, m_headShooterTransform.position, targetPos);
        }

        muzzleFlash.Flash();

        m_shotTargetPos = hitPos;        
    }

    public void DoIdle()
    {
        m_state = State.Idle;

        m_shooter.animation.CrossFade(idleAnimation);
        // Restarts the countdown that updateIdle uses to begin the next round of shooting.
        m_timeToNextShot = m_idleTime;
    }
        
    public void DoReload()
    {
        m_state = State.Reloading;
    }
 
    public void OnHit(HitParametersObject hitParams)
    {
        if (m_state != State.Dying)
        {
            //set height for show enemies damage
            float damage = hitParams.m_damage;

            // Only head and body parts change health; other parts still show the damage in debug
            // builds.
            switch (hitParams.m_bodyPart)
            {
                case HitParametersObject.BodyPart.Head:
                    {
                        damage *= hitParams.m_weaponParameters.m_damageHeadshotCoef;
                        // Uses the scaled amount, e.g. 10 damage with coefficient 3 removes 30
                        // health.
                        m_health -= hitParams.m_damage * hitParams.m_weaponParameters.m_damageHeadshotCoef;

                        if (m_health <= 0)
                        {
                            // Counted only when this headshot takes health to zero or below.
                            GameStatistics.addValue("headshots");
                            GameplayManager.m_Instance.ProcessGameEvent(GameplayManager.GameEvent.Headshot);
                        }
                    }
                    break;

                case HitParametersObject.BodyPart.Body:
                    {
                        m_health -= hitParams.m_damage;
                    }
                    break;
            }

            // Hits are ignored once Dying is set, so death is processed once.
            if (m_health <= 0)
            {
                DoDeath(hitParams);
            }

            if (Debug.isDebugBuild)
            {
                Utils.ShowEnemiesDamage(transform.position, damage);
            }
        }
    }

    private void DoDeath(HitParametersObject hitParams)
    {
        m_state = State.Dying;

        m_shooter.animation.CrossFade(deathAnimation);

        // Area hits take priority over sniper headshots when picking the death sound.
        AudioClip clip = EnemiesManager.Data.BulletDieSound;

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
        GameplayManager.m_Instance.ProcessGameEvent(GameplayManager.GameEvent.EnemyHumanKilled);

        // Waits until 0.2 s before the death animation ends before swapping in the corpse.
        StartCoroutine(DeadAfterTime(m_shooter.animation[deathAnimation].length - 0.2f));
    }

    IEnumerator DeadAfterTime(float time)
    {
        yield return new WaitForSeconds(time);

        // The clone keeps the body's current pose while the original body hierarchy is
        // deactivated.
        GameObject secondShooter = (GameObject)Instantiate(m_bodyShooterTransform.gameObject, m_bodyShooterTransform.position, m_bodyShooterTransform.rotation);
        Destroy(secondShooter, m_layAfterDeathTime);
        m_bodyShooterTransform.gameObject.SetActiveRecursively(false);
    }

    public Vector3 GetHeadPosition()
    {
        return m_headShooterTransform.position;
    }
    
    public float GetHealthPercentage()
    {
        // Can go below zero on overkill: 25 start health after a 30 damage hit gives -0.2.
        return m_health / GetStartHealth();
    }

    public float GetStartHealth()
    {
        return m_startHealth;
    }
    
    public void SetHealth(float value)
    {
        // Sets current and start health together, so the percentage restarts at 1.
        m_health = m_startHealth = value;
    }

    public void SetIdleTime(float value)
    {
        m_idleTime = value;
    }

    public void SetShootingTime(float value)
    {
        m_shootingTime = value;
    }

    public void SetShotDamage(float value)
    {
        m_shotDamage = value;
    }

    public void SetBulletsPerSecod(int value)
    {
        m_bulletsPerSecond = value;
    }

    public void SetShotsCount(int value)
    {
        // Also refills the current burst.
        m_shotsCount = m_shotsLeft = value;
    }

    public void SetBulletTrialType(BulletTrailsManager.ETrailType bulletTrialType)
    {
        m_bulletTrialType = bulletTrialType;
    }

    /// <summary>
    /// True from the moment of death, before the corpse swap.
    /// </summary>
    public bool Dead()
    {
        return m_state == State.Dying;
    }
}
