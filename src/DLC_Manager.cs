/*
 * Keeps one lazily created manager that lists downloadable XML packages in a table of contents
 * (TOC) and updates them from a server by polling. The TOC is read from an encrypted cache file,
 * or seeded from its XML when no cache exists. StartUpdatingFromServer fetches the TOC first;
 * ServerUpdateLoop, re-invoked every interval while updating, compares checksums to choose which
 * packages need a download, then fetches them one at a time in list order. Downloaded content is
 * only written after the flow reaches UPD_COMPLETE and ApplyServerChangesIfAny is called. Init
 * must run first, because every cache path is built from the static folder name it stores.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Xml;
using System.IO;

public class DLC_Manager : MonoBehaviour {

	public const string DLC_CACHE_DIR			= "dlc_cache";

	/// <summary>
	/// Seconds between polls of ServerUpdateLoop, and the delay before the first poll.
	/// </summary>
	private const float UPDATE_LOOP_FUNCTION_INTERVAL	= 0.3f;

	private static DLC_Manager m_Instance;

	private TableOfContents m_TOC;
	/// <summary>
	/// Package name mapped to its CacheableServerXML, one entry per TOC package, built in Init.
	/// </summary>
	private Hashtable m_currentPackages;

	/// <summary>
	/// Names passed to the last StartUpdatingFromServer call; ApplyServerChangesIfAny later marks
	/// all of them as cached.
	/// </summary>
	private string[] m_packagesRequested;
	/// <summary>
	/// Only the requested packages whose checksums show newer content; they are downloaded in list
	/// order.
	/// </summary>
	private ArrayList m_packagesPending;
	/// <summary>
	/// Index into m_packagesPending of the download being polled.
	/// </summary>
	private int m_currPendingCounter;

	/// <summary>
	/// Static because the static ConstructCacheFilenameforPackage reads it.
	/// </summary>
	private static string m_cacheFolderName;

	private string m_tocURL;
    private string m_serverURL;

	private UpdateFlowState m_updateFlowState;

    public static DLC_Manager instance {

		get {

			if (m_Instance == null) {

				// DontDestroyOnLoad keeps the object, and with it the Invoke-scheduled update
				// loop, alive across scene loads.
				GameObject go = new GameObject("DLC_Manager");
                DontDestroyOnLoad(go);
				m_Instance = go.AddComponent<DLC_Manager>();
			}

			return m_Instance;
		}
	}

	public bool isUpdating {
		get { 
			// IDLE, FAILED and COMPLETE all count as not updating, so a new update may start from
			// any of them.
			return m_updateFlowState == UpdateFlowState.UPD_LOAD_TOC || m_updateFlowState == UpdateFlowState.UPD_LOAD_FILES ; 
		}
	}

	// Initializes the DCL managen based on a TOC file stored in the cache
	public void Init(string tocFilename,string tocURL,string serverURL, string cacheFolderName) {
		
		// Must be set before the TableOfContents is built, since its constructor builds the cache
		// path from this name.
		m_cacheFolderName	= cacheFolderName;

		m_tocURL			= tocURL;
        m_serverURL         = serverURL;

		m_TOC				= new TableOfContents(tocFilename);
		// On failure m_currentPackages stays null but m_TOC is set, so isInitialized is still
		// true; callers therefore also check m_TOC.isInitialized.
		if (!m_TOC.isInitialized) return;

		m_currentPackages	= new Hashtable();
		foreach (TableOfContents.PackageData pd in m_TOC.m_packagesData.Values) {
			// Each package starts with its cached checksum from the TOC; keys come from the TOC's
			// own keys, so Add never meets a duplicate.
			m_currentPackages.Add(pd.name, new CacheableServerXML(pd.name, pd.cache_checksum, true, null));
		}
	}

	public bool isInitialized {
		get {
			return m_TOC != null;  
		}
	}

	public XmlDocument GetPackageXML(string package_name) {

		if (m_currentPackages != null) {
			// The Hashtable indexer yields null for an unknown name, so an unknown package returns
			// null.
			CacheableServerXML package_xml = m_currentPackages[package_name] as CacheableServerXML;
			if (package_xml != null && package_xml.XmlDoc != null) {
				return package_xml.XmlDoc;
			}
		}
		return null;
	}

	public void UnloadXML(string package_name) {

		if (m_currentPackages != null) { 
			CacheableServerXML package_xml = m_currentPackages[package_name] as CacheableServerXML;
			if (package_xml != null) {
				package_xml.UnloadDoc();
			}
		}
	}

	// Clears the cache including the TOC file
	public void ClearCache() {

		// Nothing exists to clear before Init or when the TOC failed to load.
		if (m_TOC == null || m_currentPackages == null) return;

		m_TOC.ClearCache();
		foreach (CacheableServerXML package_xml in m_currentPackages.Values) {
			package_xml.ClearCache();	
		}

		// Dropping the pending lists and cancelling the scheduled poll stops any flow in progress;
		// IDLE lets a new update start.
		m_packagesPending		= null;
		m_packagesRequested		= null;
		m_updateFlowState		= UpdateFlowState.UPD_IDLE;
		CancelInvoke("ServerUpdateLoop");
	}

	// Updates the given packages from an UPdate server. --> El http request inicial (TOC) lo hace aca.
	// Once they are updated the user need to explicitly call the ApplyUpdate() function to have the
	// new content available
	public void StartUpdatingFromServerAll() {

		if (!isInitialized) return;
		if (!m_TOC.isInitialized) return;
		if (isUpdating) return;
		// A finished but not yet applied download blocks a new full update;
		// ApplyServerChangesIfAny resets the state to IDLE.
		if (m_updateFlowState == UpdateFlowState.UPD_COMPLETE) return;


		string[] package_names = new string[m_TOC.m_packagesData.Count];
		m_TOC.m_packagesData.Keys.CopyTo(package_names,0);

		StartUpdatingFromServer(package_names);
	}

	public void StartUpdatingFromServer(string[] packages) {

        if (!isInitialized) return;
        if (!m_TOC.isInitialized) return;
        if (isUpdating) return;

		m_packagesRequested	= packages;
		m_updateFlowState	= UpdateFlowState.UPD_LOAD_TOC;

		// The list is reused across runs and is cleared once the new TOC has been applied.
		if (m_packagesPending == null)
			m_packagesPending = new ArrayList(m_packagesRequested.Length);

		m_TOC.StartServerUpdate(m_tocURL);
		// Schedules only the first poll; ServerUpdateLoop reschedules itself while isUpdating
		// holds.
		Invoke("ServerUpdateLoop",UPDATE_LOOP_FUNCTION_INTERVAL);
	}

    /// returns true if success
	public bool ApplyServerChangesIfAny() {

		// In the Windows editor this returns false and leaves the state at UPD_COMPLETE.
		if (Application.platform == RuntimePlatform.WindowsEditor) return false;

        if(m_updateFlowState != UpdateFlowState.UPD_COMPLETE) return false;

		// Reset first so a later update can start.
		m_updateFlowState				= UpdateFlowState.UPD_IDLE;

		// We automatically write the corresponding package files as well
		foreach (CacheableServerTextDocument package_xml in m_packagesPending) {
			package_xml.ApplyServerChangesIfAny();
		}

		// Sets the cache checksum for every requested name, including packages that needed no
		// download.
		m_TOC.UpdateLocalVersionCounters(m_packagesRequested);

		return true;
	}

	/// <summary>
	/// A state machine polled through Invoke: each call checks whether the current download has
	/// finished and moves on by at most one step.
	/// </summary>
	private void ServerUpdateLoop() {
		
		switch (m_updateFlowState) {

			case UpdateFlowState.UPD_LOAD_TOC:

				// While the TOC download is still running nothing changes, and the poll is simply
				// rescheduled.
				if (!m_TOC.isUpdating) {

					// Applying the downloaded TOC refreshes the server checksums that the
					// selection below compares.
					if (m_TOC.ApplyServerChangesIfAny()) {
						m_packagesPending.Clear();

						// Iterate over all packages that have requested update and check it it's really need
						// i.e. the TOC indicates a newer version
						foreach (string package_name in m_packagesRequested) {

							TableOfContents.PackageData pd = m_TOC.m_packagesData[package_name] as TableOfContents.PackageData;
							CacheableServerXML package_xml = m_currentPackages[package_name] as CacheableServerXML;
							if (pd != null && package_xml != null) {
								// A package needs a download if the server checksum differs from
								// the cached one, or if it still holds default content that
								// differs from the server. Example: server "b", cache "a" is
								// queued; server, cache and default all "a" with status ST_DEFAULT
								// is skipped.
								if (pd.server_checksum != pd.cache_checksum || 
									(package_xml.status == CacheableServerTextDocument.PackageStatus.ST_DEFAULT && pd.server_checksum != pd.default_checksum) ) {
									m_packagesPending.Add(package_xml);
								}
							} 
							else {
								DebugLogError("[DLC_Manager] Package requested for updated is not contained in TOC or not loaded; ignoring");
							}
						}
						if (m_packagesPending.Count > 0) {
							m_currPendingCounter	= 0;
							CacheableServerTextDocument package_xml	= m_packagesPending[m_currPendingCounter] as CacheableServerTextDocument; 
							string package_filename					= package_xml.filename;
							// The TOC is looked up by the package's filename, which works because
							// packages were created with their TOC name.
							TableOfContents.PackageData pd			= m_TOC.m_packagesData[package_filename] as TableOfContents.PackageData;	
							// The download URL is the server URL plus "/" plus the package's
							// server_address, and the expected checksum is passed along.
							package_xml.StartServerUpdate(m_serverURL +"/"+ pd.server_address,pd.server_checksum);
							m_updateFlowState					= UpdateFlowState.UPD_LOAD_FILES;
						}
						else {
							// We dont contact the server for nothing!
							m_updateFlowState = UpdateFlowState.UPD_IDLE;
						}
						
					}
					else {
						DebugLog("[DLC_Manager] Failed to update server cahnges for TOC; Aborting update flow");
						m_updateFlowState		= UpdateFlowState.UPD_FAILED;
					}
				}
			break;

			case UpdateFlowState.UPD_LOAD_FILES:
				CacheableServerTextDocument current_package_xml = m_packagesPending[m_currPendingCounter] as CacheableServerTextDocument;
				if (!current_package_xml.isUpdateInProgress) {
					// Downloads run one after another. Example with 3 pending: the counter goes 0,
					// 1, 2, and reaching 3 sets UPD_COMPLETE.
					if (current_package_xml.hasValidServerUpdate) {
						m_currPendingCounter++; 
						if (m_currPendingCounter < m_packagesPending.Count) {
							CacheableServerTextDocument package_xml	= m_packagesPending[m_currPendingCounter] as CacheableServerTextDocument; 
							string package_filename					= package_xml.filename;
							TableOfContents.PackageData pd			= m_TOC.m_packagesData[package_filename] as TableOfContents.PackageData;	
							package_xml.StartServerUpdate(m_serverURL +"/"+ pd.server_address,pd.server_checksum);
						}
						else {
							m_updateFlowState = UpdateFlowState.UPD_COMPLETE;
						}
					}
					else {
						DebugLog("[DLC_Manager] Update from server failed for file "+current_package_xml.filename+" - Aborting update flow");
						// One failed file stops the whole flow, and the remaining packages are not
						// fetched.
						m_updateFlowState = UpdateFlowState.UPD_FAILED;
					}
				}
			break;
		}

		// Only LOAD_TOC and LOAD_FILES reschedule, so IDLE, FAILED and COMPLETE end the loop.
		if (isUpdating) {
			Invoke("ServerUpdateLoop",UPDATE_LOOP_FUNCTION_INTERVAL);
		}
	}
	
	/// <summary>
	/// Path to the read-only packages shipped with the build; on Android it is a jar URL into the
	/// APK assets, and other platforms get null.
	/// </summary>
	public static string ConstructDefaultFilenameforPackage(string package_name) {

		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
			return Application.dataPath + "/StreamingAssets/DLC/" + package_name;
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
			return Application.dataPath + "/Raw/DLC/" + package_name;
		else if (Application.platform == RuntimePlatform.Android)
			return "jar:file://"+Application.dataPath+"!/assets/DLC/"+package_name;
		else 
			return null;
	}	

	/// <summary>
	/// Writable cache location for each platform, with the directory created if it is missing. On
	/// Android it is the app files directory, without DLC_CACHE_DIR or the folder name.
	/// </summary>
	public static string ConstructCacheFilenameforPackage(string package_name) {
		
		string path = null;

		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
			path = Application.dataPath +"/../"+ DLC_CACHE_DIR + "/"+m_cacheFolderName+"/";
		else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			string personal_path =  System.Environment.GetFolderPath (System.Environment.SpecialFolder.Personal);
			path = personal_path + "/../Library/Caches/"+ DLC_CACHE_DIR + "/"+m_cacheFolderName+"/";
		}
		else if (Application.platform == RuntimePlatform.Android) {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                using (AndroidJavaObject jo		= jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                    using (AndroidJavaObject files_dir		= jo.Call<AndroidJavaObject>("getFilesDir")) {
                        path 				= files_dir.Call<string>("getPath");
                    }
                }
            }
		}

		if (!Directory.Exists(path)) {
			Directory.CreateDirectory(path);
			DebugLog("Created directory: "+path);
		}

		return path +"/"+ package_name;
	}

	public static void DebugLogError(string message) {
		DebugLog("[ERROR] "+message);
	}

	private static string m_debugString = "";
	/// <summary>
	/// Entries build up for the whole session and are shown by DrawDebugGUI when "Display Log" is
	/// toggled on.
	/// </summary>
	public static void DebugLog(string message) {
		m_debugString += "* "+message+"\n";
	}

	public string InfoString() {

		if (m_TOC == null || !m_TOC.isInitialized) {
			return "DLC: not initialized";
		}

		string info = "\nDLC state:" + m_updateFlowState + "\n";
		info += "TOC URL: " + m_tocURL;
		return info;
	}

	/// <summary>
	/// Holds, per package, the name, server address and three checksums: the server one (latest),
	/// the cached one (content now in the cache) and the default one (content shipped with the
	/// build).
	/// </summary>
	private class TableOfContents {

		public class PackageData {
			public string name;
			public string server_address;
			public string server_checksum;
			public string cache_checksum;
			public string default_checksum;

			/// <summary>
			/// Writes exactly five lines in a fixed order; Pop reads them back in the same order,
			/// so the two must change together.
			/// </summary>
			public void Push(StreamWriter stream) {
				stream.WriteLine(name);
				stream.WriteLine(server_address);
				stream.WriteLine(server_checksum);
				stream.WriteLine(cache_checksum);
				stream.WriteLine(default_checksum);
			}

			public void Pop(StreamReader stream) {
				name				= stream.ReadLine();
				server_address		= stream.ReadLine();
				server_checksum		= stream.ReadLine();
				cache_checksum		= stream.ReadLine();
				default_checksum	= stream.ReadLine();
			}
		}

		private const string TOC_CACHE_FILENAME		= "toc_.dat";
		private const string TOC_ROOT_ELEMENT		= "tableOfContents";

        private const string ENCRYPTION_KEY       = "CHANGEME";

		private string m_tocFilename;
		/// <summary>
		/// The TOC XML, checked for the tableOfContents root element and downloaded through
		/// StartServerUpdate.
		/// </summary>
		private CacheableServerXML m_TocXml;

		/// <summary>
		/// Package name mapped to PackageData; public so DLC_Manager reads it directly.
		/// </summary>
		public Hashtable m_packagesData;

		public TableOfContents(string tocFilename) {
			
			m_tocFilename				= tocFilename;
			m_packagesData				= new Hashtable();
			m_TocXml					= new CacheableServerXML(m_tocFilename, null, false, TOC_ROOT_ELEMENT);

			// The cache file wins. Only when it is missing or unreadable is the data seeded from
			// the XML as default content, and then written back to the cache.
			if (!ReadLocalCache()) {
				
				if (UpdateFromXml(m_TocXml.XmlDoc,true)) {
					m_debugStatus = "Initialized from XML (status="+m_TocXml.status+")";	
					WriteLocalCache();
				}
				else {
					m_debugStatus = "Failed to initialize";
				}
			}
		}

		public string Filename {
			get {
				return m_tocFilename;
			}
		}

		public bool isInitialized {
			get {
				// Depends only on the XML document being present, not on whether the cache file
				// was read.
				return (m_TocXml != null && m_TocXml.XmlDoc != null);
			}
		}

		public bool isUpdating {	// return true if a server connection is taking place
			get {
				if (m_TocXml == null) return false;
				return m_TocXml.isUpdateInProgress;
			}
		}
	
		/// <summary>
		/// Rebuilds the entries from the current XML as default content and rewrites the cache
		/// file.
		/// </summary>
		public void ClearCache() {
			m_TocXml.ClearCache();
			m_packagesData.Clear();
			UpdateFromXml( m_TocXml.XmlDoc,true );
			WriteLocalCache();
		}


		private string m_debugStatus;

		// Reads the contents of a local TOC file
		private bool ReadLocalCache() {
			
			string filename				= DLC_Manager.ConstructCacheFilenameforPackage(TOC_CACHE_FILENAME);

			m_packagesData.Clear();

			FileStream cache_in				= null;
            StreamReader in_stream			= null;

			try {
                if (!File.Exists(filename)) return false;

                cache_in = new FileStream(filename, FileMode.Open);
                System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();
                byte[] keyByte                   = System.Text.ASCIIEncoding.ASCII.GetBytes(ENCRYPTION_KEY);
                // Decrypts with the same DES key and IV setup that WriteLocalCache encrypts with,
                // so the two must stay matched.
                in_stream = new StreamReader(new System.Security.Cryptography.CryptoStream( cache_in,
                                                                                            des.CreateDecryptor(keyByte, keyByte),
                                                                                            System.Security.Cryptography.CryptoStreamMode.Read));

                // Reads five-line records until the stream ends; a duplicate name makes Add throw,
                // which lands in the catch below.
                while( in_stream.EndOfStream == false ) {
					PackageData pd		= new PackageData();
					pd.Pop(in_stream);
					m_packagesData.Add(pd.name,pd);
				}

                in_stream.Close();
				cache_in.Close();
                m_debugStatus = "Initialized from cache";
			}
			catch (Exception e) {
				DebugLogError("[DLC_Manager] Exception reading TOC cache: "+e.Message);
                if( m_packagesData != null ) m_packagesData.Clear();
                if( in_stream != null ) in_stream.Close();
                if( cache_in != null ) cache_in.Close();
                // The unreadable file is deleted and ClearCache rebuilds the data from XML and
                // writes a new cache.
                File.Delete(filename);
                ClearCache(); // corrompido. re-initialize
				return false;
			}

			return true;
		}

		private bool WriteLocalCache() {

			FileStream cache_out			= null;
            StreamWriter out_stream			= null;

            try {
                string filename = DLC_Manager.ConstructCacheFilenameforPackage(TOC_CACHE_FILENAME);
                if (File.Exists(filename)) File.Delete(filename);

                cache_out = new FileStream(filename, FileMode.Create);
                System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();
                byte[] keyByte                   = System.Text.ASCIIEncoding.ASCII.GetBytes(ENCRYPTION_KEY);
                out_stream = new StreamWriter(new System.Security.Cryptography.CryptoStream( cache_out,
                                                                                 des.CreateEncryptor(keyByte, keyByte),
                                                                                 System.Security.Cryptography.CryptoStreamMode.Write));

                // Records go out in Hashtable order, which is fine because the reader keys them by
                // name.
                foreach (PackageData pd in m_packagesData.Values) {
                    pd.Push(out_stream);
                }

                // Closing the writer closes the CryptoStream, which writes the final encrypted
                // block; without it the file could not be decrypted.
                out_stream.Close();
                cache_out.Close();
			} 
			catch (IOException ioe) {
				DebugLogError("[DLC_Manager] Failed to push TOC data "+ioe.Message);
				if (out_stream != null) out_stream.Close();
				if (cache_out != null) cache_out.Close();
				return false;
			}
		
			return true;
		}

		// Called once this object has finished the update request to the server
		/// returns true if success
		public bool ApplyServerChangesIfAny() {

			// Short-circuits: the XML is parsed only if the download was applied, and the cache is
			// rewritten only when both steps succeed.
			bool result = m_TocXml.ApplyServerChangesIfAny() && UpdateFromXml( m_TocXml.XmlDoc, false );

			if (result) {
				WriteLocalCache();
			}

			return result;
		}

		public void StartServerUpdate(string url) {

			if (m_TocXml != null) {
				m_TocXml.StartServerUpdate(url, null);
			}
		}

		private bool UpdateFromXml(XmlDocument tocDoc, bool isDefault) {

			try {
				if (tocDoc.GetElementsByTagName(TOC_ROOT_ELEMENT).Count == 0) {
					throw new Exception("invalid TOC format");
				}
				
				XmlNodeList packages = tocDoc.GetElementsByTagName("package");
				
				foreach (XmlNode node in packages) {
					string name = node.Attributes["name"].Value;
					PackageData pd;
					// A new entry takes the XML checksum as its cached checksum; an existing entry
					// keeps its own, so a server TOC never marks content as cached.
					if (m_packagesData[name] == null) {
						pd = new PackageData();
						pd.cache_checksum = node.Attributes["checksum"].Value;		// only set for white pages
					} 
					else {
						pd = m_packagesData[name] as PackageData;
					}
					// The default checksum comes only from the default XML, never from a server
					// TOC.
					if (isDefault) {
						pd.default_checksum = node.Attributes["checksum"].Value;
					}
					pd.name				= name;
					pd.server_address	= node.Attributes["server_url"].Value;
					// A missing attribute throws and the method returns false, but entries updated
					// before the failure keep their changes.
					pd.server_checksum	= node.Attributes["checksum"].Value;	

					m_packagesData[name] = pd;
				}		
			}
			catch (Exception e) {
				DebugLogError("[DLC_Manager] Failed to parse TOC XML: "+e.Message);
				return false;
			}
			return true;
		}

		public void DrawDebugGUI() {
			GUILayout.Label("TOC");
			if (m_TocXml != null) {
                GUILayout.Label(m_debugStatus);
				GUILayout.Label("Update URL: "+ m_TocXml.ServerURL);
				m_TocXml.DrawDebugGUI();
			}
		}
		
		// assumes all packages have been checked so all packages that should be updated are 
		public void UpdateLocalVersionCounters(string[] package_names) {
			// Names not found in the TOC are skipped; the result is then saved to the cache file.
			foreach (string package_name in package_names) {
				PackageData pd = m_packagesData[package_name] as PackageData;
				if (pd != null) {
					pd.cache_checksum = pd.server_checksum;
				}
			}
			WriteLocalCache();
		}
	}

	/// <summary>
	/// Immediate-mode debug panel, meant to be called from OnGUI; its buttons can start, apply or
	/// clear updates.
	/// </summary>
	public void DrawDebugGUI() {

		m_drawLog = GUILayout.Toggle(m_drawLog,"Display Log");
		if (m_drawLog) {
			GUILayout.Label(m_debugString);
		}

		if (m_TOC == null || !m_TOC.isInitialized) {
			GUILayout.Label("DLC_Manager TableOfContent not initialized");
			return;
		}
		
		GUILayout.Label("update flow status: "+m_updateFlowState);

		if (m_updateFlowState == UpdateFlowState.UPD_COMPLETE && GUILayout.Button("apply")) {
            ApplyServerChangesIfAny();
        }

		if (!isUpdating && GUILayout.Button("update all")) {
			StartUpdatingFromServerAll();
		}

		GUILayout.Label("pending files:");
		if (m_packagesPending != null) {
			foreach (CacheableServerTextDocument package_xml in m_packagesPending) {
				bool is_in_progress		= false;
				// After completion the counter equals Count, so no item is marked as downloading.
				if (m_currPendingCounter >= 0 && m_currPendingCounter < m_packagesPending.Count) {
					is_in_progress	= (package_xml == m_packagesPending[m_currPendingCounter]);
				}
				GUILayout.Label("> "+package_xml.filename+" "+(is_in_progress ? "<DOWNLOADING" : string.Empty));
			}
		}

		if (GUILayout.Button("clear cache")) {
			ClearCache();
		}

		m_TOC.DrawDebugGUI();
		
		foreach (TableOfContents.PackageData pd in m_TOC.m_packagesData.Values) {
            GUILayout.Label(	"PACKAGE: "+pd.name + 	" server checksum="+pd.server_checksum+" cache checksum="+pd.cache_checksum + 
                                " default checksum="+pd.default_checksum);
			GUILayout.Label("url="+m_serverURL+"/"+pd.server_address);
			
			CacheableServerXML package_xml = m_currentPackages[pd.name] as CacheableServerXML;
			if (package_xml != null) {
				package_xml.DrawDebugGUI();
			} else {
				GUILayout.Label("Cacheable XML object not found!");	
			}
		}
	}

	private enum UpdateFlowState {	UPD_IDLE, 
									UPD_FAILED, 
									UPD_COMPLETE, 
									UPD_LOAD_TOC, 
									UPD_LOAD_FILES };

	private bool m_drawLog;
}
