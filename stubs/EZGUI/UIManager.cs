// Stand-in for EZ GUI's UIManager and EZScreenPlacement: UI cameras, ray state, pointer listeners; the host hands it pointer events.
using UnityEngine;

public class EZCameraSettings
{
	public Camera camera;
}

public class UIManager : MonoBehaviour
{
	public enum RAY_ACTIVE_STATE { False, Momentary, Continuous }
	public delegate void PointerInfoDelegate(POINTER_INFO ptr);

	public static UIManager instance { get; private set; }
	public EZCameraSettings[] uiCameras = { new EZCameraSettings() };
	public RAY_ACTIVE_STATE RayActive { get; set; }
	PointerInfoDelegate listeners;

	void Awake()
	{
		instance = this;
	}

	public void ReplaceCamera(int index, Camera cam)
	{
		uiCameras[index].camera = cam;
	}

	public void AddMouseTouchPtrListener(PointerInfoDelegate del)
	{
		listeners += del;
	}

	/// <summary>
	/// Host hook: one pointer event as the touch layer delivers it, first to the control under the
	/// pointer (null for none), then to every mouse/touch listener.
	/// </summary>
	public void DispatchPointer(POINTER_INFO ptr, AutoSpriteControlBase control)
	{
		ptr.targetObj = control;
		if (control != null)
			control.OnInput(ref ptr);
		if (listeners != null)
			listeners(ptr);
	}
}

public class EZScreenPlacement : MonoBehaviour
{
	public Camera RenderCamera { get; set; }
}
