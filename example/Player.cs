/*
 * Drives the game from text. Boot clears the host, registers both scenes, queues scene 0 and steps
 * one frame, and that scene is built at the end of that frame. Run then passes each input line to
 * Execute until input ends or the game quits. Execute dispatches on a line's first word to step
 * frames, set input, act on UI objects found by name, set the board's velocity or print state.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: registers the scenes, loads the first and runs frames from the player's
/// commands, one a line (see README.md).
/// </summary>
public static class Player
{
	public static void Boot()
	{
		Host.Reset();
		Scenes.Register();
		SceneManager.LoadScene(0);
		Host.Step();
	}

	public static void Run(TextReader input)
	{
		string line;
		while (Host.Running && (line = input.ReadLine()) != null)
		{
			Execute(line);
		}

		// Input ended before a quit, so quit now and scripts still get OnApplicationQuit.
		if (Host.Running)
		{
			Application.Quit();
		}
	}

	public static void Execute(string line)
	{
		// Text after '#' is dropped, so "frames 3 # wait" gives the words frames and 3.
		string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return;
		}

		switch (words[0])
		{
			case "frames":
				// The loop stops early once a script quits.
				for (int i = 0; i < int.Parse(words[1]) && Host.Running; i++)
				{
					Host.Step();
				}
				break;
			case "axis":
				Host.SetAxis(words[1], Number(words[2]));
				break;
			case "press":
				// A press or release shows to scripts only when the next frame starts.
				Host.Press(words[1]);
				break;
			case "release":
				Host.Release(words[1]);
				break;
			case "mouse":
				Host.SetMouse(Number(words[1]), Number(words[2]));
				// Any fourth word other than down releases Mouse0.
				if (words[3] == "down") Host.Press("Mouse0"); else Host.Release("Mouse0");
				break;
			case "click":
				Button button = Find(words[1])?.GetComponent<Button>();
				if (button != null && button.IsInteractable()) button.onClick.Invoke();
				else Console.WriteLine("no button to click: " + words[1]);
				break;
			case "send":
				Find(words[1])?.SendMessage(words[2], words.Length > 3 ? words[3] : null);
				break;
			case "slider":
				Find(words[1]).GetComponent<Slider>().value = Number(words[2]);
				break;
			case "type":
				Find(words[1]).GetComponent<InputField>().text = string.Join(" ", words.Skip(2));
				break;
			case "velocity":
				Rigidbody body = UnityEngine.Object.FindObjectOfType<LongBoardControls>().RB;
				Vector3 velocity = new Vector3(Number(words[1]), Number(words[2]), Number(words[3]));
				// The velocity is set after the next fixed step's FixedUpdate and simulation, but
				// the board is looked up now.
				Host.AtNextPhysicsStep(() => body.velocity = velocity);
				break;
			case "show":
				Show();
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
		}
	}

	/// <summary>
	/// Invariant culture, so "0.5" parses the same in every locale.
	/// </summary>
	static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

	static GameObject Find(string name)
	{
		GameObject found = GameObject.Find(name);
		if (found == null) Console.WriteLine("no active object " + name);
		return found;
	}

	static void Show()
	{
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "scene {0}, time scale {1}", SceneManager.GetActiveScene().name, Time.timeScale));
		LongBoardControls board = UnityEngine.Object.FindObjectOfType<LongBoardControls>();
		if (board != null)
		{
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "board {0} speed {1:F2} grounded {2}", board.transform.position, board.RB.velocity.magnitude, board.grounded));
		}
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
		{
			Console.WriteLine(text.name + ": " + text.text);
		}
	}
}
