// Stand-in for UnityEngine.Renderer, LineRenderer and SkinnedMeshRenderer: keep materials and line points; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] m_materials = new Material[0];

		public bool enabled { get; set; } = true;

		public Material[] sharedMaterials { get { return (Material[])m_materials.Clone(); } }
		public Material[] materials { get { return sharedMaterials; } }

		// A renderer without a material gets a blank one when its material is asked for.
		public Material material
		{
			get
			{
				if (m_materials.Length == 0 || m_materials[0] == null) material = new Material(new Shader());
				return m_materials[0];
			}
			set
			{
				if (m_materials.Length == 0) m_materials = new Material[1];
				m_materials[0] = value;
			}
		}
	}

	public class LineRenderer : Renderer
	{
		Vector3[] m_positions = new Vector3[0];
		Color m_startColor = Color.white, m_endColor = Color.white;
		float m_startWidth = 1f, m_endWidth = 1f;

		public void SetVertexCount(int count) { System.Array.Resize(ref m_positions, count); }

		public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }

		public void SetColors(Color start, Color end) { m_startColor = start; m_endColor = end; }

		public void SetWidth(float start, float end) { m_startWidth = start; m_endWidth = end; }
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones { get; set; } = new Transform[0];
	}
}
