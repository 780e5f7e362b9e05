/*
 * Shakes this object's local rotation about the X axis for a set time after Shake or Explosion is
 * called, then resets local position and rotation to zero and identity. Update runs the decay on
 * every frame.
 */
using UnityEngine;

public class CameraShaker : MonoBehaviour 
{
	public float Amplitude = 2.0f;
	public float Duration = 0.5f;
	public float Frequency = 10.0f;

	void Start()
	{
		m_transform = transform;
	}

	void Update()
	{
		UpdateShake();
	}
		
	public void Explosion()
	{
		Shake(Amplitude, Duration, Frequency);
	}

	public void Shake(float amplitude, float shakeTime, float frequency)
	{
		m_shakeAmplitude = amplitude;
		// Setting both values restarts any shake already running, with the new settings.
		m_shakeTime = m_shakeTimeLeft = shakeTime;
		m_shakeFrequency = frequency;
	}

	void  UpdateShake()
	{
		if (m_shakeTimeLeft == 0.0f)
		{
			return;
		}

		m_shakeTimeLeft -= Time.deltaTime;
		if (m_shakeTimeLeft <= 0.0f)
		{
			m_shakeTimeLeft = 0.0f;
			m_transform.localPosition = Vector3.zero;
			m_transform.localRotation = Quaternion.identity;
			return;
		}

		// The value a falls from near π toward 0 as time drains, so the sine envelope rises and
		// then falls. With Duration 0.5, at 0.25 s left a is π/2 and the swing peaks at Amplitude
		// degrees.
		float a = Mathf.PI * m_shakeTimeLeft / m_shakeTime;
		float radAmplitude = m_shakeAmplitude * Mathf.Sin(a);
		// The phase comes from global Time.time, so a new Shake does not restart the oscillation.
		float radFrequency = m_shakeFrequency * 2.0f*Mathf.PI * Time.time;
		m_transform.localRotation = Quaternion.Euler(radAmplitude * Mathf.Sin(radFrequency), 0.0f, 0.0f);
	}

    private Transform m_transform;
    private Vector3 m_pos;
    private Quaternion m_rot;
    private float m_shakeTime = 0.0f;
    private float m_shakeTimeLeft = 0.0f;
    private float m_shakeAmplitude = 0.0f;
    private float m_shakeFrequency = 0.0f;
}
