// Stand-in for EZ GUI's SpriteText: keeps its text, colour and hiding, draws nothing.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = Color.white;
	bool hidden;
	// Told of each change of text, as the screen would show it.
	public static System.Action<SpriteText> TextChanged;

	public string Text
	{
		get { return text; }
		set
		{
			if (text != value && TextChanged != null)
			{
				text = value;
				TextChanged(this);
			}
			text = value;
		}
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void Hide(bool tf)
	{
		hidden = tf;
	}

	public bool IsHidden()
	{
		return hidden;
	}
}
