/*
 * Awake keeps the first SoundManager to wake in the static instance, which other scripts use to
 * reach it, and destroys any later copy. On that first wake it restores the saved Sound and Music
 * volumes. Music goes through PlayMusic, which swaps and loops one clip on musicSource. Every
 * effect goes out with PlayOneShot on soundSource, so effects run alongside the music without
 * replacing its clip.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sounds on soundSource and its music on musicSource; one object kept across
/// scene loads.
/// </summary>
public class SoundManager : MonoBehaviour {

	/// <summary>
	/// Null until the first SoundManager's Awake runs, so a script that reads it in an earlier
	/// Awake can find it unset.
	/// </summary>
	public static SoundManager instance;

	public AudioSource soundSource;
	public AudioSource musicSource;

	public AudioClip menuMusic;
	public AudioClip raceMusic;
	public AudioClip accidentSound;
	public AudioClip backwardSound;
	public AudioClip boostStartSound;
	public AudioClip bulletClip;
	public AudioClip buyClip;
	public AudioClip coinSound;
	public AudioClip denyClip;
	public AudioClip forwardSound;
	public AudioClip highScoreSound;
	public AudioClip hitSound;
	public AudioClip jetClip;
	public AudioClip obstacleBlastClip;
	public AudioClip pauseClip;
	public AudioClip powerCollectClip;
	public AudioClip resumeClip;
	public AudioClip skidClip;
	public AudioClip superSound;

	void Awake()
	{
		// A copy woken later, such as one from a reloaded scene, destroys itself and returns
		// before touching any volume, so the kept object's settings stand.
		if(instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);

		// Without a saved key, each source keeps the volume set on it in the scene; Unity clamps
		// an AudioSource volume to the range 0 to 1.
		if(PlayerPrefs.HasKey("Sound"))
			soundSource.volume = PlayerPrefs.GetFloat("Sound");
		if(PlayerPrefs.HasKey("Music"))
			musicSource.volume = PlayerPrefs.GetFloat("Music");
	}

	/// <summary>
	/// Assigning the clip and calling Play restarts musicSource from the start, even when the same
	/// clip was already playing.
	/// </summary>
	private void PlayMusic(AudioClip clip)
	{
		musicSource.clip = clip;
		musicSource.loop = true;
		musicSource.Play();
	}

	public void PlayMenuMusic() { PlayMusic(menuMusic); }
	public void PlayRaceMusic() { PlayMusic(raceMusic); }

	/// <summary>
	/// PlayOneShot lets several effects overlap on the one source without cutting each other off,
	/// each at soundSource's volume.
	/// </summary>
	public void PlayAccidentSound() { soundSource.PlayOneShot(accidentSound); }
	public void PlayBackwardSound() { soundSource.PlayOneShot(backwardSound); }
	public void PlayBoostStartSound() { soundSource.PlayOneShot(boostStartSound); }
	public void PlayBulletClip() { soundSource.PlayOneShot(bulletClip); }
	public void PlayBuyClip() { soundSource.PlayOneShot(buyClip); }
	public void PlayCoinSound() { soundSource.PlayOneShot(coinSound); }
	public void PlayDenyClip() { soundSource.PlayOneShot(denyClip); }
	public void PlayForwardSound() { soundSource.PlayOneShot(forwardSound); }
	public void PlayHighScoreSound() { soundSource.PlayOneShot(highScoreSound); }
	public void PlayHitSound() { soundSource.PlayOneShot(hitSound); }
	public void PlayJetClip() { soundSource.PlayOneShot(jetClip); }
	public void PlayObstacleBlastClip() { soundSource.PlayOneShot(obstacleBlastClip); }
	public void PlayPauseClip() { soundSource.PlayOneShot(pauseClip); }
	public void PlayPowerCollectClip() { soundSource.PlayOneShot(powerCollectClip); }
	public void PlayResumeClip() { soundSource.PlayOneShot(resumeClip); }
	public void PlaySkidClip() { soundSource.PlayOneShot(skidClip); }
	public void PlaySuperSound() { soundSource.PlayOneShot(superSound); }
}
