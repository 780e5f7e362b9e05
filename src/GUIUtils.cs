using UnityEngine;

public static class GUIUtils {
	
	static Texture2D _coloredLineTexture;
	static Color _coloredLineColor;
	
	/// <summary>
	/// Draws a line based on a solid 1 pixel colored texture.
	///
	/// Can also be expanded on by passing in a 1 pixel dashed texture. Width of the texture still must be one.
	/// 
	/// </summary>
	public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Color color)
	{
		DrawLine(lineStart, lineEnd, color, 1);
	}

	/// <summary>
	/// A colour change repaints the one cached 1x1 texture, so alternating colours make no new
	/// textures.
	/// </summary>
	public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Color color, int thickness)
	{
		// Cache the texture so we don't create a bunch of new textures to render the line.
		if(_coloredLineTexture == null || _coloredLineColor != color)
		{
			_coloredLineColor = color;
			
			if(_coloredLineTexture == null)
				_coloredLineTexture = new Texture2D(1, 1);
			_coloredLineTexture.SetPixel(0, 0, _coloredLineColor);
			_coloredLineTexture.wrapMode = TextureWrapMode.Repeat;
			_coloredLineTexture.Apply();
		}
		
				
		DrawLineStretched(lineStart, lineEnd, _coloredLineTexture, thickness);
	}


	/// <summary>
	/// Stretches a 1 pixel wide texture along a line between start and end.
	/// 
	/// Can also be expanded on by passing in a 1 pixel dashed texture. Width of the texture still must be one.
	/// </summary>
	public static void DrawLineStretched(Vector2 lineStart, Vector2 lineEnd, Texture2D texture, int thickness)
	{
		// Note: this does not account for width changes in the texture. Only uses width of one. 
		Vector2 lineAxis = lineEnd - lineStart;
		// A line of no length has no angle (0/0) and draws nothing.
		if(lineAxis.x == 0 && lineAxis.y == 0)
			return;
		// Atan covers only -90..90 degrees. Adding 180 for negative x covers lines pointing left.
		// A vertical line gives infinity here, and Atan turns that into ±90.
		float angleDegrees = Mathf.Rad2Deg * Mathf.Atan(lineAxis.y / lineAxis.x);
		
		if(lineAxis.x < 0)
		{
			angleDegrees += 180;
		}
		
		// Quick check for zero thickness.
		if(thickness < 1)
		{
			thickness = 1;
		}
		
		// Integer division runs first. For example, thickness 3 offsets by 1, so the band spans
		// from y-1 to y+2.
		int halfThickness = (int)Mathf.Ceil(thickness / 2);
		
		
		// The rotation is undone right after drawing; otherwise every later GUI call would be
		// rotated too.
		GUIUtility.RotateAroundPivot(angleDegrees, lineStart);
		GUI.DrawTexture(new Rect(lineStart.x, lineStart.y - halfThickness, lineAxis.magnitude, thickness), texture);
		GUIUtility.RotateAroundPivot(-angleDegrees, lineStart);
	}
	
	
	/// <summary>
	/// Drawing a line with a texture. Tiles the texture along the line.
	/// </summary>
	public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Texture2D texture)
	{
		DrawLine(lineStart, lineEnd, texture, 1);
	}
	
	/// <summary>
	/// Drawing a line with a texture. Tiles the texture along the line.
	/// </summary>
	public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Texture2D texture, int thickness)
	{
		
		// Note: this does not account for width changes in the texture. Only uses width of one. 
		Vector2 lineAxis = lineEnd - lineStart;
		if(lineAxis.x == 0 && lineAxis.y == 0)
			return;
		float angleDegrees = Mathf.Rad2Deg * Mathf.Atan(lineAxis.y / lineAxis.x);
		
		if(lineAxis.x < 0)
		{
			angleDegrees += 180;
		}
		
		// Quick check for zero thickness.
		if(thickness < 1)
		{
			thickness = 1;
		}
		
		int halfThickness = (int)Mathf.Ceil(thickness / 2);
		
		
		// The unrotated rect starts at lineStart and runs along +x for the line length. The
		// rotation then turns it onto the line.
		Rect rect = new Rect(lineStart.x, lineStart.y - halfThickness, Vector2.Distance(lineStart, lineEnd), thickness);
		GUIUtility.RotateAroundPivot(angleDegrees, lineStart);
		// The group clips the last partial tile to the line's length and thickness.
		GUI.BeginGroup(rect);
		{
			int tilesWide = Mathf.RoundToInt(rect.width);
			int tilesHigh = Mathf.RoundToInt(rect.height);
			
			for(int tileY = 0; tileY < tilesHigh; tileY += texture.height)
			{
				for(int tileX = 0; tileX < tilesWide; tileX += texture.width)
				{
					GUI.DrawTexture(new Rect(tileX, tileY, texture.width, texture.height), texture);
				}
			}
		}
		GUI.EndGroup();
		GUIUtility.RotateAroundPivot(-angleDegrees, lineStart);
		
	}
	
}
