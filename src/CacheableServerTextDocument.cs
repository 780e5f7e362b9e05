/*
 * Keeps one text package in memory and picks among three sources: data downloaded from a server, a
 * copy cached on disk, and an encrypted default shipped with the application. The base constructor
 * tries the cache through Pop and falls back to SetDefaultVersion. Later, StartServerUpdate begins
 * a download, and callers poll isUpdateInProgress and hasValidServerUpdate.
 * ApplyServerChangesIfAny then installs the result and writes it to the cache through Push.
 * Subclasses decide what counts as valid data through OnValidateData and OnApplyData.
 * CacheableServerXML parses the bytes as XML and keeps both the parsed document and the raw bytes,
 * so the document can be dropped and rebuilt.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System;


/// <summary>
/// Cachable server text document.
/// 
/// Supports loading data/document into memory from following source in preferred order
/// 1. fetching from external server
/// 2. picking from local cache
/// 3. picking locally from static default
/// </summary>
abstract class CacheableServerTextDocument
{
    /// <summary>
    /// Values rise with preference: a server copy (3) outranks a cached one (2), which outranks the
    /// shipped default (1), and 0 means nothing usable is loaded.
    /// </summary>
    public enum PackageStatus
    {
        ST_INVALID = 0,
        ST_DEFAULT = 1,
        ST_CACHED = 2,
        ST_SERVER = 3
    };

    protected string m_filename;
    /// <summary>
    /// Raw bytes of the version currently applied; Push writes exactly these bytes to the cache
    /// file.
    /// </summary>
    byte[] m_data;
    protected PackageStatus m_status;
    /// <summary>
    /// Set by subclasses when parsing fails and reported through ErrorMessage.
    /// </summary>
    protected string m_validate_error;


    /// <summary>
    /// Pending or finished download; it is non-null from StartServerUpdate until a successful
    /// ApplyServerChangesIfAny clears it.
    /// </summary>
    WWW m_server_version_www;
    /// <summary>
    /// Expected lowercase MD5 hex of the cache file; null skips the comparison in Pop.
    /// </summary>
    string m_cacheChecksum;
    /// <summary>
    /// Expected lowercase MD5 hex of the downloaded bytes; null skips the comparison in
    /// hasValidServerUpdate.
    /// </summary>
    string m_serverChecksum;

    bool m_useCache;

    /// <summary>
    /// Loading happens inside this constructor, so a subclass's OnApplyData runs before that
    /// subclass's constructor body, and any fields the body sets are still at their defaults.
    /// </summary>
    public CacheableServerTextDocument(string filename, string cache_checksum, bool use_cache)
    {
        m_filename = filename;
        m_cacheChecksum = cache_checksum;
        m_useCache = use_cache;
        if (!Pop())
            SetDefaultVersion();
    }

    public PackageStatus status
    {
        get
        {
            return m_status;
        }
    }

    public string filename
    {
        get
        {
            return m_filename;
        }
    }
    public string ServerURL
    {
        get
        {
            if (null != m_server_version_www)
                return m_server_version_www.url;
            return null;
        }
    }

    /// <summary>
    /// Reads the shipped package bytes, decrypts them with RijndaelManaged and hands the plain
    /// bytes to OnApplyData. The output buffer is sized to the encrypted length, which is enough
    /// because decryption only removes padding. Resize then trims the buffer to the count
    /// ReadAtLeast returned; for example, 48 encrypted bytes may yield 41 plain bytes and a 41-byte
    /// array. Only IOException is caught here.
    /// </summary>
    void SetDefaultVersion()
    {
        try
        {
            WWW defaultPackage = new WWW(DLC_Manager.ConstructDefaultFilenameforPackage(m_filename));

            // start of copy
            byte[] rgbKey = Encoding.ASCII.GetBytes("YOUR_16BYTE_KEY_");
            RijndaelManaged rijndaelCSP = new RijndaelManaged();
            ICryptoTransform encryptor = rijndaelCSP.CreateDecryptor(rgbKey, rgbKey);

            MemoryStream msDecrypt = new MemoryStream(defaultPackage.bytes);

            CryptoStream csDecrypt = new CryptoStream(msDecrypt, encryptor, CryptoStreamMode.Read);

            byte[] decrypted_data = new byte[defaultPackage.bytes.Length];
            System.Array.Resize(ref decrypted_data, csDecrypt.ReadAtLeast(decrypted_data, decrypted_data.Length, false));
            csDecrypt.Close();
            encryptor.Dispose();
            rijndaelCSP.Clear();
            // end of copy

            if (OnApplyData(decrypted_data))
            {
                m_status = PackageStatus.ST_DEFAULT;
                m_data = decrypted_data;
                DLC_Manager.DebugLog("[DLC_Manager] Using default version for " + m_filename);
            }
            else
            {
                m_status = PackageStatus.ST_INVALID;
                m_data = null;
                DLC_Manager.DebugLogError("[DLC_Manager] Default version not found for " + m_filename);
            }
        }
        catch (System.IO.IOException ex)
        {
            m_status = PackageStatus.ST_INVALID;
            m_data = null;
            DLC_Manager.DebugLogError("[DLC_Manager] Failed loading default version for " + m_filename + " " + ex.Message);
        }
    }

    /// <summary>
    /// Deletes the cache file if present and reloads the shipped default, replacing whatever
    /// version was applied before.
    /// </summary>
    public void ClearCache()
    {
        string cache_full_filename = DLC_Manager.ConstructCacheFilenameforPackage(m_filename);
        if (File.Exists(cache_full_filename))
        {
            File.Delete(cache_full_filename);
        }
        SetDefaultVersion();
    }

    /// <summary>
    /// Starts an asynchronous download and replaces any earlier download object. Integer
    /// Random.Range excludes its upper bound, so a URL like pkg.xml is requested as pkg.xml?0
    /// through pkg.xml?9999.
    /// </summary>
    public void StartServerUpdate(string server_url, string checksum)
    {
        // if we have server data applied we do current one to cached to be able to will return back to internal timeline of 'latest data'
        if (PackageStatus.ST_SERVER == m_status)
            m_status = PackageStatus.ST_CACHED;

        // let's add some randomize to force cache overriding
        server_url = server_url + "?" + UnityEngine.Random.Range(0, 10000);
        // A null checksum tells hasValidServerUpdate to skip the MD5 comparison.
        m_serverChecksum = checksum;
        m_server_version_www = new WWW(server_url);
    }

    /// <summary>
    /// Re-evaluated on every read, so each true result hashes and parses the downloaded bytes
    /// again. It is false while downloading, on a transport error, on empty data, or when the MD5
    /// hex differs from the expected checksum.
    /// </summary>
    public bool hasValidServerUpdate
    {
        get
        {
            // check if the reply result is 'done' and has no error
            if (null != m_server_version_www)
            {
                if (m_server_version_www.isDone
                    && m_server_version_www.error == null)
                {
                    // has following fields : 'bytes', 'size', 'text' and 'url'
                    byte[] data = m_server_version_www.bytes;
                    if (null != data && data.Length > 0)
                    {
                        if (null != m_serverChecksum)
                        {
                            string localserverChecksum = GetMd5Hash(data);
                            // Plain string equality, so an uppercase checksum never matches the
                            // lowercase hex produced by GetMd5Hash.
                            if (localserverChecksum == m_serverChecksum)
                            {
                                // if server data is imparseable then we fail
                                return OnValidateData(data);
                            }
                        }
                        else
                        {
                            // if server data is imparseable then we fail
                            return OnValidateData(data);
                        }
                    }
                }
            }
            return false;
        }
    }

    /// <summary>
    /// False both before any update and after a successful apply, because both leave the download
    /// object null.
    /// </summary>
    public bool isUpdateInProgress
    {
        get
        {
            // still downloading?
            if (null != m_server_version_www)
            {
                return !m_server_version_www.isDone;
            }
            return false;
        }
    }

    /// <summary>
    /// Validation and applying are separate passes. Data the subclass can validate but not apply
    /// (for CacheableServerXML, a wrong root element) returns false here and keeps the download
    /// object, which leaves the error visible through ErrorMessage.
    /// </summary>
    public bool ApplyServerChangesIfAny()
    {
        bool applied = false;
        if (hasValidServerUpdate)
        {
            if (OnApplyData(m_server_version_www.bytes))
            {
                m_data = m_server_version_www.bytes;

                m_status = PackageStatus.ST_SERVER;
                DLC_Manager.DebugLog("[DLC_Manager] Applied server version for " + m_filename);

                // The cache is written only after the subclass has accepted the data.
                Push();
                applied = true;
                m_server_version_www = null;
            }
        }
        return applied;
    }

    /// <summary>
    /// Returns the MD5 of the bytes as 32 lowercase hex characters, two per hash byte through the
    /// x2 format; a byte of 10 becomes 0a.
    /// </summary>
    static string GetMd5Hash(byte[] input)
    {
        MD5 md5Hasher = new MD5CryptoServiceProvider();

        // Convert the input string to a byte array and compute the hash.
        byte[] data = md5Hasher.ComputeHash(input);

        // Create a new Stringbuilder to collect the bytes
        // and create a string.
        StringBuilder sBuilder = new StringBuilder();

        // Loop through each byte of the hashed data 
        // and format each one as a hexadecimal string.
        for (int i = 0; i < data.Length; i++)
        {
            sBuilder.Append(data[i].ToString("x2"));
        }

        // Return the hexadecimal string.
        return sBuilder.ToString();
    }

    protected abstract bool OnApplyData(byte[] newdata);
    protected abstract bool OnValidateData(byte[] new_data);

    /// <summary>
    /// Loads the cache file and returns true only when the status ends as ST_CACHED. It returns
    /// false without touching state in the Windows editor or when caching is off. A missing file, a
    /// checksum mismatch, a read error or a subclass rejection all leave ST_INVALID, so the
    /// constructor falls back to the default.
    /// </summary>
    private bool Pop()
    {
        // the cache is not used in the Windows editor
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            return false;
        }
        if (!m_useCache)
        {
            return false;
        }

        string cache_full_filename = DLC_Manager.ConstructCacheFilenameforPackage(m_filename);
        if (!File.Exists(cache_full_filename))
        {
            m_status = PackageStatus.ST_INVALID;
            m_data = null;
            DLC_Manager.DebugLog("[DLC_Manager] Cached version not found for " + m_filename);
        }
        else
        {
            // Set to invalid first, so every path through the try block except a successful apply
            // reports failure.
            m_status = PackageStatus.ST_INVALID;
            try
            {
                byte[] data_to_apply = File.ReadAllBytes(cache_full_filename);
                if (null != m_cacheChecksum)
                {
                    string localMd5 = GetMd5Hash(data_to_apply);
                    if (localMd5 != m_cacheChecksum)
                    {
                        // Thrown only to reach the shared catch, which logs the reason and clears
                        // m_data.
                        throw new System.Exception(" invalid MD5 checksum");
                    }
                }
                if (OnApplyData(data_to_apply))
                {
                    m_data = data_to_apply;
                    m_status = PackageStatus.ST_CACHED;
                    DLC_Manager.DebugLog("[DLC_Manager] Picked up cache for " + m_filename);
                }
            }
            catch (System.Exception ex)
            {
                m_data = null;
                DLC_Manager.DebugLog("[DLC_Manager] Failed reading cache " + m_filename + " " + ex.Message);
            }

        }
        return PackageStatus.ST_CACHED == m_status;
    }

    /// <summary>
    /// Writes the applied bytes to the cache file that Pop reads on the next construction; it does
    /// nothing when caching is off or no data is applied. Pop's Windows editor check has no
    /// counterpart here, so the editor still writes a file it never reads. Only IOException is
    /// caught.
    /// </summary>
    private void Push()
    {
        if (!m_useCache)
        {
            return;
        }
        if (null != m_data)
        {
            try
            {
                File.WriteAllBytes(DLC_Manager.ConstructCacheFilenameforPackage(m_filename), m_data);
                DLC_Manager.DebugLog("[DLC_Manager] Written cache for " + m_filename);
            }
            catch (System.IO.IOException ex)
            {
                DLC_Manager.DebugLogError("[DLC_Manager] Failed to write cache for " + m_filename + "\n" + ex.Message);
            }
        }
    }

    /// <summary>
    /// Joins the download error and the last validation message with a space, and either part can
    /// be empty. Returns null when no download object is held.
    /// </summary>
    public string ErrorMessage
    {
        get
        {
            if (null != m_server_version_www)
            {
                return m_server_version_www.error + " " + m_validate_error;
            }
            return null;
        }
    }

};

/// <summary>
/// Cacheable server Xml. De facto is a complete helper for working with xml packages on remote server.
/// </summary>
class CacheableServerXML : CacheableServerTextDocument
{
    XmlDocument m_doc;
    string m_rootNodeName;
    /// <summary>
    /// Raw bytes of the last accepted document, kept so XmlDoc can rebuild m_doc after UnloadDoc.
    /// </summary>
    byte[] m_cached_data;
    /// <summary>
    /// Set by UnloadDoc to tell XmlDoc that a reparse from m_cached_data is possible.
    /// </summary>
    bool m_can_restore_doc;

    /// <summary>
    /// The root name is stored only after the base constructor has loaded the cache or default, so
    /// that first load skips the root-name check.
    /// </summary>
    public CacheableServerXML(string package_name, string cache_checksum, bool use_cache, string root_node_name)
        : base(package_name, cache_checksum, use_cache)
    {
        m_rootNodeName = root_node_name;
    }

    /// <summary>
    /// Parses the bytes as UTF-8 XML and, when a root name is set, requires the document element to
    /// match it. On success both the parsed document and the raw bytes replace the current ones. On
    /// failure the previous document stays and the reason goes to m_validate_error.
    /// </summary>
    protected override bool OnApplyData(byte[] new_data)
    {
        bool applied = false;
        if (null != new_data)
        {
            XmlDocument new_doc = new XmlDocument();
            // A null resolver stops the parser from fetching external entities or DTDs.
            new_doc.XmlResolver = null;
            try
            {
                System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
                string decodedString = encoding.GetString(new_data);
                new_doc.LoadXml(decodedString);

                if (null != m_rootNodeName)
                {
                    if (null == new_doc.DocumentElement || new_doc.DocumentElement.Name != m_rootNodeName)
                        throw new System.Exception("invalid root element");
                }
            }
            catch (System.Exception ex)
            {
                m_validate_error = "[DLC_Manager] Failed to parse xml package" + m_filename + " ( status:" + m_status + ")\n" + ex.Message;
                DLC_Manager.DebugLogError(m_validate_error);
                new_doc = null;
            }
            if (null != new_doc)
            {
                m_doc = new_doc;
                m_cached_data = new_data;
                applied = true;
            }
        }
        return applied;
    }

    /// <summary>
    /// Checks only that the bytes parse as XML; unlike OnApplyData it ignores the root name and
    /// keeps nothing.
    /// </summary>
    protected override bool OnValidateData(byte[] new_data)
    {
        bool validated = false;
        if (null != new_data)
        {
            XmlDocument new_doc = new XmlDocument();
            new_doc.XmlResolver = null;
            try
            {
                System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
                string decodedString = encoding.GetString(new_data);
                new_doc.LoadXml(decodedString);
                validated = true;
            }
            catch (System.Exception ex)
            {
                m_validate_error = "[DLC_Manager] Failed to validate xml package" + m_filename + " : " + ex.Message;
                DLC_Manager.DebugLogError(m_validate_error);
                new_doc = null;
            }
        }
        return validated;
    }

    /// <summary>
    /// Frees the parsed tree but keeps the raw bytes; it does nothing if no document was ever
    /// applied.
    /// </summary>
    public void UnloadDoc()
    {
        if (null != m_cached_data)
        {
            m_doc = null;
            m_can_restore_doc = true;
        }
    }

    /// <summary>
    /// Returns the live document, reparsing it from the kept bytes after UnloadDoc. This reparse
    /// has no try block, so a parse exception reaches the caller, and the restore flag is never
    /// cleared.
    /// </summary>
    public XmlDocument XmlDoc
    {
        get
        {
            // do we have data
            if (null != m_doc)
                return m_doc;

            // no data - consider reloading
            if (m_can_restore_doc)
            {
                m_doc = new XmlDocument();
                m_doc.XmlResolver = null;
                System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
                string decodedString = encoding.GetString(m_cached_data);
                m_doc.LoadXml(decodedString);
            }

            return m_doc;
        }
    }

    // Debug controller GUI staff

    bool cb_showTOC = false;

    /// <summary>
    /// Uses immediate-mode GUILayout calls, so it must run from an OnGUI callback. Reading XmlDoc
    /// here reparses a document that UnloadDoc dropped.
    /// </summary>
    public void DrawDebugGUI()
    {
        GUILayout.Label("filename: " + m_filename);
        GUILayout.Label("active version status: " + status.ToString());
        GUILayout.Label("downloading status: " + (isUpdateInProgress ? "downloading" : "idle"));
        GUILayout.Label("error message: " + ErrorMessage);
        if (null != XmlDoc)
        {
            // The toggle result is stored and tested in one step, which keeps its state across
            // frames.
            if (cb_showTOC = GUILayout.Toggle(cb_showTOC, "show contents"))
            {
                GUILayout.Label(XmlDoc.OuterXml);
            }
        }
    }
}
