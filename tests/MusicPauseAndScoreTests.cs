/*
 * Covers music, pause and photo mode, and how trick points reach the score. Active counts an
 * object as present when Game.Find returns it. The first test steps through the tape intro, the
 * song rotation with its Look objects, a colour change and a death. The second uses Push and
 * Camera while paused. The third follows tricks as popups that are added to the total one at a
 * time.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using Xunit;

public class MusicPauseAndScoreTests
{
	static bool Active(string name) => Game.Find(name) != null;

	[Fact]
	public void TapeIntroThenSongsInTurnWithTheirLooksAndDeathMufflesThem()
	{
		Game.Play("Original", 125);
		// During the tape intro time runs at 0.3 behind a black screen, and the board takes no
		// input.
		Assert.Equal(("TapeIntro", 0.3f, 1f), (Game.Music.clip.name, Time.timeScale, Game.Find<CanvasGroup>("BlackScreen").alpha));
		Assert.False(Game.Board.TakingInput);
		string song = Game.Run("frames 182", "show");
		Assert.Equal(("Downhill Dawn", 1f, 0.6f), (Game.Music.clip.name, Time.timeScale, Game.Music.volume));
		Assert.Contains("SongName: Downhill Dawn", song);
		Assert.True(Active("Look1") && !Active("Look2"));

		// Each PlayNextSong plays TapeChange before the next song. Three changes bring Downhill
		// Dawn and Look1 back.
		AudioService.Instance.PlayNextSong();
		Game.Run("frames 1");
		Assert.Equal("TapeChange", Game.Music.clip.name);
		Assert.Contains("SongName: Raccoon Groove", Game.Run("frames 94", "show"));
		Assert.True(Active("Look2") && !Active("Look1"));
		AudioService.Instance.PlayNextSong();
		Game.Run("frames 95");
		AudioService.Instance.PlayNextSong();
		Game.Run("frames 95");
		Assert.Equal("Downhill Dawn", Game.Music.clip.name);
		Assert.True(Active("Look1") && !Active("Look3"));
		// ChangeColors moves from Look1 to Look2 by itself.
		Game.Run("send ColorScheme ChangeColors");
		Assert.True(Active("Look2") && !Active("Look1") && !Active("Look3"));

		// Riding off the road at x 30 kills the rider. Afterwards the low-pass reads 300 and the
		// death sound plays.
		Game.Place(30, 40);
		Game.Run("velocity 0 0 25", "frames 100");
		Assert.Equal(300, Game.LowPass());
		Assert.True(Game.Find<AudioSource>("DeathSFX").isPlaying);
	}

	[Fact]
	public void PauseStopsTimeAndMusicAndPhotoModeHidesTheHudAndCyclesTheAngles()
	{
		// A best of 4321 is shown in the pause menu as 4,321.
		Game.Play(best: 4321);
		Game.Run("axis Pause 1", "frames 2", "axis Pause 0");
		Assert.Equal((0f, 1f), (Time.timeScale, Game.Find<CanvasGroup>("PauseMenu").alpha));
		Assert.False(Game.Music.isPlaying);
		Assert.Equal("Continue", EventSystem.current.currentSelectedGameObject.name);
		Assert.Contains("PauseHighScore: 4,321", Game.Run("show"));
		Vector3 at = Game.Board.transform.position;
		// With time scale 0, 30 frames leave the board where it was.
		Game.Run("frames 30");
		Assert.Equal(at, Game.Board.transform.position);

		CanvasGroup hud = Game.Find<CanvasGroup>("HUD");
		// While paused, Push hides the HUD. Camera then shows angle 1, then angle 2, and two more
		// presses return to angle 1.
		Game.Run("press Push", "frames 1", "release Push", "frames 1");
		Assert.Equal(0f, hud.alpha);
		Game.Run("press Camera", "frames 1", "release Camera", "frames 1");
		Assert.True(Active("CameraAngle1") && !Active("CameraAngle2"));
		Game.Run("press Camera", "frames 1", "release Camera", "frames 1");
		Assert.True(Active("CameraAngle2") && !Active("CameraAngle1"));
		Game.Run("press Camera", "frames 1", "release Camera", "frames 1", "press Camera", "frames 1", "release Camera", "frames 1");
		Assert.True(Active("CameraAngle1"));
		// A second Push restores the HUD and removes both angle objects.
		Game.Run("press Push", "frames 1", "release Push", "frames 1");
		Assert.Equal(1f, hud.alpha);
		Assert.False(Active("CameraAngle1") || Active("CameraAngle2"));

		Game.Run("click Continue", "frames 2");
		Assert.Equal((1f, 0f, true), (Time.timeScale, Game.Find<CanvasGroup>("PauseMenu").alpha, Game.Music.isPlaying));
	}

	[Fact]
	public void TricksReachTheTotalOneASecondThroughPopupsAndSmallOnesAreDropped()
	{
		Game.Play("Original", 130);
		Game.Score.InstantTrick(700, "During Intro");
		Game.Run("frames 190");
		// A trick scored during the intro is never counted.
		Assert.Equal(0, Game.Score.GetScore());

		Game.Score.InstantTrick(500, "Near Miss");
		Game.Score.InstantTrick(20, "Tiny");
		Game.Score.InstantTrick(40, "Small");
		string first = Game.Run("frames 1", "show");
		Assert.Contains("TrickName: Near Miss", first);
		Assert.Contains("Points: 500", first);
		// Three tricks are queued. Near Miss shows first, and its 500 points reach the total only
		// 30 frames later.
		Assert.Equal(0, Game.Score.GetScore());
		Game.Run("frames 30");
		Assert.Equal(500, Game.Score.GetScore());
		// Tiny (20) never shows. Small (40) does, so the total becomes 500 + 40 = 540.
		Assert.DoesNotContain("Tiny", Game.Run("frames 60", "show"));
		Assert.Contains("TrickName: Small", Game.Run("frames 60", "show"));
		Game.Run("frames 30");
		Assert.Equal(540, Game.Score.GetScore());
		Assert.Contains("Score: 540", Game.Run("show"));

		Game.Score.StartTrick("Bail");
		Game.Run("frames 60");
		Game.Score.EndTrick(true);
		// A timed trick ended with true after 60 frames shows no Bail popup.
		Assert.DoesNotContain("Bail", Game.Run("frames 90", "show"));
	}
}
