/*
 * Reads fixed settings from an XML node's attributes; all are readonly except player health, which
 * defaults to 100 when its attribute is absent.
 */
using UnityEngine;
using System.Xml;
using System.Globalization;

public class CommonSettings
{
    public readonly bool hud_blood_enable;
    public readonly bool enemy_blood_enable;
    public readonly string enemy_blood_name;
    public readonly int iap_request_timeout_sec;
    
    private float m_playerHealth;

    public float PlayerHealth
    {
        get { return m_playerHealth; }
        set { m_playerHealth = value; }
    }

    public CommonSettings( XmlNode node )
    {
        // These attributes are required: a missing one throws NullReferenceException, and bad text
        // makes Parse throw.
        hud_blood_enable = bool.Parse(node.Attributes["hud_blood_enable"].Value);    
        enemy_blood_enable = bool.Parse(node.Attributes["enemy_blood_enable"].Value);   
        enemy_blood_name = node.Attributes["enemy_blood_name"].Value;
        iap_request_timeout_sec = int.Parse(node.Attributes["iap_request_timeout_sec"].Value); 
        m_playerHealth = 100;
        XmlAttribute attribute = node.Attributes["player_health"];
        if ( attribute != null)
        {
            // Invariant culture makes "75.5" parse with a dot in any locale.
            m_playerHealth = float.Parse(node.Attributes["player_health"].Value, CultureInfo.InvariantCulture); 
        }
    }
}
