/*
 * Looks up a damage multiplier for a weapon type from an inspector-set list; the first matching
 * entry wins, and an unlisted type gets 1.0.
 */
using System;
using UnityEngine;

public class Defence : MonoBehaviour
{
	
	[Serializable]
	public class DefenceItem
	{
		public WeaponParameters.WeaponType m_weaponType;
		public float m_damageCoeff = 1.0f;
	}
	
	public DefenceItem[]	m_parameters;

	public float getCoeff(WeaponParameters.WeaponType weaponType)
	{
		foreach (var w in m_parameters)
		{
			if (w.m_weaponType == weaponType)
				return w.m_damageCoeff;
		}
		return 1.0f;
	}
}
