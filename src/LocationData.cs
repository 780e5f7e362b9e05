/*
 * Holds one location parsed from a location element. Its mission list, current mission and elite
 * mission are not stored; they are looked up from Config and SaveManager on each access.
 */
using System.Collections.Generic;
using System.Xml;

public class LocationData
{
    /// <summary>
    /// Every attribute is required. A missing one throws NullReferenceException and a non-integer
    /// index throws FormatException, which aborts Config's parse. The title is looked up through
    /// TextManager once here, so the stored text is whatever it returned at parse time.
    /// </summary>
    public LocationData(XmlNode node)
    {
        m_location_id           = node.Attributes[ "id" ].Value;
        m_level_to_load         = node.Attributes[ "level_to_load" ].Value;
        m_title                 = TextManager.getString( node.Attributes[ "title_string_id" ].Value );
        m_map_slot_index        = int.Parse( node.Attributes[ "map_slot_index" ].Value );
        m_preview_index         = int.Parse( node.Attributes[ "preview_image_index" ].Value );
        m_button_icon_index     = int.Parse( node.Attributes[ "button_icon_index" ].Value );
        m_mapIcon               = node.Attributes[ "map_icon" ].Value;
    }
    
    #region data
    private string m_location_id;
    private string m_level_to_load;
    private string m_title;
    private int m_map_slot_index;
    private int m_preview_index;
    private int m_button_icon_index;
    private string m_mapIcon;
    
    public string location_id
    {
        get
        {
            return m_location_id;
        }
    }
    
    public string level_to_load
    {
        get
        {
            return m_level_to_load;
        }
    }
    
    public string title
    {
        get
        {
            return m_title;
        }
    }
    
    public int map_slot_index
    {
        get
        {
            return m_map_slot_index;
        }
    }
    
    public int preview_index
    {
        get
        {
            return m_preview_index;
        }
    }
    
    public int button_icon_index
    {
        get
        {
            return m_button_icon_index;
        }
    }
    
    public string MapIcon
    {
        get { return m_mapIcon; }
    }
    #endregion

    
    public List<MissionData> missions
    {
        get
        {
            return Config.instance.GetLocationMissions(location_id);
        }
    }
    
    public MissionData currentMission
    {
        get
        {
            // Indexes the location's mission list with the saved mission index. A location without
            // missions, or a saved index outside the list, throws.
            return Config.instance.GetLocationMissions(location_id)[SaveManager.instance.GetLocationCurrentMissionIndex(location_id)];
        }
    }
    
    /// <summary>
    /// Returns null when this location's elite mission in the current chapter is already passed.
    /// Otherwise returns the first elite mission of the current chapter with this location id, or
    /// null if there is none.
    /// </summary>
    public MissionData eliteMission
    {
        get
        {
            List<MissionData> eliteMissions = SaveManager.instance.currentChapter.allEliteMissions;
 
            if(SaveManager.instance.IsEliteMissionPassed(SaveManager.instance.currentChapter.number, location_id))
            {
                return null;
            }
            
            foreach(MissionData mission in eliteMissions)
            {
                if(mission.location_id == location_id)
                {
                    return mission;
                }
            }
            
            return null;
        }
    }
}
