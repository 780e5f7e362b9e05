/*
 * Destroys its game object after a delay. Delay must be set before Start runs, or the default of
 * zero is used.
 */
using UnityEngine;
using System.Collections;

public class DelayedDestroyer : MonoBehaviour {

	float m_delay;
	
	public float Delay
	{
		set	
		{
			
			m_delay = value;
		}
	}
	
	void Start () {
	StartCoroutine(DestroyAfterTime(m_delay));
	}
	
	IEnumerator DestroyAfterTime( float t )
	{
		yield return new WaitForSeconds(t);
            Destroy(gameObject);
	}
}
