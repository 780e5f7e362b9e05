// Stand-in for UnityEngine.Camera: perspective projection of points and rays; Camera.main is the newest enabled camera tagged MainCamera (a loaded scene's before one kept from the scene before).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// Vertical field of view in degrees.
		public float fov { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float orthographicSize { get; set; }
		// The camera covers the whole screen.
		public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }
		public float pixelWidth { get { return Screen.width; } }
		public float pixelHeight { get { return Screen.height; } }

		public static Camera main
		{
			get
			{
				List<GameObject> objects = EngineCore.SceneObjects();
				objects.Reverse();
				foreach (GameObject g in objects)
					if (g.m_active && g.tag == "MainCamera") { Camera c = g.GetComponent<Camera>(); if (c != null && c.m_enabled) return c; }
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }

		public void SetReplacementShader(Shader shader, string replacementTag) { }
		public void ResetReplacementShader() { }

		// Half extents of the view at distance 1.
		Vector2 Half()
		{
			float h = Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * pixelWidth / pixelHeight, h);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 h = Half();
			float s = l.z == 0f ? 1f : l.z;
			Rect r = pixelRect;
			return new Vector3(r.x + (0.5f + l.x / (s * h.x) * 0.5f) * r.width, r.y + (0.5f + l.y / (s * h.y) * 0.5f) * r.height, l.z);
		}

		// position.z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect r = pixelRect;
			Vector2 h = Half();
			float vx = ((position.x - r.x) / r.width - 0.5f) * 2f * h.x, vy = ((position.y - r.y) / r.height - 0.5f) * 2f * h.y;
			return transform.position + transform.rotation * new Vector3(vx * position.z, vy * position.z, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(near, near - transform.position);
		}
	}
}
