/*
 * Plays a flipbook animation from a texture sheet of m_uvAnimTilesCntX by m_uvAnimTilesCntY tiles
 * by shifting the material's texture offset and scale. The frame comes from elapsed time at
 * m_speed milliseconds per frame, and the clock restarts on the first Update. A non-looped
 * animation stops changing once all frames have played, and can then remove its root object.
 */
using UnityEngine;

public class NG_SpriteAnimation : MonoBehaviour
{
	public int 		m_uvAnimTilesCntX	= 1;	
	public	int 	m_uvAnimTilesCntY	= 1;
		
	public int		m_speed				= 100;
	
    public bool m_looped = true;
    public bool m_removeObjectAfterComplete = false;
    
    public bool m_detachChildren = false;
	
	public float m_scale = 1f;
	
	private Material m_material;
	
	Vector2 m_curOffset;
	Vector2 m_tileSize;
	Vector2 m_renderTileSize;
	
	float m_startTime;
	bool m_wasStarted;
	
	int m_framesCount;

	void Start() 
	{
		if (renderer.material != null)
			m_material = renderer.material;
		
		m_curOffset = new Vector2(0, 0);
		m_tileSize = new Vector2(1f/m_uvAnimTilesCntX, 1f/m_uvAnimTilesCntY);
		m_renderTileSize = m_tileSize;
		m_renderTileSize.y = -m_renderTileSize.y;
		
		m_framesCount = m_uvAnimTilesCntX*m_uvAnimTilesCntY;
		
		transform.localScale = transform.localScale * m_scale;
		
		m_startTime = Time.time;
		
		updateAnimation();
	}
	
	void updateAnimation()
	{
		int frame = (int)((Time.time - m_startTime) * 1000f) / m_speed;
		if ((frame >= m_framesCount) && !m_looped)
        {
            if (m_removeObjectAfterComplete)
            {
                if (m_detachChildren)
                    transform.DetachChildren();
                
                Destroy(gameObject.transform.root.gameObject);
            }
			return;
        }
		
		frame = frame % m_framesCount;
		
		int x = frame % m_uvAnimTilesCntX;
		int y = frame / m_uvAnimTilesCntX;
		
		m_curOffset.x = m_tileSize.x * x;
		// Rows count down from the top of the texture. With 4 by 2 tiles at 100 ms, 0.55 s gives
		// frame 5, which is column 1, row 1, and an offset of (0.25, 0).
		m_curOffset.y = 1.0f - m_tileSize.y - m_tileSize.y * y;
		
        renderer.material.SetTextureOffset ("_MainTex", m_curOffset);
		renderer.material.SetTextureScale ("_MainTex", m_tileSize);
	}
	
    
    void Update()
    {
		if (m_material == null)
			return;
		
		if (!m_wasStarted)
		{
			m_wasStarted = true;
			m_startTime = Time.time;
		}
		
		updateAnimation();
		

    }
}
