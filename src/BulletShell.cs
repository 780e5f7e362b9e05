/*
 * Drives one pooled spent casing. It starts inactive and gets its lifetime and speeds once,
 * through SetParams. On each Fly it is placed at the caller's transform, launched through its
 * Rigidbody and switched off by a coroutine after the lifetime.
 */
using UnityEngine;
using System.Collections;

public class BulletShell : MonoBehaviour 
{
	private float m_lifeTime;
	private float m_speedRand;
	
	private Rigidbody m_rigidbody;
	private Transform m_transform;
	
	private Vector3 m_speed;
	private Vector3 m_angularSpeed;

	void Awake()
	{
		m_rigidbody = rigidbody;
		m_transform = transform;
		
		m_angularSpeed.z = 0f;
		
		gameObject.active = false;
	}
	
	public void SetParams(float lifeTime, float speedVert, float speedRand)
	{
		m_lifeTime = lifeTime;

		m_speed.y = speedVert;
		m_speedRand = speedRand;
	}
	
	public void Fly(Transform parentTransform)
	{
		m_transform.position = parentTransform.position;
		m_transform.rotation = parentTransform.rotation;
		
		// Only the horizontal parts of the speed are random and the vertical part is fixed; all
		// three are in the parent's local space until TransformDirection turns them into world
		// velocity.
		m_speed.x = Random.Range(-m_speedRand, m_speedRand);
		m_speed.z = Random.Range(-m_speedRand, m_speedRand);
		
		m_rigidbody.velocity = m_transform.TransformDirection(m_speed);

		m_angularSpeed.x = Random.Range(-180f, 180f);
		m_angularSpeed.y = Random.Range(-180f, 180f);
		m_rigidbody.angularVelocity = m_angularSpeed;
		
		gameObject.active = true;
		
		StartCoroutine(DeactivateAfterTime(m_lifeTime));
	}
	
	private IEnumerator DeactivateAfterTime(float time)
	{
		yield return new WaitForSeconds(time);
		gameObject.active = false;
	}
}
