using System;
using System.Xml;
using UnityEngine;

/// <summary>
/// CountableItem - countable inventory item.
/// Voumetric. Can be gathered into stacks
/// and managed in the inventory.
/// </summary>
public class CountableItem : Item {
    /// <summary>
    /// Changing the quantity through the property marks the save dirty.
    /// </summary>
    private int m_quantity; /// items stored

    /// <summary>
    /// Default constructor.
    /// </summary>
    public CountableItem() { m_quantity = 0; }

    /// <summary>
    /// Constructor.
    /// </summary>
    public CountableItem(string id, int quantity) : base(id) {
        m_quantity = quantity;
    }

    public int Quantity {
        get { return m_quantity; }
        // Any change through this setter, including one made during loading, marks the save dirty.
        set { 
            m_quantity = value;
            SaveManager.instance.SetDirty();
        }
    }

    /// <summary>
    /// Sets item data from node.
    /// </summary>
    /// <param name="node">XML node.</param>
    public override bool FromNode(XmlNode node) {
        int DEFAULT_QUANTITY = 1;

        base.FromNode(node);
        // A missing or non-numeric "quantity" gives 1, not 0. TryParse sets 0 on failure, so it is
        // reset to 1.
        m_quantity = DEFAULT_QUANTITY;
        if (node.Attributes["quantity"] != null &&
            !Int32.TryParse(node.Attributes["quantity"].Value, out m_quantity)) m_quantity = DEFAULT_QUANTITY;
        return true;
    }

    /// <summary>
    /// Save data to node.
    /// </summary>
    /// <param name="node">XML node.</param>
    public override void ToNode(XmlNode node) {
        base.ToNode(node);
        // Written under "quantity" so FromNode reads it back.
        AddAtrribute(node,"quantity",m_quantity.ToString());
    }
}
