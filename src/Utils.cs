/*
 * Static helpers for GUI-space rectangle presses by touch or mouse, finding transforms by name,
 * and three-point quadratic interpolation. Others rebind skinned meshes to another skeleton,
 * collect meshes and materials, and show floating damage numbers. The rest build digit-grouped
 * currency text, set localised sprite labels, read XML attributes, and pack parameters into a
 * list. The two press checks share the static m_tempV2 as scratch space.
 */
using UnityEngine;
using System.Collections.Generic;

public class Utils
{
	private const int DEC = 10;
	private const int N_SYMBOLS_MAX = 9;
	private const int SEP_POS = 4;
	private const string SEP = ",";
	private const string DEF_SYMBOL = "8";

	private static Vector2 m_tempV2;

	public static bool RectPressed(Rect rect)
	{
		// Phones read touches; every other platform, editor included, reads the mouse.
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
		    Application.platform == RuntimePlatform.Android)
		{
			return CheckForRectPressedIPhone(rect);
		}

		return CheckForRectPressedWinIOS(rect);
	}

	public static Transform FindTransform(Transform parent, string name)
	{
		// The parent is checked first, then every active descendant in order; the first name match
		// wins, and null is returned when none match.
		if (parent.name == name)
		{
			return parent;
		}

		Transform[] c_trs = parent.GetComponentsInChildren<Transform>();

		foreach (Transform tr in c_trs)
		{
			if (tr.name == name)
			{
				return tr;
			}
		}

		return null;
	}

	/// <summary>
	/// Quadratic curve through v0 at t=0, v1 at t=0.5 and v2 at t=1, with n1, n2 and n3 as the
	/// weights. At t=0.5, t1=-0.5 and t2=0, so n1=0, n2=1, n3=0 and the result is v1. Values of t
	/// outside 0..1 extrapolate.
	/// </summary>
	public static float Lagrange(float v0, float v1, float v2, float t)
	{
		float t1 = t - 1.0f;
		float t2 = 2.0f * (t - 0.5f);
		float n1 = t1 * t2;
		float n2 = -4.0f * t * t1;
		float n3 = t * t2;

		return v0 * n1 + v1 * n2 + v2 * n3;
	}

	/// <summary>
	/// Applies the scalar form to each axis separately.
	/// </summary>
	public static Vector3 Lagrange(Vector3 v0, Vector3 v1, Vector3 v2, float t)
	{
		Vector3 r;
		r.x = Lagrange(v0.x, v1.x, v2.x, t);
		r.y = Lagrange(v0.y, v1.y, v2.y, t);
		r.z = Lagrange(v0.z, v1.z, v2.z, t);
		return r;
	}

	private static bool CheckForRectPressedIPhone(Rect rect)
	{
		foreach (Touch touch in Input.touches)
		{
			// Only touches that ended this frame count, so a press means a finger lifted inside
			// the rect.
			if (touch.phase == TouchPhase.Ended)
			{
				m_tempV2 = touch.position;

				// Touch positions start at the bottom left and GUI rects at the top left, so y is
				// flipped; e.g. on a 640-high screen, y 40 becomes 600.
				m_tempV2.y = Screen.height - m_tempV2.y;

				if (rect.Contains(m_tempV2))
				{
					return true;
				}
			}
		}

		return false;
	}

	private static bool CheckForRectPressedWinIOS(Rect rect)
	{
		// Only the frame the left button goes down counts, unlike touch, which uses release.
		if (Input.GetMouseButtonDown(0))
		{
			m_tempV2 = Input.mousePosition;

			m_tempV2.y = Screen.height - m_tempV2.y;

			return rect.Contains(m_tempV2);
		}

		return false;
	}

	public static void ReplaceBonesByRootBones(GameObject mesh, GameObject root)
	{
		// Passing true also includes renderers on inactive objects.
		SkinnedMeshRenderer[] sks = mesh.GetComponentsInChildren<SkinnedMeshRenderer>(true);
		foreach (SkinnedMeshRenderer sk in sks)
		{
			ReplaceBonesByRootBones(sk, root);
		}
	}
	
	private static void ReplaceBonesByRootBones(SkinnedMeshRenderer skinnedMesh, GameObject root)
	{
		// Each bone is replaced by the first transform under root with the same name, and an
		// unmatched name leaves that slot null. Slot order is kept, so the mesh's bone weights
		// still index the same bones. Only active transforms under root, root itself included, are
		// searched.
		int numberOfBones = skinnedMesh.bones.Length;
		Transform[] newBones = new Transform[numberOfBones];
		List<Transform> rootBones = new List<Transform>(root.GetComponentsInChildren<Transform>());
		for (int boneID = 0; boneID < numberOfBones; boneID++)
		{
			Transform found = rootBones.Find(delegate(Transform t) { return t.name.Equals(skinnedMesh.bones[boneID].name); });
			
			newBones[boneID] = found;
		}
		skinnedMesh.bones = newBones;
	}

	public static List<SkinnedMeshRenderer> GetSkinnedMeshes(GameObject root)
	{
		return new List<SkinnedMeshRenderer>(root.GetComponentsInChildren<SkinnedMeshRenderer>());
	}

	public static List<Material> GetMaterials(GameObject root)
	{
		List<Material> result = new List<Material>();
		
		Renderer[] renderers = root.GetComponentsInChildren<Renderer>();
		foreach (Renderer r in renderers)
		{
			// Renderer.materials returns per-renderer instances, so renderers that share a
			// material each add their own entry.
			result.AddRange(r.materials);
		}
		
		return result;
	}

	public static void resetTransform(GameObject obj)
	{
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.one;
	}

	public static void ShowEnemiesDamage(Vector3 enemyPos, float damage)
	{
		Vector3 pos = Camera.main.WorldToScreenPoint(enemyPos);
		// Integer Random.Range excludes its maximum, so offsets run from -2 to 2 and amplitude
		// from 15 to 24, placing the number up to 48 pixels from the enemy on each axis.
		float posX = Random.Range(-2, 3);
		float posY = Random.Range(-2, 3);
		float amplitude = Random.Range(15, 25);

		pos.x = pos.x + posX * amplitude;
		pos.y = pos.y + posY * amplitude;

		// x is made relative to the screen centre, while y stays measured from the bottom.
		HUD_MessageManager.Instance.AddMessageDebug(((int)damage).ToString(), new Vector2(pos.x - (Screen.width / 2), pos.y));
	}

	public static void SetCurrencyText(GameObject grp, int price)
	{
		SetCurrencyText(grp, price, N_SYMBOLS_MAX);
	}

	public static void SetCurrencyText(GameObject grp, int price, int nSymobols)
	{
		SpriteText quantitySt = grp.transform.FindChild("quantity").GetComponent<SpriteText>();
		SpriteText backSt = grp.transform.FindChild("back").GetComponent<SpriteText>();
		// Zero or a negative price shows "0", because the digit loop never runs for them.
		string quantity = (price > 0 ? string.Empty : "0");
		// Builds digits right to left, counting commas in the length, so a comma goes before every
		// third digit when more follow. E.g. 1234567 becomes "1,234,567".
		while (price > 0)
		{
			quantity = (price % DEC).ToString() + quantity;
			price /= DEC;
			
			if (price > 0 && (quantity.Length + 1) % SEP_POS == 0)
			{
				quantity = SEP + quantity;
			}
		}

		quantitySt.Text = quantity;
		
		// Pads with "8" digits on the left, keeping the comma pattern; e.g. 567 padded to 9 gives
		// "8,888,567". Adding a comma can take the length one past nSymobols.
		while (quantity.Length < nSymobols)
		{
			if ((quantity.Length + 1) % SEP_POS == 0)
			{
				quantity = SEP + quantity;
			}
			
			quantity = DEF_SYMBOL + quantity;
		}
		
		backSt.Text = quantity;
	}

	public static void InitSpriteText(Transform transform, string name, string textId)
	{
		InitSpriteText(transform, name, textId, false);
	}

	public static void InitSpriteText(Transform transform, string name, string textId, bool upper)
	{
		// Looks up localised text by id, optionally upper-cases it, and writes it into the
		// SpriteText of the named child.
		string text = TextManager.getString(textId);
		if (upper)
		{
			text = text.ToUpper();
		}
		transform.FindChild(name).GetComponent<SpriteText>().Text = text;
	}

	public static bool XmlAttrBool(System.Xml.XmlNode node, string attrName, bool defaultValue)
	{
		System.Xml.XmlAttribute attr = node.Attributes[attrName];
		if (attr == null)
		{
			return defaultValue;
		}

		// bool.Parse accepts "true" or "false" in any letter case, with surrounding spaces
		// allowed; any other text throws.
		return bool.Parse(attr.Value);
	}

	public static string XmlAttrStr(System.Xml.XmlNode node, string attrName, string defaultValue)
	{
		System.Xml.XmlAttribute attr = node.Attributes[attrName];
		if (attr == null)
		{
			return defaultValue;
		}
		
		return attr.Value;
	}

	/// <summary>
	/// Packs the arguments into one list so they travel as a single object; PopParamsFromList reads
	/// them back by index.
	/// </summary>
	public static List<object> PushParamsToList(params object[] pars)
	{
		List<object> res = new List<object>();

		foreach (object obj in pars)
		{
			res.Add(obj);
		}

		return res;
	}
	
	public static object PopParamsFromList(object param, int id)
	{
		// param must be a List<object> or the cast throws; an index past the end returns null,
		// which looks the same as a stored null.
		List<object> pars = (List<object>)param;

		if (id >= pars.Count)
		{
			return null;
		}

		return pars[id];
	}
}
