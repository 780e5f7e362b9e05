/*
 * Editor test component whose context-menu commands log a localised string and the fields of one
 * achievement.
 */
using UnityEngine;

public class TestWeaponInfoManager : MonoBehaviour
{
	public string			m_weaponObjName;
	public string			m_partObjName;
	public WeaponsHelper.EPartType	m_partType;

	void Start()
	{
	}

	[ContextMenu("test1()")]
	void test1()
	{
		Debug.Log(TextManager.getString("string_id_2"));
	}

	[ContextMenu("test()")]
	void test()
	{
		AchievementsCollection coll = Config.achievementsCollection;

		AchievementItem item = coll.GetItemByID("ach1");

		// Logs only when an achievement with that id is found.
		if (item != null)
			Debug.Log("+++++ " + item.ID + " " + item.Name + " " + item.Value + " " + item.Description);
	}

	void Update()
	{
	}
}
