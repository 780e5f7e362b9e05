using UnityEngine;

[RequireComponent (typeof (Camera))]
[AddComponentMenu ("")]
public class ImageEffectBase : MonoBehaviour {
	public Shader shader = null;
	
	private Material m_Material = null;

	// Use this for initialization
	protected void Start ()
	{
		// Disable if we don't support image effects
		if( !SystemInfo.supportsImageEffects ) {
			enabled = false;
			return;
		}
		
		// Disable the image effect if the shader can't
		// run on the users graphics card
		if( !shader || !shader.isSupported )
			enabled = false;
	}

	/// <summary>
	/// Created on first use from the assigned shader. Start disables the effect when the shader is
	/// missing or unsupported.
	/// </summary>
	protected Material material { get {
		if( m_Material == null ) {
			m_Material = new Material( shader );
			m_Material.hideFlags = HideFlags.HideAndDontSave;
		}
		return m_Material;
	}}
	
	/// <summary>
	/// Destroyed on disable; the getter recreates it when needed.
	/// </summary>
	protected void OnDisable() {
        if (m_Material)
            DestroyImmediate(m_Material);
	}
}
