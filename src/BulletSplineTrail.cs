/*
 * Draws a bullet trail as a curve through three points and fades it through the base Update. Awake
 * sizes the LineRenderer once to (m_qualityParts + 1) * 2 vertices, which is 22 for the default of
 * 10. Blink writes the points from Interpolate into those vertices and stacks any unused ones on
 * lastPoint, so the line ends there.
 */
using UnityEngine;

public class BulletSplineTrail : BulletTrail
{
    public int m_qualityParts = 10;

    int m_slicesSummaryCount;

    void Awake()
    {
        m_lineRenderer = gameObject.GetComponent<LineRenderer>();

        m_slicesSummaryCount = (m_qualityParts + 1) * 2;
        m_lineRenderer.SetVertexCount(m_slicesSummaryCount);
    }

    void Update()
    {
        base.Update();
    }
	
	[ContextMenu("test()")]
	void test()
	{
		Blink(new Vector3(0, 0, 0), new Vector3(1, 1, 0), new Vector3(4, 0, 0));
	}

    public override void Blink(Vector3 firstPoint, Vector3 middlePoint, Vector3 lastPoint)
    {
        Vector3[] points = new Vector3[3];
        points[0] = firstPoint;
        points[1] = middlePoint;
        points[2] = lastPoint;

        var enu = Interpolate.NewBezier(Interpolate.Ease(Interpolate.EaseType.EaseInCubic), points, m_qualityParts).GetEnumerator();
        if (enu != null && (enu.Current != null))
        {
            int i = 0;
            while (enu.MoveNext())
            {
                Vector3 p1 = (Vector3)enu.Current;
                // Extra points are skipped, because SetPosition needs an index below the vertex
                // count set in Awake.
                if (i < m_slicesSummaryCount)
                    m_lineRenderer.SetPosition(i, p1);
                ++i;
            }

            for (; i < m_slicesSummaryCount; ++i)
                m_lineRenderer.SetPosition(i, lastPoint);
        }
        else
        {
            Debug.Log("Interpolation doesn't complete!");
        }

        m_trailColor.a = 1.0f;
        m_lineRenderer.SetColors(m_trailColor, m_trailColor);

        m_trailTimeLeft = m_trailTime;
        gameObject.active = true;
    }
}
