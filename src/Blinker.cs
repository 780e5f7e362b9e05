/*
 * Toggles the renderer's visibility every m_blinkTime seconds, in an endless coroutine started
 * from Start.
 */
using UnityEngine;
using System.Collections;

public class Blinker : MonoBehaviour
{
	public float			m_blinkTime = 2.0f;
	
	void Start()
	{
		StartCoroutine(Blink());
	}
	
	private IEnumerator Blink()
	{
		while (true)
		{
			yield return new WaitForSeconds(m_blinkTime);
			gameObject.renderer.enabled = !gameObject.renderer.enabled;
		}
	}

}
