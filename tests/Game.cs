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

	/// <summary>Picks a level from the level select; a level above 1 is unlocked first.</summary>
	protected static void Play (int level)
	{
		PlayerPrefs.SetInt (level.ToString (), 1);
		Do ("click Play", "click Level" + level);
	}

	/// <summary>Taps the pair the hint marks, with the hint's item given back; quick, as a player in a combo.</summary>
	protected static void MatchPair ()
	{
		GameManager.instance.NumItem++;
		Host.Tap (Player.Find ("Hint"));
		Host.Frame ();
		foreach ((int row, int column) in Player.Marked ()) {
			Host.Tap (Player.TileAt (row, column));
			Host.Frame ();
		}
		Host.Run (0.2f);
	}

	/// <summary>Matches pairs until no more than left tiles remain.</summary>
	protected static void Clear (int left = 0)
	{
		for (int i = 0; i < 40 && BoardController.instance.remainItem > left; i++)
			MatchPair ();
	}

	protected static int Tiles ()
	{
		return Player.Board ().Cast<int> ().Count (t => t >= 0);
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
