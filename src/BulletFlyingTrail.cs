/*
 * Draws a short segment of fixed length that travels along a shot line, rather than showing the
 * whole line at once. Blink works out the start point, the end point for the segment's tail and
 * the travel time. Update then moves the segment each frame and hides the object when the time is
 * spent, without the alpha fade of the base class.
 */
using UnityEngine;

public class BulletFlyingTrail : BulletTrail
{
    public float m_speed = 60.0f;
    public float m_length = 1.4f;
    public float m_width = 0.1f;

	Vector3 m_startPos;
	Vector3 m_endPos;
	Vector3 m_curPos;
	Vector3 m_deltaPos;
	Vector3 m_lengthVector;
		
	float m_time;
	float m_fullTime;

    void Awake()
    {
        m_lineRenderer = gameObject.GetComponent<LineRenderer>();
        m_lineRenderer.SetVertexCount(2);
    }

    void Update()
    {
		m_time += Time.deltaTime;
		if (m_time >= m_fullTime)
		{
			gameObject.active = false;
			return;	
		}
		
		float p = m_time / m_fullTime;
		m_curPos.x = m_startPos.x + (m_endPos.x - m_startPos.x) * p;
		m_curPos.y = m_startPos.y + (m_endPos.y - m_startPos.y) * p;
		m_curPos.z = m_startPos.z + (m_endPos.z - m_startPos.z) * p;
			
 		m_lineRenderer.SetPosition(0, m_curPos);
 		m_lineRenderer.SetPosition(1, m_curPos + m_deltaPos);
		
	}
	
	[ContextMenu("test()")]
	void test()
	{
		Blink(new Vector3(0, 0, 0), new Vector3(1, 1, 0), new Vector3(4, 0, 0));
	}
	
    public override void Blink(Vector3 firstPoint, Vector3 middlePoint, Vector3 lastPoint)
    {                 
       	m_lengthVector = (lastPoint - firstPoint).normalized * m_length;

		m_startPos = firstPoint;
		// The tail stops one length short of lastPoint, so the head lands on it when the time runs
		// out. For test(), going from (0,0,0) to (4,0,0), the tail ends at (2.6,0,0) and the full
		// time is 4/60, about 0.067 s.
		m_endPos = lastPoint - m_lengthVector;
		m_fullTime = (lastPoint - firstPoint).magnitude / m_speed;

		m_time = 0f;
	
		m_deltaPos = (lastPoint - firstPoint).normalized * m_length;
    	
        m_lineRenderer.SetPosition(0, firstPoint);
        m_lineRenderer.SetPosition(1, firstPoint);
        m_trailColor.a = 1.0f;
        m_lineRenderer.SetColors(m_trailColor, m_trailColor);
        m_lineRenderer.SetWidth(m_width, m_width);

        m_trailTimeLeft = m_trailTime;
        gameObject.active = true;
    }
}
