using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Backpack - what the player takes into a mission: two weapon slots, the worn armour and every
/// useable owned. It holds the inventory's own items, so counts and armour condition are shared.
/// </summary>
public class Backpack : ISaveableCollection
{
	private Inventory m_inventory;
	private List<InventoryItem> m_weapons = new List<InventoryItem>();
	private InventoryItem m_armor;

	/// <summary>
	/// Built inside SaveManager.Awake, so it must not reach SaveManager.instance: an item missing
	/// from the inventory is added to its list directly.
	/// </summary>
	public Backpack(XmlNode node, Inventory inventory)
	{
		m_inventory = inventory;
		foreach (InventoryItem saved in new ItemCollection<InventoryItem>(node).Items)
		{
			InventoryItem item = inventory.GetItemByID(saved.ID);
			if (item == null)
			{
				item = saved;
				inventory.Items.Add(item);
			}

			if (Config.weaponsCollection.GetItemByID(item.ID) != null)
			{
				if (!m_weapons.Contains(item))
					m_weapons.Add(item);
			}
			else if (m_armor == null && Config.outfit.GetItemByID(item.ID) != null)
			{
				m_armor = item;
			}
		}
	}

	public List<InventoryItem> weapons
	{
		get { return m_weapons; }
	}

	public InventoryItem armor
	{
		get { return m_armor; }
	}

	/// <summary>
	/// Weapons first, in slot order, then the armour, then the useables of the inventory.
	/// </summary>
	public List<InventoryItem> Items
	{
		get
		{
			List<InventoryItem> items = new List<InventoryItem>(m_weapons);
			if (m_armor != null)
				items.Add(m_armor);
			items.AddRange(m_inventory.Items.FindAll(item => Config.useable.GetItemByID(item.ID) != null));
			return items;
		}
	}

	public InventoryItem GetItemByID(string id)
	{
		return Items.Find(item => item.ID == id);
	}

	/// <summary>
	/// A weapon already in the other slot swaps places, so no weapon is carried twice.
	/// </summary>
	public void EquipWeapon(string id, int slot)
	{
		InventoryItem item = m_inventory.GetItemByID(id);
		if (item == null)
			return;

		int other = m_weapons.IndexOf(item);
		if (other >= 0)
			m_weapons[other] = m_weapons[slot];
		m_weapons[slot] = item;

		SaveManager.instance.SetDirty();
	}

	public void EquipArmor(string id)
	{
		InventoryItem item = m_inventory.GetItemByID(id);
		if (item == null)
			return;

		m_armor = item;
		SaveManager.instance.SetDirty();
	}

	/// <summary>
	/// Uses one; an item at 0 stays listed so its HUD button stays bound.
	/// </summary>
	public void ConsumeItem(string id)
	{
		InventoryItem item = GetItemByID(id);
		if (item != null && item.Quantity > 0)
			item.Quantity--;
	}

	public void Save(XmlNode xml)
	{
		foreach (InventoryItem item in Items)
		{
			XmlElement node = xml.OwnerDocument.CreateElement("item");
			xml.AppendChild(node);

			item.ToNode(node);
		}
	}
}
