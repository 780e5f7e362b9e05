/*
 * Forwards each collision, with this object, to the registered target; with none set, the
 * collision is ignored.
 */
using UnityEngine;

public class RagdollCollider : MonoBehaviour
{
	IColliderEventTarget m_target;

	public void SetEventTarget(IColliderEventTarget target){
		m_target = target;
	}
	
	private void OnCollisionEnter(Collision collision){
		if(m_target != null) m_target.OnCollide(this.gameObject, collision);
	}
}
