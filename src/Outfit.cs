using System.Xml;

/// <summary>
/// Outfit - armour items read from outfit_items.
/// </summary>
public class Outfit : ItemCollection<OutfitItem>
{
	public Outfit(XmlNode node)
		:
		base(node)
	{
	}
}
