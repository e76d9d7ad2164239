/*
 * Checks riding: push speed, steering by stick and mouse, drifting, the 180 turn, the speed cap,
 * and instant tricks in the air and near obstacles. Every test calls Game.Play and then Game.Track
 * before it steers. Speed is the magnitude of the board rigidbody's velocity, and Sound finds an
 * AudioSource by name.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RideTests
{
	static float Speed => Game.Board.RB.velocity.magnitude;
	static AudioSource Sound(string name) => Game.Find<AudioSource>(name);

	[Fact]
	public void StickMouseAndPushSteerAndDriveTheBoardUnderTheSpeedCap()
	{
		Game.Play();
		Game.Track();
		for (int phase = 0; phase < 6; phase++)
		{
			// Each phase resets the speed to 5, and one push brings it to about 8, so pushes don't
			// build on earlier ones.
			Game.Run("velocity 0 0 5", "frames 1", "press Push", "frames 1", "release Push", "frames 3");
			Assert.Equal(8, Speed, 1);
		}
		Game.Run("velocity 0 0 25", "axis Horizontal 1", "frames 30", "axis Horizontal 0", "press Push", "frames 2");
		Assert.True(Game.Board.transform.forward.x > 0.05f);
		// With the board facing along its path and Push held, the speed holds at 25.
		Assert.True(Game.Board.dirDot > 0.95f);
		Assert.Equal(25, Speed, 1);
		Assert.Equal(0.8f, Sound("RideSound").volume, 1);
		Assert.Equal(0, Sound("DriftSound").volume, 1);

		// A held mouse press starts a drift, with the animator flag, drift sound and sparks.
		Game.Run("mouse 0 500 down", "frames 60");
		Assert.True(Game.Board.drifting);
		Assert.True(Game.Find<Animator>("Raccoon").GetBool("drifting"));
		Assert.True(Sound("DriftSound").volume > 0.05f);
		Assert.True(Game.Find<ParticleSystem>("LeftSparks").isPlaying);
		Game.Run("mouse 0 500 up", "frames 1");
		Assert.False(Game.Board.drifting);

		Game.Place(0, 600);
		Game.Run("velocity 0 0 60", "frames 60");
		// Set to 60, the speed is brought down to between 48 and 50.5 within 60 frames.
		Assert.InRange(Speed, 48, 50.5f);
	}

	[Fact]
	public void PullingTheStickBackMakesOneOneEighty()
	{
		Game.Play();
		Game.Track();
		Game.Run("velocity 0 0 10", "frames 2", "axis Vertical -1", "frames 30");
		// Holding the stick back starts one 180. Once it ends (dirDot below -0.98), holding
		// doesn't start another, but releasing and pulling again does.
		Assert.True(Game.Board.doOneEighty);
		Game.Run("frames 60");
		Assert.False(Game.Board.doOneEighty);
		Assert.True(Game.Board.dirDot < -0.98f);
		Game.Run("frames 60");
		Assert.True(Game.Board.dirDot < -0.98f);
		Assert.False(Game.Board.doOneEighty);
		Game.Run("axis Vertical 0", "frames 2", "axis Vertical -1", "frames 2");
		Assert.True(Game.Board.doOneEighty);
	}

	[Fact]
	public void DriftScoresATimedTrickWithRumbleSplitByTheStick()
	{
		Game.Play();
		Game.Track();
		string drift = Game.Run("velocity 0 0 25", "press Drift", "axis Horizontal 1", "frames 90");
		// With the stick full right the rumble reads 0.3 and 0, and releasing sets both to 0.
		Assert.Contains("GamePad One vibration 0.3 0", drift);
		Assert.True(Game.Find<Animator>("CurrentTrick").GetBool("Scoring"));
		string end = Game.Run("release Drift", "axis Horizontal 0", "frames 30", "show");
		Assert.Contains("GamePad One vibration 0 0", end);
		Assert.Contains("TrickName: Drift", end);
		Game.Run("frames 30");
		Assert.True(Game.Score.GetScore() > 100);
	}

	[Fact]
	public void AirSpinNearMissTightSqueezeAndEdgeScoreInstantTricks()
	{
		Game.Play();
		Game.Track();
		string SpinAndLand(int frames)
		{
			// Puts the board at z 600 with the third argument 3 and steers for the given frames.
			// It then forces the board back to height 0.25 so it lands.
			Game.Place(0, 600, 3);
			Game.Run("velocity 0 0 25", "axis Horizontal 1", "frames " + frames, "axis Horizontal 0", "frames 10");
			Game.Board.transform.position = new Vector3(Game.Board.transform.position.x, 0.25f, Game.Board.transform.position.z);
			return Game.Run("frames 30", "show");
		}
		Assert.Contains("TrickName: Air 180", SpinAndLand(20));
		Game.Run("frames 240");
		// Sixty-six frames of steering score Air 360 but not Air 720.
		string turnedAbout675 = SpinAndLand(66);
		Assert.Contains("TrickName: Air 360", turnedAbout675);
		Assert.DoesNotContain("Air 720", turnedAbout675);
		Game.Run("frames 240");

		// A cone 1.5 units to the side, passed from z 710, scores a Near Miss.
		Game.Block("Cone", new Vector3(1.5f, 0.5f, 720), Vector3.one);
		Game.Place(0, 710);
		Assert.Contains("TrickName: Near Miss", Game.Run("velocity 0 0 25", "frames 40", "show"));
		Game.Run("frames 60");

		// Cones 1.8 units either side of the path score a Tight Squeeze.
		Game.Block("ConeLeft", new Vector3(-1.8f, 0.5f, 780), Vector3.one);
		Game.Block("ConeRight", new Vector3(1.8f, 0.5f, 780), Vector3.one);
		Game.Place(0, 770);
		Assert.Contains("TrickName: Tight Squeeze", Game.Run("velocity 0 0 25", "frames 40", "show"));
		Game.Run("frames 60");

		Game.Place(0, 895);
		// Riding from z 895 for 60 frames scores Edge Lord.
		Assert.Contains("TrickName: Edge Lord", Game.Run("velocity 0 0 25", "frames 60", "show"));
	}
}
