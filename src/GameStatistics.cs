/*
 * Static helpers that update saved statistics through SaveManager. After each change they report
 * progress toward configured achievements whose stat ID matches. addKillByWeapon maps a weapon
 * type to its kill counter, and reportAcievements re-sends progress for every achievement.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameStatistics : MonoBehaviour
{
    #region PublicMethods

    public static  void     addValue( string id ) {
		addValue (id, 1);
	}

	public static  void     setValue( string id, int val ){
		// Only raises a stat: with 5 stored, setValue 3 is ignored, while setValue 8 stores 8 and
		// checks achievements.
		int prevVal = SaveManager.gameStatistic.getStatisticValue(id);
		if (prevVal < val) {
			SaveManager.gameStatistic.setStatisticValue(id, val); 
			checkAchievements(id, prevVal, val);
		}
	}
	
	public static  int      getValue( string id){
		return SaveManager.gameStatistic.getStatisticValue(id);
	}

	public static  void     addValue( string id, int val ) {
		int prevVal = SaveManager.gameStatistic.getStatisticValue(id);
		int newVal  = SaveManager.gameStatistic.addStatisticValue(id, val);
		checkAchievements(id, prevVal, newVal);
	}

	/// <summary>
	/// Weapon types without a case leave all counters unchanged.
	/// </summary>
	public static void addKillByWeapon(WeaponParameters.WeaponType weaponType)
	{
		switch (weaponType) {
		case WeaponParameters.WeaponType.Gun:
			GameStatistics.addValue ("kills_with_assaultrifle");
			break;
		case WeaponParameters.WeaponType.Launcher:
			GameStatistics.addValue ("kills_with_gl");
			break;
		case WeaponParameters.WeaponType.Shotgun:
			GameStatistics.addValue ("kill_with_shotgun");
			break;
		case WeaponParameters.WeaponType.SniperRifle:
			GameStatistics.addValue ("kill_with_sniperrifle");
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Logs an earned event for every achievement already reached, on each call, not just newly
	/// reached ones.
	/// </summary>
	public static void reportAcievements(){
		Debug.Log ("Report achievements");
		List<AchievementItem> items = Config.achievementsCollection.Items;
		foreach (var item in items) {
			int val = item.Value;
			int curVal = getValue(item.StatID);
			if(val <= curVal){
				Debug.Log("ACHIEVEMENT EARNED = " + item.Name);
				CFlurry.LogCustomEvent("FC_ACHIEVEMENT_EARNED", item.Name, SaveManager.instance.currentChapter.number);
			}
			float progress = 100;
			if(val != 0 && curVal < val){
				progress = ((float)curVal/(float)val) * 100f;
			}
			GlobalManager.instance.ReportAchievement(item.AchievementId, progress);
			Debug.Log("Name = " + item.Name + "TargetValue = " + val + "  CurrentValue = " + curVal + "  Percent = " + progress);
		}
	}

	#endregion
	
	#region PrivateMethods

	/// <summary>
	/// Only achievements with a target above prevVal are touched, so one already passed is not
	/// reported again. With target 10 and prev 4, new 7 reports 70 percent, while new 12 logs the
	/// earned event and reports 100.
	/// </summary>
	private static void checkAchievements(string statId, int prevVal, int newVal){
		List<AchievementItem> items = Config.achievementsCollection.Items;
		
		foreach(var item in items){
			if(item.StatID == statId){
				int val = item.Value;
				if(val > prevVal){
					if(val <= newVal ){
						CFlurry.LogCustomEvent("FC_ACHIEVEMENT_EARNED", item.Name, SaveManager.instance.currentChapter.number);
						Debug.Log("ACHIEVEMENT EARNED = " + item.Name);
					}
					float progress = 100;
					if(val != 0 && newVal < val){
						progress = ((float)newVal/(float)val) * 100f;
					}
					GlobalManager.instance.ReportAchievement(item.AchievementId, progress);
				} else {
					continue;
				}
			}
		}
	}
	#endregion
}
