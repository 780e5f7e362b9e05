/*
 * Drives Camera.main through timed changes: SetFOV and AddFOV set a target field of view and start
 * the timer, SetShift sets a target local offset, Update eases the field of view along a cosine
 * curve and moves the offset by fixed per-second steps, and LateUpdate applies the offset, turns
 * toward a look point and pulls the camera in when a ray from this object hits the collision
 * layer. Instance is the last awakened controller.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
	
	float m_sourceFOV;
	float m_targetFOV;
	float m_changeTime;
	float m_timeLeft;
	float m_timeDivider;
	
	private Vector3 m_sourcePos;
	private Vector3 m_targetPos;
	
	Vector3 m_cameraShift;
	Vector3 m_targetShift; 
	Vector3 m_shiftVectorDelta; 
	float m_cameraShiftDistance; 
	float m_targetShiftDistance; 
	float m_shiftDistanceDelta; 
	
	private int m_cameraCollisionLayerMask;
	
	float m_defaultChangeTime = 0.2f;

	
	public static CameraController Instance;
	
	private Transform m_transform;
	private Transform m_cameraTransform;
	
	private bool m_cameraLookChanging;
	private Vector3   m_lookPointStart;
	private Vector3   m_lookPointTarget;
	private float m_lookParam;
	
	private Ray m_cameraRay = new Ray();

	void SetEnabled(bool enabledValue)
	{
	
	}

	void Awake()
	{
		Instance = this;
		// Near clip is kept at 0.1 or more.
		if (Camera.main.nearClipPlane<0.1f)
			Camera.main.nearClipPlane =0.1f;
		m_cameraCollisionLayerMask = 1 << LayerMask.NameToLayer("Collision Geometry");
	}

	void Start() 
	{
		// Source and target start equal, so no change runs until one is requested.
		m_sourceFOV = m_targetFOV = Camera.main.fov;
		m_cameraTransform=Camera.main.transform;
		m_transform=transform;
		SetEnabled(false);
	}
	
	public void SetFOV(float newFOV)
	{
		SetFOV(newFOV,m_defaultChangeTime);
	}
	
	public void AddFOV(float FOV)
	{
		SetFOV(m_targetFOV+FOV);
	}
	
	public void AddFOV(float FOV,float changeTime)
	{
		SetFOV(m_targetFOV+FOV,changeTime);
	}
	
	public void SetShift(Vector3 shift)
	{
		m_targetShift =  shift;
		m_targetShiftDistance = shift.magnitude;
		// Rates are per second over m_changeTime from the last started change; SetShift does not
		// restart the timer itself.
		m_shiftVectorDelta = (m_targetShift - m_cameraShift) / m_changeTime;
		m_shiftDistanceDelta = (m_targetShiftDistance - m_cameraShiftDistance) / m_changeTime;
	}
	
	public void SetFOV(float newFOV, float changeTime)
	{
		// An unchanged target returns early, so a running change keeps its timer.
		if (newFOV==m_targetFOV)
			return;
		
		m_targetFOV = newFOV;
		StarCameraFOVShiftChange(changeTime);
	}

	public void LookAt(Vector3 pos)
	{
		m_cameraLookChanging=true;
		// The look starts from a point 10 units ahead of where the camera faces now.
		m_lookPointStart = m_cameraTransform.position+10*m_cameraTransform.forward;
		m_lookPointTarget = pos;
	}

	
	public void StarCameraFOVShiftChange(float changeTime)
	{
		m_changeTime = m_timeLeft = changeTime;
		// A change begun midway through another starts from the field of view shown now.
		m_sourceFOV = Camera.main.fov;
		m_timeDivider = 1/m_changeTime;
	}
	
	void Update()
	{
		// A change time of zero still reaches the snap below once.
		if (m_timeLeft<0) return;
				
		m_timeLeft-=Time.deltaTime; 
		
		// At the end every value snaps to its target, removing any leftover from the per-frame
		// shift steps; m_timeLeft is then negative, so later frames return early.
		if (m_timeLeft <= 0.0f)
		{
			Camera.main.fov = m_sourceFOV = m_targetFOV;
			m_cameraShift = m_targetShift;
			m_cameraShiftDistance=m_targetShiftDistance;
			m_lookParam = 1.0f;
			return;
		}
	
		// Linear progress from 0 to 1; with 0.15 left of 0.2 it is 1 - 0.15 * 5 = 0.25.
		float l=1-m_timeLeft*m_timeDivider;
		// Cosine easing: 0.25 becomes about 0.146 and 0.5 stays 0.5, slow at both ends.
		l = 0.5f * (1.0f - Mathf.Cos (Mathf.PI * l));

		if (m_cameraLookChanging)
		{
			m_lookParam=l;
		}

		Camera.main.fov = m_sourceFOV+ l * (m_targetFOV - m_sourceFOV);
		m_cameraShift += Time.deltaTime * m_shiftVectorDelta;
		m_cameraShiftDistance += Time.deltaTime * m_shiftDistanceDelta;
	}
    
	void LateUpdate()
	{
		m_cameraTransform.localPosition = m_cameraShift;
		if (m_cameraLookChanging)
		{
			Vector3 targetPoint = Vector3.Lerp(m_lookPointStart,m_lookPointTarget,m_lookParam);

			Camera.main.transform.LookAt(targetPoint, Vector3.up);
		}
		// With no shift distance there is nothing to pull in, so no collision check runs.
		if (m_cameraShiftDistance <= 0.0f)
			return;

		Vector3 forwardVectorFromCharacter = m_cameraTransform.position - m_transform.position;
		Vector3 targetPos = m_transform.position;
		
		Debug.DrawLine(targetPos, targetPos + forwardVectorFromCharacter, Color.yellow);
		
		RaycastHit hit;
		if (Physics.Raycast(targetPos, forwardVectorFromCharacter, out hit, m_cameraShiftDistance, m_cameraCollisionLayerMask)) {
			
		
			Debug.DrawLine(targetPos, hit.point, Color.cyan);
			// The offset is scaled down so the camera sits at the hit: distance 4 with a hit at 3
			// gives 0.75 of the shift.
			m_cameraTransform.localPosition = m_cameraShift * hit.distance / m_cameraShiftDistance;
		}
	}
		
}
