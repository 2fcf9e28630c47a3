/*
 * Minimal audio player. Effects play through the AudioSource required on this object, and music
 * plays through a separately assigned bgmSource that PlayBGM sets to loop.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SimpleSoundManager : MonoBehaviour
{
	AudioSource _audioSource;
	public AudioSource audioSource
	{
		get
		{
			if (_audioSource == null)
			{
				_audioSource = GetComponent<AudioSource>();
			}
			return _audioSource;
		}
	}

	public AudioSource bgmSource;

	public void PlayFx(AudioClip clip, float volume = 1f)
	{
		// One source serves all effects, so swapping the clip and calling Play cuts off any effect
		// still sounding.
		audioSource.clip = clip;
		audioSource.volume = volume;
		audioSource.Play();
	}

	public void PlayBGM(AudioClip clip, float volume = 1f)
	{
		bgmSource.loop = true;
		bgmSource.clip = clip;
		bgmSource.volume = volume;
		bgmSource.Play();
	}


	public void StopBGM()
	{
		bgmSource.Stop();
	}

	public bool IsBGMPlaying
	{
		get
		{
			return bgmSource.isPlaying;
		}
	}
}
