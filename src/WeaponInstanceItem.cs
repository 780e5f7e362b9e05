/*
 * Represents one owned weapon and the ids of its fitted parts, read from and written back to XML
 * as part children carrying an id attribute. The add and replace methods change the part list and
 * then mark the save manager dirty.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class WeaponInstanceItem : Item
{
	public string[] parts		{ get { return m_parts.ToArray(); } }

	private List<string> m_parts = new List<string>();

	public WeaponInstanceItem() : base() {}
	public WeaponInstanceItem(string id) : base(id) {}

	public override bool FromNode(XmlNode node)
	{
		base.FromNode(node);

		XmlNodeList parts = node.SelectNodes("part");

		foreach (XmlNode part in parts)
		{
			string id = Item.XmlAttrStr(part, "id");
			if (id != null)
			{
				m_parts.Add(id);
			}
		}

		return true;
	}

	public override void ToNode(System.Xml.XmlNode node)
	{
		base.ToNode(node);
		
		// Each part becomes one child element, in the same form FromNode reads back.
		foreach (string part in m_parts)
		{
			XmlElement xmll = node.OwnerDocument.CreateElement("part");
			Item.AddAtrribute(xmll, "id", part);
			node.AppendChild(xmll);
		}
	}
	
	public void replacePart(string lastPartId, string newPartId)
	{
		// Removes only the first matching id, or nothing if it is absent, yet always appends the
		// new id; so replacing a missing id grows the list.
		m_parts.Remove(lastPartId);
		m_parts.Add(newPartId);
		
		SaveManager.instance.SetDirty();
	}

	public void addPart(string partId)
	{
		m_parts.Add(partId);
		
		SaveManager.instance.SetDirty();
	}

	public bool hasPart(string partId)
	{
		return m_parts.Contains(partId);
	}
}
