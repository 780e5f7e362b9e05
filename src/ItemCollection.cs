/*
 * Holds Item subclasses loaded from the "item" children of an XML node, keeping each one whose
 * FromNode returns true, and writes them back as "item" elements in list order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using System.Xml;

public class ItemCollection<T>: ISaveableCollection where T : Item, new() {
	private readonly List<T> m_items = new List<T>();
	
	public ItemCollection(){}
	
	public ItemCollection(XmlNode xml)
	{
		Parse(xml);
	}
	
	public List<T> Items
	{
		get{
			return m_items;
		}
	}
	
	public T GetItemByID(string id)
	{
		return m_items.Find(delegate(T item){
			// The first match wins, and null comes back when none matches.
			return item.ID.Equals(id);
		});
	}
	
	private void Parse(XmlNode xml)
	{
		m_items.Clear();
		XmlNodeList nodes = xml.SelectNodes("item");
		foreach(XmlNode node in nodes)
		{
			T item = new T();
			if(item.FromNode(node)) m_items.Add(item);
		}
	}
	
	public void Save(XmlNode xml)
	{
		foreach(T item in m_items)
		{
			XmlElement node = xml.OwnerDocument.CreateElement("item");
			xml.AppendChild(node);
			
			item.ToNode(node);
		}
	}
}
