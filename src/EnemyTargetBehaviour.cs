/*
 * Relays hits on one enemy collider to its owning enemy, tagged with this part's body part, and
 * drives the HUD enemy health bar for that enemy.
 */
using UnityEngine;

public class EnemyTargetBehaviour : MonoBehaviour
{	
	private const float m_offsetY = 25.0f;
	
	public HitParametersObject.BodyPart bodyPart;	
	public IEnemyTarget enemyBase;
	
	private Vector3 m_enemyHeadScreenPos;
	
	private Defence m_defence;
	private bool m_showHealthBar = true;
	
	private void Start(){
		m_defence = GetComponent<Defence>();
	}
	
	public void onHit(HitParametersObject hitParams){
		if(enemyBase != null){
			hitParams.m_bodyPart = bodyPart;
			enemyBase.OnHit(hitParams);
		}
	}
	
	public void ShowHealth(){
		if(enemyBase != null){
			// With a Defence component, the bar shows only if one of its non-null parameters
			// matches the player's current weapon type; without one it always shows. At zero
			// health the value is still set but the bar is hidden.
			if(m_defence != null){
				m_showHealthBar = false;
				for(int i = 0; i < m_defence.m_parameters.Length; ++i){
					if((m_defence.m_parameters[i] != null) && (PlayerBehaviour.m_Instance.getCurrentWeapon().getCurrentParams().m_weaponType == m_defence.m_parameters[i].m_weaponType)){
						m_showHealthBar = true;
						break;
					}
				}
			} else {
				m_showHealthBar = true;
			}
			
			if(m_showHealthBar){
				float healthPrecent = enemyBase.GetHealthPercentage();
				HUD_ControlsEventsHandling.Instance.SetEnemyHealthBarValue(healthPrecent);
				if(healthPrecent > 0.0f){
					HUD_ControlsEventsHandling.Instance.ShowEnemyHealthBar();
				} else {
					HUD_ControlsEventsHandling.Instance.HideEnemyHealthBar();
				}
			}
		}
	}
}
