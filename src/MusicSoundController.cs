/*
 * Static audio helper that lazily creates one persistent "[sound]" object to host every
 * AudioSource it adds. Volumes are saved to PlayerPrefs when set and loaded on the first init,
 * defaulting to 1 until then. playMusic crossfades to a new looping source, while playSound adds a
 * one-shot source that destroys itself when the clip ends.
 */
using UnityEngine;
using DG.Tweening;

public class MusicSoundController
{
	private static float _soundVolume = 1;
	public static float soundVolume
	{
		get { return _soundVolume; }
		set
		{
			_soundVolume = value;
			PlayerPrefs.SetFloat("soundVolume", value);
		}
	}

	private static float _musicVolume = 1;
	public static float musicVolume
	{
		get { return _musicVolume; }
		set
		{
			// Zero stops the current music; any other value resumes it if stopped and applies the
			// new volume at once, with no fade.
			if (value == 0)
			{
				if (currentMusic) currentMusic.Stop();
			}
			else if (currentMusic)
			{
				if (!currentMusic.isPlaying)
				{
					currentMusic.Play();
				}
				currentMusic.volume = value;
			}

			_musicVolume = value;
			PlayerPrefs.SetFloat("musicVolume", value);
		}
	}

	private static GameObject _instance;
	public static GameObject instance
	{
		get
		{
			if (_instance == null)
			{
				init();
			}

			return _instance;
		}
	}
	
	#region init
	public static void init()
	{
		if (_instance == null)
		{
			_instance = new GameObject("[sound]");
			Object.DontDestroyOnLoad(_instance);

			_soundVolume = PlayerPrefs.GetFloat("soundVolume", 1f);
			_musicVolume = PlayerPrefs.GetFloat("musicVolume", 1f);
		}
	}
	#endregion

	private static AudioSource currentMusic;
	private static AudioClip currentMusicClip;
	public static void playMusic(AudioClip clip = null, bool loop = true)
	{
		// A repeated clip, including null twice in a row, is ignored; the clip is still recorded
		// when music volume is 0 and nothing plays.
		if (currentMusicClip == clip)
		{
			return;
		}
		currentMusicClip = clip;

		if (_musicVolume > 0)
		{
			if (currentMusic)
			{
				DOTween.Kill(currentMusic);
				// Fade lengths equal the volumes: an old track at 0.6 fades out over 0.6 s and is
				// destroyed then, while the new one fades in from 0 over _musicVolume seconds.
				currentMusic.DOFade(0, currentMusic.volume);
				Object.Destroy(currentMusic, currentMusic.volume);
			}

			AudioSource audioSource = instance.AddComponent<AudioSource>();
			audioSource.volume = 0;
			audioSource.DOFade(_musicVolume, _musicVolume);
			audioSource.clip = clip;
			audioSource.loop = loop;
			audioSource.Play();

			currentMusic = audioSource;
		}
	}

	public static AudioSource playSound(AudioClip clip, float volume = 1)
	{
		if (_soundVolume > 0)
		{
			AudioSource audioSource = instance.AddComponent<AudioSource>();
			// Final volume is the global sound volume times the caller's volume, e.g. 0.8 × 0.5 =
			// 0.4; null is returned while sound is muted.
			audioSource.volume = _soundVolume * volume;
			audioSource.clip = clip;
			audioSource.Play();
			Object.Destroy(audioSource, clip.length);

			return audioSource;
		}
		
		return null;
	}
}
