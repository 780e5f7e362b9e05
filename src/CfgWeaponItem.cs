/*
 * Holds one weapon's configuration read from an XML node: an asset name, HUD image names,
 * recommendation strings, the ids of its part children and the attributes of an optional
 * parameters child. FromNode fills these once, after the base class has parsed the common fields.
 * Later, the update*Parameter methods overwrite a caller's value only when the named attribute
 * exists, so callers keep their own defaults otherwise.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;

public class CfgWeaponItem : Item
{
	/// <summary>
	/// Returns a new array on each call, so callers cannot change the stored list through it.
	/// </summary>
	public string[] parts		{ get { return m_parts.ToArray(); } }
	public string assetFilename	{ get { return m_assetFilename; } }
	public string hud_image		{ get { return m_hud_image; } }
	
	public string recommend_tier		{ get { return m_recommend_tier; } }
	public string recommend_type		{ get { return m_recommend_type; } }
	public string hud_fire_button_image	{ get { return m_hud_fire_button_image; } }

	private string m_assetFilename;
	private string m_hud_image;
	private string			m_recommend_tier;
	private string			m_recommend_type;
	private string			m_hud_fire_button_image;

	private List<string> m_parts = new List<string>();

	/// <summary>
	/// Stays null when the node has no parameters child; each update method checks this first and
	/// returns false.
	/// </summary>
	private XmlAttributeCollection m_parameters;

	public CfgWeaponItem() : base()
	{
	}

	public override bool FromNode(XmlNode node)
	{
		base.FromNode(node);

		m_assetFilename = Item.XmlAttrStr(node, "asset");

		XmlNodeList parts = node.SelectNodes("part");

		foreach (XmlNode part in parts)
		{
			string id = Item.XmlAttrStr(part, "id");
			if (id != null)
			{
				// Ids are appended in document order and duplicates are kept.
				m_parts.Add(id);
			}
		}

		m_hud_image = Item.XmlAttrStr(node, "hud_image");
		m_hud_fire_button_image = Item.XmlAttrStr(node, "hud_fire_image");
		m_recommend_tier = Item.XmlAttrStr(node, "recommend_tier");
		m_recommend_type = Item.XmlAttrStr(node, "recommend_type");

		XmlNode parameters = node.SelectSingleNode("parameters");
		if (parameters != null)
		{
			m_parameters = parameters.Attributes;
		}

		return true;
	}

	public bool updateFloatParameter(string param, ref float val)
	{
		if (m_parameters == null)
		{
			return false;
		}

		if (m_parameters[param] == null)
		{
			return false;
		}

		// Parsed with the invariant culture, so "1.5" reads the same on any device locale; a
		// malformed value throws instead of returning false.
		val = float.Parse(m_parameters[param].Value, CultureInfo.InvariantCulture);

		return true;
	}

	public bool updateIntParameter(string param, ref int val)
	{
		if (m_parameters == null)
		{
			return false;
		}
		
		if (m_parameters[param] == null)
		{
			return false;
		}
		
		val = int.Parse(m_parameters[param].Value);
		
		return true;
	}

	public bool updateBoolParameter(string param, ref bool val)
	{
		if (m_parameters == null)
		{
			return false;
		}
		
		if (m_parameters[param] == null)
		{
			return false;
		}
		
		// The value must be an integer: "0" gives false, while "1" or "2" gives true.
		val = int.Parse(m_parameters[param].Value) == 0 ? false : true;
		
		return true;
	}

	public bool hasPart(string partId)
	{
		return m_parts.Contains(partId);
	}
}
