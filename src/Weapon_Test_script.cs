/*
 * Shows the weapon picked on the weapons list screen at the origin, and returns to that list on
 * any click or touch.
 */
using UnityEngine;

public class Weapon_Test_script : MonoBehaviour {

	public static string WeaponID;
	// Use this for initialization
	void Start () {
	
		// WeaponID is static and set by the list screen. Without one there is nothing to show, so
		// the screen goes straight back to the list.
		if (WeaponID == null)
		{
			Application.LoadLevel("weapons_test_scene");
		}
		else
		{
			LoadWeapon();
		}
	}

	private void LoadWeapon()
	{
		GameObject weapon = WeaponsHelper.createWeaponInstanceObject(WeaponID);
		if (weapon != null)
			weapon.transform.position = Vector3.zero;
	}
	void Update()
	{

		if (Input.GetMouseButton(0)|| Input.touchCount > 0)
		{
			Application.LoadLevel("weapons_test_scene");
		}


	}

}
