// The example does Unity's part: it builds the scenes, runs the frames and turns typed commands into a
// player's taps. Every result comes from the game's scripts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
	const string Help = "commands: show | click NAME | tap ROW COLUMN | wait SECONDS | quit";

	public static void Main ()
	{
		Scenes.Register ();
		Host.Load ("MainMenu");
		Host.Run (0.5f);
		Console.WriteLine (Help);
		string line;
		while (!Host.quit && (line = Console.ReadLine ()) != null && line.Trim () != "quit")
			Do (line);
	}

	/// <summary>Runs one typed command, then half a second of frames so tweens and short waits finish.</summary>
	public static void Do (string command)
	{
		string[] words = command.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		if (words [0] == "show" && words.Length == 1)
			Show ();
		else if (words [0] == "click" && words.Length == 2) {
			if (!Host.Tap (Find (words [1])))
				Console.WriteLine ("no button or toggle named " + words [1] + " on the screen");
		} else if (words [0] == "tap" && words.Length == 3 && int.TryParse (words [1], out int row) && int.TryParse (words [2], out int column)) {
			if (!Host.Tap (TileAt (row, column)))
				Console.WriteLine ("no tile at " + row + " " + column);
		} else if (words [0] == "wait" && words.Length == 2 && float.TryParse (words [1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
			Host.Run (seconds);
		else {
			Console.WriteLine (Help);
			return;
		}
		Host.Run (0.5f);
	}

	public static GameObject Find (string name)
	{
		return Host.Objects ().FirstOrDefault (g => g.name == name && g.activeInHierarchy && (g.GetComponent<Button> () || g.GetComponent<Toggle> ()));
	}

	public static GameObject TileAt (int row, int column)
	{
		return Host.Objects ().FirstOrDefault (g => IsTile (g) && Cell (g) == (row, column));
	}

	/// <summary>Tiles with a border on them: a selection or a hint.</summary>
	public static List<(int, int)> Marked ()
	{
		return Host.Objects ().Where (g => IsTile (g) && g.transform.Cast<Transform> ().Any (c => c.gameObject.name.StartsWith ("Border") && c.gameObject.activeSelf)).Select (Cell).ToList ();
	}

	static bool IsTile (GameObject g)
	{
		return g.name == "Tile(Clone)" && g.activeInHierarchy;
	}

	/// <summary>Row and column from 1, read back from where the board placed the tile.</summary>
	static (int, int) Cell (GameObject tile)
	{
		// A tile is a copy of the board's template, so it carries the size the board laid it out by.
		var rect = (RectTransform)tile.transform;
		float width = rect.sizeDelta.x - 1, height = rect.sizeDelta.y - 1;
		Vector2 at = rect.anchoredPosition;
		return ((int)Math.Round ((height / 2 - at.y) / height), (int)Math.Round ((at.x + width / 2) / width));
	}

	/// <summary>The board as the player sees it: 6 rows of 12 tile types, -1 where a cell is empty; null off the game.</summary>
	public static int[,] Board ()
	{
		if (!Host.Objects ().Any (g => g.name == "Tile"))
			return null;
		var cells = new int[6, 12];
		for (int r = 0; r < 6; r++)
			for (int c = 0; c < 12; c++)
				cells [r, c] = -1;
		foreach (GameObject tile in Host.Objects ().Where (IsTile).ToList ()) {
			(int r, int c) = Cell (tile);
			cells [r - 1, c - 1] = int.Parse (tile.transform.GetChild (0).GetComponent<Image> ().sprite.name);
		}
		return cells;
	}

	static void Show ()
	{
		foreach (GameObject g in Host.Objects ().Where (g => g.activeInHierarchy && !IsTile (g) && !IsTile (g.transform.parent?.gameObject ?? g)).ToList ()) {
			Text text = g.GetComponent<Text> ();
			Toggle toggle = g.GetComponent<Toggle> ();
			Image image = g.GetComponent<Image> ();
			if (text)
				Console.WriteLine (g.name + ": \"" + text.text + "\"");
			if (toggle)
				Console.WriteLine ("[" + g.name + (toggle.isOn ? " on]" : " off]"));
			if (g.GetComponent<Button> ())
				Console.WriteLine ("[" + g.name + "]");
			if (image && image.type == Image.Type.Filled)
				Console.WriteLine (g.name + ": " + Math.Round (image.fillAmount * 100) + "%");
			else if (image && image.sprite)
				Console.WriteLine (g.name + ": " + image.sprite.name);
		}
		int[,] cells = Board ();
		if (cells == null)
			return;
		List<(int, int)> marked = Marked ();
		Console.WriteLine ("      " + string.Join (" ", Enumerable.Range (1, 12).Select (c => c.ToString ("00") + " ")));
		for (int r = 0; r < 6; r++)
			Console.WriteLine ("row " + (r + 1) + " " + string.Join (" ", Enumerable.Range (0, 12).Select (c => (cells [r, c] < 0 ? ".." : cells [r, c].ToString ("00")) + (marked.Contains ((r + 1, c + 1)) ? "*" : " "))));
	}
}
