/*
 * Creates an enemy's visual model from the prefab a subclass supplies through ModelData, parenting
 * the clone under this object at zero local position and rotation. Each active transform under
 * this object then goes onto the Enemy layer, and after that the subclass finishes setup in
 * OnInstantiate. Center reads the transform cached in Instantiate, so it needs Instantiate to have
 * run.
 */
using UnityEngine;

public abstract class EnemyModel : MonoBehaviour
{
	private GameObject m_model;
	private Transform m_transform;
	
	public GameObject Model {
		get {
			return m_model;
		}
	}
	
	public void Instantiate(EnemyTypeData.ThreatStatusType threatStatus)
	{
		m_transform = transform;
		
		m_model = (GameObject)Instantiate(ModelData().m_model);
		m_model.transform.parent = transform;
		
		m_model.transform.localPosition = Vector3.zero;
		m_model.transform.localRotation = Quaternion.identity;
		
		int enemyLayer = LayerMask.NameToLayer("Enemy");
		Transform[] children = GetComponentsInChildren<Transform>();
		foreach(Transform child in children){
			child.gameObject.layer = enemyLayer;
		}
		
		OnInstantiate(m_model, threatStatus);
	}
	
	protected abstract void OnInstantiate(GameObject model, EnemyTypeData.ThreatStatusType threatStatus);
	public abstract EnemyModelData ModelData();
	
	public virtual Vector3 Center() { return m_transform.position; }
}
