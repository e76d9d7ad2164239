/*
 * Covers the title screen and session reporting. Game.Boot opens the title screen, and Panel reads
 * a CanvasGroup whose alpha of 1 or 0 tells which menu shows. Game.Play starts a run. Its output
 * and later Game.Run logs carry Analytics lines: level_start, then level_complete with an exit
 * reason of retry or exit, and finally quit.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class TitleAndSessionTests
{
	static CanvasGroup Panel(string name) => Game.Find<CanvasGroup>(name);

	[Fact]
	public void TitleScreenMenusSwapAndIntroSelectsTheFirstButton()
	{
		Game.Boot();
		Game.Run("frames 60");
		// No button is selected during the first 60 frames; Start is selected by frame 130.
		Assert.Null(EventSystem.current.currentSelectedGameObject);
		Game.Run("frames 70");
		Assert.Equal("Start", EventSystem.current.currentSelectedGameObject.name);
		Assert.True(Panel("StartMenu").interactable);

		Game.Run("click Options");
		Assert.Equal((0f, 1f), (Panel("StartMenu").alpha, Panel("OptionsMenu").alpha));
		Game.Run("click Back");
		Assert.Equal((1f, 0f), (Panel("StartMenu").alpha, Panel("OptionsMenu").alpha));

		// Holding Horizontal on the how-to-play panel sets Next, reversing sets Back, and Cancel
		// closes the panel.
		Game.Run("click HowToPlay", "axis Horizontal 1", "frames 40");
		Animator pages = Game.Find<Animator>("HowToPlayPanel");
		Assert.True(pages.GetBool("Next"));
		Assert.False(pages.GetBool("Back"));
		Game.Run("axis Horizontal -1", "frames 20");
		Assert.True(pages.GetBool("Back"));
		Game.Run("axis Horizontal 0", "press Cancel", "frames 1");
		Assert.Equal(0f, Panel("HowToPlayPanel").alpha);

		Game.Run("click Start");
		Assert.Equal((0f, 1f), (Panel("StartMenu").alpha, Panel("AudioModeMenu").alpha));
		Assert.Equal("Original", EventSystem.current.currentSelectedGameObject.name);
	}

	[Fact]
	public void VolumeSlidersSetTheMixerAreSavedAndComeBackOnTheNextLoad()
	{
		Game.Boot();
		Game.Run("frames 130", "click Options", "slider MusicSlider -50", "slider SFXSlider -12");
		AudioMixer mixer = Game.Find<StartScreen>("StartScreen").audioMixer;
		mixer.GetFloat("BGMVolume", out float music);
		mixer.GetFloat("SFXVolume", out float effects);
		// A music slider at -50 reads back as -80 on the mixer, while the SFX value of -12 reads
		// back unchanged.
		Assert.Equal((-80f, -12f), (music, effects));
		Assert.True(Game.Find<AudioSource>("SFXTest").isPlaying);

		// After Player.Boot the slider and mixer come back with the saved values.
		Player.Boot();
		Game.Run("frames 1");
		Assert.Equal(-80f, Game.Find<Slider>("MusicSlider").value);
		Game.Find<StartScreen>("StartScreen").audioMixer.GetFloat("SFXVolume", out effects);
		Assert.Equal(-12f, effects);
	}

	[Fact]
	public void ExitFadesTheMusicAndQuits()
	{
		Game.Boot();
		Game.Run("frames 130", "click Exit", "frames 60");
		// The host keeps running while the title music fades to about half, and stops by 130
		// frames.
		Assert.True(Host.Running);
		Assert.InRange(Game.Find<AudioSource>("TitleMusic").volume, 0.4f, 0.6f);
		Game.Run("frames 70");
		Assert.False(Host.Running);
	}

	[Fact]
	public void SessionsAreReportedOnStartRetryExitAndQuit()
	{
		string started = Game.Play();
		Assert.Contains("Analytics level_start level_index=1 game_mode=original", started);
		Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

		Game.Score.BumpScore(1234.4f);
		string retried = Game.Run("frames 100", "axis Pause 1", "frames 2", "axis Pause 0", "click PauseRetry", "frames 2");
		// A score of 1234.4 is reported as 1234.
		Assert.Contains("level_complete level_index=1 score=1234 seconds_played=5 exit_reason=retry", retried);
		Assert.Contains("game_mode=original", retried);
		Assert.Equal(0, Game.Score.GetScore());

		string exited = Game.Run("frames 60", "axis Pause 1", "frames 2", "axis Pause 0", "click PauseExit", "frames 70");
		// seconds_played counts from the retry, not from the first start.
		Assert.Contains("seconds_played=1 exit_reason=exit", exited);
		Assert.Equal("Start", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Game.Run("frames 15");
		Assert.Equal("Start", EventSystem.current.currentSelectedGameObject.name);

		Game.Run("click Start", "click Radio", "frames 320");
		Assert.Contains("exit_reason=quit", Game.Run("quit"));
	}
}
