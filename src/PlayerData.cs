using UnityEngine;

/// <summary>
/// The player's sounds, loaded from Resources "Player/PlayerData". SoundWin and SoundLose must be
/// set: their length times the mission end.
/// </summary>
public class PlayerData : ScriptableObject
{
	public AudioClip AmmoRefillSound;
	public AudioClip ChangePositionSound;
	public AudioClip ChangeWeaponSound;
	public AudioClip CoverEnterSound;
	public AudioClip CoverExitSound;
	public AudioClip HitSound;
	public AudioClip LowHealthBeep;
	public AudioClip SoundLose;
	public AudioClip SoundWin;
}
