/*
 * Represents one weapon part read from XML: its asset file name and its part type. FromNode
 * reports failure when the type attribute is absent or maps to NONE; the asset name is kept either
 * way.
 */
using UnityEngine;
using System.Xml;

public class WeaponPartItem : Item
{
	public string assetFilename		{ get { return m_assetFilename; } }
	public WeaponsHelper.EPartType type { get { return m_type; } }

	private string m_assetFilename;
	private WeaponsHelper.EPartType m_type;

	public WeaponPartItem() : base() {}

	public override bool FromNode(XmlNode node)
	{
		base.FromNode(node);
		
		m_assetFilename = Item.XmlAttrStr(node, "asset");
		string type = Item.XmlAttrStr(node, "type");
		
		if (type == null)
		{
			return false;
		}

		m_type = WeaponsHelper.stringToPartType(type);
		
		if (m_type == WeaponsHelper.EPartType.NONE)
		{
			return false;
		}
		
		return true;
	}
}
