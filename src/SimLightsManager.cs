using UnityEngine;

/// <summary>
/// The level's simulated light: a colour that pulses between m_minIntensity and full strength
/// every m_pulsePeriod seconds (0 keeps it steady). SimLighted objects take it as their tint; a
/// level without a manager has no simulated lighting.
/// </summary>
public class SimLightsManager : MonoBehaviour
{
	public Color m_color = Color.white;
	public float m_minIntensity = 0.5f;
	public float m_pulsePeriod = 0.0f;

	private static SimLightsManager s_instance;

	public static SimLightsManager Instance
	{
		get { return s_instance; }
	}

	public Color CurrentColor
	{
		get
		{
			if (m_pulsePeriod <= 0.0f)
			{
				return m_color;
			}
			// A sine wave over the period, e.g. a quarter period in gives full strength.
			float pulse = 0.5f + 0.5f * Mathf.Sin(2.0f * Mathf.PI * Time.time / m_pulsePeriod);
			Color color = m_color * Mathf.Lerp(m_minIntensity, 1.0f, pulse);
			color.a = m_color.a;
			return color;
		}
	}

	void Awake()
	{
		s_instance = this;
	}
}
