/*
 * Moves the player and camera between a row of fixed scene positions and lets touch drags turn the
 * camera within each position's angle limits. Awake gathers the positions into parallel lists
 * indexed from zero, and Start jumps straight to the mission's starting one. A move plays the run
 * animations stored on the departure position's player and camera dummies, blends the real camera
 * into them, then snaps onto the target dummies and loads that position's limits. Between moves,
 * camera and body angles are kept as offsets from the position's rest pose, cover narrows those
 * limits, and LateUpdate bends the spine by the body's pitch offset.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerEngineBehaviour : MonoBehaviour
{

	enum State
	{
		Idle,
		Moving,
	}
	
	/// <summary>
	/// Largest camera turn in degrees that one frame of input may apply on either axis.
	/// </summary>
	private const float MAX_DELTA_ANGLE = 20;
	
	private static PlayerEngineBehaviour s_instance;
	
	private Transform 				m_playerTransform;
	private Transform				m_cameraTransform;
	/// <summary>
	/// These four lists are filled together in CollectPlayerPositions and share one index: pos_01
	/// is index 0, pos_02 index 1, and so on.
	/// </summary>
	private List<PlayerPosition> 	m_playerPositions = new List<PlayerPosition>();
	private List<PlayerModelBehaviour.ModelState> m_playerModelStates = new List<PlayerModelBehaviour.ModelState>();
	private List<Transform>			m_playerDummyTransforms = new List<Transform>();
	private List<Transform>			m_playerCameraTransforms = new List<Transform>();
	private Vector3					m_touchDelta;
	/// <summary>
	/// Camera offset from the position's rest pose in degrees: x is pitch, y is yaw; both return to
	/// zero on every arrival.
	/// </summary>
	private Vector2					m_cameraAngles = Vector2.zero;
	/// <summary>
	/// Body offset that trails the camera offset; its x drives the spine bend in LateUpdate.
	/// </summary>
	private Vector2					m_playerAngles = Vector2.zero;
	
	private PlayerModelBehaviour	m_playerModel;
	private State					m_state;
	/// <summary>
	/// Snapshot taken when a move starts; UpdateMoving blends from these values to the fade values
	/// below.
	/// </summary>
	private Vector3					m_cameraSourcePosition;
	private Quaternion				m_cameraSourceRotation;
	private Quaternion				m_playerSourceRotation;
	private float					m_playerSourceAngleX;
	/// <summary>
	/// Pose of the animated dummies at m_cameraAnimationFadeTime into the move clip, where the
	/// blend hands over to the animation.
	/// </summary>
	private Vector3					m_cameraFadePosition;
	private Quaternion				m_cameraFadeRotation;
	private Quaternion				m_playerFadeRotation;
	private float					m_cameraFadeTime;
	private float					m_moveTimeLeft;
	private int						m_currentPositionID;
	private int						m_targetPositionID;
	public float                    m_cameraAnimationFadeTime = 0.3f;
	public float					m_playerRotationDelayCoeff = 8.0f;
	public float					m_attractionCoeff = 0.25f;
	public float					m_cameraAngleLimitInCover = 5.0f;
	
	public bool						m_useMarks3D		        = false;
	public Texture					m_playerPositionMarkTexture = null;
	private Rect					m_playerMarkRect;
	public float					m_onScreenMarkSizeCoeff;
	public float					m_onScreenMarkShiftFromCenterCoeff;
	private Rect					m_onScreenMarkRect;
	public float					m_positionMarkSize;
	public float					m_positionMarkLimitZ;
	
	public float					m_maxSizeInPixels;
	
	private Vector2					m_tempV2;
	private Transform				m_playerAnimatedDummyTransform;
	private AnimationState			m_playerAnimatedDummyAnimation;
	private Transform				m_playerAnimatedCameraTransform;
	private AnimationState			m_playerAnimatedCameraAnimation;
	private HUD_JestureRecognizer	m_inputController;
	
	private float					m_playerRotationAngleBeforeEnd;
	private float					m_playerRotationResetTimeLeft;
	private float					m_playerRotationResetTimeTotal;
	private bool					m_resetingPlayerRotation;
				
	/// <summary>
	/// The position's own limits, set on arrival, against the active limits below, which cover can
	/// narrow and ExitCover restores.
	/// </summary>
	private float					m_cameraAngleLimitLeft;
	private float					m_cameraAngleLimitRight;
	private float					m_cameraAngleLimitUp;
	private float					m_cameraAngleLimitDown;
	
	private float					m_activeAngleLimitLeft;
	private float					m_activeAngleLimitRight;
	private float					m_activeAngleLimitUp;
	private float					m_activeAngleLimitDown;
	
	
	private string					m_moveLeftAnimationName;
	private string					m_moveRightAnimationName;
	
	private bool					m_enterCoverFlag;
	private float					m_coverDuration;
	private float					m_coverTimeLeft;
	private Quaternion				m_playerRotationBeforeCover;
	private Quaternion				m_playerRotationCoverStart;
	private Quaternion				m_playerRotationCoverFinish;
	
	public float					m_spineAdditionalRotation;
		

	

	
	
	public static PlayerEngineBehaviour Instance
	{
		get { return s_instance; }
	}
	
	public PlayerModelBehaviour.ModelState PlayerModelState
	{
		get { return m_playerModelStates[m_currentPositionID]; }
	}
	

	public PlayerPosition CurrentPosition {
		get { return m_playerPositions[m_currentPositionID]; }
	}
	public PlayerPosition TargetPosition {
		get { return m_playerPositions[m_targetPositionID]; }
	}
	/// <summary>
	/// Index of the first position flagged as holding the dispenser, or -1 when none is.
	/// </summary>
	public int AmmoPositionIndex {
		get {
			for(int i=0; i<m_playerPositions.Count; i++) {
				if(m_playerPositions[i].HasDispencer) {
					return i;
				}
			}
			return -1;
		}
	}
	
	public Vector3 touchDelta { get { return m_touchDelta; } }
	public Transform PlayerTransform { get { return m_playerTransform; } }
	
	public bool isMoving { get { return m_state == State.Moving; } }
	public int CurrentPositionID { get { return m_currentPositionID; } }
		
	
	void Awake()
	{
		s_instance = this;
	
		// The on-screen mark is sized from its texture, so a texture must be assigned, and it sits
		// at the bottom edge at a fraction of the screen width.
		m_onScreenMarkRect.width  = m_onScreenMarkSizeCoeff * m_playerPositionMarkTexture.width;		
		m_onScreenMarkRect.height = m_onScreenMarkSizeCoeff * m_playerPositionMarkTexture.height;
		m_onScreenMarkRect.y = Screen.height - m_onScreenMarkRect.height;
		m_onScreenMarkRect.x = Screen.width * m_onScreenMarkShiftFromCenterCoeff;
		
		CollectPlayerPositions();
		
		m_playerTransform = transform.FindChild("PlayerController/Player");
		m_cameraTransform = transform.FindChild("CameraController");
	}
	
	// Use this for initialization
	void Start()
	{
		PlayerBehaviour.m_Instance.OnStart();
		m_playerModel = PlayerBehaviour.m_Instance.getPlayerModelBehaviour();
		
		// Without mission data both indexes default to 1, which is the second position because the
		// list counts from zero.
		int missionStartingPosition = SessionData.instance.missionData != null ? SessionData.instance.missionData.StartPosition : 1;
		int missionDispenserPosition = SessionData.instance.missionData != null ? SessionData.instance.missionData.DispencerPosition : 1;
		
		m_playerPositions[missionDispenserPosition].SetDispencer();			
		
		// The instant flag bypasses the move animation and snaps straight onto the start position
		// through EndMoving.
		MoveToPositionID(missionStartingPosition, true);
	}

	void CollectPlayerPositions() {
		MissionData missionData = SessionData.instance.missionData;
		int dispenserPositionId = missionData != null ? SessionData.instance.missionData.DispencerPosition : 1;
		
		int positionId = 0;
		foreach(PlayerPosition position in PlayerPosition.Positions()) {
			m_playerPositions.Add(position);
			
			PlayerModelBehaviour.ModelState state = position.m_modelState;
			
			Transform dummyTransform = position.Player;
			Transform cameraTransform = position.PlayerCamera;
			Transform dispenser = position.Dispenser;
			// The dispenser model is created only at the mission's dispenser index, and only if
			// that position has a dispenser child and the mission names an asset; parenting keeps
			// it attached to that child.
			if(dispenser != null && dispenserPositionId == positionId && missionData != null && missionData.DispencerAsset != null) {
				GameObject dispenserDummy = Resources.Load(missionData.DispencerAsset) as GameObject;
				if(dispenserDummy != null) {
					dispenserDummy = Instantiate(dispenserDummy, dispenser.position, dispenser.rotation) as GameObject;
					dispenserDummy.transform.parent = dispenser;
				}
			}
			
			m_playerModelStates.Add(state);
			m_playerDummyTransforms.Add(dummyTransform);
			m_playerCameraTransforms.Add(cameraTransform);
			
			// The position holders and their dummies are hidden; only their transforms and
			// animations are used as markers.
			position.gameObject.active = false;
			dummyTransform.gameObject.active = false;
			cameraTransform.gameObject.active = false;
			
			positionId++;
		}
	}
	
	
	public void MoveToPositionID( int positionID, bool instant )
	{
		if( PlayerBehaviour.m_Instance.Dead )
			return;
	
		if( positionID < 0 || positionID >= m_playerPositions.Count)
		{
			Debug.LogError("Incorrect parameter, positionID = " + positionID);
			return;
		}
	
		// A move under way can only be interrupted by an instant move.
		if( m_state == State.Moving && !instant )
			return;
			
		if( !PlayerBehaviour.m_Instance.CanChangePosition)
			return;
	
		// While idle the target index equals the current one, so a lower index means moving left.
		bool leftDirection = positionID < m_targetPositionID;
		m_cameraSourcePosition = m_cameraTransform.position;
		m_cameraSourceRotation = m_cameraTransform.rotation;
		m_playerSourceRotation = m_playerTransform.rotation;		
		m_playerSourceAngleX = 	m_playerAngles.x;
		m_targetPositionID = positionID;
		
		// Move animations live on the departure position's dummies, not on the target's.
		m_playerAnimatedDummyTransform = m_playerDummyTransforms[ m_currentPositionID ];
		m_playerAnimatedDummyAnimation = null;
		
		string animStartName = leftDirection ? "player_move_left" : "player_move_right";
	    string animNamePrefix = null;
	    // Finds the first clip whose name contains the move name and keeps the text before it as a
	    // prefix; a clip named "a_player_move_left" gives prefix "a_" and camera clip
	    // "a_camera_move_left", or "a_camera_move_left_cover" when in cover.
	    foreach(AnimationState iterState in m_playerAnimatedDummyTransform.animation)
	    {
	    	int pos = iterState.name.IndexOf(animStartName);
	    	if( pos >= 0 )
	    	{
	    		animNamePrefix = iterState.name.Substring(0, pos);
	    		m_playerAnimatedDummyAnimation = iterState;
	    		break;
	    	}
	    }
	    
	    Assert.Test( m_playerAnimatedDummyAnimation != null, "Cannot find proper animation");	
		
		m_playerAnimatedCameraTransform = m_playerCameraTransforms[ m_currentPositionID ];
		
		string animNameCamera = animNamePrefix + ( leftDirection ? "camera_move_left" : "camera_move_right" );
		if( PlayerBehaviour.m_Instance.IsInCover()) {
			animNameCamera += "_cover";
		}

		m_playerAnimatedCameraAnimation = m_playerAnimatedCameraTransform.animation[animNameCamera];

		Assert.Test( m_playerAnimatedCameraAnimation != null, "Cannot find camera aniamtion, " + animNameCamera);
			
		if( instant)
		{
			EndMoving();
			return; 
		}
		
		m_state = State.Moving;
		// The move lasts exactly as long as the player dummy's clip; the same length is passed to
		// DoRun below.
		m_moveTimeLeft = m_playerAnimatedDummyAnimation.length;
		m_playerAnimatedDummyTransform.animation.Play(m_playerAnimatedDummyAnimation.name);	
		m_playerAnimatedCameraTransform.animation.Play(m_playerAnimatedCameraAnimation.name);
		
		// Sampling at the fade time captures where the blend must end; rewinding to zero and
		// sampling again restores the clips' start before they run.
		m_playerAnimatedCameraAnimation.time = m_cameraAnimationFadeTime;
		m_playerAnimatedCameraTransform.animation.Sample();
		m_cameraFadePosition = m_playerAnimatedCameraTransform.position;
		m_cameraFadeRotation = m_playerAnimatedCameraTransform.rotation;
		m_playerAnimatedCameraAnimation.time = 0.0f;
		m_playerAnimatedCameraTransform.animation.Sample();
		
		m_playerAnimatedDummyAnimation.time = m_cameraAnimationFadeTime;
		m_playerAnimatedDummyTransform.animation.Sample();
		m_playerFadeRotation = m_playerAnimatedDummyTransform.rotation;
		m_playerAnimatedDummyAnimation.time = 0.0f;
		m_playerAnimatedDummyTransform.animation.Sample();
		m_cameraFadeTime = 0.0f;
		
		PlayerBehaviour.m_Instance.DoRun(Quaternion.identity, m_moveTimeLeft, 
			leftDirection ? m_moveLeftAnimationName : m_moveRightAnimationName, 
			leftDirection
			);		
	}
	
	void EndMoving()
	{		
		// Arrival: the player and camera are placed on the target dummies, and the angle offsets
		// are cleared because they now sit at the rest pose.
		m_currentPositionID = m_targetPositionID;
		m_playerTransform.position = m_playerDummyTransforms[m_currentPositionID].position;
		m_playerTransform.rotation = m_playerDummyTransforms[m_currentPositionID].rotation;
		m_cameraTransform.position = m_playerCameraTransforms[m_currentPositionID].position;
		m_cameraTransform.rotation = m_playerCameraTransforms[m_currentPositionID].rotation;
		m_cameraAngles = Vector2.zero;
		m_playerAngles = Vector2.zero;
		
		// The departure dummies are rewound to their first frame and stopped, since the next move
		// samples them again.
		m_playerAnimatedDummyAnimation.time = 0.0f;
		m_playerAnimatedDummyTransform.animation.Sample();
		m_playerAnimatedDummyTransform.animation.Stop();
		
		m_playerAnimatedCameraAnimation.time = 0.0f;
		m_playerAnimatedCameraTransform.animation.Sample();
		m_playerAnimatedCameraTransform.animation.Stop();
		
		m_playerAnimatedDummyTransform = null;
		m_playerAnimatedDummyAnimation = null;
		
		m_playerAnimatedCameraTransform = null;
		m_playerAnimatedCameraAnimation = null;
	
		PlayerPosition position = m_playerPositions[m_currentPositionID];
		// Both base and active limits take the new position's values, so any narrowing from cover
		// does not carry over.
		m_activeAngleLimitLeft = m_cameraAngleLimitLeft = position.m_cameraAngleLimitLeft;
		m_activeAngleLimitRight = m_cameraAngleLimitRight = position.m_cameraAngleLimitRight;
		m_activeAngleLimitDown = m_cameraAngleLimitDown = position.m_cameraAngleLimitDown;
		m_activeAngleLimitUp = m_cameraAngleLimitUp = position.m_cameraAngleLimitUp;
	
		// These names are used by the next move's DoRun call.
		m_moveLeftAnimationName = position.m_animMoveLeft;
		m_moveRightAnimationName = position.m_animMoveRight;	
		
		PlayerModelBehaviour playerModel = PlayerBehaviour.m_Instance.GetComponent<PlayerModelBehaviour>();
		playerModel.SetModelState(m_playerModelStates[m_currentPositionID]);
		
		m_state = State.Idle;	
		PlayerBehaviour.m_Instance.DoIdleCoverAfterRun();
	}
	
	
	
	void Update()
	{
		// During a move, touch input and the cover blend are not processed.
		if(m_state == State.Moving)
		{	
			UpdateMoving();
			return;
		}
		
		UpdateFromUserInput();
		UpdateEnterCover();
	}
		

	private void UpdateMoving()
	{
		m_moveTimeLeft -= Time.deltaTime;
		if( m_moveTimeLeft <= 0 )
		{
			EndMoving();
			return;
		}
		
		// fade between initial and animated cameras
		m_cameraFadeTime += Time.deltaTime;
		if(m_cameraFadeTime < m_cameraAnimationFadeTime)
		{
			// With a fade time of 0.3, after 0.15 seconds t is 0.5 and the camera is halfway to
			// the animated pose; the body's pitch offset eases to zero over the same span.
			float t = m_cameraFadeTime / m_cameraAnimationFadeTime;
			m_cameraTransform.position = Vector3.Lerp(m_cameraSourcePosition, m_cameraFadePosition, t);
			m_cameraTransform.rotation = Quaternion.Slerp(m_cameraSourceRotation, m_cameraFadeRotation, t);
			m_playerTransform.rotation = Quaternion.Slerp(m_playerSourceRotation, m_playerFadeRotation, t);
			m_playerAngles.x = Mathf.Lerp(m_playerSourceAngleX, 0, t);
		}
		else
		{
			m_cameraTransform.position = m_playerAnimatedCameraTransform.position;
			m_cameraTransform.rotation = m_playerAnimatedCameraTransform.rotation;
			m_playerTransform.rotation = m_playerAnimatedDummyTransform.rotation;
		}
		
		// Position follows the animated dummy from the first frame; only rotation and camera
		// position are blended.
		m_playerTransform.position = m_playerAnimatedDummyTransform.position;		
	}
	
	public List<Transform> Points
	{
		get { return m_playerDummyTransforms; }
	}
		
	public void ResetPlayerRotationAtEnd(float duration)
	{
		m_resetingPlayerRotation = true;
		m_playerRotationAngleBeforeEnd = m_playerAngles.x;
		m_playerRotationResetTimeLeft = m_playerRotationResetTimeTotal = duration;
	}
			
	public void rotateCamera(Vector3 delta)
	{		
		// Sensitivity scales with the field of view, relative to 45 degrees, so a narrow zoom
		// turns more slowly.
		float cam_fov = Camera.main.fov;
		
		float xSensFactor = 0.003f * cam_fov / 45.0f;
		float ySensFactor = 0.160f * cam_fov / 45.0f;
		// The turn grows with the square of the drag: at 45 degrees of view a drag of 10 gives
		// 10*10*0.003 + 10*0.16 = 1.9 degrees.
		float deltaX = Mathf.Sign(delta.x)*(delta.x*delta.x*xSensFactor + Mathf.Abs(delta.x)*ySensFactor);
		float deltaY = -Mathf.Sign(delta.y)*(delta.y*delta.y*xSensFactor + Mathf.Abs(delta.y)*ySensFactor);

        deltaX = Mathf.Clamp(deltaX, -MAX_DELTA_ANGLE, MAX_DELTA_ANGLE);

        deltaY = Mathf.Clamp(deltaY, -MAX_DELTA_ANGLE, MAX_DELTA_ANGLE);

		// Yaw stays within minus the left limit and plus the right limit: at 55 degrees with a
		// right limit of 60, a turn of 10 is cut to 5.
		if(m_cameraAngles.y + deltaX > m_activeAngleLimitRight)
		{
			deltaX = m_activeAngleLimitRight - m_cameraAngles.y;
		}		
		else if(m_cameraAngles.y + deltaX < -m_activeAngleLimitLeft)
		{
			deltaX = -m_activeAngleLimitLeft - m_cameraAngles.y;
		}
		
		if(m_cameraAngles.x + deltaY > m_activeAngleLimitDown)
		{
			deltaY = m_activeAngleLimitDown - m_cameraAngles.x;
		}
		else if(m_cameraAngles.x + deltaY < -m_activeAngleLimitUp)
		{
			deltaY = -m_activeAngleLimitUp - m_cameraAngles.x;
		}
		
		m_cameraAngles.y += deltaX;
		m_cameraAngles.x += deltaY;
		
		// Yaw turns around the world up axis and pitch around the camera's own right axis, both
		// pivoting on the player's position.
		m_cameraTransform.RotateAround(m_playerTransform.position, Vector3.up, deltaX);
		Vector3 axis = m_cameraTransform.TransformDirection(Vector3.right);				
		m_cameraTransform.RotateAround(m_playerTransform.position, axis, deltaY);
		// The body's offset closes a fraction of the gap to the camera each frame: with a
		// coefficient of 8 at 60 frames per second that is about 13 percent. In cover the body
		// only follows while the cover timer still runs.
		if( !m_resetingPlayerRotation ) {
			if(!PlayerBehaviour.m_Instance.IsInCover() || m_coverTimeLeft > 0) {
				float dy = Time.deltaTime * m_playerRotationDelayCoeff * (m_cameraAngles.y - m_playerAngles.y);
				m_playerAngles.y += dy;
				m_playerTransform.Rotate(new Vector3(0, dy, 0));
				float dx = Time.deltaTime * m_playerRotationDelayCoeff * (m_cameraAngles.x - m_playerAngles.x);
				m_playerAngles.x += dx;
			}
		}
		else {
			m_playerRotationResetTimeLeft -= Time.deltaTime;
			if( m_playerRotationResetTimeLeft <= 0 ) {
				m_playerAngles.x = 0;
			}			
			else {
				// Linear reset of body pitch: starting at 10 degrees over 0.5 seconds, 0.25
				// seconds remaining leaves 5 degrees.
				m_playerAngles.x = m_playerRotationAngleBeforeEnd * m_playerRotationResetTimeLeft / m_playerRotationResetTimeTotal;
			}			
		}
	}

	private void UpdateFromUserInput()
	{		
		// The recognizer is searched for each frame until found; without it rotateCamera is not
		// called, so body lag and pitch reset pause too.
		if(!m_inputController)
		{
			m_inputController = (HUD_JestureRecognizer) FindObjectOfType(typeof(HUD_JestureRecognizer));
			if(!m_inputController)
				return;
		}
		
		m_touchDelta = m_inputController.GetPrimaryTouchDelta();
		rotateCamera(m_touchDelta);
	}
	
	public void EnterCover(float enterCoverTime)
	{
		m_enterCoverFlag = true;
		
		m_playerRotationBeforeCover = m_playerRotationCoverStart = m_playerTransform.rotation;
		m_playerRotationCoverFinish = m_playerDummyTransforms[m_currentPositionID].rotation; 
		m_coverDuration = m_coverTimeLeft = enterCoverTime;
		
		// Active limits become a window of the cover limit on each side of the current angles,
		// capped by the position's own limits: at yaw 20 with a window of 5, yaw may range from 15
		// to 25.
		if(m_cameraAngleLimitInCover > 0) {
			m_activeAngleLimitRight = m_cameraAngles.y + m_cameraAngleLimitInCover;
			m_activeAngleLimitLeft = -(m_cameraAngles.y - m_cameraAngleLimitInCover);
			m_activeAngleLimitDown = m_cameraAngles.x + m_cameraAngleLimitInCover;
			m_activeAngleLimitUp = -(m_cameraAngles.x - m_cameraAngleLimitInCover);
			
			if(m_activeAngleLimitRight > m_cameraAngleLimitRight) m_activeAngleLimitRight = m_cameraAngleLimitRight;
			if(m_activeAngleLimitLeft > m_cameraAngleLimitLeft) m_activeAngleLimitLeft = m_cameraAngleLimitLeft;
			if(m_activeAngleLimitDown > m_cameraAngleLimitDown) m_activeAngleLimitDown = m_cameraAngleLimitDown;
			if(m_activeAngleLimitUp > m_cameraAngleLimitUp) m_activeAngleLimitUp = m_cameraAngleLimitUp;
		}
		
		// The body's pitch offset returns to zero over the same time the body turns to face the
		// cover.
		ResetPlayerRotationAtEnd(enterCoverTime);
	}
	
	public void ExitCover(float exitCoverTime)
	{
		m_enterCoverFlag = false;
		// Leaving cover clears the body aim offsets and restores the position's full angle limits.
		// An entry cut short ends its rotation reset here, so the body follows the camera again.
		m_resetingPlayerRotation = false;
		m_playerAngles = Vector2.zero;
		// The exit timer only counts down; UpdateEnterCover skips the rotation blend because the
		// flag is cleared.
		m_coverDuration = m_coverTimeLeft = exitCoverTime;
		
		m_activeAngleLimitLeft = m_cameraAngleLimitLeft;
		m_activeAngleLimitRight = m_cameraAngleLimitRight;
		m_activeAngleLimitDown = m_cameraAngleLimitDown;
		m_activeAngleLimitUp = m_cameraAngleLimitUp;
	}
	
	void UpdateEnterCover()
	{
		if(m_coverTimeLeft <= 0)
			return;
			
		// Runs for both entering and leaving cover; only entry rotates the body.
		m_coverTimeLeft -= Time.deltaTime;
		
		if(!m_enterCoverFlag)
			return;
		
		if(m_coverTimeLeft <= 0)
		{
			// At the end of entry the body faces the position dummy's rotation exactly and the
			// pitch reset ends.
			m_playerTransform.rotation = m_playerRotationCoverFinish;
			
			m_resetingPlayerRotation = false;
						
			return;
		}
			
		// t falls from 1 to 0, so the rotation moves from the start rotation to the dummy's
		// rotation.
		float t = m_coverTimeLeft / m_coverDuration;
		m_playerTransform.rotation = Quaternion.Slerp(m_playerRotationCoverFinish, m_playerRotationCoverStart, t);
	}
	
	void LateUpdate()
	{
		// Runs after animation so the spine bend, in degrees and converted to radians, is applied
		// over the animated pose around the player's right axis.
		float angleX = m_playerAngles.x + m_spineAdditionalRotation;
		m_playerModel.LateRotateSpineBone(m_playerTransform.right, Mathf.Deg2Rad * angleX);
	}

	public bool IsRefillerLeft() {
		int currentPosition = CurrentPositionID;
		int refillingPosition = AmmoPositionIndex;
		// Left means the dispenser has a lower index; with no dispenser (-1) all three checks
		// return false.
		return currentPosition > refillingPosition && refillingPosition != -1;
	}
	
	public bool IsRefillerRight() {
		int currentPosition = CurrentPositionID;
		int refillingPosition = AmmoPositionIndex;
		return currentPosition < refillingPosition && refillingPosition != -1;
	}
	
	public bool IsRefillerHere() {
		int currentPosition = CurrentPositionID;
		int refillingPosition = AmmoPositionIndex;
		return currentPosition == refillingPosition && refillingPosition != -1;
	}
}
