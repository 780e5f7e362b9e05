/*
 * Static helpers that map weapon part types to names and attachment points, and build weapon
 * GameObjects from configuration. createWeaponObject instantiates a weapon prefab from Resources
 * by its configured asset name. createWeaponInstanceObject then reads the part IDs saved for that
 * weapon, instantiates each part, parents it under the matching dummy transform, and finally calls
 * init on every part component. setPartForWeaponInstance changes the saved part list that the next
 * createWeaponInstanceObject call reads.
 */
using UnityEngine;
using LitJson;
using System;
using System.Collections.Generic;

public class WeaponsHelper : ScriptableObject
{
	/// <summary>
	/// Part types count from 0; PARTS_COUNT (7) serves only as a loop bound, and NONE is -1 so it
	/// lies outside that range.
	/// </summary>
	public enum EPartType 
	{
		NONE = -1,
		SCOPE,
		CLIP,
		UNDERBARREL,
		BUTTSTOCK,
		LASER_POINTER,
		SILENCER,
		POD,
		PARTS_COUNT,
	};

	private static string WEAPON_ASSET_PREFIX = "Weapon/";
	private static string WEAPONPART_ASSET_PREFIX = "WeaponPart/prefabs/";

	private static Dictionary<string,int> cp;

	public static string m_nonePartName = "none";
	
	/// <summary>
	/// Linear scan of the seven real types using case-sensitive Equals: Scope gives SCOPE, while
	/// scope or None give NONE.
	/// </summary>
	public static EPartType stringToPartType(string strType)
	{
		for(int i=0;  i<(int)EPartType.PARTS_COUNT; ++i)
		{
			if (partTypeToString((EPartType)i).Equals(strType))
			{
				return (EPartType)i;
			}
		}
		return EPartType.NONE;
	}

	public static string partTypeToString(EPartType type)
	{
		switch (type)
		{
			case EPartType.SCOPE: return "Scope";
			case EPartType.CLIP: return "Clip";
			case EPartType.UNDERBARREL: return "Underbarrel";
			case EPartType.BUTTSTOCK: return "Buttstock";
			case EPartType.LASER_POINTER: return "LaserPointer";
			case EPartType.SILENCER: return "Silencer";
			case EPartType.POD: return "Pod";
			case EPartType.NONE: return "None";
			default: return null;
		}
	}

	/// <summary>
	/// Case-insensitive, and any unrecognised text falls back to Gun, so a misspelt type silently
	/// becomes a gun.
	/// </summary>
	public static WeaponParameters.WeaponType WeaponTypeFromString(string str)
	{
		switch (str.ToLower())
		{
			case "gun": return WeaponParameters.WeaponType.Gun; 
			case "lts": return WeaponParameters.WeaponType.LTS; 
			case "launcher": return WeaponParameters.WeaponType.Launcher;
			case "shotgun": return WeaponParameters.WeaponType.Shotgun;
			case "sniperrifle": return WeaponParameters.WeaponType.SniperRifle;
			default: return WeaponParameters.WeaponType.Gun;
		}
	}


	/// <summary>
	/// Names of the child transforms on a weapon prefab where each part type attaches;
	/// createWeaponInstanceObject looks them up by these exact names.
	/// </summary>
	public static string getPartDummyName(EPartType type)
	{
		switch (type)
		{
			case EPartType.SCOPE: return "dummy_scope";
			case EPartType.CLIP: return "dummy_clip";
			case EPartType.UNDERBARREL: return "dummy_underbarrel";
			case EPartType.BUTTSTOCK: return "dummy_buttstock";
			case EPartType.LASER_POINTER: return "dummy_laserPointer";
			case EPartType.SILENCER: return "dummy_silencer";
			case EPartType.POD: return "dummy_pod";
			case EPartType.NONE: return "none";
			default: return null;
		}
	}

	/// <summary>
	/// Returns null and logs a message when the ID, the asset name or the prefab is missing.
	/// </summary>
	public static GameObject createWeaponObject(string weaponId)
	{
		CfgWeaponItem weaponItem = Config.weaponsCollection.GetItemByID(weaponId);
		if (weaponItem != null)
		{
			string assetFilename = weaponItem.assetFilename;
			if (assetFilename != null)
			{
				UnityEngine.Object weapon = Resources.Load(WEAPON_ASSET_PREFIX + assetFilename);
				if (weapon)
				{
					(weapon as GameObject).GetComponent<WeaponBehaviour>().m_weaponItemID = weaponId;
					// Instantiate copies the prefab, so the ID just set on the loaded prefab is
					// carried into the clone.
					return Instantiate(weapon) as GameObject;
				}
				else
				{
					Debug.Log("WeaponsHelper::getPartObjectInstance Weapon's Asset \"" + assetFilename + "\" not found");
				}
			}
			else
			{
				Debug.Log("WeaponsHelper::getPartObjectInstance Incorrect asset name for weaponId \"" +  weaponId + "\" not found");
			}
		}
		else
		{
			Debug.Log("WeaponsHelper::getWeaponObjectInstance Weapon object \"" + weaponId + "\" not found");
		}
		return null;
	}

	public static GameObject createPartObject(string partId)
	{
		string assetFilename = Config.weaponsPartsCollection.GetAssetNameByID(partId);
		if (assetFilename != null)
		{
			UnityEngine.Object partObject = Resources.Load(WEAPONPART_ASSET_PREFIX + assetFilename);
			if (partObject != null)
			{
				return Instantiate(partObject) as GameObject;
			}
			else
			{
				Debug.Log("WeaponsHelper::getPartObjectInstance Part's Asset \"" + assetFilename + "\" not found");
			}
		}
		else
		{
			Debug.Log("WeaponsHelper::getPartObjectInstance Part object \"" + partId + "\" not found");
		}
		return null;
	}

	/// <summary>
	/// Returns null rather than an empty array when the configuration is not loaded, the weapon is
	/// unknown, or none of its parts has the requested type.
	/// </summary>
	public static WeaponPartItem[] getPartsByType(string weaponId, EPartType type)
	{
		if (Config.weaponsPartsCollection == null || Config.weaponsCollection == null)
		{
			return null;
		}
		
		CfgWeaponItem weaponItem = Config.weaponsCollection.GetItemByID(weaponId);
		if (weaponItem != null)
		{
			string[] allPartsIDs = weaponItem.parts;
			if (allPartsIDs != null)
			{
				List<WeaponPartItem> partsByType = new List<WeaponPartItem>();
				foreach (string partId in allPartsIDs)
				{
					WeaponPartItem item =  Config.weaponsPartsCollection.GetItemByID(partId);
					if (item != null && item.type == type)
					{
						partsByType.Add(item);
					}
				}
				if (partsByType.Count > 0)
				{
					return partsByType.ToArray();
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Part IDs come from the saved weapon instance, not from the weapon's full part list. A part
	/// is skipped with a numeric log code when it is unknown, not allowed on this weapon, has no
	/// dummy name, its dummy is missing from the prefab, or its prefab fails to load.
	/// </summary>
	public static GameObject createWeaponInstanceObject(string weaponId)
	{
		GameObject weapon = createWeaponObject(weaponId);
		
		string[] allPartsIDs = SaveManager.weaponInstances.getPartsIDsByWeaponID(weaponId);
		if (weapon != null && allPartsIDs != null)
		{
			foreach (string partId in allPartsIDs)
			{
				WeaponPartItem currentItem = Config.weaponsPartsCollection.GetItemByID(partId);
				if (currentItem == null)
				{
					Debug.Log("1");
					continue;
				}

				if (!Config.weaponsCollection.GetItemByID(weaponId).hasPart(partId))
				{
					Debug.Log("2");
					continue;
				}
				string dummyName = getPartDummyName(currentItem.type);
				if (dummyName == null)
				{
					Debug.Log("3");
					continue;
				}
					
				Transform dummyObject = Utils.FindTransform(weapon.transform, dummyName);
				if (dummyObject == null)
				{
					Debug.Log("4");
					continue;
				}
					
				GameObject partObject = createPartObject(partId);
				if (partObject == null)
				{
					Debug.Log("5");
					continue;
				}					
				
				// Zero local position and identity rotation place the part exactly at the dummy's
				// pivot and orientation.
				partObject.transform.parent = dummyObject;
				partObject.transform.localPosition = Vector3.zero;
				partObject.transform.localRotation = Quaternion.identity;
			}
		}
		if (weapon == null)
		{
			return null;
		}
		// Runs after all parts are attached, so init sees the finished hierarchy, including any
		// parts built into the prefab.
		WeaponPartBehaviour[] allParts = weapon.GetComponentsInChildren<WeaponPartBehaviour>();
		if (allParts != null)
		{
			foreach (WeaponPartBehaviour part in allParts)
			{
				part.init();
			}
		}
		return weapon;
	}

	/// <summary>
	/// Only replaces parts: every installed part of the same type is swapped for partId, and if
	/// none of that type is installed nothing is added. An unknown weapon or part ID leaves the
	/// instance unchanged.
	/// </summary>
	public static void setPartForWeaponInstance(string weaponId, string partId)
	{
		WeaponInstanceItem weaponInstance = SaveManager.weaponInstances.GetItemByID(weaponId);
		WeaponPartItem currentItem = Config.weaponsPartsCollection.GetItemByID(partId);
		if (weaponInstance != null && currentItem != null)
		{
			string[] allPartsIds = weaponInstance.parts;
			if (allPartsIds != null)
			{
				foreach (string instancePartId in allPartsIds)
				{
					WeaponPartItem itemForRemove = Config.weaponsPartsCollection.GetItemByID(instancePartId);
					if (itemForRemove == null)
					{
						continue;
					}
					if (itemForRemove.type == currentItem.type)
					{
						weaponInstance.replacePart(itemForRemove.ID, partId);
					}
					
				}
			}
		}
	}
}
