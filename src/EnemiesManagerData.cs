/*
 * Asset of shared enemy prefabs, sounds and a text ID; EnemiesManager loads it from Resources and
 * exposes it as Data. Each sound property returns a uniformly random element on every read, since
 * Random.Range with ints excludes the upper bound; an empty array throws IndexOutOfRangeException.
 */
using UnityEngine;

public class EnemiesManagerData : ScriptableObject
{
    public GameObject HelicopterRocketPrefab;

    public GameObject RocketPrefab;

    public GameObject GrenadePrefab;

    public GameObject ShadowPrefab;

    public GameObject RagdollPrefab;	
		
    public GameObject JeepExplosionPrefab;


    public GameObject HelicopterExplosionPrefab;
    public GameObject MuzzleFlashPrefab;
    public AudioClip VehicleSound;
    public AudioClip ShotSound;

    /// <summary>
    /// These arrays must be non-empty wherever their property is read.
    /// </summary>
    public AudioClip[] m_bulletDieSounds;
    public AudioClip[] m_headshotDieSounds;
    public AudioClip[] m_explodeDieSounds;
    public AudioClip[] m_dropSounds;
    public AudioClip[] m_waveStartSounds;

    public string MissileLaunchTextID;
    public string MissileLaunchText
    {
        get
        {
            // The ID is resolved on each read, so the text follows whatever TextManager currently
            // returns.
            return TextManager.getString(MissileLaunchTextID);
        }
    }

    public AudioClip BulletDieSound
    {
        get
        {
            return m_bulletDieSounds[Random.Range(0, m_bulletDieSounds.Length)];
        }
    }

    public AudioClip HeadshotDieSound
    {
        get
        {
            return m_headshotDieSounds[Random.Range(0, m_headshotDieSounds.Length)];
        }
    }

    public AudioClip ExplodeDieSound
    {
        get
        {
            return m_explodeDieSounds[Random.Range(0, m_explodeDieSounds.Length)];
        }
    }

    public AudioClip DropSound
    {
        get
        {
            return m_dropSounds[Random.Range(0, m_dropSounds.Length)];
        }
    }

    public AudioClip WaveStartSound
    {
        get
        {
            return m_waveStartSounds[Random.Range(0, m_waveStartSounds.Length)];
        }
    }
}
