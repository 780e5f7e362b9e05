using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Trails of enemy and self-guided shots: a ring pool of BulletTrail per trail type, as
/// PlayerTrailsManager keeps one per weapon. A type's prefab is Resources "Trail/" + type name; a
/// type without one draws no trail.
/// </summary>
public class BulletTrailsManager : MonoBehaviour {
    public enum ETrailType
    {
        TRAIL_BULLET,
        TRAIL_SELF_GUIDED
    }

    class Trail
    {
        public int m_currentIdx = 0;
        public List<BulletTrail> m_objects = new List<BulletTrail>();
    }

    private const string TRAIL_ASSET_PREFIX = "Trail/";

    static BulletTrailsManager m_Instance;

    int m_maximumTrailsCount = 20;
    Dictionary<ETrailType, Trail> m_trails = new Dictionary<ETrailType, Trail>();

    /// <summary>
    /// Creates the manager on first access, so callers need no scene setup.
    /// </summary>
    public static BulletTrailsManager Instance
    {
        get
        {
            if (m_Instance == null) {
                m_Instance = new GameObject ("BulletTrailsManager").AddComponent<BulletTrailsManager>();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Builds a type's pool on its first shot; a null entry remembers that the type has no prefab.
    /// </summary>
    Trail getTrail(ETrailType type)
    {
        Trail trail;
        if (!m_trails.TryGetValue(type, out trail)) {
            GameObject prefab = Resources.Load(TRAIL_ASSET_PREFIX + type.ToString()) as GameObject;
            if (prefab != null) {
                trail = new Trail();
                for (int i = 0; i < m_maximumTrailsCount; i++) {
                    GameObject trailObject = Instantiate(prefab) as GameObject;
                    trailObject.transform.parent = transform;
                    trail.m_objects.Add(trailObject.GetComponent<BulletTrail>());
                    trailObject.active = false;
                }
            }
            m_trails.Add(type, trail);
        }
        return trail;
    }

    public void Shoot(ETrailType type, Vector3 shootFrom, Vector3 shootTo)
    {
        Shoot(type, shootFrom, shootFrom, shootTo);
    }

    /// <summary>
    /// Shows the next free trail of the pool, searching on from the last one used; when all are
    /// showing, the shot draws none.
    /// </summary>
    public void Shoot(ETrailType type, Vector3 shootFrom, Vector3 shootMiddle, Vector3 shootTo)
    {
        Trail trail = getTrail(type);
        if (trail == null)
            return;

        for (int i = 0; i < m_maximumTrailsCount; i++) {
            int idx = (trail.m_currentIdx + i) % m_maximumTrailsCount;
            if (!trail.m_objects[idx].gameObject.active) {
                trail.m_objects[idx].Blink(shootFrom, shootMiddle, shootTo);
                trail.m_currentIdx = idx + 1;
                return;
            }
        }
    }
}
