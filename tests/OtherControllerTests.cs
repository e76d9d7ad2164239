/*
 * Checks two controllers built by hand on new GameObjects away from the road: BoardMovement on a
 * flat block at z 2000 and Test on a tilted slope at z 3000. Each object stays inactive while its
 * components and fields are assigned, so any Awake or OnEnable that Unity runs on activation sees
 * them already set. Truck adds a child point 0.15 below the board, z units along it.
 */
using UnityEngine;
using Xunit;

public class OtherControllerTests
{
	static Transform Truck(GameObject board, string name, float z)
	{
		var truck = new GameObject(name).transform;
		truck.parent = board.transform;
		truck.localPosition = new Vector3(0, -0.15f, z);
		truck.localRotation = Quaternion.identity;
		return truck;
	}

	[Fact]
	public void BoardMovementRollsDownTheTiltAndTurnsWithTheStick()
	{
		Game.Play();
		Game.Block("Flat", new Vector3(0, -0.5f, 2000), new Vector3(100, 1, 100));
		var board = new GameObject("ProtoBoard");
		board.SetActive(false);
		board.transform.position = new Vector3(0, 0.3f, 2000);
		// Pitching 10 degrees lowers the nose, so forward points down toward +z.
		board.transform.rotation = Quaternion.Euler(10, 0, 0);
		BoardMovement movement = board.AddComponent<BoardMovement>();
		movement.RB = board.AddComponent<Rigidbody>();
		movement.fTracksPoint = Truck(board, "ProtoFront", 0.4f);
		movement.bTracksPoint = Truck(board, "ProtoBack", -0.4f);
		// Flat curves give a traction of 1 and a slide of 0 for every input from 0 to 1.
		movement.tractionCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
		movement.slideCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));
		board.SetActive(true);

		Game.Run("frames 60");
		Assert.True(movement.bVelocity > 1);
		Assert.True(board.transform.position.z > 2000.5f);
		// The board gains no sideways drift, to three decimal places.
		Assert.Equal(0, board.transform.position.x, 3);
		Game.Run("axis Horizontal 1", "frames 30");
		Assert.True(board.transform.forward.x > 0.05f);

		Game.Run("axis Horizontal 0");
		// With yaw 180 and pitch -10 the nose faces -z and is raised. The board must still gain +z
		// velocity, rolling down the tilt tail-first.
		board.transform.rotation = Quaternion.Euler(-10, 180, 0);
		Game.Run("frames 30");
		Assert.True(movement.RB.velocity.z > 1);
		board.transform.rotation = Quaternion.Euler(10, 0, 0);
		Game.Run("frames 30");
		Assert.True(movement.RB.velocity.z > 1);
	}

	[Fact]
	public void TestCarSteersItsWheelsAndIsPushedDownTheSlopeUnderIt()
	{
		Game.Play();
		GameObject slope = Game.Block("Slope", new Vector3(0, -1, 3000), new Vector3(100, 2, 100));
		// Pitching the slope 10 degrees makes it descend toward +z.
		slope.transform.rotation = Quaternion.Euler(10, 0, 0);
		var car = new GameObject("Car");
		car.SetActive(false);
		car.transform.position = new Vector3(0, 0.5f, 3000);
		car.transform.rotation = Quaternion.Euler(0, 90, 0);
		Test test = car.AddComponent<Test>();
		test.RB = car.AddComponent<Rigidbody>();
		test.FL = car.AddComponent<WheelCollider>();
		test.FR = car.AddComponent<WheelCollider>();
		test.BL = car.AddComponent<WheelCollider>();
		test.BR = car.AddComponent<WheelCollider>();
		car.SetActive(true);

		Game.Run("axis Horizontal 1", "frames 30");
		// Full Horizontal input steers the front wheels to +10 and the rear wheels to -10.
		Assert.Equal((10f, 10f, -10f, -10f), (test.FL.steerAngle, test.FR.steerAngle, test.BL.steerAngle, test.BR.steerAngle));
		// Besides about 5 along x, +z and -y velocities show the car is carried down the slope.
		Assert.Equal(5, test.RB.velocity.x, 1);
		Assert.True(test.RB.velocity.z > 1);
		Assert.True(test.RB.velocity.y < 0);
	}
}
