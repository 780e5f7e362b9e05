using System.Xml;
using UnityEngine;

/// <summary>
/// IAPItem - IAP shop item.
/// </summary>
public class IAPItem : Item {
    /// <summary>
    /// Price is never read from XML here; it stays 0 until set.
    /// </summary>
    private RewardData m_reward;   /// IAP reward parameters
    private string m_iap_product;  /// IAP product key
    private float m_price;         /// price for fake IAP

    /// <summary>
    /// Default constructor.
    /// </summary>
    public IAPItem() { }

    public RewardData reward {
        get { return m_reward; }
    }

    public string iap_product {
        get { return m_iap_product; }
    }

    public float price {
        get { return m_price; }
        set { m_price = value; }
    }

    /// <summary>
    /// Sets item data from node.
    /// </summary>
    /// <param name="node">XML node.</param>
    public override bool FromNode(XmlNode node) {
        base.FromNode(node);
        // The reward is built from the "reward" child node, which may be absent.
        m_reward = new RewardData(node.SelectSingleNode("reward"));

        // Without an "iap_product" attribute the key becomes the string "none".
        if (node.Attributes["iap_product"] != null)
            m_iap_product = XmlAttrStr(node,"iap_product");
        else
            m_iap_product = "none";

        return true;
    }
}
