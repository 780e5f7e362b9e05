/*
 * Spawns one human enemy model from m_modelData with General threat status and steps through its
 * clips. Start plays the first clip, and each left click cross-fades to the next one, wrapping
 * back to the first after the last. m_animations must hold at least one clip, because Start reads
 * index 0.
 */
using UnityEngine;

public class EnemyAnimationTester : MonoBehaviour
{
    public EnemyModelDataHuman m_modelData;
    public AnimationClip[] m_animations;
    
    public float m_timeScale = 1f;

    private Animation m_anim = null;
    private int m_curAnimationID = 0;

    void Start()
    {
        GameObject gameObj = new GameObject("Enemy");
        EnemyModelHuman enemyModel = gameObj.AddComponent<EnemyModelHuman>();
        enemyModel.m_modelData = m_modelData;
        enemyModel.Instantiate(EnemyTypeData.ThreatStatusType.General);
        m_anim = enemyModel.ModelAnimation;

        m_curAnimationID = 0;

        m_anim.Play(m_animations[m_curAnimationID].name);
    }

    void Update()
    {
        // Applied every frame, so changing m_timeScale in the inspector takes effect at once.
        Time.timeScale = m_timeScale;

        if (Input.GetMouseButtonDown(0))
        {
            m_curAnimationID++;
            if (m_curAnimationID >= m_animations.Length)
                m_curAnimationID = 0;

            m_anim.CrossFade(m_animations[m_curAnimationID].name);
        }
    }
}
