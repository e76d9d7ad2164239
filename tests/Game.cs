using System;
using System.IO;
using UnityEngine;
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

	/// <summary>From the title screen into a run, past the tape intro.</summary>
	public static void Play(string mode = "Original")
	{
		Boot();
		Run("frames 130", "click Start", "click " + mode, "frames 320");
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

	public static GameObject Find(string name) => GameObject.Find(name);
	public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
	public static LongBoardControls Board => GameManager.Instance.longBoardCTRL;
	public static ScoreSystem Score => GameManager.Instance.scoreSystem;
	public static AudioSource Music => AudioService.Instance.GetComponent<AudioSource>();
}
