using System.Collections.Generic;
using System.Xml;

/// <summary>
/// PackItem - a bundle; its nested item nodes give the contents, each quantity 1 unless set.
/// </summary>
public class PackItem : Item
{
	private List<CountableItem> m_items;

	public List<CountableItem> Items
	{
		get { return m_items; }
	}

	public override bool FromNode(XmlNode node)
	{
		base.FromNode(node);

		m_items = new ItemCollection<CountableItem>(node).Items;

		return true;
	}
}
