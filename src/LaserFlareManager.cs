/*
 * Shows screen-space flare sprites on the HUD for points in the world. ShowLaserFlare clones a
 * hidden sample sprite, schedules the clone for destruction after the given duration and records
 * the world point. Each frame Update projects every recorded point through the main camera into
 * HUD local coordinates and drops entries whose clone has already been destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class LaserFlareManager : MonoBehaviour
{
	private GameObject m_laserFlareSample;

	private class LaserFlare
	{
		public Vector3 position;
		public GameObject flare;
		public float duration;
	}

	private List<LaserFlare> laserFlareList = new List<LaserFlare>();

	private Vector3 m_screenCenter;
	private float m_worldUnitsPerPixel = 1f;

	private static LaserFlareManager m_instance = null;
	public static LaserFlareManager Instance
	{
		get { return m_instance; }
	}

	private void Awake()
	{
		// Integer division is used here, so an odd screen width of 1025 gives a center x of 512.
		m_screenCenter = new Vector3(Screen.width / 2, Screen.height / 2, 0);

		m_laserFlareSample = transform.FindChild("laserFlare/laserFlareRays").gameObject;
		m_laserFlareSample.renderer.enabled = false;
		m_instance = this;
	}

	private void Start()
	{
		if (HUD_ControlsEventsHandling.Instance != null)
			m_worldUnitsPerPixel = HUD_ControlsEventsHandling.HudCamera.GetComponent<PixelPerfectCamera>().worldUnitsPerPixel;
	}

	private void Update()
	{
		for (int i = 0; i < laserFlareList.Count; i++)
		{
			LaserFlare flare = laserFlareList[i];
			// A destroyed clone tests false here, which is how expired flares are detected.
			if (flare.flare)
			{
				Vector3 curPos = Camera.main.WorldToScreenPoint(flare.position);
				// A screen point is turned into an offset from the screen center, then into HUD
				// units; for example, with a center of (512,384) and a point at (612,384), the
				// offset is (100,0) times the scale.
				curPos -= m_screenCenter;
				curPos *= m_worldUnitsPerPixel;
				flare.flare.transform.localPosition = curPos;

				flare.duration -= Time.deltaTime;
			}
			else
			{
				laserFlareList.RemoveAt(i);
				// Stepping back keeps the element that shifted into slot i from being skipped.
				i--;
			}
		}
	}

	public int ShowLaserFlare(Vector3 position, float duration)
	{
		if (m_laserFlareSample != null)
		{
			LaserFlare laserFlare = new LaserFlare();
			laserFlare.flare = (GameObject)Instantiate(m_laserFlareSample);
			// The clone shares the sample's parent, so the localPosition set in Update uses the
			// same space as the sample.
			laserFlare.flare.transform.parent = m_laserFlareSample.transform.parent;
			laserFlare.position = position;

			laserFlare.flare.renderer.enabled = true;
			Destroy(laserFlare.flare, duration);
			laserFlareList.Add(laserFlare);
		}

		return 0;
	}

	public void HideLaserFlare(int id)
	{
	}
}
