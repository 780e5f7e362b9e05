/*
 * Collection of owned weapon instances that can look up a weapon's part ids and add a weapon at
 * most once.
 */
using System.Xml;

public class WeaponsInstancesCollection : ItemCollection<WeaponInstanceItem>
{
	public WeaponsInstancesCollection(XmlNode node) : base(node) {}

	public string[] getPartsIDsByWeaponID(string id)
	{
		if (id != null)
		{
			foreach (WeaponInstanceItem item in Items)
			{
				if (item.ID.Equals(id))
				{
					// Returns a fresh array of the weapon's part ids, or null if no weapon
					// matches.
					return item.parts;
				}
			}
		}
		
		return null;
	}

	public void AddWeapon(string weaponID)
	{
		// An existing weapon is left unchanged; a new one starts with no parts.
		if (GetItemByID(weaponID) != null)
		{
			return;
		}

		Items.Add(new WeaponInstanceItem(weaponID));
	}
}
