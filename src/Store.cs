/*
 * Parses store and usable-item definitions from XML nodes and runs the HUD buttons that consume
 * those items. UseableItem reads its quantity live from the saved backpack; UseableButton polls
 * that quantity every frame to update its counter and, on a tap, either uses the item or opens a
 * buy popup. All buttons share a static list of available group numbers, so starting an airstrike
 * or a medkit disables every button in the same group until the effect ends. AirstrikePoints
 * gathers target positions from its child transforms.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class Store : ItemCollection<StoreItem>
{
    public Store(XmlNode node) : base(node)
    {
    }
}

public class StoreItem : Item
{
    /// <summary>
    /// A display name and value, both localized through TextManager from the stat children of the
    /// item node.
    /// </summary>
    public struct Stat
    {
        public string Name;
        public string Value;
    }
    
    /// <summary>
    /// Fixed number of stat slots: stat children beyond the fourth are ignored, and missing ones
    /// are padded.
    /// </summary>
    private const int NUM_STATS = 4;

    private int m_quantity;
    private string m_name;
    private string m_desc;
    private string m_image;
    private string m_pressAction;
    private int m_level_lock;          
    private int m_filterNumber;              
    private string m_panel_back;
    private int m_star_count;
    private string m_panel_badge;
    private string m_badge_text;
    private int m_sortOrder;
    private int m_priceSoft;
    private int m_priceHard;
    private bool m_gameplay_available;

    private Stat[] m_stats = new Stat[NUM_STATS];
    
    public StoreItem()
    {
    }

    public int Quantity
    {
        get { return m_quantity; }
    }

    public string Name
    {
        get { return m_name; }
    }

    public string Desc
    {
        get { return m_desc; }
    }

    public string Image
    {
        get { return m_image; }
    }

    public string PressAction
    {
        get { return m_pressAction; }
    }

    public int LevelLock
    {
        get { return m_level_lock; }
    }

    public int FilterNumber
    {
        get { return m_filterNumber; }
    }

    public string PanelBack
    {
        get { return m_panel_back; }
    }

    public string PanelBadge
    {
        get { return m_panel_badge; }
    }

    public string BadgeText
    {
        get { return m_badge_text; }
    }

    public int StarCount
    {
        get { return m_star_count; }
    }

    public Stat[] Stats
    {
        get { return m_stats; }
    }

    public int SortOrder
    {
        get { return m_sortOrder; }
    }

    public int PriceSoft
    {
        get { return m_priceSoft; }
    }

    public int PriceHard
    {
        get { return m_priceHard; }
    }

    public bool gameplay_available
    {
        get { return m_gameplay_available; }
    }
					
    /// <summary>
    /// The numeric fields are reset to zero first, so an optional attribute that is absent never
    /// keeps a value from an earlier parse. The name_id, desc, img and sortOrder attributes are
    /// read without a presence check. The method returns true in every case.
    /// </summary>
    public override bool FromNode(XmlNode node)
    {
        base.FromNode(node);

        m_priceSoft = 0;
        m_priceHard = 0;
        m_quantity = 0;
        m_level_lock = 0;
        m_filterNumber = 0;
        m_star_count = 0;

        m_name = TextManager.getString(XmlAttrStr(node, "name_id"));
        m_desc = TextManager.getString(XmlAttrStr(node, "desc"));
        m_image = XmlAttrStr(node, "img");
        // Stays "default" unless a pressAction attribute is present.
        m_pressAction = "default";
        m_sortOrder = XmlAttrInt(node, "sortOrder");
        
        if (node.Attributes["quantity"] != null)
        {
            m_quantity = XmlAttrInt(node, "quantity");
        }
        
        if (node.Attributes["priceSoft"] != null)
        {
            m_priceSoft = XmlAttrInt(node, "priceSoft");
        }
        
        if (node.Attributes["priceHard"] != null)
        {
            m_priceHard = XmlAttrInt(node, "priceHard");
        }
        
        if (node.Attributes["pressAction"] != null)
        {
            m_pressAction = XmlAttrStr(node, "pressAction");
        }
        
        m_gameplay_available = Utils.XmlAttrBool(node, "gameplay_available", false);          

        if (node.Attributes["levelLock"] != null)
        {
            m_level_lock = XmlAttrInt(node, "levelLock");
        }

        if (node.Attributes["starCount"] != null)
        {
            m_star_count = XmlAttrInt(node, "starCount");
        }

        if (node.Attributes["filterNumber"] != null)
        {
            m_filterNumber = XmlAttrInt(node, "filterNumber");
        }

        // The panel and badge strings fall back to empty rather than null when their attributes
        // are absent.
        if (node.Attributes["panelBack"] != null)
        {
            m_panel_back = XmlAttrStr(node, "panelBack");
        }
        else
        {
            m_panel_back = string.Empty;
        }

        if (node.Attributes["panelBadge"] != null)
        {
            m_panel_badge = XmlAttrStr(node, "panelBadge");
        }
        else
        {
            m_panel_badge = string.Empty;
        }

        if (node.Attributes["badgeText"] != null)
        {
            m_badge_text = XmlAttrStr(node, "badgeText");
        }
        else
        {
            m_badge_text = string.Empty;
        }

        // Stats
        var nodes = node.SelectNodes("stat");
        // The Stats array is the same instance each time and is filled in place. For example, with
        // two stat children, slots 0 and 1 get localized names and values, and slots 2 and 3
        // become "none" and "0".
        for (int i = 0; i < m_stats.Length; ++i)
        {
            if (i < nodes.Count)
            {
                m_stats[i].Name = TextManager.getString(XmlAttrStr(nodes[i], "name_id"));
                m_stats[i].Value = TextManager.getString(XmlAttrStr(nodes[i], "value"));
            }
            else
            {
                m_stats[i].Name = "none";
                m_stats[i].Value = "0";
            }
        }

        return true;
    }

    /// <summary>
    /// Fake currency is counted on top of the real balance, and both prices must be covered. For
    /// example, a soft balance of 80 plus fake 30 covers a soft price of 100.
    /// </summary>
    public bool EnoughMoneyForBuy()
    {
        SaveManager save = SaveManager.instance;
        int realSoft = save.softCurrency + save.fakeSoftCurrency;
        int realHard = save.hardCurrency + save.fakeHardCurrency;
        return realSoft >= PriceSoft && realHard >= PriceHard;
    }

    /// <summary>
    /// Sets the fake balances to the prices rather than adding to them. EnoughMoneyForBuy then
    /// passes whenever both real balances are zero or more, because real plus price is at least the
    /// price.
    /// </summary>
    public void GiveImMoneyForBuy()
    {
        SaveManager save = SaveManager.instance;
        save.fakeSoftCurrency = PriceSoft;
        save.fakeHardCurrency = PriceHard;
    }
}

public class AirstrikePoints : MonoBehaviour
{
	public GameObject airstrikePlaneObject;
	public bool m_showGizmos = false;
    /// <summary>
    /// Holds the positions of all children, markers included, captured once in Start; children
    /// moved later are not tracked.
    /// </summary>
    private List<Vector3> m_points;
    /// <summary>
    /// Holds only children whose name contains "Marker"; their positions are also in m_points.
    /// </summary>
    private List<Transform> m_markerPoints;

    public List<Transform> markerPoints
    {
        get { return m_markerPoints; }
    }
	
    public void Start()
    {
        m_points = new List<Vector3>();
        m_markerPoints = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            m_points.Add(transform.GetChild(i).position);
            if (transform.GetChild(i).gameObject.name.Contains("Marker"))
            {
                m_markerPoints.Add(transform.GetChild(i));
            }
        }
    }

    /// <summary>
    /// Uses the requested aims in order first, then random child positions. For example, number 5
    /// with two aims gives aim 0, aim 1 and three random picks, which may repeat. The integer
    /// Random.Range excludes its upper bound, so each pick is a valid index. Start must have run
    /// first.
    /// </summary>
    public Vector3[] GenerateRandomPoints(int number, List<Transform> requested_aims)
    {
        Vector3[] generatedPoints = new Vector3[number];
        int trueAimsUsed = 0;
        for (int i = 0; i < number; i++)
        {
            if (requested_aims == null || requested_aims.Count <= trueAimsUsed)
            {
                generatedPoints[i] = m_points[Random.Range(0, m_points.Count)];
            }
            else
            {
                generatedPoints[i] = requested_aims[trueAimsUsed++].position;
            }
        }

        return generatedPoints;
    }

    private void OnDrawGizmos()
    {
        if (m_showGizmos)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform point = transform.GetChild(i);
                if (point.gameObject.name.Contains("Marker"))
                {
                    // Marker points are drawn in a half blend of red and white; all other points
                    // are drawn in cyan.
                    Gizmos.color = Color.Lerp(Color.red, Color.white, 0.5f);
                }
                else
                {
                    Gizmos.color = Color.cyan;
                }

                Gizmos.DrawSphere(point.position, 0.2f);
            }
        }
    }
}

public class AirstrikeScript : UseableButton
{
    /// <summary>
    /// Consumes the item and blocks this button's group before starting the strike. The group stays
    /// blocked until OnAirstrikeEnded is called.
    /// </summary>
    public override void UseItem()
    {
        base.UseItem();
        SetGroupAvailable(false);

        GameStatistics.addValue("airstrikes_used");
        // The analytics event is sent only while mission data exists; this script passes 0 as the
        // last argument and the medkit passes 1.
        if (SessionData.instance.missionData != null)
        {
            CFlurry.LogCustomEvent("FC_GAMEPLAY_ITEM_USED", SessionData.instance.missionData.id_string, SaveManager.instance.currentChapter.number, 0);
        }
		
        FakeStrike.StartStrike(this);

    }

    /// <summary>
    /// Makes every button in this group usable again.
    /// </summary>
    public void OnAirstrikeEnded()
    {
        SetGroupAvailable(true);
    }
}

public class MedikitScript : UseableButton
{
    /// <summary>
    /// Share of maximum health restored, in percent.
    /// </summary>
    public float cures_health_percent = 100;
    /// <summary>
    /// Healing speed, as a percent of the cure amount per second.
    /// </summary>
    public float percent_per_second = 20;
    private bool m_working = false;
    private int m_delta = 0;
    /// <summary>
    /// The health level where healing stops, fixed when the item is used.
    /// </summary>
    private float m_target_health = 0;

    /// <summary>
    /// At full health nothing happens and the item is not consumed.
    /// </summary>
    public override void UseItem()
    {
        PlayerBehaviour player = PlayerBehaviour.m_Instance;
        float maxHealth = Config.commonSettings.PlayerHealth;
        if (player.currentHealth < maxHealth)
        {
            base.UseItem();
            m_working = true;
            SetGroupAvailable(false);

            // Health first rises to at least half of the maximum. For example, with a maximum of
            // 100, health 30 and a 100 percent cure, health becomes 50 and the target is capped at
            // 100.
            if (player.currentHealth < 0.5f * maxHealth)
            {
                player.currentHealth = 0.5f * maxHealth;
            }

            m_target_health = player.currentHealth + maxHealth * (cures_health_percent / 100.0f);
            if (m_target_health > maxHealth)
            {
                m_target_health = maxHealth;
            }

            GameStatistics.addValue("medkits_used");
            if (SessionData.instance.missionData != null)
            {
                CFlurry.LogCustomEvent("FC_GAMEPLAY_ITEM_USED", SessionData.instance.missionData.id_string, SaveManager.instance.currentChapter.number, 1);
            }
        }
    }

    public override void Update()
    {
        // The base Update keeps the counter and the button state current while healing runs.
        base.Update();
        if (m_working)
        {
            if (PlayerBehaviour.m_Instance.currentHealth <= 0)
            { // if player is dead - cure will NOT work
                m_working = false;
                SetGroupAvailable(true);
                return;
            }
            // With max 100, a 100 percent cure and 20 percent per second, this adds 20 health per
            // second.
            PlayerBehaviour.m_Instance.currentHealth += Config.commonSettings.PlayerHealth * (cures_health_percent / 100.0f) * (percent_per_second * Time.deltaTime / 100.0f);
            // The last step is clamped so health lands exactly on the target, and then the group
            // is freed. Going from 50 to 100 at 20 per second takes 2.5 seconds.
            if (PlayerBehaviour.m_Instance.currentHealth >= m_target_health)
            {
                PlayerBehaviour.m_Instance.currentHealth = m_target_health;
                m_working = false;
                SetGroupAvailable(true);
            }
        }
    }
}

/// <summary>
/// A collection of UseableItem definitions built by the ItemCollection base from the node.
/// </summary>
public class Useable : ItemCollection<UseableItem>
{
    public Useable(XmlNode node)
        :
        base(node)
    {
    }
}

[RequireComponent(typeof(UIButton))]
public class UseableButton : MonoBehaviour
{
    /// <summary>
    /// Hides MonoBehaviour.enabled with a pass-through property, so reads and writes reach the same
    /// component flag.
    /// </summary>
    public new bool enabled
    {
        get { return base.enabled; }
        set { base.enabled = value; }
    }

    /// <summary>
    /// Group numbers whose buttons may currently be used. It is static, so it is shared by every
    /// button and outlives scenes; the Contains checks keep each group listed at most once.
    /// </summary>
    private static System.Collections.ArrayList AvailableGroups = new System.Collections.ArrayList(2);
    
    private UIButton m_button;
    private SpriteText m_value;
    private PackedSprite m_countBack;
    private int m_quantity;

    public UseableItem item;

    public int Group;

	public bool m_autoPurchasable;

    // -----------------------------------------------
    private void Awake()
    {
        m_button = GetComponent<UIButton>();
        m_button.SetInputDelegate(Button_InputDelegate);
        m_value = GetComponentInChildren<SpriteText>();
        m_countBack = transform.FindChild("count_back").GetComponent<PackedSprite>();
        // Starts at -1 so that the first Update rewrites the label even when the item's quantity
        // is zero.
        m_quantity = -1;
        // Group is read at this point, so it must be set in the inspector rather than later in
        // code.
        if (!AvailableGroups.Contains(Group))
        {
            AvailableGroups.Add(Group);
        }
    }

    // -----------------------------------------------
    private void Button_InputDelegate(ref POINTER_INFO ptr)
    {
        // Input is ignored while the button is disabled or the HUD controls are off, and only a
        // tap does anything.
        if (!m_button.enabled)
            return;

        if (!HUD_ControlsEventsHandling.Instance.GetEnabled())
            return;

        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            // This uses the count cached by the last Update. With none left, the buy popup opens
            // only if the HUD handler component is also enabled, which is a separate check from
            // GetEnabled.
            if (m_quantity > 0)
            {
                UseItem();
            }
            else
            {
                if( HUD_ControlsEventsHandling.Instance.enabled )
                    HUD_ControlsEventsHandling.Instance.ShowBuyItemPopup(this);
            }
        }
    }

    // -----------------------------------------------
    protected void SetGroupAvailable(bool available)
    {
        // Adding a group that is already listed, or removing one that is not, changes nothing.
        if (available)
        {
            if (!AvailableGroups.Contains(Group))
            {
                AvailableGroups.Add(Group);
            }
        }
        else if (AvailableGroups.Contains(Group))
        {
            AvailableGroups.Remove(Group);
        }
    }

    // -----------------------------------------------
    public virtual void UseItem()
    {
        // Removes the item from the saved backpack by ID; subclasses call this before applying
        // their own effect.
        SaveManager.backpack.ConsumeItem(item.ID);
    }

    // -----------------------------------------------
    public virtual void Update()
    {
        if (item == null)
        {
            return;
        }
        
        // The label is rewritten only when the count changes.
        if (m_quantity != item.quantity)
        {
            m_quantity = item.quantity;

            if (m_quantity > 0)
            {
                m_value.Text = m_quantity.ToString();
            }
            else
            {
                // At zero, the label shows "+" for auto-purchasable items and is blank otherwise.
                m_value.Text = m_autoPurchasable ? "+" : string.Empty;
            }
        }

        // Button state follows group availability every frame, so a block set by one button
        // disables all buttons in its group on their next Update.
        if (!AvailableGroups.Contains(Group))
        {
            SetControlState(false);
        }
        else
        {
            SetControlState(true);
            
        }
    }
    
    private void SetControlState(bool state)
    {
        m_button.SetControlState(state ?
            UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED);
    }

    public StoreItem GetStoreItem()
    {
        // Returns the first store entry with this item's ID that is marked gameplay_available, or
        // null if there is none; item must be set.
        List<StoreItem> storeIitems = Config.store.Items.FindAll(itm => itm.ID.Equals(item.ID));
        StoreItem storeItem = null;
        foreach (StoreItem itm in storeIitems)
        {
            if (itm.gameplay_available)
            {
                storeItem = itm;
                break;
            }
        }

        return storeItem;
    }

    protected void LogCustomEvent()
    {
    }
}

public class UseableItem : Item
{
    string m_assetFilename;
    int m_hud_slot;
    
    public string assetName
    {
        get { return m_assetFilename; }
    }

    public int hud_slot
    {
        get { return m_hud_slot; }
    }

    /// <summary>
    /// Looked up in the backpack on every read, so purchases and consumption show up at once; an
    /// item not in the backpack counts as zero.
    /// </summary>
    public int quantity
    {
        get
        {
            InventoryItem item = SaveManager.backpack.GetItemByID(ID);
            if (item == null)
            {
                return 0;
            }
            
            return item.Quantity;
        }
    }
					
    public override bool FromNode(XmlNode node)
    {
        base.FromNode(node);

        m_assetFilename = XmlAttrStr(node, "asset");
        m_hud_slot = XmlAttrInt(node, "hud_slot");
        
        return true;
    }

    /// <summary>
    /// Loads the asset named by the asset attribute from a Resources folder on every call,
    /// returning it as a GameObject asset.
    /// </summary>
    public Object GetPrefab()
    {
        return Resources.Load(m_assetFilename, typeof(GameObject));
    }
}
