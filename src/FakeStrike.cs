using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The airstrike, on the level's object that holds AirstrikePoints: the plane flies over and
/// m_explosionsCount explosions go off in shuffled order at the points, pressed HUD markers and
/// marker points first. The useable that called it is told when the last one has gone off.
/// </summary>
[RequireComponent(typeof(AirstrikePoints))]
public class FakeStrike : MonoBehaviour
{
	public GameObject m_explosionPrefab;
	public float m_explosionDamage = 100.0f;
	public int m_explosionsCount = 6;
	public float m_firstExplosionDelay = 1.0f;
	public float m_explosionInterval = 0.3f;

	private static FakeStrike s_instance;
	private AirstrikePoints m_points;

	void Awake()
	{
		s_instance = this;
		m_points = GetComponent<AirstrikePoints>();
	}

	/// <summary>
	/// caller may be null (the timed win). A level without a strike ends the call at once.
	/// </summary>
	public static void StartStrike(AirstrikeScript caller)
	{
		if (s_instance == null)
		{
			Debug.Log("FakeStrike: no airstrike in this level");
			if (caller != null)
			{
				caller.OnAirstrikeEnded();
			}
			return;
		}

		s_instance.StartCoroutine(s_instance.Strike(caller));
	}

	IEnumerator Strike(AirstrikeScript caller)
	{
		HUD_ControlsEventsHandling hud = HUD_ControlsEventsHandling.Instance;
		List<Transform> aims = hud != null ? hud.GetPressedMarkersTransforms() : new List<Transform>();
		foreach (Transform aim in aims)
		{
			hud.RemoveMarkerForTransform(aim);
		}
		aims.AddRange(m_points.markerPoints);

		GameObject plane = m_points.airstrikePlaneObject;
		if (plane)
		{
			plane.SetActiveRecursively(true);
			if (plane.animation)
			{
				plane.animation.Play();
			}
		}

		Vector3[] targets = m_points.GenerateRandomPoints(m_explosionsCount, aims);
		List<FakeStrikePoint> strikePoints = new List<FakeStrikePoint>();
		for (int i = 0; i < targets.Length; i++)
		{
			GameObject pointObject = new GameObject("FakeStrikePoint");
			pointObject.transform.position = targets[i];
			FakeStrikePoint point = pointObject.AddComponent<FakeStrikePoint>();
			point.ShuffleNumber = i;
			strikePoints.Add(point);
			// Inside-out shuffle: the new point swaps numbers with a random point so far, so the
			// numbers end up a random order of 0..n-1.
			FakeStrikePoint other = strikePoints[Random.Range(0, i + 1)];
			point.ShuffleNumber = other.ShuffleNumber;
			other.ShuffleNumber = i;
		}
		foreach (FakeStrikePoint point in strikePoints)
		{
			point.SetExplosionTime(m_firstExplosionDelay + point.ShuffleNumber * m_explosionInterval);
		}

		while (strikePoints.Count > 0)
		{
			yield return null;
			foreach (FakeStrikePoint point in strikePoints.FindAll(p => p.NeedToExplode()))
			{
				Explode(point.transform.position, caller != null ? m_explosionDamage : 0.0f);
				strikePoints.Remove(point);
				Destroy(point.gameObject);
			}
		}

		if (plane)
		{
			plane.SetActiveRecursively(false);
		}
		if (caller != null)
		{
			caller.OnAirstrikeEnded();
		}
	}

	/// <summary>
	/// The strike that marks a timed win (no caller) does no damage, so it cannot hit a civilian
	/// and fail the mission in its last seconds.
	/// </summary>
	void Explode(Vector3 position, float damage)
	{
		if (!m_explosionPrefab)
		{
			return;
		}
		GameObject explosionObject = (GameObject)Instantiate(m_explosionPrefab, position, m_explosionPrefab.transform.rotation);
		Explosion explosion = explosionObject.GetComponent<Explosion>();
		if (explosion)
		{
			explosion.SetDamage(damage);
		}
	}
}
