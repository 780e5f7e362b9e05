// Builders for the objects, placeholder art and sounds that the scenes and Resources hold.
using UnityEngine;

static class Make
{
	public static GameObject Obj(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
		}
		return go;
	}

	// The object at "a/b/c" under root, made where missing.
	public static GameObject Path(Transform root, string path)
	{
		Transform t = root;
		foreach (string part in path.Split('/'))
		{
			Transform child = t.FindChild(part);
			t = child != null ? child : Obj(part, t).transform;
		}
		return t.gameObject;
	}

	public static T Add<T>(Transform root, string path) where T : Component
	{
		return Path(root, path).AddComponent<T>();
	}

	// A SpriteText with its renderer, and the same under "shadow" where asked.
	public static SpriteText Text(Transform root, string path, bool shadow = false)
	{
		GameObject go = Path(root, path);
		go.AddComponent<Renderer>();
		SpriteText text = go.AddComponent<SpriteText>();
		if (shadow)
		{
			Text(go.transform, "shadow");
		}
		return text;
	}

	// A sprite-like component with the renderer its scripts switch on and off.
	public static T Sprite<T>(Transform root, string path) where T : Component
	{
		GameObject go = Path(root, path);
		if (go.GetComponent<Renderer>() == null)
		{
			go.AddComponent<Renderer>();
		}
		return go.AddComponent<T>();
	}

	public static Animation Anim(GameObject go, params object[] clipsAndLengths)
	{
		Animation anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		for (int i = 0; i < clipsAndLengths.Length; i += 2)
		{
			AnimationClip clip = Clip((string)clipsAndLengths[i], (float)clipsAndLengths[i + 1]);
			anim.AddClip(clip, clip.name);
			if (anim.clip == null)
			{
				anim.clip = clip;
			}
		}
		return anim;
	}

	public static AnimationClip Clip(string name, float length)
	{
		return new AnimationClip { name = name, length = length };
	}

	public static AudioClip Sound(string name, float length = 1f)
	{
		return new AudioClip(name, length);
	}

	public static AudioClip[] Sounds(string name, int count)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++)
		{
			clips[i] = Sound(name + "_" + i);
		}
		return clips;
	}

	public static Texture2D Texture(string name)
	{
		Texture2D tex = new Texture2D(4, 4);
		tex.name = name;
		return tex;
	}

	public static Camera Camera(GameObject go, bool main)
	{
		Camera cam = go.AddComponent<Camera>();
		if (main)
		{
			go.tag = "MainCamera";
		}
		return cam;
	}
}
