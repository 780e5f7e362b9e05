/*
 * At Start, gives this object's Rigidbody one random impulse force and torque, each axis drawn
 * between the matching min and max fields.
 */
using UnityEngine;

public class RigidbodyRandomParameters : MonoBehaviour
{
	
	public Vector3 m_minForce = new Vector3(0.0f, 0.3f, 0.7f);
	public Vector3 m_maxForce = new Vector3(0.0f, 0.8f, 1.7f);
	public Vector3 m_minTorque = new Vector3(0.0f, 0.0f, 0.0f);
	public Vector3 m_maxTorque = new Vector3(0.5f, 0.5f, 0.5f);


	// Use this for initialization
	void Start ()
	{
		Rigidbody body = gameObject.GetComponent<Rigidbody>();
		// Without a Rigidbody the component does nothing.
		if(body != null)
		{
			Vector3 force = Vector3.zero;
			// Each axis draws independently; with the defaults, y lies between 0.3 and 0.8.
			force.x = Random.Range(m_minForce.x, m_maxForce.x);
			force.y = Random.Range(m_minForce.y, m_maxForce.y);
			force.z = Random.Range(m_minForce.z, m_maxForce.z);

			Vector3 torque = Vector3.zero;
			torque.x = Random.Range(m_minTorque.x, m_maxTorque.x);
			torque.y = Random.Range(m_minTorque.y, m_maxTorque.y);
			torque.z = Random.Range(m_minTorque.z, m_maxTorque.z);

			// Impulse mode applies the change instantly, once.
			body.AddForce (force, ForceMode.Impulse);
			body.AddTorque (torque, ForceMode.Impulse);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
