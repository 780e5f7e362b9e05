/*
 * Appends timestamped lines to a log file, but only when the configuration marks a development
 * build. A lazily created singleton component holds the file path, which depends on the platform:
 * the Documents folder in the macOS editor, the app's persistent data folder on Android, and a
 * bare relative name elsewhere. Each log call opens the file in append mode, writes one line and
 * closes it again.
 */
using UnityEngine;
using System;
using System.IO;

public class Logger : MonoBehaviour {

	string m_saveFilename;

//======================================================================
// Singleton

	static Logger m_Instance;
	public static Logger instance
	{
		get
		{
			// Adding the component runs its Awake at once, so m_Instance, the path and the session
			// header are already set before the assignments below repeat them.
			if( m_Instance == null )
			{
				GameObject go = new GameObject("Logger");
				m_Instance = go.AddComponent<Logger>();
				
				if(Application.platform== RuntimePlatform.OSXEditor) {
					m_Instance.m_saveFilename = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/" + Const.LOG_FILENAME;
				}
				else if( Application.platform==RuntimePlatform.Android ) {
					m_Instance.m_saveFilename = Application.persistentDataPath + "/" + Const.LOG_FILENAME;
				}
				else {
					m_Instance.m_saveFilename = Const.LOG_FILENAME;
				}
			}
			return m_Instance;
		}
	}

//======================================================================
// Lifecycle

	// Use this for initialization
	void Awake()
	{
		if( m_Instance == null )
		{
			m_Instance = this;
					
			if(Application.platform== RuntimePlatform.OSXEditor) {
				m_Instance.m_saveFilename = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/" + Const.LOG_FILENAME;
			}
			else if( Application.platform==RuntimePlatform.Android ) {
				m_Instance.m_saveFilename = Application.persistentDataPath + "/" + Const.LOG_FILENAME;
			}
			else {
				m_Instance.m_saveFilename = Const.LOG_FILENAME;
			}
		}
		
		// The empty message writes a line holding only the timestamp and a tab, which marks the
		// start of a session in the file.
		log(string.Empty);
		log("Start session");
	}
	
//======================================================================
// API

	public static void log( string str ) {
		if( Configuration.Instance.IS_DEVELOPMENT_BUILD ) {
			using ( StreamWriter outfile = new StreamWriter(instance.m_saveFilename, true) ) {
				outfile.WriteLine(DateTime.Now.ToString() + "\t" + str);
			}
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
