/*
 * Shakes Camera.main by playing one numbered clip on this object and, each LateUpdate, adding this
 * object's position and rotation to the camera after removing the previous frame's addition. It
 * stays disabled until quake and switches itself off when the clip stops.
 */
using UnityEngine;

public class CameraQuake : MonoBehaviour
{
    public static CameraQuake Instance;
	
	public UnityEngine.Animation[] m_lightDamageAnimations;
	
	private Vector3 m_lastPosition 	= Vector3.zero;
	private Vector3 m_lastRotation 	= Vector3.zero;
	public string m_animationPrefix = "CameraQuakeAnimation";
	public int m_animationsCount = 1;
	private int m_curAnim;
    
	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		enabled = false;
	}
	
	void OnPreCull() 
	{
    }

	void OnPostRender() 
	{
	}
		
    // Update is called once per frame
    void Update()
    {
    }
	
	public void quake()
	{
		// The upper bound is exclusive, so a count of 3 picks 1, 2 or 3.
		m_curAnim = UnityEngine.Random.Range(1, m_animationsCount + 1);
		gameObject.animation.CrossFade(m_animationPrefix + m_curAnim);
		if (!enabled)
		{
			// Offsets reset only when idle, so a quake during another still removes the last
			// applied offset.
			m_lastPosition 	= Vector3.zero;
			m_lastRotation 	= Vector3.zero;
		}
		enabled = true;
	}
	
	void LateUpdate()
	{
        Camera cam = Camera.main;
		Transform t = cam.transform;
        
        // The last offset is undone before the check, so the camera is back in its own pose when
        // the clip ends.
        t.position -= m_lastPosition;	
        t.eulerAngles -= m_lastRotation;	
            
        if (!gameObject.animation.IsPlaying(m_animationPrefix + m_curAnim)) {
			enabled = false;
			return;
        }
        
		  // Get procedural animation state
		Vector3 position = gameObject.transform.position;
		Vector3 rotation = gameObject.transform.rotation.eulerAngles;
		
		// Apply procedural animation
		t.position 		+= position;
		t.eulerAngles 	+= rotation;
		
		m_lastPosition 	= position;
		m_lastRotation 	= rotation;
	}
}
