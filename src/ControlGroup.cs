using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A HUD control together with the sprites that belong to it, given as paths below the control.
/// Visibility and marking may be set several times a frame; Update applies them once. A control
/// that the tutorial has disabled is hidden with its sprites.
/// </summary>
public class ControlGroup
{
	public static readonly Color COLOR_ENABLED = Color.white;

	public static readonly Color COLOR_MARKED = new Color(1.0f, 0.607f, 0.0f, 1.0f);

	private AutoSpriteControlBase m_control;

	private List<SpriteRoot> m_linkedSprites = new List<SpriteRoot>();

	private List<SpriteText> m_linkedTexts = new List<SpriteText>();

	private bool m_visible = true;

	private bool m_marked;

	public ControlGroup(AutoSpriteControlBase control, string[] linkedObjects)
	{
		m_control = control;
		foreach (string path in linkedObjects)
		{
			// Throws if the linked child is missing, like the HUD's own lookups.
			Transform linked = control.transform.FindChild(path);
			SpriteRoot sprite = linked.GetComponent<SpriteRoot>();
			if (sprite != null)
			{
				m_linkedSprites.Add(sprite);
			}
			SpriteText text = linked.GetComponent<SpriteText>();
			if (text != null)
			{
				m_linkedTexts.Add(text);
			}
		}
	}

	public void SetVisibility(bool visible)
	{
		m_visible = visible;
	}

	public void SetMarked(bool marked)
	{
		m_marked = marked;
	}

	/// <summary>
	/// Shown and usable: requested visible and not disabled by the tutorial.
	/// </summary>
	public bool Enabled()
	{
		return m_visible && m_control.enabled;
	}

	public void Update()
	{
		bool hidden = !Enabled();
		m_control.Hide(hidden);
		m_control.SetColor(m_marked ? COLOR_MARKED : COLOR_ENABLED);
		foreach (SpriteRoot sprite in m_linkedSprites)
		{
			sprite.Hide(hidden);
		}
		foreach (SpriteText text in m_linkedTexts)
		{
			text.Hide(hidden);
		}
	}
}
