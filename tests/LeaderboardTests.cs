/*
 * Drives the leaderboard flow against a LeaderboardServer started on a local port and published
 * through the LEADERBOARD_URL environment variable, which Dispose clears again. Each test that
 * uses the server calls Serve before Game.Play. Die scores a trick and forces a fall so the run
 * ends on the results screen. Keys turns a space-separated key list into Game.Run steps, and Text,
 * Texts and Alpha read UI state by object name. The typed-initials test never calls Serve, so
 * server stays null for it.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class LeaderboardTests : IDisposable
{
	/// <summary>
	/// Set by Serve and disposed in Dispose; it stays null in tests that never call Serve.
	/// </summary>
	LeaderboardServer server;

	void Serve(string key)
	{
		int port = Game.ClosedPort();
		server = new LeaderboardServer(port, key);
		server.Start();
		Environment.SetEnvironmentVariable("LEADERBOARD_URL", "http://127.0.0.1:" + port + "/");
	}

	public void Dispose()
	{
		// xUnit creates a new instance for each test and disposes it afterwards, so each server is
		// stopped and the variable cleared before the next test.
		server?.Dispose();
		Environment.SetEnvironmentVariable("LEADERBOARD_URL", null);
	}

	/// <summary>Scores an instant trick, then rides off the road until the fall ends the run.</summary>
	static string Die(float points)
	{
		Game.Score.InstantTrick(points, "Test");
		Game.Run("frames 100");
		// Moves the board 30 units sideways at height 0.25 and keeps its z, so the forward ride
		// that follows leaves the road.
		Game.Board.transform.position = new Vector3(30, 0.25f, Game.Board.transform.position.z);
		// Returns the output of the last steps so callers can search it for logged errors.
		return Game.Run("velocity 0 0 25", "frames 90");
	}

	/// <summary>
	/// Up and Down become a one-frame vertical axis push followed by 15 frames at zero, and any
	/// other key becomes a one-frame press and release. For example, "Up Drift" expands to axis
	/// Vertical 1, frames 1, axis Vertical 0, frames 15, press Drift, frames 1, release Drift,
	/// frames 1.
	/// </summary>
	static string Keys(string keys) => Game.Run(keys.Split(' ').SelectMany(k => k == "Up" || k == "Down"
		? new[] { "axis Vertical " + (k == "Up" ? 1 : -1), "frames 1", "axis Vertical 0", "frames 15" }
		: new[] { "press " + k, "frames 1", "release " + k, "frames 1" }).ToArray());

	static string Text(string name) => Game.Find<Text>(name).text;
	/// <summary>
	/// Joins every Text under the object with spaces, so a row of rank, initials and score reads "1
	/// BBC 1,500".
	/// </summary>
	static string Texts(string name) => string.Join(" ", Game.Find(name).GetComponentsInChildren<Text>().Select(t => t.text));
	static float Alpha(string name) => Game.Find<CanvasGroup>(name).alpha;

	[Fact]
	public void NewBestsAskInitialsArePostedAndListedWithTheRank()
	{
		Serve("YOUR_PRIVATE_KEY");
		Game.Play();
		// 1499.6 is displayed as 1,500. As a first score it is a new best, so the initials panel
		// opens and the results panel stops taking input.
		Die(1499.6f);
		Assert.Equal(1f, Alpha("Initials"));
		Assert.False(Game.Find<CanvasGroup>("Results").interactable);
		Assert.Equal("1,500", Text("InitialsHighScore"));

		Keys("Up Drift Up Drift Cancel Down Drift");
		// The first five characters are the first three one-letter texts and the two spaces
		// between them.
		Assert.Equal("B B C", Texts("Initials").Substring(0, 5));
		Assert.Contains("no button to click: Submit", Game.Run("click Submit"));
		// Submit can't be clicked until this last Drift moves the selection onto it.
		Keys("Drift");
		Assert.Equal("Submit", EventSystem.current.currentSelectedGameObject.name);
		Game.Run("click Submit", "frames 5");
		Assert.Equal("BBC", PlayerPrefs.GetString("LeaderboardInitials"));
		Assert.Equal(0f, Alpha("Initials"));
		Assert.Equal("Retry", EventSystem.current.currentSelectedGameObject.name);
		Assert.Equal("1 BBC 1,500", Texts("Entries"));
		Assert.Equal("1 BBC 1,500", Texts("UserRank"));

		// Retry starts a new run, and the 60 frames let it begin before the next fall.
		Game.Run("click Retry", "frames 60");
		Die(2500);
		Keys("Up Drift Drift Drift");
		Game.Run("click Submit", "frames 5");
		Assert.Equal("1 BBB 2,500 2 BBC 1,500", Texts("Entries"));
		// Two rows after two submissions means the rows from the first listing were not kept
		// alongside the new ones.
		Assert.Equal(2, Game.Find("Entries").GetComponentsInChildren<LeaderboardEntry>().Length);
		Assert.Equal("1 BBB 2,500", Texts("UserRank"));

		Game.Run("click Retry", "frames 60");
		// 500 is below the stored best of 2,500, so no initials are asked for and the results stay
		// interactive with the earlier listing.
		Die(500);
		Assert.Equal(0f, Alpha("Initials"));
		Assert.True(Game.Find<CanvasGroup>("Results").interactable);
		Assert.Equal(("2,500", "500"), (Text("HighScore"), Text("ResultScore")));
		Assert.Equal("1 BBB 2,500 2 BBC 1,500", Texts("Entries"));
		Assert.Equal("1 BBB 2,500", Texts("UserRank"));
	}

	[Fact]
	public void RefusedOrUnreachableServerIsLoggedAndResultsStillWork()
	{
		// This test expects the add-score request to be answered with HTTP 403.
		Serve("ANOTHER_KEY");
		Game.Play();
		Die(1500);
		// Three Drifts confirm the three initial slots so that Submit becomes clickable.
		string refused = Keys("Drift Drift Drift") + Game.Run("click Submit", "frames 5");
		Assert.Contains("Error: Add Score Error: HTTP/1.1 403", refused);
		Assert.Equal("", Texts("Entries"));

		// Stopping the server before the next run makes both the top-scores fetch and the
		// add-score post fail.
		server.Dispose();
		Game.Run("click Retry", "frames 60");
		string unreachable = Die(2500) + Keys("Drift Drift Drift") + Game.Run("click Submit", "frames 5");
		Assert.Contains("Error: Get Top Scores Error: ", unreachable);
		Assert.Contains("Error: Add Score Error: ", unreachable);
		Assert.DoesNotContain("Exception", unreachable);
		// With no listing received, UserRank is absent, but the local high score still updates.
		Assert.Null(Game.Find("UserRank"));
		Assert.Equal("2,500", Text("HighScore"));
	}

	[Fact]
	public void TypedInitialsAreSavedAndCloseTheGroup()
	{
		Game.Play();
		// Opens the typed-initials group by message, without any leaderboard server.
		Game.Run("send InitialsTyped OpenGroup");
		Assert.Equal((1f, "InitialsInput"), (Alpha("InitialsTyped"), EventSystem.current.currentSelectedGameObject.name));
		Game.Run("type InitialsInput ABC", "click InitialsTypedSubmit");
		Assert.Equal("ABC", PlayerPrefs.GetString("LeaderboardInitials"));
		Assert.Equal(0f, Alpha("InitialsTyped"));
	}
}
