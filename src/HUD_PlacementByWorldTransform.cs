using UnityEngine;

public class HUD_PlacementByWorldTransform : MonoBehaviour {
	public Transform target_transform;
	public Vector3 world_offset_vector;
	public Camera renderCamera;
	private bool m_pressed = false;
	public bool pressed {
		get { return m_pressed; }
	}

	// Mouvement effet de gerbe
	private Vector3 screen_offset;

	void Start() {
		if(renderCamera) {
			// Random start offset of up to one screen size on each axis, shrunk in Update so
			// markers burst out then settle on target.
			screen_offset = new Vector3((Random.value-0.5f)*2f*renderCamera.pixelWidth, (Random.value-0.5f)*2f*renderCamera.pixelHeight, 0);
		}
		if (renderer) {
			renderer.enabled = false;
		}
	}

	void SwitchMarker(bool state) {
		PackedSprite sprite = GetComponent<PackedSprite>();
		if(sprite) {
			if(state) 
				sprite.PlayAnim(1);
			else
				sprite.PlayAnim(0);
		}
	}

	// Update is called once per frame
	void Update () {
		if(target_transform && renderCamera) {
			// Stays hidden after a press even while the target moves on.
			if(renderer && !m_pressed) {
				renderer.enabled = true;
			}
			Vector3 from_3d = target_transform.position;
			from_3d += world_offset_vector;
			
			// The target is projected with the main camera but placed back with renderCamera, so
			// both must cover the same screen.
			Vector3 screenpos = Camera.main.WorldToScreenPoint (from_3d);
			
			// Apply random sweet spot effect
			screenpos += screen_offset;
			
			// Shrinks by 20% a frame, e.g. 100 px becomes 80, then 64, nearing zero within a few
			// dozen frames.
			screen_offset *= 0.8f;
			
			transform.position = renderCamera.ScreenToWorldPoint(screenpos); // Attention ScreenToWorldPoint depend de la z-position de this, juste copier ce calcul n'est pas suffisant...
		}
	}

	public void OnButtonPressed() {
        // The collider is turned off as well so the marker can't be pressed again.
        renderer.enabled = false;

        collider.enabled = false;

		m_pressed = true;
	}
}
