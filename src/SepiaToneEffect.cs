/*
 * Blits the camera image through the base class's shader material, unchanged otherwise.
 */
using UnityEngine;

[AddComponentMenu ("Image Effects/Sepia Tone")]
[ExecuteInEditMode]
public class SepiaToneEffect : ImageEffectBase {
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		Graphics.Blit (source, destination, material);
	}
}
