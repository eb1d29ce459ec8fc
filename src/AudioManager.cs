using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the music and the sound effects, each on an AudioSource of its own. A sound is known by
/// its clip's name, the last part of its path: StopSound("Fireworks") stops "Effects/Fireworks".
/// </summary>
public class AudioManager : MonoBehaviour
{
	// the blank placeholder clips are all one second long
	private const float CLIP_LENGTH = 1.0f;
	
	private List<AudioSource> pMusic = new List<AudioSource>();
	private List<AudioSource> pSFX = new List<AudioSource>();
	private bool pMusicMuted;
	private bool pSFXMuted;
	
	void Awake()
	{
		Scripts.audioManager = this;
		pMusicMuted = !Data.music;
		pSFXMuted = !Data.sfx;
	}
	
	/// <summary>
	/// Sounds played once are removed when they have ended.
	/// </summary>
	void Update()
	{
		foreach (List<AudioSource> tList in new List<AudioSource>[] { pMusic, pSFX })
		{
			foreach (AudioSource tSource in tList.ToArray())
			{
				if (!tSource.loop && !tSource.isPlaying)
				{
					tList.Remove(tSource);
					Destroy(tSource);
				}
			}
		}
	}
	
	public AudioSource PlaySFX(string aPath)
	{
		return PlaySFX(aPath, 1.0f, 0);
	}
	
	public AudioSource PlaySFX(string aPath, GameObject aGameObject)
	{
		return Play(pSFX, aPath, 1.0f, 0, aGameObject, pSFXMuted);
	}
	
	/// <summary>
	/// A loops of -1 loops forever.
	/// </summary>
	public AudioSource PlaySFX(string aPath, float aVolume, int aLoops)
	{
		return Play(pSFX, aPath, aVolume, aLoops, gameObject, pSFXMuted);
	}
	
	public AudioSource PlayMusic(string aName)
	{
		return PlayMusic(aName, Data.Shared["Misc"].d["MusicVolume"].f, 0);
	}
	
	public AudioSource PlayMusic(string aName, float aVolume, int aLoops)
	{
		return Play(pMusic, "Music/" + aName, aVolume, aLoops, gameObject, pMusicMuted);
	}
	
	private AudioSource Play(List<AudioSource> aList, string aPath, float aVolume, int aLoops, GameObject aGameObject, bool aMute)
	{
		AudioSource tSource = aGameObject.AddComponent<AudioSource>();
		tSource.clip = new AudioClip(aPath.Substring(aPath.LastIndexOf('/') + 1), CLIP_LENGTH);
		tSource.volume = aVolume;
		tSource.loop = (aLoops < 0);
		tSource.mute = aMute;
		tSource.Play();
		aList.Add(tSource);
		return tSource;
	}
	
	public void SetMusicVolume(float aVolume)
	{
		foreach (AudioSource tSource in pMusic)
		{
			tSource.volume = aVolume;
		}
	}
	
	public void MuteMusic(bool aMute)
	{
		pMusicMuted = aMute;
		foreach (AudioSource tSource in pMusic)
		{
			tSource.mute = aMute;
		}
	}
	
	public void MuteSFX(bool aMute)
	{
		pSFXMuted = aMute;
		foreach (AudioSource tSource in pSFX)
		{
			tSource.mute = aMute;
		}
	}
	
	public void StopAllMusic()
	{
		foreach (AudioSource tSource in pMusic)
		{
			tSource.Stop();
			Destroy(tSource);
		}
		pMusic.Clear();
	}
	
	public void StopAllSounds()
	{
		StopAllMusic();
		foreach (AudioSource tSource in pSFX)
		{
			tSource.Stop();
		}
	}
	
	public void StopSound(string aName)
	{
		foreach (AudioSource tSource in pSFX)
		{
			if (tSource.clip.name == aName)
			{
				tSource.Stop();
			}
		}
	}
	
	/// <summary>
	/// The playing music or sound of that name, or null.
	/// </summary>
	public AudioSource GetSound(string aName)
	{
		foreach (List<AudioSource> tList in new List<AudioSource>[] { pMusic, pSFX })
		{
			foreach (AudioSource tSource in tList)
			{
				if (tSource.clip.name == aName && tSource.isPlaying)
				{
					return tSource;
				}
			}
		}
		return null;
	}
}
