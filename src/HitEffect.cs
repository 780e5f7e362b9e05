/*
 * Handles single-point hits and ignores area hits: it plays an optional sound at the hit point and
 * spawns an optional effect that lives for one second, rotated according to m_alignment.
 */
using UnityEngine;


public class HitEffect : MonoBehaviour
{
	public GameObject m_hitEffectPrefab = null;
	
	public AudioClip m_audioClip;
	
	public enum EAlignment
	{
		NoAlignment,
		AlignToCamera,
		AlignByNormal	
	}
	
	public EAlignment m_alignment = EAlignment.AlignByNormal;
	
	
	public void onHit(HitParametersObject hitParams)
	{
		if(hitParams.m_isAreaHit)
		{
			return;	
		}
		
		if (m_audioClip != null)
		{
			AudioManager.PlayAtPoint(m_audioClip, hitParams.m_hit.point);
		}
		
		if(m_hitEffectPrefab)
		{
			Quaternion quat = Quaternion.identity;
			if(m_alignment == EAlignment.AlignByNormal)
			{
				// AlignByNormal turns the prefab's up axis onto the surface normal; AlignToCamera
				// instead points the effect at the main camera after it spawns.
				quat = Quaternion.FromToRotation(Vector3.up,hitParams.m_hit.normal);
			}
			
			GameObject go =  Instantiate(m_hitEffectPrefab,hitParams.m_hit.point,quat) as GameObject;
			
			if(m_alignment == EAlignment.AlignToCamera)
			{
				go.transform.LookAt(Camera.main.transform);	
			}
			
			GameObject.Destroy(go,1.0f);	
		}
	}	
}
