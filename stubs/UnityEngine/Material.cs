// Stand-in for UnityEngine.Material and Shader: named properties (colours, textures, offsets) kept but never drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		// No GPU: any shader is taken as supported.
		public bool isSupported { get { return true; } }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_props = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }

		// Built from shader source text; the shader stays a blank placeholder.
		public Material(string contents) { shader = new Shader(); }

		public Shader shader { get; set; }

		public Color color { set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public bool HasProperty(string propertyName) { return m_props.ContainsKey(propertyName); }

		public void SetColor(string propertyName, Color color) { m_props[propertyName] = color; }

		public Texture GetTexture(string propertyName) { object v; m_props.TryGetValue(propertyName, out v); return v as Texture; }
		public void SetTexture(string propertyName, Texture texture) { m_props[propertyName] = texture; }

		public void SetTextureOffset(string propertyName, Vector2 offset) { m_props[propertyName + "_Offset"] = offset; }
		public void SetTextureScale(string propertyName, Vector2 scale) { m_props[propertyName + "_Scale"] = scale; }
	}
}
