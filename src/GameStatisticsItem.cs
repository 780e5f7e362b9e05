using System.Xml;
using UnityEngine;

/// <summary>
/// GameStaticsItem is a simple dictionary item for tracking
/// total counts of certain player events (kills of creatures, uses of weapons).
/// </summary>
public class GameStatisticsItem : Item {
    /// <summary>
    /// Holds the running total for one event ID.
    /// </summary>
    private int m_count;    /// statistc count

    /// <summary>
    /// Default constructor.
    /// </summary>
    public GameStatisticsItem() { }

    /// <summary>
    /// Default constructor - sets ID.
    /// </summary>
    public GameStatisticsItem(string id) : base(id) { }


    /// <summary>
    /// Constructor to init both the ID and the count.
    /// </summary>
    public GameStatisticsItem(string id, int count) : base(id) {
        m_count = count;
    }

    /// <summary>
    /// Setting the count here does not mark the save dirty; the collection methods do that.
    /// </summary>
    public int Count {
        get { return m_count; }
        set { m_count = value; }
    }

    /// <summary>
    /// Sets item data from node.
    /// </summary>
    /// <param name="node">XML node.</param>
    public override bool FromNode(XmlNode node) {
        base.FromNode(node);
        // The count comes only from the "count" attribute and replaces any earlier value.
        m_count = XmlAttrInt(node, "count");
        return true;
    }

    /// <summary>
    /// Save data to node.
    /// </summary>
    /// <param name="node">XML node.</param>
    public override void ToNode(XmlNode node) {
        base.ToNode(node);
        // Written back under the same "count" attribute name that FromNode reads.
        AddAtrribute(node,"count",m_count.ToString());
    }
}
