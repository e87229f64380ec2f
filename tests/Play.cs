using System;
using System.Collections.Generic;
using System.IO;
using Host;
using UnityEngine;

// Shared set-up for the job tests: a fresh save file, a player past character creation, what the engine printed.
static class Play
{
	public static readonly List<string> Log = new List<string>();

	// Points PlayerPrefs at a new empty file and returns its path.
	public static string NewPrefs()
	{
		var path = Path.Combine(Path.GetTempPath(), "tapbattle-" + Guid.NewGuid().ToString("N") + ".prefs.txt");
		Environment.SetEnvironmentVariable("TAPBATTLE_PREFS", path);
		PlayerPrefs.Reload();
		Log.Clear();
		Engine.Output = Log.Add;
		return path;
	}

	// A new start with nothing saved (Dungeon sends it to the opening).
	public static void FirstStart() { Game.Boot(NewPrefs()); }

	// A player who made a character (the first save); tutorials done unless fresh; keys set before the start.
	public static void Player(bool fresh = false, params (string key, object value)[] keys)
	{
		var path = NewPrefs();
		GetState.GameDataInstance();
		PlayerPrefs.SetString("OpningEvenEndFlg", "trus");
		if (!fresh)
		{
			for (int i = 0; i < 10; i++) PlayerPrefs.SetInt("TrainingTyutorealFlg" + i, i == 1 ? 2 : 1);
			PlayerPrefs.SetInt("counterTyutoreal1", 3);
			PlayerPrefs.SetInt("counterTyutoreal2", 3);
		}
		foreach (var (key, value) in keys)
		{
			if (value is int n) PlayerPrefs.SetInt(key, n);
			else if (value is float f) PlayerPrefs.SetFloat(key, f);
			else PlayerPrefs.SetString(key, value.ToString());
		}
		Game.Boot(path);
	}

	// The game runs that long, frame by frame, without waiting in real time.
	public static void Wait(float seconds) { Engine.Step(seconds); }

	public static string Screen() { return Game.Screen(); }

	// The exceptions that scripts threw (the engine prints them and goes on).
	public static string Errors() { return string.Join("\n", Log.FindAll(l => l.StartsWith("Exception"))); }
}
