/*
 * Decides whether this build's version has been marked obsolete and, if so, exposes an upgrade
 * link and whether the game must quit. Start restores the last verdict from a per-version lock
 * file and begins downloading a remote XML list. Once the download finishes, Update looks for an
 * obsolete_version entry whose version matches this build and writes or deletes the lock file to
 * match. Other code reads the result through the static instance and the three properties.
 */
using UnityEngine;
using System;
using System.Xml;

public class DLC_ForcedUpgrade : MonoBehaviour
{
    private WWW m_www;
    public static DLC_ForcedUpgrade instance { get { return m_instance; } }
    private static DLC_ForcedUpgrade m_instance = null;
    private Boolean m_needToShowForcedUpgrade;
    private Boolean m_needToQuit;
    private String m_upgradeURL;

    /// <summary>
    /// Keeps the first instance; later ones still run but do not replace it.
    /// </summary>
    private void Awake()
    {
        if(m_instance == null)
        {
            m_instance = this;
        }
    }
	
    void Start ()
    {
        // Defaults to true, so a matching entry without a must_quit attribute still requires
        // quitting.
        m_needToQuit = true;
        m_needToShowForcedUpgrade = false;

        try
        {
            if (System.IO.File.Exists(LockFilename()))
            {
                // The lock file holds the URL and the flag separated by a semicolon. If the flag
                // is missing, the index throws after the URL was already assigned, so the URL is
                // kept while the show flag stays false.
                String val = System.IO.File.ReadAllText(LockFilename());
                String[] vals = val.Split(';');
                m_upgradeURL = vals[0];
                m_needToQuit = Boolean.Parse(vals[1]);
                m_needToShowForcedUpgrade = true;
            }
        }
        catch (System.Exception)
        {
            Debug.Log("[DLC_ForcedUpgrade] exception while parsing saved file. initializing with default false");
        }
        Debug.Log("[DLC_ForcedUpgrade] intialized.  m_needToShowForcedUpgrade" + m_needToShowForcedUpgrade);

        string urlString = Configuration.Instance.IS_DEVELOPMENT_BUILD ? "http://upgrade-stage.example/forced_upgrade/stage_test/fu_data_android.xml" :
                                                                         "http://upgrade-live.example/forced_upgrade/live/fu_data_android.xml";
        m_www = new WWW(urlString);
    }

    string MyVersionString()
    {
        return Const.VERSION_MAJOR.ToString() + "." + Const.VERSION_MINOR.ToString() + "." + Const.VERSION_MICRO.ToString();
    }

    string LockFilename()
    {
        // The version is part of the name, so version 1.2.3 uses fu1.2.3.dat, and a lock file from
        // an older build is not picked up after an update.
        return DLC_Manager.ConstructCacheFilenameforPackage("fu" + MyVersionString() + ".dat");
    }

    // Update is called once per frame
    void Update ()
    {
        try
        {
            Boolean fNeedToQuit = false;

            if (null != m_www)
            {
                if (m_www.isDone && m_www.error == null)
                {
                    Debug.Log("[DLC_ForcedUpgrade] downloaded.");
                    String myVer = MyVersionString();
                    System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;

                    doc.LoadXml(encoding.GetString(m_www.bytes));
                    XmlNodeList matchedAppNodes = doc.SelectNodes("forced_upgrade/obsolete_version");
                    Debug.Log("[DLC_ForcedUpgrade] " + matchedAppNodes.Count + " nodes found");
                    foreach (XmlNode node in matchedAppNodes)
                    {
                        // Exact match on the major.minor.micro string, and the first match wins. A
                        // node without a version attribute throws, which aborts the whole check
                        // through the catch below.
                        if (myVer.CompareTo(node.Attributes["version"].Value) == 0)
                        {
                            fNeedToQuit = true;
                            if (null != node.Attributes["upgrade_url"])
                            {
                                m_upgradeURL = node.Attributes["upgrade_url"].Value;
                            }
                            if (null != node.Attributes["must_quit"])
                            {
                                m_needToQuit = Boolean.Parse(node.Attributes["must_quit"].Value);
                            }
                            break;
                        }
                    }
                    
                    Debug.Log("[DLC_ForcedUpgrade] is my version obsolete? - " + fNeedToQuit);
                    if (fNeedToQuit)
                    {
                        // Saved so the verdict survives restarts until the next download finishes.
                        System.IO.File.WriteAllText(LockFilename(), m_upgradeURL + ";" + m_needToQuit.ToString());
                        m_needToShowForcedUpgrade = true;
                    }
                    else
                    {
                        if (System.IO.File.Exists(LockFilename()))
                        {
                            System.IO.File.Delete(LockFilename());	
                        }
                        m_needToShowForcedUpgrade = false;
                    }
                }

                // Cleared whether or not there was an error, so the list is fetched only once per
                // Start.
                if(m_www.isDone)
                {
                    m_www = null;
                }
            }
        }
        catch (System.Exception ex)
        {
            //drop everything - give up
            m_www = null;
            Debug.Log("Exception while processing froced upgrade data, aborting: " + ex.Message);
        }
    }

    public Boolean NeedToShowForcedUpgrade
    {
        get { return m_needToShowForcedUpgrade; }
    }

    public Boolean NeedToQuit
    {
        get { return m_needToQuit; }
    }

    public String UpgradeURL
    {
        get { return m_upgradeURL; }
    }
}
