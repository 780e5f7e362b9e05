using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System;

/// <summary>
/// Locale definition. Has all the strings for a single locale in a way that can be quickly searched at runtime.
/// </summary>
public class Locale
{
	private string m_localeId;                                    ///< locale ID
	// We use a Hashtable instead of a Dictionary so that all calls with an invalid key get a Null value.
 	// If we used a Dictionary, a call with an invalid key would need to be wrapped in a try/catch block.
	private Hashtable m_strings = new Hashtable();  ///< contains all the strings in this locale
	
	/// <summary>
	/// Constructor. Parse the XML document and initializes the object for this locale.
	/// </summary>
	public Locale (XmlNode node)
	{
		// Unlike string nodes, a locale node without "id" throws here.
		m_localeId = node.Attributes["id"].Value; //It's faster to access the Attributes directly
		string strId;
		string strText;
		XmlNodeList stringNodes = node.SelectNodes("string");
		foreach(XmlNode sNode in stringNodes) {
			// String nodes missing either attribute are skipped silently rather than failing the
			// whole locale.
			if(sNode.Attributes["id"] == null || sNode.Attributes["text"] == null) {
				continue;
			}
			strId = sNode.Attributes["id"].Value;
			strText = sNode.Attributes["text"].Value;
			// When an id repeats, the first text wins and later duplicates are ignored.
			if(!m_strings.ContainsKey(strId)){
				m_strings.Add(strId, strText);
			}
		}
	}
	
	/// <summary>
	/// Returns the locale's id.
	/// </summary>
	public string localeId
	{
		get { return m_localeId; }
	}
	
	/// <summary>
	/// Returns the localized string with the specified id, or the id if the string can't
	/// be found in this locale.
	/// </summary>
	public string getText(string id)
	{
		// A missing key falls back to returning the id itself, so callers always get non-null
		// text.
		if(!m_strings.ContainsKey(id)) {
			return id;
		}
		return (string)m_strings[id];
	}
}


/// <summary>
/// Controls strings localization.
/// </summary>
public class TextManager : MonoBehaviour {
	
	private static TextManager m_Instance = null;	
	
	private Locale m_currentLocale = null;                            ///< current locale, holds localized strings
	private List<Locale> m_localesList = null;                        ///< holds all locales that we found in the xml file
	private string m_currentLocaleId = "en";
	
	/// <summary>
	/// Returns an instance of TextManager, singleton pattern.
	/// </summary>
	public static TextManager instance
	{
		get {
			if(m_Instance == null) {
				//create a game object, add the component to it, keep it forever
				GameObject go = new GameObject("TextManager");
				DontDestroyOnLoad(go);
				m_Instance = go.AddComponent<TextManager>();
			}

			return m_Instance;
		}
	}

	public string currentLocaleId {get {return m_currentLocaleId;}}
	public List<Locale> localesList {get {return m_localesList;}}
	
	/// <summary>
	/// Called by Unity.
	/// </summary>
	void Awake()
	{
		//get all defined locales
		Const.InitDlcIfNeeded();
		// The package XML is parsed first and then unloaded; only the parsed Locale objects are
		// kept.
		Parse(DLC_Manager.instance.GetPackageXML("modwarsniper_strings.xml"));
		DLC_Manager.instance.UnloadXML("modwarsniper_strings.xml");
		// Locales must be parsed before this call, because setLocale searches the parsed list.
		updateSystemLocale();
	}
	
	/// <summary>
	/// Parses the LocaleFile XML document, creates all the Locale's and builds the defined locales array.
	/// </summary>
	void Parse(XmlDocument doc)
	{
		if(m_localesList == null) {
			m_localesList = new List<Locale>();
		}else {
			// The list is cleared in place, so references returned by localesList stay valid
			// across reloads.
			m_localesList.Clear();
		}
		XmlNodeList nodes = doc.SelectNodes("modwarsniper_strings/locale");
		foreach(XmlNode node in nodes) {
			m_localesList.Add(new Locale(node));
		}
	}
    
    /// <summary>
    /// Reloads the strings if the server delivered changes.
    /// </summary>
    public bool ApplyServerChangesIfAny()
    {
		bool res = DLC_Manager.instance.ApplyServerChangesIfAny();
		if(res)
		{
			Parse(DLC_Manager.instance.GetPackageXML("modwarsniper_strings.xml"));
			DLC_Manager.instance.UnloadXML("modwarsniper_strings.xml");
			// The current locale is picked again from the newly parsed list.
			setLocale(m_currentLocaleId);
		}
		return res;		
    }
	
	/// <summary>
	/// Sets the locale. If setting fails, locale is unaffected.
	/// </summary>
	/// <returns>
	/// Returns whether the locale was changed or not. Fails if the locale ID is not defined in the xml global string file.
	/// </returns>
	public bool setLocale(string id)
	{
		Debug.Log("Locale is " + id);
		
		foreach(Locale l in m_localesList) {
			if (l.localeId.Equals(id) == true) {
				m_currentLocale = l; // Set current locale
				m_currentLocaleId = id;				
				Debug.Log("Locale " + m_currentLocaleId + " found");
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns the string with the specified ID in the current locale.
	/// </summary>
	public static string getString (string id)
	{
		// Touching instance creates the manager on first use, and its Awake loads the strings.
		if(instance.m_currentLocale != null) {
			return instance.m_currentLocale.getText(id);
		}
		return id;
	}
	
	/// <summary>
	/// Sets the locale to the device's current system locale, or a default locale if the system
	/// locale is not defined in the xml string file.
	/// </summary>
	private void updateSystemLocale()
	{
		// SystemLanguage names such as "English" are used as locale ids, so XML ids must match
		// these enum names exactly.
		if(!setLocale(Application.systemLanguage.ToString())){
			// If "English" is also missing, both calls fail and getString returns ids unchanged.
			setLocale("English");
		}
	}
}
