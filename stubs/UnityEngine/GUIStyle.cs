// Stand-in for UnityEngine.GUIStyle and GUIContent: a text style whose size estimate is a fixed-width font.
namespace UnityEngine
{
	public class GUIStyle
	{
		const float CharWidth = 7f, LineHeight = 16f;

		public GUIStyleState normal = new GUIStyleState();

		public Vector2 CalcSize(GUIContent content)
		{
			string[] lines = (content.text ?? string.Empty).Split('\n');
			int longest = 0;
			foreach (string line in lines)
				if (line.Length > longest) longest = line.Length;
			return new Vector2(longest * CharWidth, lines.Length * LineHeight);
		}
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIContent
	{
		public string text;

		public GUIContent(string text) { this.text = text; }
	}
}
