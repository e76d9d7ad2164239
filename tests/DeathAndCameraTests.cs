using System;
using UnityEngine;
using Xunit;

public class DeathAndCameraTests : IDisposable
{
	public void Dispose() => Environment.SetEnvironmentVariable("LEADERBOARD_URL", null);

	static Vector3 Camera => GameManager.Instance.camRig.transform.position;

	[Fact]
	public void CameraTrailsTheBoardWidensWithSpeedAndFollowersKeepTheirOffset()
	{
		Game.Play();
		Vector3 sunOffset = Game.Find("Sun").transform.position - Game.Board.transform.position;
		Game.Run("velocity 0 0 25", "frames 60");
		Assert.Equal(0, Vector3.Distance(sunOffset, Game.Find("Sun").transform.position - Game.Board.transform.position), 2);
		Vector3 behind = Game.Board.transform.position - Camera;
		Assert.InRange(behind.z, 2, 6);
		Assert.InRange(-behind.y, 0.5f, 2);
		Assert.Equal(95, Game.Find<UnityEngine.Camera>("MainCamera").fieldOfView, 0);
	}

	[Fact]
	public void AFallEndsTheRunOnceWithTheResultsAndANewBest()
	{
		Environment.SetEnvironmentVariable("LEADERBOARD_URL", "http://127.0.0.1:" + Game.ClosedPort() + "/");
		Game.Play();
		Game.Score.BumpScore(1200);
		Game.Place(30, 40);
		string death = Game.Run("velocity 0 0 25", "frames 55");
		Assert.True(Game.Board.TakingInput);
		death += Game.Run("frames 10");
		Assert.False(Game.Board.TakingInput);
		Assert.Null(Game.Find("Raccoon").transform.parent);
		Assert.NotNull(Game.Find("Raccoon").GetComponent<Rigidbody>());
		Assert.Contains("GamePad One vibration 0 0", death);
		Assert.Equal(0.5f, Time.timeScale);
		Vector3 still = Camera;
		string results = Game.Run("frames 60", "show");
		Assert.Equal(still, Camera);
		Assert.Contains("ResultScore: 1,200", results);
		Assert.Contains("HighScore: 1,200", results);
		Assert.NotNull(Game.Find("NewHighScore"));
		Assert.Equal(1200, PlayerPrefs.GetFloat("LocalHighScore"));
		Assert.Equal("Retry", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);

		Game.Score.InstantTrick(500, "Late");
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(death + Game.Run("frames 120"), "Top Scores Error"));
		Assert.Equal(1200, Game.Score.GetScore());

		Game.Run("press Cancel", "frames 1", "release Cancel", "frames 1", "click Retry", "frames 90");
		Assert.Equal((1f, 22000f), (Time.timeScale, Game.LowPass()));
		Assert.True(Game.Board.TakingInput);
	}

	[Fact]
	public void OnlyAFastCrashIntoAnObstacleIsFatal()
	{
		Game.Play();
		Game.Track();
		Game.Block("Bin", new Vector3(0, 0.5f, 610), Vector3.one);
		Game.Run("velocity 0 0 10", "frames 60");
		Assert.True(Game.Board.TakingInput);
		Game.Place(0, 615);
		Game.Block("Wall", new Vector3(0, 0.5f, 625), Vector3.one);
		Game.Run("velocity 0 0 25", "frames 30");
		Assert.False(Game.Board.TakingInput);
	}
}
