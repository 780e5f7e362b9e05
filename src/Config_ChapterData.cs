/*
 * Two small readers for cover settings taken from XML attributes. CoverData holds an asset name, a
 * count, and health and defence multipliers; PlayerCoverData holds a controller name with the same
 * two multipliers. Both accept a null node and fall back to defaults.
 */
using UnityEngine;
using System.Xml;
using System.Globalization;

public class CoverData
{
    private string    m_assetName;
    private float     m_healthCoeff;
    private float     m_defenceCoeff;
    private int       m_count;
    
    /// <summary>
    /// Defaults apply when the node or an attribute is missing: count 0, both coefficients 1, asset
    /// name null. A value that is present but unparseable behaves differently: TryParse writes 0 to
    /// its out field, so defenceCoeff="abc" yields 0, not 1.
    /// </summary>
    public CoverData(XmlNode node)
    {
        m_count = 0;
        m_healthCoeff = 1f;
        m_defenceCoeff = 1f;
        
        if(null != node)
        {
            if(null != node.Attributes["asset"])
                m_assetName = node.Attributes["asset"].Value;
            
            if(null != node.Attributes["count"])
                int.TryParse(node.Attributes["count"].Value, out m_count);
            
            if(null != node.Attributes["defenceCoeff"])
                float.TryParse(node.Attributes["defenceCoeff"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out m_defenceCoeff);
            
            if(null != node.Attributes["healthCoeff"])
                float.TryParse(node.Attributes["healthCoeff"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out m_healthCoeff);
        }
    }

    public string assetName     { get { return m_assetName; } }
    public float healthCoeff    { get { return m_healthCoeff; } }
    public float defenceCoeff { get { return m_defenceCoeff; } }
    public int count { get { return m_count; }}
}

public class PlayerCoverData
{
    private string    m_controllerName;
    private float     m_healthCoeff;
    private float     m_defenceCoeff;
    
    /// <summary>
    /// Same defaults and TryParse rule as CoverData; controllerName stays null without a name
    /// attribute.
    /// </summary>
    public PlayerCoverData(XmlNode node)
    {
        m_healthCoeff = 1f;
        m_defenceCoeff = 1f;
        
        if(null != node)
        {
            if(null != node.Attributes["name"])
                m_controllerName = node.Attributes["name"].Value;
            
            if(null != node.Attributes["defenceCoeff"])
                float.TryParse(node.Attributes["defenceCoeff"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out m_defenceCoeff);
            
            if(null != node.Attributes["healthCoeff"])
                float.TryParse(node.Attributes["healthCoeff"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out m_healthCoeff);
        }
    }

    public string controllerName     { get { return m_controllerName; } }
    public float healthCoeff    { get { return m_healthCoeff; } }
    public float defenceCoeff { get { return m_defenceCoeff; } }
}
