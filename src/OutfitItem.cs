using System.Xml;

/// <summary>
/// OutfitItem - an armour; armor_hp is its hit points at 100 percent condition, so it must be above 0.
/// </summary>
public class OutfitItem : Item
{
	private float m_armor_hp;

	public float armor_hp
	{
		get { return m_armor_hp; }
	}

	public override bool FromNode(XmlNode node)
	{
		base.FromNode(node);

		m_armor_hp = XmlAttrFloat(node, "armor_hp");

		return true;
	}
}
