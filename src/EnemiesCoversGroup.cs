/*
 * Turns every BoxCollider under this object into a damageable cover. Each gets a hit effect and an
 * Explosive that shares this group's health and explosion template, names this object as listener,
 * and is registered with the covers controller. OnExplode forwards a destroyed cover to
 * EnemiesManager.
 */
using UnityEngine;

public class EnemiesCoversGroup : MonoBehaviour {
	public GameObject m_hitEffectPrefab;
	public GameObject m_explosionTemplate;
	public float m_health;

	void Start () {
		BoxCollider[] boxes = GetComponentsInChildren<BoxCollider>();
		for( int i=0; i<boxes.Length; i++ )
		{
			GameObject boxObject = boxes[i].gameObject;

			HitEffect hit = boxObject.AddComponent<HitEffect>();
			hit.m_hitEffectPrefab = m_hitEffectPrefab;
			
			Explosive explosive = boxObject.AddComponent<Explosive>();
			explosive.m_explosionTemplate = m_explosionTemplate;
			explosive.m_health = m_health;
			explosive.m_destroyRoot = false;
			explosive.m_listener = gameObject;

			EnemiesCoversController.Instance.addCover (boxObject);
		}
	}

	private void OnExplode( GameObject cover )
	{
		Debug.Log("EnemiesCoversController::OnExplode()");
		EnemiesManager.Instance.OnCoverDestroyed(cover);
	}
}
