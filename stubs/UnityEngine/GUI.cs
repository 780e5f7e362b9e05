// Stand-in for UnityEngine.GUI: immediate-mode controls that draw nothing; a button reports the host's click; the log shows what the labels, buttons and textures drew when it changes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class GUI
	{
		// Set by the host through EngineHost.ClickedLabel ("click LABEL"): the next Button or Toggle whose label, trimmed, equals it reports the click once.
		internal static string PendingClick;

		public static Color contentColor = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		internal static bool TakeClick(string label)
		{
			if (PendingClick == null || label == null || label.Trim() != PendingClick.Trim()) return false;
			PendingClick = null;
			return true;
		}

		public static void Label(Rect position, string text, GUIStyle style) { drawn.Add(text); }
		public static bool Button(Rect position, string text) { drawn.Add("[" + text + "]"); return TakeClick(text); }

		// What this frame's Label, Button and DrawTexture calls drew; the log shows it as one "[gui]" line whenever it changes.
		internal static List<string> drawn = new List<string>(), shown = new List<string>();
		internal static void EndFrame()
		{
			if (drawn.Count > 0 && !drawn.SequenceEqual(shown)) Debug.Log("[gui] " + string.Join(" | ", drawn));
			shown = drawn;
			drawn = new List<string>();
		}
		// A texture shows as its name and the centre of its rect through GUI.matrix, in px (y down).
		public static void DrawTexture(Rect position, Texture image)
		{
			float x = position.x + position.width / 2, y = position.y + position.height / 2;
			drawn.Add(image.name + " at " + Mathf.RoundToInt(matrix.m00 * x + matrix.m01 * y + matrix.m03) + "," + Mathf.RoundToInt(matrix.m10 * x + matrix.m11 * y + matrix.m13));
		}
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
	}

	public static class GUILayout
	{
		public static void Label(string text) { GUI.drawn.Add(text); }
		public static bool Button(string text) { GUI.drawn.Add("[" + text.Trim() + "]"); return GUI.TakeClick(text); }
		public static bool Toggle(bool value, string text) { GUI.drawn.Add("[" + (value ? "x" : " ") + "] " + text); return GUI.TakeClick(text) ? !value : value; }
		public static void Space(float pixels) { }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
	}

	public sealed class GUILayoutOption
	{
	}

	public static class GUIUtility
	{
		// GUI.matrix = T(pivot) * R(angle about z) * T(-pivot) * GUI.matrix
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Matrix4x4 t = Matrix4x4.identity, r = Matrix4x4.identity, tBack = Matrix4x4.identity;
			t.SetTRS(new Vector3(pivotPoint.x, pivotPoint.y, 0f), Quaternion.identity, Vector3.one);
			r.SetTRS(Vector3.zero, Quaternion.Euler(0f, 0f, angle), Vector3.one);
			tBack.SetTRS(new Vector3(-pivotPoint.x, -pivotPoint.y, 0f), Quaternion.identity, Vector3.one);
			GUI.matrix = t * r * tBack * GUI.matrix;
		}
	}
}
