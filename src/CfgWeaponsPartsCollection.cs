/*
 * Collection of weapon part items that can map a part id to its asset file name.
 */
using System.Xml;

public class CfgWeaponsPartsCollection : ItemCollection<WeaponPartItem>
{
	public CfgWeaponsPartsCollection(XmlNode node) : base(node) {}

	/// <summary>
	/// Linear, case-sensitive search by id; returns null for a null or unknown id.
	/// </summary>
	public string GetAssetNameByID(string id)
	{
		if (id != null)
		{
			foreach (WeaponPartItem item in Items)
			{
				if (item.ID.Equals(id))
				{
					return item.assetFilename;
				}
			}
		}

		return null;
	}
}
