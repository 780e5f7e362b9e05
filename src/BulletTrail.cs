/*
 * Base bullet trail. Blink draws a straight line between the two end points at full opacity and
 * activates the object. Update then fades the alpha linearly over m_trailTime and deactivates the
 * object; for an m_trailTime of 0.5, alpha is 0.5 a quarter second after Blink.
 */
using UnityEngine;

public class BulletTrail : MonoBehaviour 
{
	public float m_trailTime;
	
	protected LineRenderer m_lineRenderer;
	protected float m_trailTimeLeft;
	protected Color m_trailColor = Color.white;
	
	void Awake()
	{
		m_lineRenderer = gameObject.GetComponent<LineRenderer>();	
	}

    protected void Update()
    {
        m_trailTimeLeft -= Time.deltaTime;
        if (m_trailTimeLeft < 0)
        {
            gameObject.active = false;
            return;
        }

        m_trailColor.a = m_trailTimeLeft / m_trailTime;
        m_lineRenderer.SetColors(m_trailColor, m_trailColor);
    }
	
	public virtual void Blink(Vector3 firstPoint, Vector3 middlePoint, Vector3 lastPoint)
	{
        m_lineRenderer.SetPosition(0, firstPoint);
        m_lineRenderer.SetPosition(1, lastPoint);
        m_trailColor.a = 1.0f;
        m_lineRenderer.SetColors(m_trailColor, m_trailColor);

        m_trailTimeLeft = m_trailTime;
        gameObject.active = true;
    }
}
