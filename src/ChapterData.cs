/*
 * Holds one chapter read from an XML node: rank, title and description passed through TextManager,
 * plus elite pairs of location id and index shift. The computed properties read Config.instance
 * and SaveManager.instance on every access: progress counts this chapter's completed missions
 * across all locations, allEliteMissions picks at most one mission per pair relative to the
 * player's current chapter, and unlocked_item finds a store item locked to this chapter number.
 */
using System.Collections.Generic;
using System.Xml;
using System;

public class ChapterData
{
	// attributes

    private int m_number;
    private string m_rank;
    private string m_title;
    private string m_description;

    private List<KeyValuePair<string, int>> m_elite_mission_shifts = new List<KeyValuePair<string, int>>(); // mission list from which pick the last mission

    public ChapterData( XmlNode node, int _number)
    {
        m_number = _number;              
        m_rank = TextManager.getString(node.Attributes["rank"].Value);
        m_title = TextManager.getString(node.Attributes["title"].Value);
        m_description = TextManager.getString(node.Attributes["description"].Value);

        XmlNodeList missions = node.SelectNodes("elite_mission");
        foreach (XmlNode mission in missions)
        {
            // A missing attribute throws NullReferenceException, and a non-integer shift makes
            // int.Parse throw.
            m_elite_mission_shifts.Add(new KeyValuePair<string,int>(mission.Attributes["location"].Value,int.Parse(mission.Attributes["shift"].Value)));
        }

    }
	
	public int number
	{
		get
		{
			return m_number;
		}	
	}

	public string rank
	{
        get
        {
            return m_rank;
        }	
	}
	
	public string title
	{
		get
        {
            return m_title;
        }	
	}
		
	public string description
	{
		get
        {
            return m_description;
        }	
	}

    public int progress //%
    {
        get 
        {
            float total_missions = 0;
            float completed_missions = 0;
            foreach (LocationData location in Config.instance.allLocationData)
            {
               // A mission counts as done when its index is below this location's current mission
               // index.
               int location_status = SaveManager.instance.GetLocationCurrentMissionIndex(location.location_id); 
               List<MissionData> chapter_missions = location.missions.FindAll(mission => mission.chapter_index == m_number);

               total_missions += chapter_missions.Count;
               completed_missions += chapter_missions.FindAll(mission => Config.instance.GetMissionIndex(mission) < location_status).Count;
            }

            // The percentage truncates: 3 of 8 gives 37; a chapter with no missions reports 100.
            if( total_missions != 0)
                return (int)(100 * completed_missions / total_missions);
            else
                return 100;
        }
    }

    public List<MissionData> allEliteMissions
    {
        get
        {
            List<MissionData> res = new List<MissionData>(m_elite_mission_shifts.Count);

            int playerChapterIndex = SaveManager.instance.currentChapter.number;

            foreach(KeyValuePair<string, int> pair in m_elite_mission_shifts)
            {
                string locationId = pair.Key;
                List<MissionData> chapter_missions = Config.instance.GetLocationMissions(locationId);
                int shift = pair.Value;
                for(int i = 0; i < chapter_missions.Count; i++)
                {
                    // The first mission at or after the player's chapter is found, then the one
                    // shift places later is taken; with 5 missions, a match at 2 and shift 2 adds
                    // index 4, while shift 3 adds nothing for that pair.
                    if(chapter_missions[i].chapter_index >= playerChapterIndex && (i + shift) < chapter_missions.Count )
                    {
                        res.Add(chapter_missions[i + shift]);
                        break;
                    }
                }
            }
            return res;
        }
    }
    public StoreItem unlocked_item
    {
        get
        {
            StoreItem item = null;
            // Chapter 0 never unlocks an item.
            if (m_number != 0)
            {
                // Only the first store item with this LevelLock that also exists in the weapons
                // collection is returned.
                item = Config.store.Items.Find(_item => _item.LevelLock == m_number && Config.weaponsCollection.GetItemByID(_item.ID) != null);
            }
            return item;
        }
    }

}
