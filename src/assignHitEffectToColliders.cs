/*
 * On Awake, gives every collider under this object a fresh HitEffect carrying this prefab, first
 * removing any HitEffect already on it.
 */
using UnityEngine;

public class AssignHitEffectToColliders : MonoBehaviour {
	
	public GameObject m_hitEffectPrefab;
	
	void Awake()
	{
		Collider[] colliders = GetComponentsInChildren<Collider> ();
		foreach(Collider current in colliders)
		{
			HitEffect current_hitEffect = current.gameObject.GetComponent<HitEffect>();
			if( current_hitEffect )
				DestroyImmediate( current_hitEffect );
			
			current_hitEffect = current.gameObject.AddComponent<HitEffect>();
			current_hitEffect.m_hitEffectPrefab = m_hitEffectPrefab;
		}
	}	
}
