using UnityEngine;
using System.Collections;

/// <summary>
/// Path of a tank or a helicopter: AnimatedTransform runs through this object's children, in child
/// order, in m_duration seconds (round and round with m_loop), and the enemy copies its pose every
/// frame. A shot-down wreck falls to this object's height and explodes; a helicopter that flies away
/// climbs off ahead and vanishes. The pose is shared, so one path carries one enemy at a time.
/// </summary>
public class AnimatedPath : BasePath
{
	public float m_duration = 30.0f;
	public bool m_loop = true;
	public float m_deathTime = 3.0f;
	public float m_flyAwayTime = 5.0f;
	public float m_flyAwayDistance = 100.0f;

	private Transform m_animatedTransform;
	private SplineController m_spline;

	public Transform AnimatedTransform { get { return m_animatedTransform; } }

	/// <summary>
	/// The moving pose is not a child, so the children stay the waypoints.
	/// </summary>
	void Awake()
	{
		m_animatedTransform = new GameObject(name + " Animated").transform;
		m_spline = m_animatedTransform.gameObject.AddComponent<SplineController>();
		m_spline.SplineRoot = gameObject;
		m_spline.AutoStart = false;
	}

	/// <summary>
	/// Puts the pose back on the first waypoint and sets off again.
	/// </summary>
	public void StartAnimation()
	{
		m_spline.Duration = m_duration;
		m_spline.AutoClose = m_loop;
		m_spline.WrapMode = m_loop ? eWrapMode.LOOP : eWrapMode.ONCE;
		m_spline.StartMoving();
	}

	/// <summary>
	/// The enemy is already inactive, so the path moves the wreck itself.
	/// </summary>
	public void StartDeathAnimation(GameObject wreck, GameObject explosion)
	{
		Vector3 ground = wreck.transform.position;
		ground.y = transform.position.y;
		StartCoroutine(MoveAndRemove(wreck, ground, m_deathTime, explosion));
	}

	public void StartFlyAwayAnimation(GameObject helicopter)
	{
		Vector3 away = helicopter.transform.position + (m_animatedTransform.forward + Vector3.up) * m_flyAwayDistance;
		StartCoroutine(MoveAndRemove(helicopter, away, m_flyAwayTime, null));
	}

	/// <summary>
	/// Speeds up from rest to the target in the given time, like a fall, then leaves the explosion, if
	/// any, in its place and removes the object.
	/// </summary>
	private IEnumerator MoveAndRemove(GameObject moving, Vector3 target, float time, GameObject explosion)
	{
		Transform t = moving.transform;
		Vector3 start = t.position;
		for (float elapsed = 0.0f; elapsed < time; elapsed += Time.deltaTime)
		{
			float k = elapsed / time;
			t.position = start + (target - start) * (k * k);
			yield return null;
		}
		t.position = target;
		if (explosion != null)
		{
			Instantiate(explosion, target, t.rotation);
		}
		Destroy(moving);
	}
}
