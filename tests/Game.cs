using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>Each test starts the program anew on a first run: no settings, the main menu loaded.</summary>
public abstract class Game
{
	protected Game ()
	{
		PlayerPrefs.path = Path.Combine (Path.GetTempPath (), "pairs-tests-prefs.txt");
		PlayerPrefs.DeleteAll ();
		Restart ();
	}

	protected static void Restart ()
	{
		Host.Reset ();
		UnityEngine.Random.InitState (7);
		Scenes.Register ();
		Host.Load ("MainMenu");
		Host.Run (0.5f);
	}

	protected static void Do (params string[] commands)
	{
		foreach (string command in commands)
			Player.Do (command);
	}

	protected static GameObject Named (string name)
	{
		return Host.Objects ().First (g => g.name == name);
	}

	protected static string TextOf (string name)
	{
		return Named (name).GetComponent<Text> ().text;
	}

	protected static bool Shown (string name)
	{
		return Host.Objects ().Any (g => g.name == name && g.activeInHierarchy);
	}
}
