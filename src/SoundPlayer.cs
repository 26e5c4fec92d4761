/*
 * Central audio player: one AudioSource plays overlapping one-shot effects, one plays music, and
 * each looping effect clip gets its own AudioSource, created on first use and reused afterwards.
 * Name-based calls look clips up in the dictionary given to initSound, so that call must come
 * first. Sound mute applies to the one-shot source and to every loop source, while music fades
 * tween the music volume with LeanTween.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundPlayer : MonoBehaviour {
	private static SoundPlayer ins;
	private AudioSource auSourceMultiple;
	private AudioSource musicSourceSingle;
	private Dictionary<string, AudioClip> dicSound;
	private bool isMuteSound;
	private bool isMuteMusic;
	private Dictionary <AudioClip, AudioSource> dicLoopAudioSource = new Dictionary<AudioClip, AudioSource>();
	public static SoundPlayer Ins
	{
		get
		{
			return ins;
		}
	}

	void Awake()
	{
		if (ins == null)
			ins = GetComponent<SoundPlayer> ();
		auSourceMultiple = gameObject.AddComponent<AudioSource>();
		musicSourceSingle = gameObject.AddComponent<AudioSource>();
    }

	public void initSound (Dictionary <string, AudioClip> dicSound)
	{
		this.dicSound = dicSound;
	}

	public void playMusic (string soundName, bool loop = true)
	{
		musicSourceSingle.loop = loop;
		// A missing name throws KeyNotFoundException.
		musicSourceSingle.clip = dicSound [soundName];
		musicSourceSingle.Play ();
	}

	public void playMusic (AudioClip audioClip, bool loop = true)
	{
		musicSourceSingle.loop = loop;
		musicSourceSingle.clip = audioClip;
		musicSourceSingle.Play ();
	}

	public void StopMusic()
	{
		musicSourceSingle.Stop ();
	}

	public void playSound (string soundName, bool stopSameSound = false, bool loop = false)
	{
		playSound (dicSound [soundName], loop);
	}

	public void playSound (AudioClip clip, bool loop = false)
    {
        if (clip == null)
            return;
		if (loop) {
			AudioSource source = null;
			if (!dicLoopAudioSource.TryGetValue (clip, out source)) {
				source = gameObject.AddComponent<AudioSource>();
				dicLoopAudioSource.Add (clip, source);
			}
			// Replaying a looping clip restarts it from the beginning on its own source; the
			// stored mute state is applied so loops started while muted stay silent.
			source.Stop ();
			source.loop = true;
			source.clip = clip;
			source.Play ();
			source.mute = isMuteSound;
		} else {
			auSourceMultiple.PlayOneShot (clip);
		}
	}

	public void muteSound (bool mute)
	{
		isMuteSound = mute;
		auSourceMultiple.mute = mute;
		foreach (KeyValuePair<AudioClip, AudioSource> source in dicLoopAudioSource)
			source.Value.mute = mute;
    }

	public void muteMusic (bool mute, bool immediately = true)
	{
		if (!immediately) {
			// The gradual path tweens volume over one second to 0 or 1 and leaves the mute flag
			// and isMuteMusic unchanged.
			float value = mute ? 0 : 1;
			LeanTween.value (musicSourceSingle.volume, value, 1f).setOnUpdate (SetCurrentVolumeMusicVolume);
		} 
		else 
		{
			musicSourceSingle.mute = mute;
			isMuteMusic = mute;
		}
	}

    public bool getIsMuteSound()
    {
		return isMuteSound;
    }

    public bool getIsMuteMusic()
    {
		return isMuteMusic;

    }

    public void TransitionToMusic(string name,float transTime)
	{
		// Volume goes from 1 to 0 over transTime, the clip switches, then volume goes from 0 to 1
		// over transTime again, so a transTime of 0.5 gives a 1 second change; it starts from 1
		// whatever the current volume is.
		LeanTween.value (1, 0, transTime).setOnUpdate(SetCurrentVolumeMusicVolume).setOnComplete(()=>{
			playMusic(name,true);
			LeanTween.value (0, 1, transTime).setOnUpdate(SetCurrentVolumeMusicVolume);
		});
	}

	public void TransitionToMusic(AudioClip clip, float transTime, bool loop = true)
    {
        LeanTween.value(1, 0, transTime).setOnUpdate(SetCurrentVolumeMusicVolume).setOnComplete(() => {
            // A null clip keeps the current music and only fades back in.
            if (clip != null)
            {
                playMusic(clip, loop);
            }
            LeanTween.value(0, 1, transTime).setOnUpdate(SetCurrentVolumeMusicVolume);
        });
    }

    void SetCurrentVolumeMusicVolume(float value)
    {
        musicSourceSingle.volume = value;
    }

    public AudioClip GetCurrentMusic()
    {
        return musicSourceSingle.clip;
    }

	public void StopSound(AudioClip audioClip)
	{
		AudioSource source = null;
		// Only loop sources can be stopped; the source stays in the dictionary for reuse.
		if (!dicLoopAudioSource.TryGetValue (audioClip, out source)) {
			Debug.Log ("you are stoping sound that not loop yet");
			return;
		}
		source.Stop ();
	}
}
