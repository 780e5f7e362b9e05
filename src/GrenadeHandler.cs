/*
 * Keeps a shared count of live grenades and, while a grenade flies, replays an alert sound back to
 * back. Once the remaining share of fly time drops below a set fraction, it switches to the high
 * alert. FlyTime must be set before Start copies it.
 */
using UnityEngine;

public class GrenadeHandler : MonoBehaviour
{
    public AudioClip m_alertSound;

    public AudioClip m_highAlertSound;

    public float m_highAlertFraction;

    private float m_soundTimeLeft;
    private float m_flyTime;
    private float m_flyTimeLeft;
    private bool m_counted;

    private static int m_grenadesCount = 0;
    public static bool HaveGrenades { get { return m_grenadesCount > 0; } }

    public float FlyTime
    {
        set { m_flyTime = value; }
    }

    private void Start()
    {
        ++m_grenadesCount;
        // This flag lets OnDestroy decrement only for instances whose Start ran and incremented.
        m_counted = true;

        // At zero, the first Update plays a sound at once.
        m_soundTimeLeft = 0;
        m_flyTimeLeft = m_flyTime;
    }

    private void OnDestroy()
    {
        if (m_counted)
            --m_grenadesCount;
    }

    void PlaySound(AudioClip clip)
    {
        AudioManager.Play(clip);
        m_soundTimeLeft = clip.length;
    }

    private void Update()
    {
        m_flyTimeLeft -= Time.deltaTime;
        
        // infinite fly time -- not count down
        if(m_flyTime <= 0)
        {
            return;
        }

        m_soundTimeLeft -= Time.deltaTime;

        if (m_soundTimeLeft <= 0)
        {
            // For example, with fly time 4 and 1 left, the fraction is 0.25, so a 0.3 threshold
            // picks the high alert.
            float fraction = m_flyTimeLeft / m_flyTime;
            PlaySound(fraction < m_highAlertFraction ? m_highAlertSound : m_alertSound);
        }
    }
}
