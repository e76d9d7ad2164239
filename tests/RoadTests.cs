/*
 * Checks road generation, pickups and the carried kit. Segments lists every RoadSegment in the
 * scene, and Names strips the (Clone) suffix. The first test relies on FindObjectsOfType returning
 * segments in road order. It checks that each segment starts at the previous endPosition with the
 * same forward direction. RideInto passes a pickup's transform to Game.RideThrough with 3 and 12.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoadTests
{
	static RoadSegment[] Segments => Object.FindObjectsOfType<RoadSegment>();
	static string[] Names => Segments.Select(s => s.name.Replace("(Clone)", "")).ToArray();

	static void RideInto(string pickUp) => Game.RideThrough(Game.Find(pickUp).transform, 3, 12);

	[Fact]
	public void SegmentStartsGrowTheRoadAheadAndDropTheOldest()
	{
		Game.Play();
		// The road starts with these eleven segments.
		Assert.Equal(new[] { "StartSegment", "Straight", "Right", "ObjectiveSegment", "Straight", "TapeSegment", "Straight", "ObjectiveSegment", "KitSegment", "Left", "Right" }, Names);
		for (int i = 0; i < 5; i++) Game.PassNextSegmentStart();
		Assert.Equal(11, Segments.Length);
		// The count stays at 11 as segments are added and the oldest dropped. After the sixth
		// start the first segment is Straight.
		Game.PassNextSegmentStart();
		Assert.Equal(11, Segments.Length);
		Assert.Equal("Straight", Names[0]);
		RoadSegment[] road = Segments;
		for (int i = 1; i < road.Length; i++)
		{
			// Positions and forward vectors must match to three decimal places.
			Assert.Equal(0, Vector3.Distance(road[i - 1].endPosition.transform.position, road[i].transform.position), 3);
			Assert.Equal(0, Vector3.Distance(road[i - 1].endPosition.transform.forward, road[i].transform.forward), 3);
		}
	}

	[Fact]
	public void PickUpsScoreChangeTheSongFeedTheWheelAndBoostWhileObstaclesApproach()
	{
		Game.Play();
		MoveObject[] obstacles = Object.FindObjectsOfType<MoveObject>();
		// The obstacles start at different distances from their end points: the first 4 to 11
		// away, the third about 12.
		Assert.InRange(Vector3.Distance(obstacles[0].transform.position, obstacles[0].endPoint.position), 4, 11);
		Assert.Equal(12, Vector3.Distance(obstacles[2].transform.position, obstacles[2].endPoint.position), 1);

		Game.Run("velocity 0 0 25", "frames 40");
		GameObject sparkle = Game.Find("Sparkle(Clone)");
		Assert.NotNull(sparkle);
		Game.Run("frames 230");
		Assert.Equal("TapeChange", Game.Music.clip.name);
		GameObject effect = Game.Find("TapeEffect(Clone)");
		Assert.InRange(effect.GetComponent<AudioSource>().pitch, 0.7f, 1.3f);
		Game.Run("frames 100");
		Assert.Equal("Raccoon Groove", Game.Music.clip.name);
		Assert.InRange(Vector3.Distance(obstacles[0].transform.position, obstacles[0].endPoint.position), 4, 5);
		Assert.True(effect == null && sparkle == null);
		// At 0.1 per collectable, a fill of 0.3 means three collectables were picked up on the
		// way.
		Assert.Equal(0.3f, Game.Find<UnityEngine.UI.Image>("WheelFill").fillAmount, 3);
		Game.Run("frames 100");
		Assert.True(Game.Score.GetScore() >= 650);

		RideInto("Booster");
		// The booster sets the speed to 30, compared to whole units.
		Assert.Equal(30, Game.Board.RB.velocity.magnitude, 0);
	}

	[Fact]
	public void AKitCarriedHoldsOffPickUpsAndIsPaidOnDropOff()
	{
		Game.Play();
		for (int i = 0; i < 5; i++) Game.PassNextSegmentStart();
		RideInto("KitPickUp");
		Game.Run("frames 10");
		Assert.NotNull(Game.Find("Kit"));
		Assert.True(GameManager.Instance.roadGen.HasBabyRaccoon);
		Assert.Null(Game.Find("WaitingKit"));
		Assert.NotNull(Game.Find("Poof"));
		// Passes up to eight more starts until a DropOffSegment appears, with only one KitSegment
		// left.
		for (int i = 0; i < 8 && !Names.Contains("DropOffSegment"); i++) Game.PassNextSegmentStart();
		Assert.Contains("DropOffSegment", Names);
		Assert.Single(Names, n => n == "KitSegment");
		// Standing still lets earlier points reach the total before it is sampled.
		Game.Run("velocity 0 0 0", "frames 240");
		float before = Game.Score.GetScore();
		RideInto("DropOff");
		Assert.Contains("TrickName: Kit Saved!", Game.Run("velocity 0 0 0", "frames 30", "show"));
		Assert.False(GameManager.Instance.roadGen.HasBabyRaccoon);
		Assert.Null(Game.Find("Kit"));
		RideInto("DropOff");
		Game.Run("velocity 0 0 0", "frames 120");
		// Across both drop-off passes the total rises by exactly 5000.
		Assert.Equal(before + 5000, Game.Score.GetScore());
	}
}
