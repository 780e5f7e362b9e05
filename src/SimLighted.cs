using UnityEngine;

/// <summary>
/// Tints the renderers below a root with the SimLightsManager's light each frame; does nothing
/// while the level has no manager.
/// </summary>
public class SimLighted : MonoBehaviour
{
	private Renderer[] m_renderers;

	public void Init(Transform root)
	{
		m_renderers = root.GetComponentsInChildren<Renderer>();
	}

	void Update()
	{
		SimLightsManager manager = SimLightsManager.Instance;
		if (manager == null)
		{
			return;
		}

		Color color = manager.CurrentColor;
		foreach (Renderer litRenderer in m_renderers)
		{
			litRenderer.material.color = color;
		}
	}
}
