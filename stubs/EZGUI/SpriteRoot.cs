// Stand-in for SpriteManager 2's sprites (SpriteRoot, SpriteBase, AutoSpriteBase, PackedSprite, Sprite, SimpleSprite, SpriteMesh, UVAnimation): size, UVs, colour, hiding and timed animations, no drawing.
using UnityEngine;

public class SpriteRoot : MonoBehaviour
{
	public float width;
	public float height;
	public Color color = Color.white;
	public Vector3 offset;
	public Rect uvRect = new Rect(0, 0, 1, 1);
	public Vector2 pixelDimensions;
	protected bool deleted;
	bool hidden;
	ISpriteMesh mesh;

	public Camera RenderCamera { get; set; }

	public ISpriteMesh spriteMesh
	{
		get { return mesh ?? (mesh = new SpriteMesh { sprite = this }); }
	}

	public void SetSize(float w, float h)
	{
		width = w;
		height = h;
		spriteMesh.UpdateVerts();
	}

	public void SetUVs(Rect uv)
	{
		uvRect = uv;
		spriteMesh.UpdateUVs();
	}

	public void SetPixelDimensions(int w, int h)
	{
		pixelDimensions = new Vector2(w, h);
	}

	public void SetColor(Color c)
	{
		color = c;
		spriteMesh.UpdateColors(c);
	}

	public void SetOffset(Vector3 o)
	{
		offset = o;
		spriteMesh.UpdateVerts();
	}

	/// <summary>
	/// Only the flag changes here; in SpriteManager 2, hiding also turns the sprite's renderer off.
	/// </summary>
	public virtual void Hide(bool tf)
	{
		hidden = tf;
	}

	public bool IsHidden()
	{
		return hidden;
	}

	public virtual void Copy(SpriteRoot s)
	{
		Copy(s, ControlCopyFlags.All);
	}

	public virtual void Copy(SpriteRoot s, ControlCopyFlags flags)
	{
		if ((flags & ControlCopyFlags.Appearance) == 0)
			return;
		SetSize(s.width, s.height);
		SetUVs(s.uvRect);
		SetColor(s.color);
	}

	protected virtual void OnDestroy()
	{
		deleted = true;
	}
}

public class SpriteMesh : ISpriteMesh
{
	public SpriteRoot sprite { get; set; }
	public Texture texture { get { return material != null ? material.mainTexture : null; } }
	public Material material { get { return sprite.renderer != null ? sprite.renderer.material : null; } }
	public Vector3[] vertices { get; private set; }
	public Vector2[] uvs { get; private set; }

	public void Init()
	{
		UpdateVerts();
		UpdateUVs();
	}

	public void UpdateVerts()
	{
		Vector3 o = sprite.offset;
		float w = sprite.width / 2, h = sprite.height / 2;
		vertices = new Vector3[] { o + new Vector3(-w, h, 0), o + new Vector3(-w, -h, 0), o + new Vector3(w, -h, 0), o + new Vector3(w, h, 0) };
	}

	public void UpdateUVs()
	{
		Rect r = sprite.uvRect;
		uvs = new Vector2[] { new Vector2(r.xMin, r.yMax), new Vector2(r.xMin, r.yMin), new Vector2(r.xMax, r.yMin), new Vector2(r.xMax, r.yMax) };
	}

	/// <summary>
	/// Does nothing here; SpriteManager 2 writes the colour into the mesh's vertex colours.
	/// </summary>
	public void UpdateColors(Color c)
	{
	}

	public void Hide(bool tf)
	{
		sprite.Hide(tf);
	}

	public bool IsHidden()
	{
		return sprite.IsHidden();
	}
}

public class SpriteBase : SpriteRoot
{
}

public struct CSpriteFrame
{
}

public class UVAnimation
{
	public string name;
	public float framerate = 15f;
	public CSpriteFrame[] frames = new CSpriteFrame[0];

	public int GetFrameCount()
	{
		return frames.Length;
	}
}

/// <summary>
/// A sprite with named UV animations; one plays for its frame count at its framerate (scaled time).
/// </summary>
public class AutoSpriteBase : SpriteBase
{
	public UVAnimation[] animations = new UVAnimation[0];
	UVAnimation playing;
	float playStart;

	public UVAnimation GetAnim(string name)
	{
		foreach (UVAnimation a in animations)
			if (a.name == name)
				return a;
		return null;
	}

	public void PlayAnim(UVAnimation anim)
	{
		playing = anim;
		playStart = Time.time;
	}

	public void PlayAnim(int index)
	{
		if (index >= 0 && index < animations.Length)
			PlayAnim(animations[index]);
	}

	public bool IsAnimating()
	{
		return playing != null && (Time.time - playStart) * playing.framerate < playing.GetFrameCount();
	}

	public void StopAnim()
	{
		playing = null;
	}
}

public class PackedSprite : AutoSpriteBase
{
}

public class Sprite : SpriteBase
{
}

public class SimpleSprite : SpriteRoot
{
}
