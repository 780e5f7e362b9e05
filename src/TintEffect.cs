/*
 * Blits the camera image through the base class's material after setting its _Color to tintColor
 * every frame.
 */
using UnityEngine;

[AddComponentMenu ("Image Effects/Tint")]
[ExecuteInEditMode]
public class TintEffect : ImageEffectBase {
    public Color tintColor;

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        material.SetColor( "_Color", tintColor );
        Graphics.Blit (source, destination, material);
    }
}
