/*
 * Turns off the object's Collider at start and turns it back on after m_enableAfter seconds, using
 * a coroutine; the object needs a Collider component.
 */
using UnityEngine;
using System.Collections;

public class DelayedCollider : MonoBehaviour {

    private Collider m_collider;
    public float m_enableAfter = 0.1f;

    void Start()
    {
        m_collider = GetComponent<Collider>();
        m_collider.enabled = false;
        StartCoroutine(EnableColliderAfterTime());
    }

    private IEnumerator EnableColliderAfterTime()
    {
        yield return new WaitForSeconds(m_enableAfter);
        m_collider.enabled = true;
    }
}
