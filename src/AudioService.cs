/*
 * Runs one persistent music player. On Initialize it darkens the screen, slows time and plays an
 * intro tape clip before the first song, then restores time, input and the screen. Songs advance
 * through a shared index into songs that C_PlayFirstSong and C_PlayNextSong read and then
 * increment, so each call plays the song after the previous one and wraps to zero at the end.
 * ChangeColors turns on the post-processing object of the song at that index, so it has to run
 * before the increment. Death and retry ramp the mixer's LowPassCutoff parameter over unscaled
 * time.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class AudioService : MonoBehaviour
{
	/// <summary>
	/// Singleton slot; Awake keeps the first instance and destroys later copies.
	/// </summary>
	private static AudioService _instance;

	public List<BackgroundSong> songs;
	public AudioClip tapeChangeClip;
	public AudioClip tapeChangeClipIntro;
	public AudioSource deathSFXAudioSource;
	public CanvasGroup blackScreenCanvasGroup;
	public BGMNotification bgmNotification;
	public Animator circleTransitionAnimator;
	public AudioMixer audioMixer;
	/// <summary>
	/// Volume for songs; the tape-change clips play at full volume 1.
	/// </summary>
	public float musicVolume = 0.6f;

	/// <summary>
	/// When set, Play() returns at once, so clips are assigned but not started here, and song names
	/// are not shown by this class.
	/// </summary>
	public bool isUsingRadio;
	public bool webGLVersion;

	/// <summary>
	/// Index of the next song to play; it is incremented after each play and wrapped to 0 when it
	/// reaches songs.Count.
	/// </summary>
	private int _currentStyleIndex;
	private AudioSource audioSource;
	private bool _isInitialized;


	public static AudioService Instance
	{
		get { return _instance; }
	}

	void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(gameObject);
		}
		else
		{
			_instance = this;
		}

		// Keeps the surviving object alive across scene loads, so the music and the transition
		// overlay carry over.
		DontDestroyOnLoad(gameObject);
	}

	public void Initialize()
	{
		// OnGameplaySceneExit clears this flag so the next gameplay session runs the full setup
		// again.
		if (_isInitialized)
		{
			return;
		}

		_isInitialized = true;

		// Removing before adding keeps a single subscription even when Initialize runs again after
		// a reset.
		SceneManager.sceneLoaded -= OnSceneLoaded;
		SceneManager.sceneLoaded += OnSceneLoaded;

		circleTransitionAnimator.SetBool("Closed", true);
		blackScreenCanvasGroup.alpha = 1f;

		// Gameplay stays slowed until the intro finishes; C_PlayFirstSong sets timeScale back to
		// 1.
		Time.timeScale = 0.3f;

		audioSource = GetComponent<AudioSource>();
		PlayFirstSong();

		if(isUsingRadio)
		{
			RadioService.Instance.Initialize();
		}

		// Child animators use unscaled time, so transitions play at normal speed while timeScale
		// is 0.3 or 0.5.
		foreach(Animator animator in GetComponentsInChildren<Animator>())
		{
			animator.updateMode = AnimatorUpdateMode.UnscaledTime;
		}
	}

	void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		circleTransitionAnimator.SetTrigger("Open");
	}

	public void PlayFirstSong()
	{
		StartCoroutine(C_PlayFirstSong());
	}

	public void PlayNextSong()
	{
		if (isUsingRadio)
		{
			RadioService.Instance.PlayNextSong();
		}

		// The local coroutine still runs to advance _currentStyleIndex even with the radio on,
		// although its Play() calls do nothing then.
		StartCoroutine(C_PlayNextSong());
	}

	public void PlayerDied()
	{
		deathSFXAudioSource.Play();
		// Ramps the cutoff down to 300 after a death; RetryButtonPressed and OnGameplaySceneExit
		// ramp it back to 22000.
		StartCoroutine(C_LowPassLerp(300, 0.5f));

		Time.timeScale = 0.5f;
	}

	public void RetryButtonPressed()
	{
		Time.timeScale = 1f;
		StartCoroutine(C_LowPassLerp(22000, 0.5f));
	}

	public void Pause(bool pause)
	{
		if (pause)
		{
			audioSource.Pause();
		}
		else
		{
			audioSource.UnPause();
		}
	}

	void Play()
	{
		if (isUsingRadio)
		{
			return;
		}

		audioSource.Play();
	}

	private IEnumerator C_LowPassLerp(float target, float duration = .5f)
	{
		float currentValue;
		audioMixer.GetFloat("LowPassCutoff", out currentValue);

		// A cutoff at or below 0 skips the ramp and leaves the mixer unchanged.
		if (currentValue <= 0)
			yield break;

		// t advances by unscaled frame time divided by duration, so with duration 0.5 at 60 fps it
		// takes about 30 frames whatever the timeScale; SmoothStep eases the start and the end.
		for (float t = 0; t <= 1; t += Time.unscaledDeltaTime / duration)
		{
			audioMixer.SetFloat("LowPassCutoff", Mathf.Lerp(currentValue, target, Mathf.SmoothStep(0f, 1f, t)));
			yield return null;
		}

		// The loop can stop just short of t = 1, so the exact target is set last.
		audioMixer.SetFloat("LowPassCutoff", target);
	}

	private IEnumerator C_PlayFirstSong()
	{
		// Scores are muted and board input is off for the length of the intro clip.
		GameManager.Instance.scoreSystem.MuteScores(true);

		audioSource.Stop();
		GameManager.Instance.longBoardCTRL.TakingInput = false;

		yield return null;
		audioSource.clip = tapeChangeClipIntro;
		audioSource.volume = 1f;
		Play();

		// A realtime wait, so the 0.3 timeScale does not stretch the intro.
		yield return new WaitForSecondsRealtime(tapeChangeClipIntro.length);

		// Brings the shared index back into range; with 3 songs, an index of 3 becomes 0.
		if (_currentStyleIndex < 0)
		{
			_currentStyleIndex = 0;
		}

		if (_currentStyleIndex >= songs.Count)
		{
			_currentStyleIndex = 0;
		}

		audioSource.clip = songs[_currentStyleIndex].audioClip;
		audioSource.volume = musicVolume;
		Play();

		GameManager.Instance.scoreSystem.MuteScores(false);

		if (!isUsingRadio)
		{
			bgmNotification.UpdateSongName(songs[_currentStyleIndex].name);
		}

		Time.timeScale = 1f;

		blackScreenCanvasGroup.alpha = 0f;
		circleTransitionAnimator.SetBool("Closed", false);

		GameManager.Instance.longBoardCTRL.TakingInput = true;

		ChangeColors();

		// The increment comes after ChangeColors so the colours match the song just started; the
		// next call plays the following index.
		_currentStyleIndex++;
	}

	private IEnumerator C_PlayNextSong()
	{
		audioSource.Stop();

		yield return null;
		audioSource.clip = tapeChangeClip;
		audioSource.volume = 1f;
		Play();

		yield return new WaitForSecondsRealtime(tapeChangeClip.length);

		// Only the upper bound is wrapped here: with 4 songs, once index 3 has played the index is
		// 4, and the next call resets it to 0.
		if (_currentStyleIndex >= songs.Count)
		{
			_currentStyleIndex = 0;
		}

		audioSource.clip = songs[_currentStyleIndex].audioClip;
		audioSource.volume = musicVolume;
		Play();

		if (!isUsingRadio)
		{
			bgmNotification.UpdateSongName(songs[_currentStyleIndex].name);
			ChangeColors();
		}

		_currentStyleIndex++;
	}

	public void ChangeColors()
	{
		foreach(BackgroundSong song in songs)
		{
			song.postProcessingProfileObject.SetActive(false);
		}

		// Expects _currentStyleIndex to lie within songs; the callers here wrap or reset it before
		// calling.
		songs[_currentStyleIndex].postProcessingProfileObject.SetActive(true);
	}

	public void OnGameplaySceneExit()
	{
        audioSource.Stop();

		// Cleared so that Initialize runs its full setup for the next gameplay session.
		_isInitialized = false;

		circleTransitionAnimator.SetBool("Closed", true);
		StartCoroutine(C_LowPassLerp(22000, 0.5f));
	}

	public void OnStartSceneLoadedAfterExitingGameplay()
	{
		circleTransitionAnimator.SetBool("Closed",false);
		// Resets the play order so the next session starts from the first song.
		_currentStyleIndex = 0;
		ChangeColors();
	}
}

[System.Serializable]
public class BackgroundSong
{
	public AudioClip audioClip;
	public string name;
	public GameObject postProcessingProfileObject;
}
