using UnityEngine;

/// <summary>
/// InventoryItem - basic countable item that the
/// player has. Can be used as ammunition,
/// spell scrolls, food items.
/// </summary>
public class InventoryItem : CountableItem {
    /// <summary>
    /// Used for items that just hold an ID and a quantity.
    /// </summary>
    public InventoryItem() { }
    public InventoryItem(string id, int quantity) : base(id, quantity) { }
}
