/*
 * Typed collection of weapon configuration items, built from an XML node by the generic base.
 */
using System.Xml;

public class CfgWeaponsCollection : ItemCollection<CfgWeaponItem>
{
	public CfgWeaponsCollection(XmlNode node) : base(node) {}
}
