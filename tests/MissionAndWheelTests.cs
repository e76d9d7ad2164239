/*
 * Checks objective missions and the collectables wheel by moving the board directly and stepping
 * frames through Game.Run. Ride puts the board 2 units before a trigger and 0.25 below it, drives
 * through and stops. Hop holds the board 2 units up for 30 frames to earn airtime. All sorts scene
 * components by z, so index 0 is the nearest along the road. The tests rely on this order to take
 * triggers and objectives in turn. Popup searches the floating TrickScore texts for a caption and
 * a points string.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MissionAndWheelTests
{
	/// <summary>Places the board just before a trigger and rides it through, then stops.</summary>
	static void Ride(Component target)
	{
		Game.Board.transform.position = target.transform.position - new Vector3(0, 0.25f, 2);
		// Zeroing the velocity and running one more frame leaves the board standing past the
		// trigger.
		Game.Run("velocity 0 0 25", "frames 8", "velocity 0 0 0", "frames 1");
	}

	/// <summary>Half a second off the ground: an air trick of 150 points.</summary>
	static void Hop()
	{
		Vector3 at = Game.Board.transform.position;
		Game.Board.transform.position = at + Vector3.up * 2;
		Game.Run("frames 30");
		Game.Board.transform.position = at;
		Game.Run("frames 2");
	}

	static T[] All<T>() where T : Component => Object.FindObjectsOfType<T>().OrderBy(c => c.transform.position.z).ToArray();
	static string Text(string name) => Game.Find<Text>(name).text;
	static bool Popup(string name, string points) => All<TrickScore>().Any(t => t.description.text == name && t.text.text == points);

	[Fact]
	public void ObjectivePickupsStartMissionsThatMatchingTricksAdvanceAndPay()
	{
		Game.Play();
		// Five segment starts fill the road's buffer; the next two add a tape and a third objective.
		foreach (SegmentStartTrigger start in All<SegmentStartTrigger>().Skip(1).Take(7)) Ride(start);
		MissionManagerHUD hud = GameManager.Instance.missionManagerHUD;
		Animator note = Game.Find<Animator>("Objective");
		ObjectivePickUp[] goals = All<ObjectivePickUp>();
		Assert.Equal(3, goals.Length);

		Ride(All<PickUp>().First(p => p.description == "Tape"));
		Ride(goals[0]);
		Mission air = hud.GetCurrentMission();
		Assert.Contains(air, hud.possibleMissions);
		Assert.Equal(MissionType.AirTimeCount, air.type); // what the seeded random draws here
		// The target is 300 air points and each Hop adds 150, so two hops complete the mission.
		Assert.Equal(("Air points 0/300", "1000 POINTS", true), (Text("ObjectiveDescription"), Text("ObjectiveReward"), note.GetBool("Enabled")));
		Hop();
		Assert.Equal("Air points 150/300", Text("ObjectiveDescription"));

		// Waiting lets the first hop's points reach the total before score is sampled, so the
		// later check adds only the second hop and the reward.
		Game.Run("frames 150");
		float score = Game.Score.GetScore();
		Hop();
		Assert.Equal("Air points 300/300", Text("ObjectiveDescription"));
		Assert.True(note.GetBool("Complete"));
		// Completion clears the current mission at once. The note stays enabled for 56 frames,
		// turns off within 8 more, and the reward popup appears after that.
		Assert.Null(hud.GetCurrentMission());
		Game.Run("frames 56");
		Assert.True(note.GetBool("Enabled"));
		Game.Run("frames 8");
		Assert.False(note.GetBool("Enabled"));
		Game.Run("frames 56");
		Assert.True(Popup("OBJECTIVE COMPLETE", "1,000"));
		// Expected total is the sample + 150 + 1,000, compared to one decimal place.
		Assert.Equal(score + 150 + 1000, Game.Score.GetScore(), 1);

		Ride(goals[1]);
		Mission next = hud.GetCurrentMission();
		// The second mission is not an air mission, so a hop leaves its text, its progress of 0
		// and the current mission unchanged.
		Assert.NotEqual(MissionType.AirTimeCount, next.type);
		string shown = Text("ObjectiveDescription");
		Hop();
		Assert.Equal((shown, 0, next), (Text("ObjectiveDescription"), next.currentValue, hud.GetCurrentMission()));

		Ride(goals[2]);
		// Taking the third objective while one is active hides the note and leaves no current
		// mission. 61 frames later a new mission shows its format filled with 0 and its target.
		Assert.Equal((false, null), (note.GetBool("Enabled"), hud.GetCurrentMission()));
		Game.Run("frames 61");
		Assert.Equal((true, string.Format(hud.GetCurrentMission().descriptionFormat, 0, hud.GetCurrentMission().targetValue)), (note.GetBool("Enabled"), Text("ObjectiveDescription")));
	}

	[Fact]
	public void CollectablesFillTheWheelWhoseSpinPaysTheSegmentItStopsOn()
	{
		Game.Play();
		CollectablesHUD wheel = GameManager.Instance.collectablesHUD;
		Image fill = wheel.wheelFillImage;
		Rigidbody2D roulette = Game.Find<Rigidbody2D>("Roulette");
		Ride(All<PickUp>().First(p => p.collectable));
		Game.Run("frames 40");
		// One collectable fills a tenth of the wheel, so the nine direct CollectPoints calls below
		// bring it to 1.
		Assert.Equal(0.1f, fill.fillAmount);
		float score = Game.Score.GetScore();

		AudioSource crunch = Game.Find<AudioSource>("Dorito");
		// Stopping the crunch source and emptying its clip list lets the test check that the
		// direct calls play no sound.
		crunch.Stop();
		wheel.doritoAudioSource.audioClips.Clear();
		for (int i = 0; i < 9; i++) wheel.CollectPoints();
		Assert.False(crunch.isPlaying);
		Game.Run("frames 120");
		// A full wheel does not spin at once; 40 frames later it turns faster than 100 and the
		// triangle animator ticks.
		Assert.Equal((1f, 0f), (fill.fillAmount, roulette.angularVelocity));
		Game.Run("frames 40");
		Assert.True(roulette.angularVelocity > 100);
		Assert.True(Game.Find<Animator>("Triangle").GetBool("Tick"));

		int frames = 0;
		while (!All<TrickScore>().Any(t => t.description.text == "Bonus") && frames++ < 900) Game.Run("frames 1");
		Game.Run("frames 300");
		Assert.InRange(roulette.angularVelocity, 0f, 0.1f);
		// Divides the wheel into 60-degree segments 0 to 5. A z rotation of 200.7 floors to 200,
		// and 200 / 60 = 3.33 floors to segment 3.
		int segment = Mathf.FloorToInt(Mathf.FloorToInt(roulette.transform.rotation.eulerAngles.z) / 60f);
		int paid = wheel.rouletteTicker.winnings[segment];
		// The winnings for that segment are added to the score and the fill resets to 0.
		Assert.Equal((score + paid, 0f), (Game.Score.GetScore(), fill.fillAmount));
	}
}
