/*
 * Keeps a fixed pool of casing instances, created in Awake under a new "Shells" object, and
 * launches one from this transform on each Shoot call. A cursor holds the slot after the last
 * launched shell, so the search for an inactive shell starts there and wraps. When every shell is
 * still flying, the shot ejects nothing.
 */
using UnityEngine;

public class BulletShellsEmitter : MonoBehaviour 
{
	public GameObject	m_bulletShell;
	public int			m_maxShellsCount;
	public float		m_bulletLifeTime;
	public float		m_bulletSpeedVert;
	public float		m_bulletSpeedRand;
	
	BulletShell[] 		m_shells;
	
	int 				m_possibleAvailableShellID;
	
	Transform			m_transform;

	void Awake()
	{
		m_transform = transform;
		
		m_shells = new BulletShell[m_maxShellsCount];
		
		GameObject shellContainer = new GameObject();
		shellContainer.name = "Shells";
	
		for(int i = 0; i < m_maxShellsCount; i++)
		{
			GameObject shellObject = Instantiate(m_bulletShell) as GameObject;
			BulletShell shell = shellObject.GetComponent<BulletShell>();
			shell.SetParams(m_bulletLifeTime, m_bulletSpeedVert, m_bulletSpeedRand);
			shell.transform.parent = shellContainer.transform;
			
			m_shells[i] = shell;
		}
		
		m_possibleAvailableShellID = 0;
	}
	
	int FindFirstAvailableShellID(int currentShellID)
	{
		// Example with 4 shells, cursor 3, and shells 3 and 0 active: the search checks 3, wraps
		// to 0, then returns 1, and Shoot moves the cursor to 2.
		for(int i = 0; i < m_maxShellsCount; i++)
		{
			if (currentShellID >= m_maxShellsCount)
				currentShellID = 0;
			
			if (!m_shells[currentShellID].gameObject.active)
				return currentShellID;
			
			++currentShellID;
		}
		
		return -1;
	}
	
	public void Shoot()
	{
		int newShellID = FindFirstAvailableShellID(m_possibleAvailableShellID);
		if (newShellID < 0)
			return;
	
		m_shells[newShellID].Fly(m_transform);
		
		m_possibleAvailableShellID = newShellID + 1;
	}
}
