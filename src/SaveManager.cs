/*
 * Keeps the player's progress in one XML document stored DES-encrypted on disk. It is loaded when
 * the singleton is first created and written back either at once or a few seconds after a change.
 * Awake picks a platform path, decrypts the file and builds the four collections, falling back to
 * Config defaults on any failure. Scalar values such as currency, chapter and settings are
 * elements read through GetValue and written through SetValue, which calls SetDirty; Update then
 * counts down and saves.
 */
using System;
using System.Xml;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class SaveManager : MonoBehaviour
{
    /// <summary>
    /// Its ASCII bytes serve as both DES key and IV for reading and writing, so they must come to
    /// eight bytes. Any change makes existing saves undecryptable, which Awake treats as a failed
    /// load and replaces with defaults.
    /// </summary>
    private const string ENCRYPTION_KEY = "CHANGEME";
    /// <summary>
    /// This is the delay from the first unsaved change to the write; later changes inside the
    /// window do not restart it. Example: SetDirty at 0 s sets 3 s, another call at 2 s leaves the
    /// timer alone, and the save happens near 3 s.
    /// </summary>
    private const float SAVE_DELAY_INTERVAL_SECONDS = 3.0f;

    private float m_saveTimer = 0f;

    private static SaveManager m_Instance;
    private string m_saveFilename;
    private XmlDocument m_doc;
    private XmlNode m_rootNode;
    private Backpack m_backpack;
    private Inventory m_inventory;
    private WeaponsInstancesCollection m_weaponInstances;
    private GameStatisticsCollection m_gameStatistics;
    private bool m_isDirty;
    /// <summary>
    /// The fake currencies exist only in memory: nothing writes them to the document, and
    /// CreateEmpty sets both back to 0.
    /// </summary>
    private int m_fakeHardCurrency = 0;
    private int m_fakeSoftCurrency = 0;

    public static SaveManager instance
    {
        get
        {
            // AddComponent runs Awake before returning, so the save is already loaded when this
            // getter first hands out the instance. DontDestroyOnLoad keeps that one object across
            // scene loads.
            if (m_Instance == null)
            {
                GameObject go = new GameObject("SaveManager");
                DontDestroyOnLoad(go);

                m_Instance = go.AddComponent<SaveManager>();
            }
            return m_Instance;
        }
    }
    
    public void SaveWithCaution()
    {
        // Writes to a sibling file first, for example modwarsniper_save.dau beside
        // modwarsniper_save.dat, so a failed write leaves the previous save intact; only a
        // completed temp file is copied over it.
        string tmp_file = Path.ChangeExtension(m_saveFilename, ".dau");
        // The collections keep their state outside the document, so they must be written into it
        // before the file is saved.
        RewriteAllRootNodes();
        if (!SaveTo(tmp_file))
        {
            Debug.LogWarning("Cannot save to " + tmp_file);
            return;
        }

        try
        {
            // Overwrite is true, so the copy replaces the real save. The temp file stays and is
            // deleted by SaveTo on the next save.
            File.Copy(tmp_file, m_saveFilename, true); 
        }
        catch (Exception)
        {
            Debug.LogWarning("Error copying " + tmp_file + " to " + m_saveFilename);
            return;
        }
    }
    
    /// <summary>
    /// Returns false instead of throwing. The outer catch also covers exceptions raised while
    /// closing in the finally block.
    /// </summary>
    private bool SaveTo(string filename)
    {
        try
        {
            FileStream fs = null;
            StreamWriter writer = null;

            try
            {
                if (File.Exists(filename))
                {
                    File.Delete(filename);
                }

                fs = new FileStream(filename, FileMode.Create);
                DESCryptoServiceProvider cryptic = new DESCryptoServiceProvider();
                byte[] keyEncr = System.Text.Encoding.ASCII.GetBytes(ENCRYPTION_KEY);
                // Data flows from the document through a StreamWriter and a CryptoStream with a
                // DES encryptor into the file. Awake reads it back through the mirror chain, with
                // a decryptor built from the same bytes.
                writer = new StreamWriter(new CryptoStream(fs, cryptic.CreateEncryptor(keyEncr, keyEncr), CryptoStreamMode.Write));

                m_doc.Save(writer);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // The writer is closed first so the CryptoStream beneath it flushes its final
                // padded block before the file is released.
                if (writer != null) writer.Close();
                if (fs != null) fs.Close();
            }      
        }
        catch(Exception)
        {
            return false;
        }
   }


    private void RewriteAllRootNodes()
    {
        RewriteRootNode("backpack_items", m_backpack);
        RewriteRootNode("inventory_items", m_inventory);
        RewriteRootNode("weapons_items", m_weaponInstances);
        RewriteRootNode("game_statistics", m_gameStatistics);
    }

    /// <summary>
    /// Removes the first child of that name and appends a fresh empty one for the collection to
    /// fill, so each save replaces that data instead of merging it.
    /// </summary>
    private void RewriteRootNode (string nodeName, ISaveableCollection nodeToSave)
    {
        XmlNode node = m_rootNode.SelectSingleNode (nodeName);
        if (node != null) m_rootNode.RemoveChild (node);
        node = m_doc.CreateElement (nodeName);
        m_rootNode.AppendChild (node);
        nodeToSave.Save (node);
    }
    
    public void Save()
    {
        SaveWithCaution();
    }


    /// <summary>
    /// Deletes the file, then CreateEmpty resets every collection and immediately writes a new
    /// default save.
    /// </summary>
    public void Reset()
    {
        if (File.Exists(m_saveFilename))
        {
            File.Delete(m_saveFilename);
        }

        CreateEmpty();
    }

    public static Backpack backpack
    {
        get
        {
            return instance.m_backpack;
        }
    }

    public static Inventory inventory
    {
        get
        {
            return instance.m_inventory;
        }
    }

    public static WeaponsInstancesCollection weaponInstances
    {
        get
        {
            return instance.m_weaponInstances;
        }
    }

    public static GameStatisticsCollection gameStatistic
    {
        get
        {
            return instance.m_gameStatistics;
        }
    }

    private void Awake()
    {
        // iOS uses the app's Personal folder and Android asks the current activity for getFilesDir
        // through JNI. Other platforms use the bare filename, which resolves against the working
        // directory.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            m_saveFilename = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/" + Const.SAVE_FILENAME;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass unity_player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject act = unity_player.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    using (AndroidJavaObject files_dir = act.Call<AndroidJavaObject>("getFilesDir"))
                    {
                        m_saveFilename = files_dir.Call<string>("getPath");
                    }
                }
            }
            m_saveFilename = Path.Combine(m_saveFilename, Const.SAVE_FILENAME);
        }
        else
        {
            m_saveFilename = Const.SAVE_FILENAME;            
        }

        m_doc = new XmlDocument();
        FileStream fs = null;

        try
        {
            // A missing file is raised as an IOException so it takes the same fallback path as a
            // damaged one.
            if (!File.Exists(m_saveFilename))
            {
                throw new IOException();
            }

            fs = new FileStream(m_saveFilename, FileMode.Open);

            DESCryptoServiceProvider cryptic = new DESCryptoServiceProvider();
            byte[] keyEncr = System.Text.Encoding.ASCII.GetBytes(ENCRYPTION_KEY);

            StreamReader reader = new StreamReader(new CryptoStream(fs, cryptic.CreateDecryptor(keyEncr, keyEncr), CryptoStreamMode.Read));

            m_doc.Load(reader);

            m_rootNode = m_doc.DocumentElement;

            if (m_rootNode == null || m_rootNode.Name != "modwarsniper_save")
            {
                throw new Exception();
            }

            // Each collection is read from the file only when its node holds at least one item
            // child; an empty or missing node falls back to the Config default. The backpack is
            // built after the inventory because it is given m_inventory.
            if (m_rootNode.SelectSingleNode("inventory_items/item") != null)
            {
                m_inventory = new Inventory(m_rootNode.SelectSingleNode("inventory_items"));
            }
            else
            {
                m_inventory = Config.initialInventory;
            }

            if (m_rootNode.SelectSingleNode("backpack_items/item") != null)
            {
                m_backpack = new Backpack(m_rootNode.SelectSingleNode("backpack_items"), m_inventory);
            }
            else
            {
                m_backpack = new Backpack(Config.initialBackpackNode, m_inventory);
            }

            m_gameStatistics = new GameStatisticsCollection (m_rootNode.SelectSingleNode ("game_statistics"));

            if (m_rootNode.SelectSingleNode("weapons_items/item") != null)
            {
                m_weaponInstances = new WeaponsInstancesCollection(m_rootNode.SelectSingleNode("weapons_items"));
            }
            else
            {
                m_weaponInstances = Config.initialWeponsInstances;
            }

            // settingsSound goes through GetValue, so m_rootNode must already be set. A missing
            // settings_sound element is added with its default and marks the document dirty.
            AudioManager.Instance.SetSound(settingsSound);
            reader.Close();
            fs.Close();
        }
        catch (Exception e)
        {
            // Any failure, from a missing file to bad XML or a throwing constructor, discards what
            // was loaded and writes a fresh default save through CreateEmpty.
            Debug.Log("Save file reading failed, creating new file: " + e.Message);
            if (fs != null) fs.Close();

            CreateEmpty();

            if (m_rootNode == null || m_rootNode.Name != "modwarsniper_save")
            {
                throw new Exception(e.Message);
            }
        }
    }

    /// <summary>
    /// RemoveAll drops anything left from a partial load. Only game_statistics gets a node here;
    /// the other three collection nodes are added by RewriteAllRootNodes during the Save at the
    /// end, which puts the defaults on disk at once.
    /// </summary>
    private void CreateEmpty()
    {
        m_doc.RemoveAll();
        m_doc.AppendChild(m_doc.CreateElement("modwarsniper_save"));
        m_rootNode = m_doc.DocumentElement;

        m_inventory = Config.initialInventory;
        m_backpack = new Backpack(Config.initialBackpackNode, m_inventory);

        m_weaponInstances = Config.initialWeponsInstances;

        XmlNode gs_node = m_doc.CreateElement ("game_statistics");
        m_rootNode.AppendChild (gs_node);
        m_gameStatistics = new GameStatisticsCollection (gs_node);

        m_fakeSoftCurrency = 0;
        m_fakeHardCurrency = 0;

        Save();
    }

    /// <summary>
    /// Marks the document for a delayed save without touching disk; every SetValue and every
    /// mission-index change comes through here.
    /// </summary>
    public void SetDirty()
    {
        m_isDirty = true;

        if (m_saveTimer <= 0)
            m_saveTimer = SAVE_DELAY_INTERVAL_SECONDS;
    }

    /// <summary>
    /// Counts the timer down by each frame's deltaTime and saves once it reaches zero. Example:
    /// with 0.5 s frames, a 3 s timer hits zero on the sixth frame.
    /// </summary>
    void Update()
    {
        if (m_isDirty)
        {
            if (m_saveTimer > 0)
            {
                m_saveTimer -= Time.deltaTime;
                if (m_saveTimer <= 0)
                {
                    m_isDirty = false;
                    Save();
                }
            }
        }
    }

    /// <summary>
    /// Finds the location_progress element for the location, or creates one whose empty
    /// current_mission counts as 0, then adds one, capped at the location's last mission index.
    /// Example: with 3 missions, index 1 becomes 2 and stays 2 on later calls, and a new location
    /// goes to 1. Each element must carry both attributes, or reading Value on the missing one
    /// throws.
    /// </summary>
    public void IncreaseLocationCurrentMissionIndex(string location_id)
    {
        XmlNode node = null;
        int mission_index = 0;

        XmlNodeList mission_progresses = m_rootNode.SelectNodes("location_progress");
        foreach (XmlNode mission_progress in mission_progresses)
        {
            if (mission_progress.Attributes["location_id"].Value == location_id)
            {
                node = mission_progress;
                int.TryParse(node.Attributes["current_mission"].Value, out mission_index);
                break;
            }
        }

        if (node == null)
        {
            node = m_doc.CreateElement("location_progress");

            XmlAttribute attr;
            attr = m_doc.CreateAttribute("location_id");
            attr.Value = location_id;
            node.Attributes.Append(attr);

            attr = m_doc.CreateAttribute ("current_mission");
            node.Attributes.Append (attr);

            m_rootNode.AppendChild(node);

            mission_index = 0;
        }

        int new_mission_index = mission_index;
        if (mission_index < Config.instance.GetLocationMissions(location_id).Count - 1)
            new_mission_index = mission_index + 1;

        node.Attributes["current_mission"].Value = new_mission_index.ToString();

        SetDirty();
    }

    /// <summary>
    /// Returns 0 for a location with no element. Unlike the increase above, the loop keeps
    /// scanning, so with duplicate elements the last match wins.
    /// </summary>
    public int GetLocationCurrentMissionIndex(string location_id)
    {
        int mission_index = 0;

        XmlNodeList mission_progresses = m_rootNode.SelectNodes("location_progress");
        foreach (XmlNode mission_progress in mission_progresses)
        {
            if (mission_progress.Attributes["location_id"].Value == location_id)
            {
                int.TryParse(mission_progress.Attributes["current_mission"].Value, out mission_index);
            }
        }

        return mission_index;
    }

    /// <summary>
    /// Appends a new element on every call without looking for an existing pair. It does not call
    /// SetDirty, so the entry reaches disk with the next save.
    /// </summary>
    public void SetEliteMissionPassed(int chapter_index, string location_id)
    {
        XmlNode new_node = m_doc.CreateElement("elite_mission_passed");

        XmlAttribute attr;
        attr = m_doc.CreateAttribute("chapter");
        attr.Value = chapter_index.ToString ();
        new_node.Attributes.Append(attr);

        attr = m_doc.CreateAttribute("location_id");
        attr.Value = location_id;
        new_node.Attributes.Append(attr);

        m_rootNode.AppendChild(new_node);
    }

    public bool IsEliteMissionPassed(int chapter_index, string location_id)
    {
        XmlNodeList missions = m_rootNode.SelectNodes("elite_mission_passed");
        foreach (XmlNode mission in missions)
        {
            int ch_index = int.Parse (mission.Attributes["chapter"].Value);
            string loc_id = mission.Attributes["location_id"].Value;
            if (ch_index == chapter_index && loc_id == location_id)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Non-positive parts are skipped, and each positive part goes through its currency setter.
    /// Example: hard 5 and soft -10 raise hard currency by 5 and leave soft alone, while the log
    /// still shows -10 and 5.
    /// </summary>
    public void ApplyReward(RewardData rew)
    {
        if (rew.hard > 0)
            hardCurrency += rew.hard;
        if (rew.soft > 0)
            softCurrency += rew.soft;

        Logger.log(string.Format ("Currency changed\t{0}\t{1}", rew.soft, rew.hard));
    }

    /// <summary>
    /// True as soon as any location's current mission is unlocked; false when every one is locked
    /// or there are no locations.
    /// </summary>
    public bool haveMissionsToPlay
    {
        get
        {
            foreach (LocationData loc_dat in Config.instance.allLocationData)
            {
                if (!loc_dat.currentMission.locked)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Chapter numbers run from 1 to chapterList.Count. Example with 5 chapters and nothing left to
    /// play: chapter 5 means finished, and chapter 3 makes needNextChapter true.
    /// </summary>
    public bool isGameFinished
    {
        get
        {
            int chapter = currentChapter.number;
            return chapter == Config.instance.chapterList.Count && !haveMissionsToPlay;
        }
    }

    public bool needNextChapter
    {
        get
        {
            int chapter = currentChapter.number;
            return (chapter < Config.instance.chapterList.Count && !haveMissionsToPlay);
        }
    }

    /// <summary>
    /// False while any location's current mission is a regular mission from the current chapter or
    /// an earlier one; locations whose current mission belongs to a later chapter do not block.
    /// </summary>
    public bool bossMissionsEnabledForCurrentChapter
    {
        get
        {  
            foreach (LocationData loc_dat in Config.instance.allLocationData)
            {
                MissionData md = loc_dat.currentMission;
                if (!md.isBossMission && md.chapter_index <= instance.currentChapter.number)
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Advances the chapter by one unless it already equals chapterList.Count; for example, with 5
    /// chapters, 3 becomes 4. The index is written in both cases, so at the last chapter it is
    /// rewritten unchanged.
    /// </summary>
    public void NextChapter()
    {
        int chapter = currentChapter.number;
        if (chapter < Config.instance.chapterList.Count)
        {
            chapter++;
            Logger.log("levelup\t" + chapter.ToString());

            GameStatistics.setValue ("rank", chapter);
            CFlurry.LogCustomEvent("FC_LEVEL_ACHIEVED", softCurrency.ToString(), chapter, hardCurrency);    
        }

        SetValue<int>("current_chapter_index", chapter);
    }

    /// <summary>
    /// These compare the first location's current mission with its first, second and third
    /// missions, so that location needs at least three missions or the indexer throws.
    /// </summary>
    public bool needToLoadFirstTutorialMission
    {
        get
        {
            return Config.instance.allLocationData[0].currentMission == Config.instance.allLocationData[0].missions[0];   
        }
    }
    public bool needToLoadSecondTutorialMission
    {
        get
        {        
            return Config.instance.allLocationData[0].currentMission == Config.instance.allLocationData[0].missions[1];
        }
    }
    public bool needToLoadBossTutorialMission
    {
        get
        {
            return Config.instance.allLocationData[0].currentMission == Config.instance.allLocationData[0].missions[2];
        }
    }

    /// <summary>
    /// Creates the element on first write and stores value.ToString(), so bools are written as True
    /// or False, which bool.Parse reads back.
    /// </summary>
    private void SetValue<T>(string name, T value)
    {
        XmlNode node = m_rootNode.SelectSingleNode(name);
        if (node == null)
        {
            node = m_doc.CreateElement(name);
            m_rootNode.AppendChild(node);
        }

        node.InnerText = value.ToString();

        SetDirty();
    }

    /// <summary>
    /// Returns the element's text, or the default's text when the element is missing. In that case
    /// the default is also written and SetDirty is called, so the first read of a value schedules a
    /// save.
    /// </summary>
    private string GetValue<T>(string name, T default_value)
    {
        string return_value = default_value.ToString();
        XmlNode node = m_rootNode.SelectSingleNode(name);
        if (node != null)
        {
            return_value = node.InnerText;
        }
        else
        {
            node = m_doc.CreateElement(name);
            node.InnerText = default_value.ToString();
            m_rootNode.AppendChild(node);
            SetDirty();
        }

        return return_value;
    }

    /// <summary>
    /// Negative amounts are stored as 0, and the first read takes its default from Config's initial
    /// reward. Example: with 50 stored, hardCurrency -= 80 stores 0.
    /// </summary>
    public int hardCurrency
    {
        get
        {
            return int.Parse (GetValue<int> ("player_hard_currency", Config.instance.GetInitialReward().hard));
        }
        set
        {
            if (value < 0) value = 0;
            SetValue<int>("player_hard_currency", value);
        }
    }
    public int softCurrency
    {
        get
        {
            return int.Parse(GetValue<int>("player_soft_currency", Config.instance.GetInitialReward().soft));
        }
        set
        {
            if (value < 0) value = 0;
            SetValue<int>("player_soft_currency", value);
        }
    }

    public int fakeHardCurrency
    {
        get
        {
            return m_fakeHardCurrency;
        }
        set
        {
            m_fakeHardCurrency = value;
        }
    }
    public int fakeSoftCurrency
    {
        get
        {
            return m_fakeSoftCurrency;
        }
        set
        {
            m_fakeSoftCurrency = value;
        }
    }

    /// <summary>
    /// The stored index is 1-based with a default of 1, so 1 maps to chapterList[0]; 0, or a value
    /// past the list size, makes the indexer throw.
    /// </summary>
    public ChapterData currentChapter
    {
        get
        {
            int chapter_index = int.Parse(GetValue<int>("current_chapter_index", 1));
            return Config.instance.chapterList[chapter_index - 1];

        }
    }

    public bool settingsGesturesEnabled
    {
        get
        {
            return bool.Parse(GetValue<bool>("settings_gesture", Config.instance.GetInitialSettingsGesture()));
        }
        // The event is logged with 1 for on and 0 for off before the value is stored.
        set
        {
            CFlurry.LogCustomEvent("FC_SETTINGS_GESTURES", string.Empty, value ? 1 : 0);
            SetValue<bool>("settings_gesture", value);
        }
    }
    public bool settingsSound
    {
        get
        {
            return bool.Parse(GetValue<bool>("settings_sound", Config.instance.GetInitialSettingsSound()));
        }
        set
        {
            SetValue<bool>("settings_sound", value);
        }
    }
    public bool settingsMusic
    {
        get
        {
            return bool.Parse(GetValue<bool>("settings_music", Config.instance.GetInitialSettingsMusic()));
        }
        set
        {
            SetValue<bool>("settings_music", value);
        }
    }

    public bool gameRated
    {
        get
        {
            return bool.Parse(GetValue<bool>("game_rated", false));
        }
        set
        {
            SetValue<bool>("game_rated", value);
        }
    }
}
