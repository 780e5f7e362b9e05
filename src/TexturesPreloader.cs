using UnityEngine;

public class TexturesPreloader
{
	private static int _preloadedTexturesCount = 0;
	
	/// Method to pre-loading all textures of all renderers that are present on a scene
	public static void PreloadTextures()
	{
		Object[] renderers = GameObject.FindObjectsOfType(typeof(Renderer));
		Debug.Log ("TexturesPreloader, renderers count = " + renderers.Length);
		
		_preloadedTexturesCount = 0;
		foreach(var renderer in renderers)
		{
			var rend = renderer as Renderer;
			// sharedMaterials reads the materials without making per-renderer copies.
			foreach (var material in rend.sharedMaterials)
			{
				if(material == null)
					continue;
				
				// A missing _MainTex texture comes back null and is skipped by the null check in
				// PreloadTexture.
				PreloadTexture(material.GetTexture("_MainTex"));
				// Checked first because only some shaders define _AddTex.
				if(material.HasProperty("_AddTex"))
				{
					PreloadTexture(material.GetTexture("_AddTex"));
				}
			}
		}
		
		Debug.Log ("TexturesPreloader, textures preloaded = " + _preloadedTexturesCount);
	}
	
	/// Counts a texture as preloaded and returns its pixel count
	private static float PreloadTexture(Texture t)
	{
		// Null textures are not counted.
		if(t == null)
		{
			return 0;
		}
		
		// Width times height, e.g. 256 by 256 gives 65536.
		float texSize = t.width*t.height;
		_preloadedTexturesCount++;
		return texSize;
	}
}
