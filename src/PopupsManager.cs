using System.Collections;
using UnityEngine;

/// <summary>
/// Singleton that stacks open popups. The first popup opened records the time scale, and ClosePopup
/// restores it when the last tracked popup closes.
/// </summary>
public class PopupsManager : MonoBehaviour
{
    private static PopupsManager m_Instance        = null;
    private        ArrayList     popups            = null;

    protected float m_savedTimeScale;
    
    /// <summary>
    /// Lazily finds a manager already in the scene, or else creates a GameObject to host one.
    /// AddComponent runs Awake at once, so the popups list exists before this returns.
    /// </summary>
    public  static PopupsManager  instance {
        get {
            if (m_Instance == null)
            {
                m_Instance = Object.FindObjectOfType(typeof(PopupsManager)) as PopupsManager;

                if (m_Instance == null)
                {
                    GameObject go = new GameObject("PopupsManager");
                    m_Instance = go.AddComponent<PopupsManager>();
                }
            }

            return m_Instance;
        }
    }
    
    void Awake()
    {
        popups = new ArrayList();
    }
    
    /**
     * \brief Pauses game and shows popup from sample provided. 
	 * 
     * \param sample prefab for showing. if null, function call will be ignored
     * \return created instance
     */    
    public GameObject RunModalPopup(GameObject sample)
    {
        return RunModalPopup(sample, null);
    }
    
    /**
     * \brief Pauses game and shows popup from sample provided. 
     * 	  	  Also sets up pointer to specified param.
	 * 
     * \param sample prefab for showing. if null, function call will be ignored
     * \param param data to enclose
     * \return created instance
     */    
    public GameObject RunModalPopup(GameObject sample, System.Object param)
    {
        if (sample == null)
            return null;
        
        if (HUD_ControlsEventsHandling.Instance)
        {
            HUD_ControlsEventsHandling.Instance.SetEnabled(false);
        }

        // Only the first popup of a stack mutes sound and saves the time scale. Saving later would
        // capture the 0 set by an earlier modal popup.
        if (popups.Count <= 0)
        {
            AudioManager.Instance.SetVolumeAllSound(0);
            m_savedTimeScale = Time.timeScale;
        }
        
        // Set after the save above, so the saved value is the scale from before the pause.
        Time.timeScale = 0.0f;
        GameObject popup = (GameObject) Instantiate(sample);
        popups.Add(popup);
        
        PopupBase popupComponent = popup.GetComponent<PopupBase>();
        if (popupComponent)
            popupComponent.param = param;
        
        return popup;
    }
    
    /**
     * \brief Shows popup (without stopping of game) from sample provided. 
     * 	  	  Also sets up pointer to specified param.
	 * 
     * \param sample prefab for showing. if null, function call will be ignored
     * \param param data to enclose
     * \return created instance
     */    
    public GameObject RunPopup(GameObject sample, System.Object param)
    {
        if (sample == null)
            return null;
        
        // A non-modal popup opened first also saves the scale, which a later modal popup relies on
        // when everything closes.
        if (popups.Count <= 0)
        {
            m_savedTimeScale = Time.timeScale;
        }

        GameObject popup = (GameObject) Instantiate(sample);
        popups.Add(popup);
        
        PopupBase popupComponent = popup.GetComponent<PopupBase>();
        if (popupComponent)
            popupComponent.param = param;
        
        return popup;
    }
    
    /**
     * \brief Close all opened (modal or t.c.) popups
     */
    public void CloseAllPopups()
    {
        foreach (GameObject g in popups)
        {
            // The root is destroyed, so a popup parented under another object takes that whole
            // hierarchy with it.
            Destroy(g.transform.root.gameObject);
        }

        // As closing the last popup one by one: play and sound resume.
        if (popups.Count > 0)
        {
            Time.timeScale = m_savedTimeScale;
            AudioManager.Instance.SetVolumeAllSound(1);
        }
        popups.Clear();

        // HUD input is re-enabled only while a game is in progress.
        if (HUD_ControlsEventsHandling.Instance
            && GameplayManager.m_Instance
            && GameplayManager.m_Instance.status == GameplayManager.Status.Playing)
        {
            HUD_ControlsEventsHandling.Instance.SetEnabled(true);
        }
    }
    
    /**
     * \brief Close concrete popup instance
     */
    public void ClosePopup(GameObject popup)
    {
        // The root is destroyed even if the popup was never tracked. Removing an untracked object
        // leaves the list unchanged.
        Transform tr = popup.transform.root;
        popups.Remove(popup);
        Destroy(tr.gameObject);
        
        // HUD input comes back only with the last popup gone, as play does below.
        if (popups.Count <= 0
            && HUD_ControlsEventsHandling.Instance
            && GameplayManager.m_Instance
            && GameplayManager.m_Instance.status == GameplayManager.Status.Playing)
        {
            HUD_ControlsEventsHandling.Instance.SetEnabled(true);
        }

        // With several popups open, closing one keeps play paused and muted until the last one
        // goes.
        if (popups.Count <= 0)
        {
            Time.timeScale = m_savedTimeScale;
            AudioManager.Instance.SetVolumeAllSound(1);
        }
    }
    
    public bool isPopupActive
    {
        get { return popups.Count > 0; }
    }
}
