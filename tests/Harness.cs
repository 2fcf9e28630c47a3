using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the game the way the Player does (same scene builders), in a fresh world with its own
/// data folder, and records what it prints.
/// </summary>
public static class Harness
{
	static StringWriter output;

	public static string Log { get { return output.ToString(); } }

	public static string NewDataDir()
	{
		var dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	/// <summary>Resets the world and loads Title, as the Player's start does.</summary>
	public static void Start(string dataDir = null)
	{
		EngineHost.ResetWorld();
		EngineHost.DataPath = dataDir ?? NewDataDir();
		EngineHost.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		output = new StringWriter();
		Console.SetOut(output);
		Scenes.Register();
		EngineHost.LoadFirstScene("Title");
		EngineHost.Step();
	}

	/// <summary>A data folder whose save says the game was launched once, so the next start skips the opening.</summary>
	public static string LaunchedOnceDataDir()
	{
		var dir = NewDataDir();
		EngineHost.ResetWorld();
		EngineHost.DataPath = dir;
		PreviewLabs.PlayerPrefs.EnableEncryption(true);
		PreviewLabs.PlayerPrefs.Init();
		PreviewLabs.PlayerPrefs.SetInt("launchCount", 1 ^ 4567);
		PreviewLabs.PlayerPrefs.Flush();
		return dir;
	}

	/// <summary>Start, tap the start button and wait for the main screen (or the opening scenario's end).</summary>
	public static void StartToMain(string dataDir = null)
	{
		Start(dataDir);
		Until(() => Active("Button_start"));
		Tap("Button_start");
		Until(() => Active("MainScreen") && !Active("Fader_Main"), 20);
	}

	public static void Until(Func<bool> condition, float timeout = 10)
	{
		Assert.True(EngineHost.RunUntil(condition, timeout), "timed out; log:\n" + Tail());
	}

	public static bool Active(string name)
	{
		return EngineHost.FindActive(name).Count > 0;
	}

	public static GameObject Find(string name, int index = 0)
	{
		var found = EngineHost.FindActive(name);
		Assert.True(found.Count > index, "no active " + name + "; log:\n" + Tail());
		return found[index];
	}

	public static T Find<T>(string name) where T : Component
	{
		return Find(name).GetComponent<T>();
	}

	public static void Tap(string name, int index = 0)
	{
		EngineHost.Tap(Find(name, index));
	}

	public static string Tail()
	{
		var lines = Log.Split('\n');
		return string.Join("\n", lines.Skip(Math.Max(0, lines.Length - 40)));
	}
}
