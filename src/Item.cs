/*
 * Base item carrying a string id that is read from and written to an XML attribute; subclasses
 * override FromNode and ToNode, using the static helpers for typed attribute access.
 */
using UnityEngine;
using System;
using System.Globalization;

using System.Xml;

public class Item{
	private string m_id;
	
	public Item()
	{
		m_id = null;
	}
	
	public Item(string id)
	{
		m_id = id;
	}
	
	public string ID{
		get{
			return m_id;
		}
	}
	
	public virtual bool FromNode(XmlNode node)
	{
		m_id = XmlAttrStr(node, "id");
		return true;
	}
	
	public virtual void ToNode(XmlNode node)
	{
		AddAtrribute(node, "id", m_id);
	}
	
	/// <summary>
	/// A missing attribute throws instead of returning null, so FromNode fails on any item node
	/// without an id.
	/// </summary>
	public static string XmlAttrStr(XmlNode node, string attrName)
	{
		XmlAttribute attr = node.Attributes[attrName];
		if(attr == null)	
			throw new System.NullReferenceException("attribute \"" + attrName + "\" not found");
		return attr.Value;	
	}
	
	public static int XmlAttrInt(XmlNode node, string attrName)
	{
		return int.Parse(XmlAttrStr(node, attrName));	
	}
	
	public static float XmlAttrFloat(XmlNode node, string attrName)
	{
		// Invariant culture parses "0.5" the same whatever decimal separator the device locale
		// uses.
		return float.Parse(XmlAttrStr(node, attrName), CultureInfo.InvariantCulture);
	}	
	
	public static void AddAtrribute(XmlNode node, string attrName, string attrValue)
    {
        XmlAttribute newAttr = node.OwnerDocument.CreateAttribute(attrName);
        newAttr.Value = attrValue;
        node.Attributes.Append(newAttr);
    }	
}
