/*
 * Drives one animation clip by hand: its speed is set to zero so it never advances on its own, and
 * Update moves its time forward by the given delta only while the animation plays.
 */
using UnityEngine;

public class ManualAnimation {
	Animation anim;
	AnimationState animState;
	
	public ManualAnimation(MonoBehaviour obj, string animName)
	{
		anim = obj.animation;
		animState = anim[animName];
		animState.speed = 0.0f;
	}
	
	public bool enabled
	{
		get { return anim.enabled; }
		set { anim.enabled = value; }
	}
	
	public void Play()
	{
		anim.Play();
	}
	
	public void Stop()
	{
		anim.Stop();
	}
	
	public void Update(float delta)
	{
		if( anim.isPlaying )
			animState.time += delta;
	}
}
