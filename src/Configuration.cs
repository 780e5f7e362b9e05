/*
 * Build-wide settings live in a ScriptableObject asset that Instance loads from Resources on first
 * use and then caches.
 */
using UnityEngine;

public class Configuration : ScriptableObject
{
	public bool IS_DEVELOPMENT_BUILD = true;
	
	private static Configuration s_instance = null;
	public static Configuration Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = Resources.Load("Configuration") as Configuration;
			}
			return s_instance;
		}
	}
}
