/*
 * Turns this object each frame to face a target transform, optionally rotating only around the
 * vertical axis.
 */
using UnityEngine;

public class LookAtBehaviour : MonoBehaviour
{
	public Transform 		m_lookAtTarget;
	public bool				m_oneAxisRotation;

	private Transform		m_transform;
	private Vector3			m_tempPoint;
	
	void Awake()
	{	
		m_transform = transform;
	}

	void Update()
	{
		if (m_oneAxisRotation)
		{
			// The target point is moved to this object's own height, so only yaw changes.
			m_tempPoint = m_lookAtTarget.position;
			m_tempPoint.y = m_transform.position.y;
			m_transform.LookAt(m_tempPoint);
		}
		else
		{
			m_transform.LookAt(m_lookAtTarget);
		}
	}
}
