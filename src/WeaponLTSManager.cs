using UnityEngine;
using System.Collections;

/// <summary>
/// Laser target designator shots: the beam tags what the crosshair points at with a HUD marker,
/// and the strike it calls in hits that point STRIKE_DELAY seconds later with the weapon's damage.
/// </summary>
public class WeaponLTSManager : MonoBehaviour
{
	private const float STRIKE_DELAY = 1.5f;

	private static WeaponLTSManager m_Instance;

	/// <summary>
	/// Creates the manager on first access, so a level needs no setup for it.
	/// </summary>
	public static WeaponLTSManager Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new GameObject("WeaponLTSManager").AddComponent<WeaponLTSManager>();
			}
			return m_Instance;
		}
	}

	public void shoot()
	{
		WeaponParameters weaponParams = PlayerBehaviour.m_Instance.getCurrentWeapon().getCurrentParams();
		HUD_ControlsEventsHandling hud = HUD_ControlsEventsHandling.Instance;
		Ray ray = Camera.mainCamera.ScreenPointToRay(hud.CrosshairScreenPos());
		// The beam passes through the player, as ordinary shots do.
		int layerMask = ~(1 << LayerMask.NameToLayer("Player"));
		RaycastHit hit;
		if (!Physics.Raycast(ray, out hit, float.PositiveInfinity, layerMask))
		{
			return;
		}

		if (weaponParams.m_canTagEnemies)
		{
			hud.AddMarkerForTransform(hit.transform, Vector3.zero);
		}
		StartCoroutine(Strike(hit, ray.origin, weaponParams.m_damage1));
	}

	IEnumerator Strike(RaycastHit hit, Vector3 source, float damage)
	{
		yield return new WaitForSeconds(STRIKE_DELAY);

		// The target may have been destroyed meanwhile; then only its marker is removed.
		if (HUD_ControlsEventsHandling.Instance != null)
		{
			HUD_ControlsEventsHandling.Instance.RemoveMarkerForTransform(hit.transform);
		}
		if (hit.collider)
		{
			hit.collider.SendMessage("onHit", HitParametersObject.create(hit, source, damage, WeaponParameters.WeaponType.LTS), SendMessageOptions.DontRequireReceiver);
		}
	}
}
