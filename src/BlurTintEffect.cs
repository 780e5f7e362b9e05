/*
 * Blurs and tints the camera image with a material built from an embedded shader that averages
 * four offset taps of a texture and multiplies the sum by _Color. OnRenderImage copies the source
 * into one full-size temporary, then ping-pongs between two temporaries for iterations passes with
 * growing offsets, and blits whichever was written last to the destination. The material is
 * static, so every instance shares it, and it is created on first use. Start disables the
 * component where image effects or the shader are unsupported.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/BlurFade")]
[ExecuteInEditMode]
public class BlurTintEffect : MonoBehaviour
{
    public Color tintColor;

	// Blur iterations - larger number means more blur.
	public int iterations = 3;
	
	// Blur spread for each iteration. Lower values
	// give better looking blur, but require more iterations to
	// get large blurs. Value is usually between 0.5 and 1.0.
	public float blurSpread = 0.6f;
	
	// Blur shader
	static Material m_Material = null;
	protected static Material material { get {
		if (m_Material == null) {
			m_Material = new Material(blurMatString);
			m_Material.hideFlags = HideFlags.HideAndDontSave;
            // Hiding the shader too keeps it out of the scene and out of saving, matching the
            // material it belongs to.
            m_Material.shader.hideFlags = HideFlags.HideAndDontSave;
		}
		return m_Material;
	} }
	
	protected void OnDisable() {
		if( m_Material ) {
			// Unity then compares the destroyed material as null, so the material getter builds a
			// fresh one on next use.
			DestroyImmediate( m_Material.shader );
            DestroyImmediate( m_Material );
		}
	}
	
	// Use this for initialization
	protected void Start()
	{		
		// Disable if we don't support image effects
		if (!SystemInfo.supportsImageEffects) {
			enabled = false;
			return;
		}

		// Disable if the shader can't run on the users graphics card
		if (!material.shader.isSupported) {
			enabled = false;	
			return;
		}
	}
    static string blurMatString = @"Shader ""BlurConeTap"" {
	Properties { 
		_MainTex ("""", any) = """" {} 
		_Color ("""", Color) = (1,1,1,1)
	}
	SubShader {
		Pass {
			ZTest Always Cull Off ZWrite Off Fog { Mode Off }
			SetTexture [_MainTex] {constantColor (0,0,0,0.25) combine texture * constant alpha}
			SetTexture [_MainTex] {constantColor (0,0,0,0.25) combine texture * constant + previous}
			SetTexture [_MainTex] {constantColor (0,0,0,0.25) combine texture * constant + previous}
			SetTexture [_MainTex] {constantColor (0,0,0,0.25) combine texture * constant + previous}

			SetTexture [_MainTex]
			{			
				ConstantColor[_Color]		
				Combine previous * constant
			}			
		}
	}
	Fallback off
}";
	public void FourTapCone (RenderTexture source, RenderTexture dest, int iteration)
	{
		// The offset grows with each pass; with blurSpread 0.6, pass 0 uses 0.15 and pass 2 uses
		// 0.15 + 1.2 = 1.35.
		float off = 0.25f * blurSpread + iteration * blurSpread;
		Graphics.BlitMultiTap (source, dest, material,
			new Vector2(-off, -off),
			new Vector2(-off,  off),
			new Vector2( off,  off),
			new Vector2( off, -off)
		);
	}
	
	void DownSample4x (RenderTexture source, RenderTexture dest)
	{
		// With the default spread of 0.6, each tap sits 0.3 away on both axes.
		float off = 0.5f * blurSpread;
		Graphics.BlitMultiTap (source, dest, material,
			new Vector2(-off, -off),
			new Vector2(-off,  off),
			new Vector2( off,  off),
			new Vector2( off, -off)
		);
	}
	
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		int rtW = source.width;
		int rtH = source.height;

        // The tint is set every frame on the shared material, so inspector changes show at once.
        material.SetColor( "_Color", tintColor );

		RenderTexture buffer = RenderTexture.GetTemporary(rtW, rtH, 0);
		RenderTexture buffer2 = RenderTexture.GetTemporary(rtW, rtH, 0);
		DownSample4x (source, buffer);
		
		// simple blur
		bool oddEven = true;
		// oddEven true means the next pass writes into buffer2; with 3 iterations the writes go
		// buffer2, buffer, buffer2.
		for(int i = 0; i < iterations; i++) {
			if( oddEven )
				FourTapCone (buffer, buffer2, i);
			else
				FourTapCone (buffer2, buffer, i);
			oddEven = !oddEven;
		}

		// oddEven names the last buffer written, or buffer itself when iterations is 0.
		if( oddEven )
			Graphics.Blit (buffer, destination);
		else
			Graphics.Blit (buffer2, destination);

		// Both temporaries go back to the pool every frame rather than being kept.
		RenderTexture.ReleaseTemporary (buffer);
        RenderTexture.ReleaseTemporary(buffer2);
	}
}
