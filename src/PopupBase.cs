using System.Collections.Generic;
using UnityEngine;

public class PopupBase : MonoBehaviour
{
	protected Camera m_savedCamera;
	protected GameObject m_nextMenu;
	protected object m_nextParam;
	
	private bool m_opened;
	public bool opened { get { return m_opened; } }
	
	public object param;

	// Awake is called when the script instance is being loaded.
	protected virtual void Awake() 
	{
		m_opened = false;
	}
	
	// Start is called just before any of the Update methods is called the first time.
	protected virtual void Start()
	{
		m_opened = true;
		m_nextMenu = null;
		m_nextParam = null;
		
		// change camera for UI to my current camera -------
		UIManager uiManager = (UIManager)FindObjectOfType(typeof(UIManager));
		Camera cam = GetComponentInChildren<Camera>();
		
		m_savedCamera = uiManager.uiCameras[0].camera;
		uiManager.ReplaceCamera(0, cam);
	}
	
	// This function is called when the MonoBehaviour will be destroyed.
	protected virtual void OnDestroy()
	{
		UIManager uiManager = (UIManager)FindObjectOfType(typeof(UIManager));
		if (uiManager)
			uiManager.ReplaceCamera(0, m_savedCamera);
		
		// A follow-up popup runs only after the camera has been restored.
		if (m_nextMenu)
			PopupsManager.instance.RunModalPopup(m_nextMenu, m_nextParam);
	}
	
	// Update is called once per frame.
	protected virtual void Update()
	{
		UpdateBackKey();
	}
	
	protected virtual void Close()
	{
		m_opened = false;
		PopupsManager.instance.ClosePopup(gameObject);
	}
	
	protected List<object> PushParamsToList(params object[] pars)
	{
		List<object> objectList = new List<object>();
		foreach (object obj in pars)
			objectList.Add(obj);
		return objectList;
	}
	
	/// <summary>
	/// param must be a List&lt;object&gt; such as PushParamsToList builds; an index past its end
	/// yields null.
	/// </summary>
	protected object PopParamsFromList(object param, int id)
	{
		List<object> objectList = (List<object>)param;
		if (id >= objectList.Count)
			return null;
		return objectList[id];
	}
	
	protected string GetStringFromParams(int id, string defaultValue)
	{
		// A non-string entry at this index throws on the cast.
		string val = (string)PopParamsFromList(param, id);
		return val == null ? defaultValue : val;
	}

	private void UpdateBackKey()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
            // Back closes the popup only while its close button is shown; throws if
            // "base/buttonClose" is missing.
            if (!transform.FindChild("base/buttonClose").GetComponentInChildren<UIButton>().IsHidden())
            {
                Close();
            }
		}
	}
}
