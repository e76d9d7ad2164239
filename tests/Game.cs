using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example's scenes with the player's commands and returns what they print.</summary>
static class Game
{
	public static void Boot()
	{
		PlayerPrefs.DeleteAll();
		UnityEngine.Random.InitState(7);
		Player.Boot();
	}

	/// <summary>From the title screen into a run with a saved best, past the tape intro unless fewer frames are given.</summary>
	public static string Play(string mode = "Original", int frames = 320, float best = 0)
	{
		Boot();
		PlayerPrefs.SetFloat("LocalHighScore", best);
		return Run("frames 130", "click Start", "click " + mode, "frames " + frames);
	}

	/// <summary>A port on this machine that nothing listens on.</summary>
	public static int ClosedPort()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	public static string Run(params string[] commands)
	{
		TextWriter console = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try
		{
			foreach (string command in commands) Player.Execute(command);
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	/// <summary>Puts the board at a spot, heading along z, before riding it with `velocity`.</summary>
	public static void Place(float x, float z, float y = 0.25f)
	{
		Board.transform.position = new Vector3(x, y, z);
		Board.transform.rotation = Quaternion.identity;
	}

	/// <summary>A plain solid box in the running scene, as a scene's obstacle or ground would be.</summary>
	public static GameObject Block(string name, Vector3 position, Vector3 size)
	{
		var block = new GameObject(name);
		block.transform.position = position;
		block.AddComponent<BoxCollider>().size = size;
		return block;
	}

	/// <summary>A flat test ground far from the road, with a one-unit gap at z 900, and the board on it at z 600.</summary>
	public static void Track()
	{
		Block("TrackA", new Vector3(0, -0.5f, 700), new Vector3(400, 1, 400));
		Block("TrackB", new Vector3(0, -0.5f, 1001), new Vector3(400, 1, 200));
		Place(0, 600);
	}

	/// <summary>Rides the board over the oldest segment start not yet passed, on the road's own heading.</summary>
	public static void PassNextSegmentStart() => RideThrough(Object.FindObjectsOfType<SegmentStartTrigger>()[0].transform, 2, 9);

	/// <summary>Puts the board some units before a spot on its heading and rides it there at 25 for some frames.</summary>
	public static void RideThrough(Transform target, float before, int frames)
	{
		Board.transform.position = target.position - target.forward * before + Vector3.up * -0.25f;
		Board.transform.rotation = target.rotation;
		Vector3 v = target.forward * 25;
		Run(FormattableString.Invariant($"velocity {v.x} {v.y} {v.z}"), "frames " + frames);
	}

	public static GameObject Find(string name) => GameObject.Find(name);
	public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
	public static LongBoardControls Board => GameManager.Instance.longBoardCTRL;
	public static ScoreSystem Score => GameManager.Instance.scoreSystem;
	public static AudioSource Music => AudioService.Instance.GetComponent<AudioSource>();

	public static float LowPass()
	{
		AudioService.Instance.audioMixer.GetFloat("LowPassCutoff", out float cutoff);
		return cutoff;
	}
}
