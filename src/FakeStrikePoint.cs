/*
 * Tracks a deadline in game time: SetExplosionTime stores now plus a delay, and NeedToExplode
 * reports once it is reached.
 */
using UnityEngine;

public class FakeStrikePoint : MonoBehaviour
{
			
	float m_explosionTime;	
	int m_shuffleNumber;
	
	public void SetExplosionTime( float time ){
		m_explosionTime = Time.time + time;
	}
	
	public bool NeedToExplode(){
		return Time.time >= m_explosionTime;
	}	
	
	public int ShuffleNumber{
		get{
			return m_shuffleNumber;
		}
		set{
			m_shuffleNumber = value;
		}
	}
}
