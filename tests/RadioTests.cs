/*
 * Checks Radio mode. The radio's own AudioSource plays TapeIntro, then the RadioPlayer station
 * takes over with a look and a song title. A tape pickup mutes the station for another intro and
 * changes the look and song. Leaving through the pause menu stops the station. Look returns the
 * single active post-processing profile's name, and Single throws if none or several are active.
 */
using System.Linq;
using Crosstales.Radio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RadioTests
{
	static string Look(RadioService radio) => radio.postProcessingProfiles.Single(p => p.activeSelf).name;

	[Fact]
	public void RadioModePlaysStationsWithLooksChangesOnTapesAndStopsOnExit()
	{
		Game.Play("Radio", 200);
		RadioService radio = RadioService.Instance;
		AudioSource station = Game.Find<SimplePlayer>("RadioPlayer").Source;
		Text song = Game.Find<Text>("SongName");
		Assert.Equal(radio.gameObject, Game.Find("Radio"));
		Assert.Equal((true, "TapeIntro"), (radio.audioSource.isPlaying, radio.audioSource.clip.name));
		Assert.False(station.isPlaying);

		// The intro clip is 3 s real time from the scene's first frame; the station starts after it.
		Game.Run("frames 120");
		Assert.Equal((true, false), (station.isPlaying, station.mute));
		Assert.False(radio.audioSource.isPlaying);
		Assert.Equal("RadioLook1", Look(radio));
		Assert.Equal("Midnight Run - The Pavers", song.text);

		// Chooses the tape inside a TapeSegment clone and places the board 3 units before it and
		// 0.25 below.
		Transform tape = Object.FindObjectsOfType<PickUp>().First(p => p.name == "Tape" && p.transform.parent.name == "TapeSegment(Clone)").transform;
		Game.Board.transform.position = tape.position + new Vector3(0, -0.25f, -3);
		Game.Run("velocity 0 0 25", "frames 20");
		// Twenty frames at 25 are enough to reach the tape, which mutes the station while the
		// intro replays.
		Assert.True(station.mute);
		Assert.Equal("TapeIntro", radio.audioSource.clip.name);
		Game.Run("frames 180");
		Assert.Equal((true, false), (station.isPlaying, station.mute));
		Assert.NotEqual("RadioLook1", Look(radio));
		Assert.Equal("Bins at Dawn - Ringtail", song.text);

		// Pausing, then Exit, returns to the Start scene and stops the station.
		Game.Run("axis Pause 1", "frames 2", "axis Pause 0", "click PauseExit", "frames 70");
		Assert.False(station.isPlaying);
		Assert.Equal("Start", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

		// Original mode afterwards: the new scene's radio stays silent past the intro.
		Game.Run("frames 15", "click Start", "click Original", "frames 320");
		Assert.False(Game.Find<SimplePlayer>("RadioPlayer").Source.isPlaying);
		Assert.Equal("Downhill Dawn", song.text);
	}
}
