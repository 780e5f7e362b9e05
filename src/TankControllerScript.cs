using UnityEngine;

/// <summary>
/// Turns a tank's wheels and scrolls its track textures by the distance each track has run since the
/// last frame: the tank's move along its forward axis, plus or minus its turn times half the track
/// width.
/// </summary>
public class TankControllerScript : MonoBehaviour
{
	public GameObject leftTrack;
	public GameObject rightTrack;
	public Transform[] leftTrackUpperWheels;
	public Transform[] rightTrackUpperWheels;
	public Transform[] leftTrackWheels;
	public Transform[] rightTrackWheels;
	public Transform[] leftTrackBones;
	public Transform[] rightTrackBones;

	public float m_wheelRadius = 0.4f;
	public float m_trackWidth = 3.0f;
	public float m_trackTextureLength = 4.0f;

	private bool m_created = false;
	private Vector3 m_lastPosition;
	private Vector3 m_lastForward;
	private float m_leftOffset;
	private float m_rightOffset;

	void Start()
	{
		m_lastPosition = transform.position;
		m_lastForward = transform.forward;
		m_created = true;
	}

	/// <summary>
	/// True once the tank has been set going.
	/// </summary>
	public bool IsTankCreated()
	{
		return m_created;
	}

	void LateUpdate()
	{
		float run = Vector3.Dot(transform.position - m_lastPosition, transform.forward);
		// For a small turn the sine is the angle; turning right runs the left track faster.
		float turn = Vector3.Dot(Vector3.Cross(m_lastForward, transform.forward), transform.up) * m_trackWidth * 0.5f;
		m_lastPosition = transform.position;
		m_lastForward = transform.forward;

		m_leftOffset = RunTrack(leftTrack, leftTrackWheels, leftTrackUpperWheels, run + turn, m_leftOffset);
		m_rightOffset = RunTrack(rightTrack, rightTrackWheels, rightTrackUpperWheels, run - turn, m_rightOffset);
	}

	private float RunTrack(GameObject track, Transform[] wheels, Transform[] upperWheels, float distance, float offset)
	{
		float angle = distance / m_wheelRadius * Mathf.Rad2Deg;
		Spin(wheels, angle);
		Spin(upperWheels, angle);
		offset = Mathf.Repeat(offset + distance / m_trackTextureLength, 1.0f);
		if (track.renderer != null)
		{
			track.renderer.material.SetTextureOffset("_MainTex", new Vector2(0.0f, offset));
		}
		return offset;
	}

	/// <summary>
	/// Missing wheels leave empty slots.
	/// </summary>
	private static void Spin(Transform[] wheels, float angle)
	{
		foreach (Transform wheel in wheels)
		{
			if (wheel != null)
			{
				wheel.Rotate(angle, 0.0f, 0.0f);
			}
		}
	}
}
