/*
 * Loads the game's settings and store XML from DLC_Manager into one lazily created,
 * scene-persistent Config object, and serves the parsed results mostly through static accessors.
 * The first read of instance creates the holder GameObject, whose Awake parses both documents and
 * then unloads them, so the first use of any static getter triggers loading. Parse rebuilds every
 * config field from the two documents and reuses the location, mission and chapter collections by
 * clearing them. ApplyServerChangesIfAny reruns the same parse when DLC_Manager reports new server
 * data. The lookup methods answer location and mission queries from the collections Parse built.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class Config : MonoBehaviour
{
    /// <summary>
    /// Set only by the instance getter, after AddComponent returns. Unity runs Awake inside
    /// AddComponent, so this field is still null while Awake parses.
    /// </summary>
    private static Config m_Instance;

    public static Config instance
    {
        get
        {
            if(null == m_Instance)
            {
                GameObject holder = new GameObject("Config");
                // Lets the holder survive scene loads; otherwise the parsed config would be lost
                // on the next level load.
                DontDestroyOnLoad(holder);
                m_Instance = holder.AddComponent<Config>();
            }
            
            return m_Instance;
        }
    }

    private void Awake()
    {
        Const.InitDlcIfNeeded();

        Parse(DLC_Manager.instance.GetPackageXML("modwarsniper_settings.xml"), DLC_Manager.instance.GetPackageXML("modwarsniper_store.xml"));

        // The parsed data now lives in the fields, so both documents are released right after
        // Parse. Only initialBackpackNode keeps a node taken from the settings document.
        DLC_Manager.instance.UnloadXML("modwarsniper_settings.xml");
        DLC_Manager.instance.UnloadXML("modwarsniper_store.xml");
    }

    #region all locations data
    private List<LocationData> m_locationsList;
    /// <summary>
    /// Maps a location id to that location's missions, grouped by chapter_index in the order Parse
    /// inserts them. A location without missions has no key.
    /// </summary>
    private Dictionary<string, List<MissionData>> m_missionListPerLocationID;
    
    /// <summary>
    /// Parse clears and refills this same list object, so a reference held before a reparse sees
    /// the new locations.
    /// </summary>
    public List<LocationData> allLocationData
    {
        get
        {
            return m_locationsList;
        }
    }
    
    #endregion
    #region initial values
    private RewardData m_initialReward;
    private RewardData m_tutorialReward;
    #endregion
    #region all chapter data
    private List<ChapterData> m_chapterList;

    public List<ChapterData> chapterList
    {
        get
        {
            return m_chapterList;
        }
    }
    
    #endregion
    #region weapons config
    private CfgWeaponsPartsCollection m_weaponsPartsCollection;
    private CfgWeaponsCollection m_weaponsCollection;
    #endregion
    #region reputation bonus
    private ReputationBonusData m_reputationBonusData;
    #endregion
    #region common settings
    private CommonSettings m_commonSettings;
    #endregion
    #region player hits reactions
    private PlayerHitsReactionData m_playerHitsReactionData;
    #endregion
    #region outfit
    private Outfit m_outfit;
    #endregion
    #region store
    private Store m_store;
    #endregion
    #region useable
    private Useable m_useable;
    #endregion
    #region IAP
    IAPCollection m_IAP_List;
    #endregion
    #region pack
    private Packs m_packs;
    #endregion
    #region Inventory items
    /// <summary>
    /// Kept as a raw XmlNode rather than parsed; null when initial_values has no backpack_items
    /// element.
    /// </summary>
    private  XmlNode m_initialBackpackNode;
    private  Inventory m_initialInventory;
    private WeaponsInstancesCollection m_initialWeponsInstances;
    #endregion
    #region achievements
    AchievementsCollection m_achievementsCollection;
    #endregion
    #region hints
    HintsCollection m_hintsCollection;
    #endregion
    

    /// <summary>
    /// Static getters go through instance, so the first read of any of them creates the Config and
    /// parses the XML.
    /// </summary>
    public static CfgWeaponsPartsCollection weaponsPartsCollection
    {
        get { return instance.m_weaponsPartsCollection; }
    }
    
    public static CfgWeaponsCollection weaponsCollection
    {
        get { return instance.m_weaponsCollection; }
    }
    
    public ReputationBonusData reputationBonus
    {
        get { return m_reputationBonusData; }
    }
    
    public static CommonSettings commonSettings
    {
        get { return instance.m_commonSettings; }
    }
    
    public static PlayerHitsReactionData playerHitsReactionData
    {
        get { return instance.m_playerHitsReactionData; }
    }

    #region outfit
    public static Outfit outfit { get { return instance.m_outfit; } }
    #endregion
    
    #region store
    public static Store store { get { return instance.m_store; } }
    #endregion

    #region useable
    public static Useable useable 
    {
        get { return instance.m_useable; }
    }
    #endregion
    #region IAP
    public static IAPCollection IAP_List { get { return instance.m_IAP_List; } }
    #endregion
    #region pack
    public static Packs ItemPacks { get { return instance.m_packs; } }
    #endregion
    #region initial items
    public static XmlNode initialBackpackNode { get { return instance.m_initialBackpackNode; } }
    public static Inventory initialInventory { get { return instance.m_initialInventory; } }
    public static WeaponsInstancesCollection initialWeponsInstances { get { return instance.m_initialWeponsInstances; } }
    #endregion

    public static AchievementsCollection achievementsCollection { get { return instance.m_achievementsCollection; } }
    public static HintsCollection hintsCollection { get { return instance.m_hintsCollection; } }

    #region public function
    /// <summary>
    /// Reads everything from doc except the store, which comes from docStore's root store_items
    /// element. Fields are replaced one after another, so an exception midway leaves earlier
    /// sections new and later ones from the previous parse. A missing section element passes null
    /// to its constructor: RewardData accepts that, while PlayerHitsReactionData and
    /// ReputationBonusData throw.
    /// </summary>
    private void Parse(XmlDocument doc, XmlDocument docStore)
    {
        #region all locations data

        if(null == m_locationsList)
            m_locationsList = new List<LocationData>();
        else
            m_locationsList.Clear();

        XmlNodeList location_list = doc.SelectNodes("modwarsniper_settings/location_list/location");
        foreach(XmlNode node in location_list)
        {
            m_locationsList.Add(new LocationData(node));
        }

        if(null == m_missionListPerLocationID)
            m_missionListPerLocationID = new Dictionary<string, List<MissionData>>();
        else
            m_missionListPerLocationID.Clear();

        XmlNodeList mission_list = doc.SelectNodes("modwarsniper_settings/mission_list/mission");
        foreach(XmlNode node in mission_list)
        {
            // Every mission needs a location_id attribute; without one this line throws
            // NullReferenceException and the parse stops.
            string location_id = node.Attributes["location_id"].Value;
            if(!m_missionListPerLocationID.ContainsKey(location_id))
            {
                List<MissionData> missions = new List<MissionData>();
                missions.Add(new MissionData(node));
                m_missionListPerLocationID.Add(location_id, missions);
            }
            else
            {
                MissionData new_mission = new MissionData(node);

                List<MissionData> missions = m_missionListPerLocationID[location_id];
                // Keeps the missions of one chapter together: the new mission goes right after the
                // last one with the same chapter_index, or at the end if there is none. Example:
                // the list [A ch1, B ch2] and a new C ch1 give index 0, so C is inserted at 1 and
                // the list becomes [A, C, B].
                int lastSameChapterIndex = missions.FindLastIndex(item => item.chapter_index == new_mission.chapter_index);
                if (lastSameChapterIndex >= 0)
                    missions.Insert(lastSameChapterIndex+1, new_mission);
                else
                    missions.Add(new_mission);
            }
        }
        
        #endregion

        #region chapter data

        if(null == m_chapterList)
            m_chapterList = new List<ChapterData>();
        else
            m_chapterList.Clear();

        XmlNodeList chapter_list = doc.SelectNodes("modwarsniper_settings/chapter_list/chapter");
        foreach(XmlNode node in chapter_list)
        {
            // Chapter numbers are 1-based in document order. Count is read before Add, so the
            // first chapter gets 1 and the second gets 2.
            m_chapterList.Add(new ChapterData(node, m_chapterList.Count + 1));
        }

        #endregion
        
        #region reputation bonus

        m_reputationBonusData = new ReputationBonusData(doc.SelectSingleNode("modwarsniper_settings/reputation_bonus"));

        #endregion
        
        #region common settings

        m_commonSettings = new CommonSettings(doc.SelectSingleNode("modwarsniper_settings/common_settings"));

        #endregion
        
        #region player hits reactions
        m_playerHitsReactionData = new PlayerHitsReactionData(doc.SelectSingleNode("modwarsniper_settings/player_hits_reactions"));
        #endregion

        #region weapons config
        m_weaponsPartsCollection = new CfgWeaponsPartsCollection(doc.SelectSingleNode("modwarsniper_settings/weapons_parts_items"));
        m_achievementsCollection = new AchievementsCollection(doc.SelectSingleNode("modwarsniper_settings/achievements_list"));
        m_hintsCollection = new HintsCollection(doc.SelectSingleNode("modwarsniper_settings/hints_list_android"));
        m_weaponsCollection = new CfgWeaponsCollection(doc.SelectSingleNode("modwarsniper_settings/weapons_items"));
        m_useable = new Useable(doc.SelectSingleNode("modwarsniper_settings/useable_items"));
        m_packs = new Packs(doc.SelectSingleNode("modwarsniper_settings/packs"));
        #endregion
        
        #region outfit
        m_outfit = new Outfit(doc.SelectSingleNode("modwarsniper_settings/outfit_items"));
        #endregion
        
        #region IAP
        m_IAP_List = new IAPCollection(doc.SelectSingleNode("modwarsniper_settings/android_iap_items"));
        #endregion
        
        #region store
        // This path is relative to the store document's root, not under modwarsniper_settings.
        m_store = new Store(docStore.SelectSingleNode("store_items" ));
        #endregion
        
        #region initial weapon items
        m_initialWeponsInstances = new WeaponsInstancesCollection(doc.SelectSingleNode("modwarsniper_settings/initial_values/weapons_items"));
        #endregion

        #region initial reward data
        // RewardData treats a missing node or attribute as zero, so an absent initial_reward gives
        // an empty reward rather than an error.
        m_initialReward = new RewardData(doc.SelectSingleNode("modwarsniper_settings/initial_values/initial_reward"));
        m_tutorialReward = new RewardData(doc.SelectSingleNode("modwarsniper_settings/initial_values/tutorial_reward"));
        #endregion

        #region initial inventory items
        m_initialInventory = new Inventory(doc.SelectSingleNode("modwarsniper_settings/initial_values/inventory_items"));
        m_initialBackpackNode = doc.SelectSingleNode("modwarsniper_settings/initial_values/backpack_items");
        #endregion
    }

    /// <summary>
    /// Returns true whenever DLC_Manager reported changes and they were reparsed; otherwise returns
    /// false and leaves the config untouched. If the first parse throws, the cache is cleared and
    /// the parse is tried once more. An exception from that retry is not caught and leaves this
    /// method.
    /// </summary>
    public bool ApplyServerChangesIfAny()
    {
        if(DLC_Manager.instance.ApplyServerChangesIfAny())
        {
            try
            {
                Parse(DLC_Manager.instance.GetPackageXML("modwarsniper_settings.xml"), DLC_Manager.instance.GetPackageXML("modwarsniper_store.xml"));

                DLC_Manager.instance.UnloadXML("modwarsniper_settings.xml");
                DLC_Manager.instance.UnloadXML("modwarsniper_store.xml");
            }
            catch(System.Exception)
            {
                DLC_Manager.instance.ClearCache();

                Parse(DLC_Manager.instance.GetPackageXML("modwarsniper_settings.xml"), DLC_Manager.instance.GetPackageXML("modwarsniper_store.xml"));

                DLC_Manager.instance.UnloadXML("modwarsniper_settings.xml");
                DLC_Manager.instance.UnloadXML("modwarsniper_store.xml");
            }

            return true;
        }

        return false;
    }

    #region functions for locations data
    /// <summary>
    /// Linear scan that returns the first location in document order with this slot, or null. Later
    /// locations with the same slot are never returned.
    /// </summary>
    public LocationData GetLocationDataForMapSlot(int map_slot_index)
    {
        foreach(LocationData data in m_locationsList)
        {
            if(data.map_slot_index == map_slot_index)
            {
                return data;
            }
        }

        return null;
    }
    
    /// <summary>
    /// List.Find yields null when no id matches; the comparison is ordinal string equality.
    /// </summary>
    public LocationData GetLocationDataForID(string location_id)
    {
        return m_locationsList.Find(item => (item.location_id.Equals(location_id)));
    }

    /// <summary>
    /// Returns the live list held in the dictionary, so a caller that modifies it changes the
    /// config. Returns null for a location without missions.
    /// </summary>
    public List<MissionData> GetLocationMissions(string location_id)
    {
        if(m_missionListPerLocationID.ContainsKey(location_id))
            return m_missionListPerLocationID[location_id];

        return null;
    }

    /// <summary>
    /// Finds the position of this exact object within its location's list, in the chapter-grouped
    /// order Parse built. The object casts force a reference comparison, so an equal but distinct
    /// MissionData is not matched. A miss returns missions.Count, and an unknown location_id throws
    /// KeyNotFoundException.
    /// </summary>
    public int GetMissionIndex(MissionData mission_data)
    {
        int index = 0;
        List<MissionData> missions = m_missionListPerLocationID[mission_data.location_id];
        for(index = 0; index < missions.Count; index++)
        {
            if((object)mission_data == (object)missions[index])
                break;
        }
        
        return index;
    }
    #endregion

    #region reward data functions
    public RewardData GetInitialReward()
    {
        return m_initialReward;
    }

    public RewardData GetTutorialReward()
    {
        return m_tutorialReward;
    }
    #endregion

    /// <summary>
    /// Fixed defaults not read from XML: gesture is off here, and sound and music are on below.
    /// </summary>
    public bool GetInitialSettingsGesture()
    {
        return false;
    }

    public bool GetInitialSettingsSound()
    {
        return true;
    }

    public bool GetInitialSettingsMusic()
    {
        return true;
    }
    #endregion
}
