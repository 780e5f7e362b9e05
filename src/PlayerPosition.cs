/*
 * Marks one spot in the scene where the player can stand, carrying its camera angle limits, body
 * state, run animation names and whether cover is allowed. Its child transforms named "player",
 * "camera" and "dispenser" are the dummies the player engine uses. A static enumerator walks
 * holders named pos_01, pos_02 and onward under the PlayerEngine object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerPosition : MonoBehaviour
{
	private bool m_hasDispencer;

	public PlayerModelBehaviour.ModelState m_modelState = PlayerModelBehaviour.ModelState.Center;
	
	/// <summary>
	/// Limits in degrees measured from the camera dummy's rest direction.
	/// </summary>
	public float m_cameraAngleLimitLeft = 60;		
	public float m_cameraAngleLimitRight = 60;
	public float m_cameraAngleLimitUp = 30;		
	public float m_cameraAngleLimitDown = 30;
	
	public Vector3 CameraShift;
	
	public string m_animMoveLeft = "run";
	public string m_animMoveRight = "run";
	
	public bool m_canCover = true;
	
	/// <summary>
	/// Looked up by name on each call; returns null when the child is absent.
	/// </summary>
	public Transform Player {
		get { return transform.Find("player"); }
	}
	
	public Transform PlayerCamera {
		get { return transform.Find("camera"); }
	}
	
	public Transform Dispenser {
		get { return transform.Find("dispenser"); }
	}
	
	
	
	public static IEnumerable<PlayerPosition> Positions() {
		Transform gameEngineTransform = GameObject.Find("PlayerEngine").transform;
		
		// Numbering starts at 1 with two digits, so the first name is pos_01; the walk stops at
		// the first missing number, so pos_01, pos_02 and pos_04 yield only two positions.
		int positionID = 1;
		while(true) {		
			string positionHolderName = "pos_" + positionID.ToString("D2");		
			Transform positionHolder = gameEngineTransform.FindChild(positionHolderName);
			if(!positionHolder)
			{
				break;
			}
			
			// Yields null for a holder without this component.
			yield return positionHolder.GetComponent<PlayerPosition>();
			
			positionID++;
		}
	}
	
	
	public bool CanCover {
		get { return m_canCover; }
	}
	
	public bool HasDispencer {
		get { return m_hasDispencer; }
	}
	
	/// <summary>
	/// The flag can only be set; nothing here clears it.
	/// </summary>
	public void SetDispencer() {
		m_hasDispencer = true;
	}
}
