/*
 * Grows a light's range from zero to m_maxRange and back over m_time seconds, then disables
 * itself.
 */
using UnityEngine;

public class LightAutoScale : MonoBehaviour {

    public float   m_time;
    public float   m_maxRange = 20.0f;

    private float m_curTime;

    private Light           m_lightObject;
	
    void Start () {
        m_lightObject = GetComponent<Light>();
    }
	
	// Update is called once per frame
	void Update ()
	{
	    m_curTime += Time.deltaTime;

	    if (m_curTime >= m_time)
	    {
	        enabled = false;
	        return;
	    }

	    // Triangle wave: with m_time 2 and m_maxRange 20, the range is 10 at 0.5 s, 20 at 1 s and
	    // 10 at 1.5 s. A zero m_time is caught by the check above before this division.
	    float function = m_curTime > m_time/2 ? m_time - m_curTime : m_curTime;
	    float range = m_maxRange * function * 2 / m_time;
        m_lightObject.range = range;
	}
}
