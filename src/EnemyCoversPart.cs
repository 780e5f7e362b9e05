using UnityEngine;

/// <summary>
/// A part of a cover. The cover is blown up once every explosive of its m_important parts is gone;
/// with no important part, any explosion does it.
/// </summary>
public class EnemyCoversPart : MonoBehaviour
{
	public bool m_important;
	public float m_defenceCoeff = 1.0f;
	public float m_healthCoeff = 1.0f;

	/// <summary>
	/// Scales the health of the explosives below by m_healthCoeff and divides the damage coefficients
	/// of the defences below by m_defenceCoeff. An explosive with no listener reports to the cover, so
	/// that the cover hears of it.
	/// </summary>
	public void init()
	{
		Transform cover = transform;
		while (cover.GetComponent<EnemyCover>() == null)
		{
			cover = cover.parent;
		}
		foreach (Explosive explosive in GetComponentsInChildren<Explosive>())
		{
			explosive.m_health *= m_healthCoeff;
			if (explosive.m_listener == null)
			{
				explosive.m_listener = cover.gameObject;
			}
		}
		foreach (Defence defence in GetComponentsInChildren<Defence>())
		{
			foreach (Defence.DefenceItem item in defence.m_parameters)
			{
				item.m_damageCoeff /= m_defenceCoeff;
			}
		}
	}
}
