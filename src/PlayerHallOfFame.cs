/*
 * Shows the player model holding a fixed rifle on its right-hand dummy and turns it around its
 * vertical axis.
 */
using UnityEngine;

[RequireComponent(typeof(PlayerModelBehaviour))]
public class PlayerHallOfFame : MonoBehaviour 
{	
	PlayerModelBehaviour m_model;
	
	// Use this for initialization
	void Start () 
	{
		m_model = GetComponent<PlayerModelBehaviour>();
		
		AttachWeapon("weapon_assault_rifle_01");		
	}
	
	void AttachWeapon(string weaponName)
	{
		Transform dummyForWeapon = Utils.FindTransform(m_model.transform, "dummy_assault_right_hand");					
		
		GameObject weaponObject = WeaponsHelper.createWeaponInstanceObject(weaponName);
		weaponObject.transform.parent = dummyForWeapon;
		weaponObject.transform.localPosition = Vector3.zero;			
		weaponObject.transform.localRotation = Quaternion.identity;			
	}
	
	// Update is called once per frame
	void Update () 
	{
		// At 36 degrees per second, one full turn takes 10 seconds.
		transform.Rotate(0, 36 * Time.deltaTime, 0);
	}
}
