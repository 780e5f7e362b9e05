/*
 * Turns one mission XML node into a read-only record. The constructor reads every attribute once,
 * with defaults for the optional ones, and resolves the title and description keys to text through
 * TextManager. It also turns the cover and reward child nodes into CoverData and RewardData
 * objects. After construction every member is a plain getter over those fields, except locked,
 * which compares the chapter against the save each time it is read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

/// <summary>
/// One mission_list/mission node. Built while Config parses, so the constructor reads only the node
/// and the texts; locked asks the save lazily.
/// </summary>
public class MissionData
{
	public enum TimeLimit
	{
		NotUsed,
		Loose,
		Win
	}

	public MissionData(XmlNode node)
	{
		m_id = Item.XmlAttrStr(node, "id");
		m_location_id = Item.XmlAttrStr(node, "location_id");
		m_chapter_index = Item.XmlAttrInt(node, "chapter_index");
		m_isBoss = Utils.XmlAttrBool(node, "boss", false);
		m_title = TextManager.getString(Item.XmlAttrStr(node, "title"));
		m_description = TextManager.getString(Item.XmlAttrStr(node, "description"));
		string outro = Utils.XmlAttrStr(node, "description_outro", null);
		// When description_outro is absent, no text lookup happens and the outro is an empty
		// string.
		m_description_outro = outro != null ? TextManager.getString(outro) : string.Empty;
		// A missing recommended_weapon or preview_image gives an empty string, while the three
		// attributes below give null, so readers of voiceover_intro, voiceover_outro and hint_id
		// must test for null.
		m_recommendedWeaponID = Utils.XmlAttrStr(node, "recommended_weapon", string.Empty);
		m_previewImage = Utils.XmlAttrStr(node, "preview_image", string.Empty);
		m_voiceover_intro = Utils.XmlAttrStr(node, "voiceover_intro", null);
		m_voiceover_outro = Utils.XmlAttrStr(node, "voiceover_outro", null);
		m_hint_id = Utils.XmlAttrStr(node, "hint", null);

		// Enum.Parse is case-sensitive: "Loose" gives Loose, "loose" throws ArgumentException, and
		// a numeric string such as "2" gives Win; an absent attribute gives NotUsed.
		m_timeLimitType = (TimeLimit)Enum.Parse(typeof(TimeLimit), Utils.XmlAttrStr(node, "time_limit_type", "NotUsed"));
		// The invariant culture makes "1.5" read as 1.5 on any device locale; an absent attribute
		// gives 0.
		m_timeLimitValue = float.Parse(Utils.XmlAttrStr(node, "time_limit", "0"), CultureInfo.InvariantCulture);

		// Position ids are zero-based; 1 matches the default the player code uses without a mission.
		m_startPosition = int.Parse(Utils.XmlAttrStr(node, "start_position", "1"));
		// A value that is not a whole number throws FormatException here, as it does for
		// start_position, and the constructor fails with it.
		m_dispencerPosition = int.Parse(Utils.XmlAttrStr(node, "dispencer_position", "1"));
		m_dispencerAsset = Utils.XmlAttrStr(node, "dispencer_asset", null);

		// Wave names in play order, e.g. "m1_w1,m1_w2"; absent gives no waves.
		m_waves = Utils.XmlAttrStr(node, "waves", string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

		// Only direct children named cover match, and they are added in document order; with none,
		// covers stays the empty list created at the field.
		foreach (XmlNode cover in node.SelectNodes("cover"))
		{
			m_covers.Add(new CoverData(cover));
		}

		// SelectSingleNode gives null for a missing child, and that null is what RewardData
		// receives.
		m_reward_per_mission = new RewardData(node.SelectSingleNode("reward_per_mission"));
		m_reward_kill_ai = new RewardData(node.SelectSingleNode("reward_kill_ai"));
		m_reward_kill_boss = new RewardData(node.SelectSingleNode("reward_kill_boss"));
		m_reward_kill_vehicle = new RewardData(node.SelectSingleNode("reward_kill_vehicle"));
		m_reward_kill_heli = new RewardData(node.SelectSingleNode("reward_kill_heli"));
	}

	#region data
	private string m_id;
	private string m_location_id;
	private int m_chapter_index;
	private bool m_isBoss;
	private string m_title;
	private string m_description;
	private string m_description_outro;
	private string m_recommendedWeaponID;
	private string m_previewImage;
	private string m_voiceover_intro;
	private string m_voiceover_outro;
	private string m_hint_id;
	private TimeLimit m_timeLimitType;
	private float m_timeLimitValue;
	private int m_startPosition;
	private int m_dispencerPosition;
	private string m_dispencerAsset;
	private string[] m_waves;
	private List<CoverData> m_covers = new List<CoverData>();
	private RewardData m_reward_per_mission;
	private RewardData m_reward_kill_ai;
	private RewardData m_reward_kill_boss;
	private RewardData m_reward_kill_vehicle;
	private RewardData m_reward_kill_heli;

	public string id_string { get { return m_id; } }
	public string location_id { get { return m_location_id; } }
	public int chapter_index { get { return m_chapter_index; } }
	public bool isBossMission { get { return m_isBoss; } }
	public string title { get { return m_title; } }
	public string description { get { return m_description; } }
	public string description_outro { get { return m_description_outro; } }
	public string recommendedWeaponID { get { return m_recommendedWeaponID; } }
	public string previewImage { get { return m_previewImage; } }
	public string voiceover_intro { get { return m_voiceover_intro; } }
	public string voiceover_outro { get { return m_voiceover_outro; } }
	public string hint_id { get { return m_hint_id; } }
	public TimeLimit TimeLimitType { get { return m_timeLimitType; } }
	public float TimeLimitValue { get { return m_timeLimitValue; } }
	public int StartPosition { get { return m_startPosition; } }
	public int DispencerPosition { get { return m_dispencerPosition; } }
	public string DispencerAsset { get { return m_dispencerAsset; } }
	/// <summary>
	/// The getters hand out the stored array and list themselves, so a caller that changes them
	/// changes this mission.
	/// </summary>
	public string[] waves { get { return m_waves; } }
	public List<CoverData> covers { get { return m_covers; } }
	public RewardData reward_per_mission { get { return m_reward_per_mission; } }
	public RewardData reward_kill_ai { get { return m_reward_kill_ai; } }
	public RewardData reward_kill_boss { get { return m_reward_kill_boss; } }
	public RewardData reward_kill_vehicle { get { return m_reward_kill_vehicle; } }
	public RewardData reward_kill_heli { get { return m_reward_kill_heli; } }
	#endregion

	/// <summary>
	/// A mission of a later chapter than the player's stays locked; read from the save each time.
	/// </summary>
	public bool locked
	{
		// E.g. chapter_index 3 with save chapter 2 is locked, while 2 with 2 is open;
		// SaveManager.instance must exist whenever this is read.
		get { return m_chapter_index > SaveManager.instance.currentChapter.number; }
	}
}
