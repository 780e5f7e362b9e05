using UnityEngine;

/// <summary>
/// Blob shadow of a soldier. It is not parented to him: it follows the source's x and z at the
/// height of the first source (the enemy root, standing on the ground), hides while the source is
/// inactive and goes away with the enemy.
/// </summary>
public class EnemyShadow : MonoBehaviour
{
	private Transform m_root = null;
	private Transform m_source = null;
	private bool m_hasRoot = false;

	/// <summary>
	/// First the enemy root, later the pelvis of the ragdoll or of the skeleton.
	/// </summary>
	public void SetShadowSource(Transform source)
	{
		if (!m_hasRoot)
		{
			m_root = source;
			m_hasRoot = true;
		}
		m_source = source;
	}

	void LateUpdate()
	{
		if (!m_hasRoot)
		{
			return;
		}
		if (m_root == null)
		{
			Destroy(gameObject);
			return;
		}
		bool visible = m_source != null && m_source.gameObject.active;
		if (renderer != null)
		{
			renderer.enabled = visible;
		}
		if (visible)
		{
			transform.position = new Vector3(m_source.position.x, m_root.position.y, m_source.position.z);
		}
	}
}
