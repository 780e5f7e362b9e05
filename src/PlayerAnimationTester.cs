/*
 * Cycles the legacy Animation on this object's first child through m_animations. Start plays the
 * first clip, and each left click cross-fades to the next, wrapping after the last; Time.timeScale
 * is reapplied from m_timeScale every frame.
 */
using UnityEngine;

public class PlayerAnimationTester : MonoBehaviour
{
    public AnimationClip[] m_animations;

    public float m_timeScale = 1f;

    private Animation m_anim = null;
    private int m_curAnimationID = 0;

    // Use this for initialization
    void Start ()
    {

        m_anim = transform.GetChild(0).animation;

        m_curAnimationID = 0;

        m_anim.Play(m_animations[m_curAnimationID].name);
    }

    // Update is called once per frame
    void Update ()
    {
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
