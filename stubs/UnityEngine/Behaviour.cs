// Stand-in for UnityEngine.Behaviour: a component that can be enabled or disabled (OnEnable/OnDisable on change).
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (this is MonoBehaviour && awoken && go != null && go.m_active && !go.IsAsset()) EngineCore.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}
}
