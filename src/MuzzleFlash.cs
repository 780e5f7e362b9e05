using UnityEngine;

/// <summary>
/// Added to a muzzle flash model: its renderers stay hidden except for a moment after each shot,
/// and not at all while the flash is set invisible (a scope that hides the player).
/// </summary>
public class MuzzleFlash : MonoBehaviour
{
	private const float FLASH_TIME = 0.04f;

	private Renderer[] m_renderers;
	private float m_flashTimeLeft = 0f;
	private bool m_visible = true;

	private void Awake()
	{
		m_renderers = GetComponentsInChildren<Renderer>();
		Show(false);
	}

	public void Flash()
	{
		m_flashTimeLeft = FLASH_TIME;
		Show(m_visible);
	}

	/// <summary>
	/// Also re-hides renderers that a caller has just switched on with the rest of the weapon.
	/// </summary>
	public void SetVisible(bool visible)
	{
		m_visible = visible;
		Show(m_visible && m_flashTimeLeft > 0f);
	}

	private void Update()
	{
		if (m_flashTimeLeft <= 0f)
			return;

		m_flashTimeLeft -= Time.deltaTime;

		if (m_flashTimeLeft <= 0f)
			Show(false);
	}

	private void Show(bool shown)
	{
		foreach (Renderer flashRenderer in m_renderers)
		{
			flashRenderer.enabled = shown;
		}
	}
}
