/*
 * Plays clips on its own AudioSource, with an optional fade out and back in around the change.
 * Calls made before Start are saved through SmartBehaviour under a fixed key each, so only the
 * first Mute, Stop or Play before Start is kept, and Start replays them once the AudioSource
 * exists.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(AudioSource))]
public class Speaker : SmartBehaviour {
	AudioSource aus;
	bool isLooping;
	[NonSerialized]
	public float defaultFadeTime = 1f;
	protected override void Start ()
	{
		base.Start ();
		aus = gameObject.AddComponent<AudioSource> ();
		StartSavedAction ();
	}

	public void Mute (bool isMute)
	{
		
		if (!isStarted) {
			SaveAction("Mute",() => {
				Mute(isMute);
			});
			return;
		}
		aus.mute = isMute;
	}

	public void Stop ()
	{
		// Before Start the call is queued, like Mute.
		if (!isStarted) {
			SaveAction("Stop", Stop);
			return;
		}
		aus.Stop ();
	}

	public void Play (AudioClip clip, bool loop = false, bool fade = false, float fadeTime= -1)
	{
		if (clip == null)
			return;
		if (!isStarted) {
			SaveAction("Play", () => {
				Play(clip, loop, fade, fadeTime);
			});
			return;
		}
		if (fade) {
			// A fadeTime of -1 picks defaultFadeTime, which is split in half: with the default of
			// 1, that is 0.5 s out and 0.5 s in.
			float fTime = (fadeTime == -1 ? defaultFadeTime : fadeTime);
			LeanTween.value(1,0, fTime * 0.5f).setOnUpdate(SetVolume).setOnComplete(()=>{
				// A previous loop is stopped so it does not overlap the new clip; one-shots are
				// left to finish.
				if (isLooping == true) aus.Stop();
				if (loop) 
					PlayLoop (clip);
				else 
					aus.PlayOneShot (clip);
				isLooping = loop;
				LeanTween.value (0, 1, fTime * 0.5f).setOnUpdate (SetVolume);
			});
		} else {
			if (isLooping == true) aus.Stop();
			if (loop) 
				PlayLoop (clip);
			else 
				aus.PlayOneShot (clip);
			isLooping = loop;
		}

	}

	void PlayLoop(AudioClip clip)
	{
		if (aus.clip != null)
			aus.Stop ();
		aus.clip = clip;
		aus.loop = true;
		aus.Play ();
	}

	void SetVolume (float value)
	{
		aus.volume = value;
	}
}
