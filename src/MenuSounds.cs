/*
 * Plays menu sound effects by string key, using clips assigned in the inspector and registered in
 * a table during Awake. It also plays intro voiceover clips chosen by name on this object's
 * AudioSource, and turns the music down while they play. Play, and the first PlayVoiceover, read
 * s_instance, so Awake must have run before they are called.
 */
using UnityEngine;
using System.Collections;

public class MenuSounds : MonoBehaviour {
    public AudioClip MissionChosen;
    public AudioClip ButtonPress;
    public AudioClip WindowOpen;
    public AudioClip WindowClose;
    public AudioClip WeaponBuy;
    public AudioClip StoreButtonPress;
    public AudioClip PurchaseComplete;
    public AudioClip ArmorBuy;
    public AudioClip EquipWeapon;
    public AudioClip MapTick;
    public AudioClip AchievementReceived;
    public AudioClip LevelUp;
    
    public AudioClip[] IntroVoiceovers;
    
    /// <summary>
    /// Set by the most recent Awake, so a later MenuSounds replaces an earlier one.
    /// </summary>
    private static MenuSounds s_instance;
    
    /// <summary>
    /// Static: once the AudioSource is found it is reused until Unity reports it as destroyed, and
    /// then it is looked up again.
    /// </summary>
    private static AudioSource m_VO_AudioSource;
    
    private readonly Hashtable m_sounds = new Hashtable();
    
    private void Awake() {
        s_instance = this;
        // Hashtable.Add throws on a duplicate key, so each key appears only once here; clips left
        // unassigned are stored as null and skipped by Play.
        m_sounds.Add("Sound.MissionChosen", MissionChosen);
        m_sounds.Add("Sound.ButtonPress", ButtonPress);
        m_sounds.Add("Sound.WindowOpen", WindowOpen);
        m_sounds.Add("Sound.WindowClose", WindowClose);
        m_sounds.Add("Sound.WeaponBuy", WeaponBuy);
        m_sounds.Add("Sound.StoreButtonPress", StoreButtonPress);
        m_sounds.Add("Sound.PurchaseComplete", PurchaseComplete);
        m_sounds.Add("Sound.ArmorBuy", ArmorBuy);
        m_sounds.Add("Sound.EquipWeapon", EquipWeapon);
        m_sounds.Add("Sound.MapTick", MapTick);
        m_sounds.Add("Sound.LevelUp", LevelUp);
        m_sounds.Add("Sound.AchievementReceived", AchievementReceived);
    }

    public static void Play(string sound) 
	{
        if (!s_instance.m_sounds.ContainsKey(sound))
		{
            return; // no sounds
        }
		
        AudioClip clip = s_instance.m_sounds[sound] as AudioClip;
        if (clip != null)
		{
            // Each call plays on a temporary source at the world origin, so overlapping calls do
            // not cut each other off.
            AudioSource.PlayClipAtPoint(clip, Vector3.zero);
        }
    }
    
	public static void PlayVoiceover(string sound)
	{
		if (m_VO_AudioSource == null) 
		{
			m_VO_AudioSource = s_instance.GetComponent<AudioSource>();
		}
		
		if (m_VO_AudioSource == null) 
		{
			return;
		}
		
        // The music is lowered even when no clip matches the name; StopVoiceover sets it back to
        // 1.
        MusicController.Instance.SetVolume(0, 0.5f);
        // Each clip whose name matches is assigned and played in turn on the same source, so if
        // names repeat, the last match is the one that plays.
        foreach (AudioClip clip in s_instance.IntroVoiceovers)
        {
            if (clip != null && clip.name == sound)
            {
                m_VO_AudioSource.clip = clip;
                m_VO_AudioSource.Play();
            }
        }	
	}
	
	public static void StopVoiceover()
	{
		if (m_VO_AudioSource != null)
		{
		    MusicController.Instance.SetVolume(1f, 0.5f);
	        m_VO_AudioSource.Stop();
		}
	}
}
