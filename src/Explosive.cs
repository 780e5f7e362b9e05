/*
 * Destructible object that blows up when its health reaches zero or, if m_lifeTime is not
 * negative, when its timer runs out. onHit scales incoming damage by an optional Defence
 * component. explode spawns the explosion effect and a random burnt replacement, sends OnExplode
 * to the listener or to the object itself, and destroys the object or its whole hierarchy.
 * Explosion reads m_health to decide how much damage this object absorbs.
 */
using UnityEngine;
using System.Collections;

public class Explosive : MonoBehaviour
{
	public GameObject m_explosionTemplate;
	public GameObject[] m_burntObjects;
	public string	m_burntObjectAnim;
	
	public bool m_detachChildren = true;
	
	public float m_deathObjectLiveTime;

	public float m_health = 1.0f;
	public float m_lifeTime = -1.0f;
	
	public bool m_destroyRoot;
	
	public GameObject m_listener;
	
	float m_lastDamage;
	public float lastDamage
	{
		get {return m_lastDamage;}
	}
	
	Defence m_defenceObject;
	
	void Awake()
	{
		m_defenceObject = gameObject.GetComponent<Defence>();
		
	}
	
	void Start () 
	{
		if (m_lifeTime >= 0)
		{
		    StartCoroutine(explodeByTimer(m_lifeTime));
		}
	}
	
	IEnumerator explodeByTimer(float time)
	{
		yield return new WaitForSeconds(time);
		explode();
	}
	
	void Update () 
	{
	
	}
	
	public void onHit(HitParametersObject hitParams)
	{
        // Stops hits that arrive before the deferred Destroy takes effect from calling explode a
        // second time.
        if (m_health <= 0) {
            return;
        }
        
		float damage = hitParams.m_damage;
		if (m_defenceObject)
			damage *= m_defenceObject.getCoeff(hitParams.m_weaponType);

		
		m_health -= damage;
		m_lastDamage = damage;
		
		if (m_health <= 0) 
		{
            explode();
		}
	}
	
	public void explode()
	{
		enabled = false;
		
		// Adds the remaining health, which is zero or negative, so lastDamage counts only the
		// health actually removed. Health 10 hit for 15 leaves -5, and lastDamage goes from 15 to
		// 10.
		m_lastDamage += m_health;
		m_health = 0;
		
		
		Vector3 colliderCenter = transform.position;
		if (gameObject.collider)
		{
			colliderCenter = gameObject.collider.transform.position;
			BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
			if (boxCollider != null)
				colliderCenter = gameObject.collider.transform.position + boxCollider.center;
		}

		if(m_explosionTemplate)
		{
			Instantiate(m_explosionTemplate, colliderCenter, m_explosionTemplate.transform.rotation);
		}		
		
		if(m_burntObjects!=null && m_burntObjects.Length>0)
		{
			int burntIndex = Random.Range(0, m_burntObjects.Length);  
			GameObject burntObject = Instantiate(m_burntObjects[burntIndex], transform.position, transform.rotation) as GameObject;			
			
			if(burntObject.animation != null && m_burntObjectAnim!=null && m_burntObjectAnim.Length>0)
				burntObject.animation.Play(m_burntObjectAnim); 
			
			// Children are detached before Destroy so that they survive the object.
			if(m_detachChildren)
				transform.DetachChildren();
			
			if(m_deathObjectLiveTime>0)
				Destroy(burntObject.gameObject, m_deathObjectLiveTime);
		}
		
		if (m_listener)
			m_listener.SendMessage("OnExplode", gameObject, SendMessageOptions.RequireReceiver);
		else
			gameObject.SendMessage("OnExplode",  gameObject, SendMessageOptions.DontRequireReceiver);

		if(m_destroyRoot)
		{
			Destroy(transform.root.gameObject);
		}
		else
		{
			Destroy(gameObject);	
		}
	}
}
