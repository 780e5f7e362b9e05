/*
 * Drives a crosshair's child animations as a spread gauge. Start freezes each clip at time zero.
 * Each frame, Update scrubs the clips to a time taken from the current weapon's wander coefficient
 * and the HUD camera's orthographic size. Until one pass finds every child sprite already using
 * the HUD camera, Update keeps reassigning the camera and skips the scrubbing. offset returns
 * enemyHealthOffset when that is non-zero; otherwise it is recomputed each frame from the wander
 * and the sprite width.
 */
using UnityEngine;

public class HUD_Crosshair : MonoBehaviour {
	private Animation[] m_animations;
	private bool b_camera_set = false;
	public float enemyHealthOffset;
	private float m_offset = 0;
	public float offset {
		get { return m_offset; }
	}


	// Use this for initialization
	void Start () {
		m_animations = GetComponentsInChildren<Animation>();
		foreach(Animation anim in m_animations) {
			AnimationState shootState = anim[anim.clip.name];
			shootState.time = 0;
			shootState.speed = 0;
		}
		m_offset = enemyHealthOffset;
	}
	
	// Update is called once per frame
	void Update () {
		float currentWander;

		// The flag is set back to false whenever a sprite's camera had to change, so this runs
		// every frame until a pass changes nothing.
		if(!b_camera_set) {
			Camera renderCamera = HUD_ControlsEventsHandling.HudCamera;
			b_camera_set = true;
			SpriteRoot[] spriteRoot = GetComponentsInChildren<SpriteRoot>();
			foreach(SpriteRoot root in spriteRoot) {
				if(root.RenderCamera != renderCamera) {
					root.RenderCamera = renderCamera;
					b_camera_set = false;
				}
			}
			EZScreenPlacement placement = GetComponent<EZScreenPlacement>();
			if(placement != null) {
				placement.RenderCamera = renderCamera;
			}
		}

		if(PlayerBehaviour.m_Instance) {
			currentWander = PlayerBehaviour.m_Instance.getCurrentWeapon().currentWanderCoeff;
		}
		else {
			currentWander = 0.1f;
		}
		Camera hudCamera = HUD_ControlsEventsHandling.HudCamera;
		// Example: with the fallback wander of 0.1 and an orthographic size of 500, coef is 0.05,
		// so each clip is held 0.05 seconds in.
		float coef = currentWander * hudCamera.orthographicSize / 1000f;

		float width = 0;

		if(b_camera_set) {
			foreach(Animation anim in m_animations) {
				AnimationState shootState = anim[anim.clip.name];
				shootState.time = coef;
				shootState.speed = 0;

				PackedSprite spriteCrosshair = anim.GetComponent<PackedSprite>();
				if(spriteCrosshair != null) {
					spriteCrosshair.SetOffset(spriteCrosshair.offset);
					width = spriteCrosshair.width;
				}
			}
		}
		if(enemyHealthOffset == 0) {
			// width is the last crosshair sprite's width, or 0 before the cameras settle. Example:
			// 0.1 × 500 + 20 gives 70.
			m_offset = currentWander * hudCamera.orthographicSize + width;
		}
	}
}
