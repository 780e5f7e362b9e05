/*
 * Lazily created singleton that keeps a pool of 20 inactive BulletTrail instances for each weapon
 * id, under a "PlayersTrails" root, and fires one trail per shot. addPlayerTrail must run for a
 * weapon id before Shoot has any effect; Shoot ignores ids that have no pool. Each pool has its
 * own cursor, and the search for an inactive trail starts there and wraps, so when all 20 are
 * visible the shot draws no trail.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerTrailsManager : MonoBehaviour {
    class Trail
    {
        public int m_currentIdx = 0;
        public List<BulletTrail> m_objects = new List<BulletTrail>();
    }
    
    GameObject m_trailsRoot;
    
    static PlayerTrailsManager m_Instance;
    
    int m_maximumTrailsCount = 20;
    Hashtable m_trails = new Hashtable();
    
    public static PlayerTrailsManager instance
    {
        get
        {
            if (m_Instance == null) {
                var obj = new GameObject ("PlayerTrailsManager");
                m_Instance = obj.AddComponent<PlayerTrailsManager>();
                
                m_Instance.m_trailsRoot = new GameObject ("PlayersTrails");
            }
            return m_Instance;
        }
    }
    
    public void addPlayerTrail(string weaponId, GameObject prefab) {
        // A repeated id keeps its first pool, so a different prefab given for the same id is
        // ignored.
        if (m_trails.ContainsKey(weaponId) || prefab == null)
            return;
        
        var trail = new Trail();
        for (int i = 0; i < m_maximumTrailsCount; i++) {
            GameObject trailObject = Instantiate(prefab) as GameObject;
            trailObject.transform.parent = m_trailsRoot.transform;
            trail.m_objects.Add(trailObject.GetComponent<BulletTrail>());
            // Each copy is switched off right after it is created, so FindFirstAvailableTrailID
            // sees every slot as free until its first Blink.
            trailObject.active = false;
        }
        
        m_trails.Add(weaponId, trail);
    }
    
    int FindFirstAvailableTrailID(string key, int currentTrailID)
    {
        for(int i = 0; i < m_maximumTrailsCount; i++)
        {
            if (currentTrailID >= m_maximumTrailsCount)
                currentTrailID = 0;
            
            if (!getTrail(key).m_objects[currentTrailID].gameObject.active)
                return currentTrailID;
            
            ++currentTrailID;
        }
        
        return -1;
    }
    
    Trail getTrail(string key)
    {
        var trail = (Trail)m_trails[key];
        
        return trail;
    }
    
    public void Shoot(string weaponId, Vector3 shootFrom, Vector3 shootTo)
    {
        var trail = getTrail(weaponId);
        if (trail == null)
            return;
        
        int newTrailID = FindFirstAvailableTrailID(weaponId, trail.m_currentIdx);
        if (newTrailID < 0)
            return;
        
        trail.m_objects[newTrailID].Blink(shootFrom, shootFrom, shootTo);
        
        trail.m_currentIdx = newTrailID + 1;
    }
}
