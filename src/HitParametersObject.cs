/*
 * Bundles one damage event into a new ScriptableObject: the raycast hit, damage amount, weapon
 * type or parameters, source point and, for explosions, a radius and an area flag. The create
 * overloads fill it for direct hits, and createFromExplosion builds on the bare create.
 */
using UnityEngine;

public class HitParametersObject : ScriptableObject
{
	public enum BodyPart
	{
		Head,
        Body
	}

    public RaycastHit m_hit;
    public float m_damage;
    public WeaponParameters.WeaponType m_weaponType;
    public Vector3 m_damageSourcePoint = Vector3.zero;
    public Vector3 m_hitPoint;
    public float m_damageRadius;
    public bool m_isAreaHit;
    public WeaponParameters m_weaponParameters;
    /// <summary>
    /// None of these factories set it, so it stays Head, the first enum value, unless a caller
    /// assigns it.
    /// </summary>
    public BodyPart             m_bodyPart;


    /// <summary>
    /// A default RaycastHit used when there is no real hit, so m_hitPoint comes out as the zero
    /// vector.
    /// </summary>
    static public RaycastHit m_identity = new RaycastHit();

    public static HitParametersObject create(RaycastHit hit, Vector3 damageSourcePoint, float damage, WeaponParameters weaponParameters)
    {
        var hitParams = ScriptableObject.CreateInstance<HitParametersObject>();
        hitParams.m_weaponParameters = weaponParameters;
        // With null parameters the weapon type keeps its enum default, the first declared value.
        if (weaponParameters)
        {
            hitParams.m_weaponType = weaponParameters.m_weaponType;
        }
        hitParams.m_damage = damage;
        hitParams.m_hit = hit;
        hitParams.m_isAreaHit = false;
        hitParams.m_hitPoint = hit.point;
        hitParams.m_damageSourcePoint = damageSourcePoint;
        return hitParams;
    }

    public static HitParametersObject create(RaycastHit hit, Vector3 damageSourcePoint, float damage, WeaponParameters.WeaponType weaponType)
    {
        var hitParams = ScriptableObject.CreateInstance<HitParametersObject>();
        hitParams.m_weaponType = weaponType;
        hitParams.m_damage = damage;
        hitParams.m_hit = hit;
        hitParams.m_isAreaHit = false;
        hitParams.m_hitPoint = hit.point;
        hitParams.m_damageSourcePoint = damageSourcePoint;
        return hitParams;
    }

    public static HitParametersObject create(float damage, WeaponParameters.WeaponType weaponType)
    {
        return create(m_identity, Vector3.zero, damage, weaponType);
    }

    public static HitParametersObject createFromExplosion(Vector3 damageSourcePoint, float damage, float damageRadius, WeaponParameters.WeaponType weaponType)
    {
        var hitParams = create(damage, weaponType);
        // Only the source point, radius and area flag change here. The hit point stays zero from
        // the identity hit.
        hitParams.m_damageSourcePoint = damageSourcePoint;
        hitParams.m_damageRadius = damageRadius;
        hitParams.m_isAreaHit = true;
        return hitParams;
    }
}
