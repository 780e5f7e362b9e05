/*
 * Reads the player hit-reaction thresholds (damage and health levels, and camera deltas) from one
 * XML node. Config builds it from the player_hits_reactions element.
 */
using System.Xml;
using System.Globalization;
using UnityEngine;

/// <summary>
/// All seven values are required floats; a missing node or attribute throws while the config
/// parses.
/// </summary>
public class PlayerHitsReactionData
{
    /// <summary>
    /// Public readonly fields, read directly and never changed after the constructor runs.
    /// </summary>
    public readonly float m_min_hit_damage_level;
    public readonly float m_max_hit_damage_level;
    public readonly float m_first_blood_health_level;
    public readonly float m_second_blood_health_level;
    public readonly float m_blood_fog_health_level;
    public readonly float m_max_hit_damage_camera_delta;
    public readonly float m_min_hit_damage_camera_delta;

    public PlayerHitsReactionData(XmlNode node)
    {
        // Parsing with InvariantCulture reads a dot as the decimal separator, so values written
        // with a dot give the same result on every device locale.
        m_min_hit_damage_level                  = float.Parse(node.Attributes[ "min_hit_damage_level" ].Value, CultureInfo.InvariantCulture );
        m_max_hit_damage_level                  = float.Parse(node.Attributes[ "max_hit_damage_level" ].Value, CultureInfo.InvariantCulture );
        m_first_blood_health_level              = float.Parse(node.Attributes[ "first_blood_health_level" ].Value, CultureInfo.InvariantCulture );
        m_second_blood_health_level             = float.Parse(node.Attributes[ "second_blood_health_level" ].Value, CultureInfo.InvariantCulture );
        m_blood_fog_health_level                = float.Parse(node.Attributes[ "blood_fog_health_level" ].Value, CultureInfo.InvariantCulture );
        m_max_hit_damage_camera_delta           = float.Parse(node.Attributes[ "max_hit_damage_camera_delta" ].Value, CultureInfo.InvariantCulture );
        m_min_hit_damage_camera_delta           = float.Parse(node.Attributes[ "min_hit_damage_camera_delta" ].Value, CultureInfo.InvariantCulture );
    }
}
