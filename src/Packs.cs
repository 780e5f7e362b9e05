using System.Xml;

/// <summary>
/// Packs - item bundles read from packs.
/// </summary>
public class Packs : ItemCollection<PackItem>
{
	public Packs(XmlNode node)
		:
		base(node)
	{
	}
}
