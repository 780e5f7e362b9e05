/*
 * Damage sphere of a blast. Awake sets up a trigger SphereCollider on the Explosion layer, and
 * LateUpdate grows its radius from a tenth of DamageRadius up to DamageRadius over 0.3 s.
 * OnTriggerEnter sorts what the sphere touches: enemies are queued, layer 10 objects are hit at
 * once while damage remains and may soak some of it up, and the player is remembered. LateUpdate
 * then deals the remaining damage to the queue and to the player, hitting the player at most once,
 * and disables itself when growth ends.
 */
using UnityEngine;
using System.Collections;

public class Explosion : MonoBehaviour
{
	public bool m_ignoreEnemies = false;
	public float DamageRadius = 5.0f;
	float m_timeToMaxRadius = 0.3f;
	
	public bool		m_alignToCamera = false;
	public AudioSource m_soundPrefab;
	AudioSource m_sound;
	WeaponParameters.WeaponType m_weaponType = WeaponParameters.WeaponType.Launcher;
	
	public bool		m_canDamagePlayer = true;
	float 			m_explosionDamage = 30.0f;
	public float 	m_coeffForDamageFromCover = 0.2f;
	
	SphereCollider	m_sphereCollider;
	
	float			m_additionalDamage = 0;
	float			m_radiusIncreasingTime = 0;
	float			m_minRadius = 1;
	
	PlayerBehaviour m_player = null;
	int 			m_playerLayer;
	
	ArrayList 		m_enemies = new ArrayList();
	
	bool			m_isPlayerDamaged = false;
	
	public void SetDamage(float damage)
	{
		m_explosionDamage = damage;
	}
	
	public AudioSource SoundPrefab
	{
		set {m_soundPrefab = value;}
	}
	
	void Awake()
	{
		if (m_soundPrefab != null)
		{
			m_sound = Instantiate(m_soundPrefab) as AudioSource;
			m_sound.transform.parent = transform;
			m_sound.transform.localPosition = Vector3.zero;
		}
		
		m_playerLayer = LayerMask.NameToLayer("Player");
		
		m_minRadius = DamageRadius / 10f;
		
		m_sphereCollider = gameObject.GetComponent<SphereCollider>();
		if (m_sphereCollider == null)
			m_sphereCollider = gameObject.AddComponent<SphereCollider>();
		
        gameObject.layer = LayerMask.NameToLayer("Explosion");
		
		m_sphereCollider.isTrigger = true;
		m_sphereCollider.center = Vector3.zero;
		m_sphereCollider.radius = m_minRadius;
		
		// A trigger needs a Rigidbody on one side to report contacts; gravity is turned off so the
		// sphere stays where it is.
		if (!gameObject.rigidbody)
		{
			gameObject.AddComponent<Rigidbody>();
			gameObject.rigidbody.useGravity = false;
		}
        if (TutorialManager.enabled) {
            TutorialManager.blasted = true;
        }
	}
	
	
	void OnTriggerEnter(Collider coll)
	{
		// Enemy tags are checked first, so an enemy-tagged object on layer 10 is queued rather
		// than treated as cover.
		if (!m_ignoreEnemies && (coll.gameObject.tag.Equals("Enemy") || coll.gameObject.tag.Equals("CarCollider")))
			m_enemies.Add(coll.gameObject);
		else
		if ((coll.gameObject.layer == 10) && (m_explosionDamage > 0))
		{
			Explosive ex = coll.gameObject.GetComponent<Explosive>();
			float explosionDamage = m_explosionDamage;
			if (ex)
			{
				// Cover absorbs damage. With 30 damage and an Explosive of health 10, this object
				// is hit with the full 30, and later targets get 20 plus (30 - 20) * 0.2 = 2.
				m_explosionDamage -= ex.m_health;
				if (m_explosionDamage < 0)
					m_explosionDamage = 0;
				
				m_additionalDamage = (explosionDamage - m_explosionDamage) * m_coeffForDamageFromCover;
			}
			coll.gameObject.SendMessage("onHit", HitParametersObject.createFromExplosion(transform.position, explosionDamage, DamageRadius, m_weaponType), SendMessageOptions.DontRequireReceiver);
		} else
		if ((coll.gameObject.layer == m_playerLayer) && m_canDamagePlayer && !m_isPlayerDamaged)
		{
			m_player = PlayerBehaviour.m_Instance;
		}
	}

	void LateUpdate()
	{
		if (m_explosionDamage + m_additionalDamage > 0)
		{
			if (m_player)
			{
				m_player.onHit(HitParametersObject.create(m_explosionDamage + m_additionalDamage, m_weaponType));
				m_player = null;
				m_isPlayerDamaged = true;
			}
			
			if (m_enemies.Count > 0)
			{
				foreach(GameObject enemy in m_enemies)
				{
					enemy.SendMessage("onHit", HitParametersObject.createFromExplosion(transform.position, m_explosionDamage + m_additionalDamage, DamageRadius, m_weaponType), SendMessageOptions.DontRequireReceiver);
				}  
				m_enemies.Clear();
			}
		}
			
		if (m_radiusIncreasingTime >= m_timeToMaxRadius)
		{
			this.enabled = false;	
			return;
		}
		
		// Once cover has absorbed all the damage, growth jumps to its end and the next LateUpdate
		// disables the component.
		if (m_explosionDamage > 0)
		{
			m_radiusIncreasingTime += Time.deltaTime;
			if (m_radiusIncreasingTime > m_timeToMaxRadius)
				m_radiusIncreasingTime = m_timeToMaxRadius;
		}
		else
			m_radiusIncreasingTime = m_timeToMaxRadius;

		// With a DamageRadius of 5, the radius starts at 0.5; halfway through, at 0.15 s, it is
		// 2.75.
		m_sphereCollider.radius = Mathf.Lerp(m_minRadius, DamageRadius, m_radiusIncreasingTime / m_timeToMaxRadius);
	}
	
    void Start()
	{
		if (m_alignToCamera) 
			transform.LookAt(Camera.main.transform, Vector3.up);

        Camera.main.SendMessage("Explosion", SendMessageOptions.DontRequireReceiver);
		
        if (m_sound)
			m_sound.Play();
    }
}
