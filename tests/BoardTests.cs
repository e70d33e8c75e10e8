/*
 * Tests a tile-pair board game by picking a level through the menus, then driving taps, clicks and
 * waits with Player commands or Host.Tap and Host.Frame. The board is read as a 6 by 12 array of
 * tile types, rows and columns counted from 1 in commands and from 0 in the array, with a negative
 * value marking an empty cell. Many tests use the hint to find a real pair, so the item count is
 * raised first to make up for the item the hint spends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BoardTests : Game
{
	/// <summary>
	/// Counts the tiles of each type, skipping empty cells; every count should stay even while
	/// tiles leave only in pairs.
	/// </summary>
	static Dictionary<int, int> TypeCounts ()
	{
		return Player.Board ().Cast<int> ().Where (t => t >= 0).GroupBy (t => t).ToDictionary (g => g.Key, g => g.Count ());
	}

	static float Fill ()
	{
		return Named ("TimeBar").GetComponent<Image> ().fillAmount;
	}

	static string ItemCount ()
	{
		return Named ("ItemCount").GetComponent<Image> ().sprite.name;
	}

	[Fact]
	public void NewBoardHoldsPairsOfTileTypesAndAFullLevel ()
	{
		Play (3);
		Assert.Equal (72, Tiles ());
		Assert.All (TypeCounts ().Values, count => Assert.Equal (0, count % 2));
		Assert.Equal ("3", TextOf ("Level"));
		Assert.Equal ("items3", ItemCount ());
		Assert.Equal ("bg3", Named ("Background").GetComponent<Image> ().sprite.name);
		Assert.True (Fill () > 0.99f);
	}

	[Fact]
	public void MatchingAPairRemovesItWithItsPathAndScores ()
	{
		Play (1);
		// The hint spends an item, so one is added first.
		GameManager.instance.NumItem++;
		Do ("click Hint");
		List<(int row, int column)> pair = Player.Marked ();
		Do ($"tap {pair [0].row} {pair [0].column}");
		// The second tap goes through Host with a single frame, so the path line can be checked
		// before the wait hides it.
		Host.Tap (Player.TileAt (pair [1].row, pair [1].column));
		Host.Frame ();
		Assert.True (Shown ("Line1"));
		Do ("wait 0.2");
		Assert.False (Shown ("Line1"));
		Assert.Equal (70, Tiles ());
		Assert.Equal (-1, Player.Board () [pair [0].row - 1, pair [0].column - 1]);
		Assert.Equal (100, GameManager.instance.score);
		// The remaining bar scales to the share of tiles left: 70 / 72 is about 0.972, compared to
		// three decimals.
		Assert.Equal (70f / 72, Named ("RemainBar").transform.localScale.x, 3);
	}

	[Fact]
	public void TilesOfTwoTypesStayAndTheSameTileTwiceIsDeselected ()
	{
		Play (1);
		int[,] board = Player.Board ();
		// The first 1-based column c in row 1 whose tile differs from the tile at column c + 1.
		int column = Enumerable.Range (1, 11).First (c => board [0, c - 1] != board [0, c]);
		Do ($"tap 1 {column}", $"tap 1 {column + 1}");
		Assert.Equal (72, Tiles ());
		Assert.Empty (Player.Marked ());
		Do ("tap 1 1", "tap 1 1");
		Assert.Equal (72, Tiles ());
		Assert.Empty (Player.Marked ());
		Assert.Equal (0, GameManager.instance.score);
	}

	[Fact]
	public void PairsInTheTopRowLinkThroughTheFrameAndBoxedInPairsDoNot ()
	{
		// Tries seeds in turn, with no upper bound, until one board holds both kinds of pair.
		for (int seed = 1; ; seed++) {
			Restart ();
			UnityEngine.Random.InitState (seed);
			Play (1);
			int[,] board = Player.Board ();
			// Same-type pairs in the top row at least two columns apart (0-based), so the link
			// must go around the tiles between them; for a = 0, b runs from 2 to 11.
			var top = Enumerable.Range (0, 12).SelectMany (a => Enumerable.Range (a + 2, Math.Max (0, 10 - a)).Select (b => (a, b)))
				.FirstOrDefault (p => board [0, p.a] == board [0, p.b]);
			// Indexes (row * 12 + column) of cells not on the board's edge; 13 is row 1, column 1.
			// On a full board these are walled in.
			var boxed = Enumerable.Range (0, 72).Where (i => i / 12 > 0 && i / 12 < 5 && i % 12 > 0 && i % 12 < 11).ToList ();
			// Excludes b = a + 1 and b = a + 12, the right and lower neighbours, so the two tiles
			// never touch.
			var inside = boxed.SelectMany (a => boxed.Where (b => b > a + 1 && b != a + 12).Select (b => (a, b)))
				.FirstOrDefault (p => board [p.a / 12, p.a % 12] == board [p.b / 12, p.b % 12]);
			// Default (0, 0) means not found; neither search can produce it as a real pair.
			if (top == default || inside == default)
				continue;
			Do ($"tap {inside.a / 12 + 1} {inside.a % 12 + 1}", $"tap {inside.b / 12 + 1} {inside.b % 12 + 1}");
			Assert.Equal (72, Tiles ());
			Do ($"tap 1 {top.a + 1}", $"tap 1 {top.b + 1}");
			Assert.Equal (70, Tiles ());
			return;
		}
	}

	[Fact]
	public void ThreePairsWithinThreeSecondsGiveTheComboScore ()
	{
		Play (1);
		MatchPair ();
		MatchPair ();
		MatchPair ();
		Assert.Equal (300, GameManager.instance.score);
		MatchPair ();
		// The fourth quick pair adds 200, taking 300 to 500.
		Assert.Equal (500, GameManager.instance.score);
		// Three seconds without a match end the combo, so the next pair adds only 100.
		Do ("wait 3");
		MatchPair ();
		Assert.Equal (600, GameManager.instance.score);
	}

	/// <summary>Where each level slides a tile at a row and column (from 1), and the line it stops at.</summary>
	static (int dr, int dc, int stop) Slide (int level, int r, int c)
	{
		// Top means rows 1 to 3 and left columns 1 to 6; the result is the step toward which tiles
		// pack and the row or column where they stop.
		bool top = r <= 3, left = c <= 6;
		switch (level) {
		case 2: return (1, 0, 6);
		case 3: return (-1, 0, 1);
		case 4: return (0, 1, 12);
		case 5: return (0, -1, 1);
		case 6: return left ? (0, -1, 1) : (0, 1, 12);
		case 7: return top ? (-1, 0, 1) : (1, 0, 6);
		case 8: return left ? (0, 1, 6) : (0, -1, 7);
		case 9: return top ? (1, 0, 3) : (-1, 0, 4);
		case 10: return top ? (0, 1, 12) : (0, -1, 1);
		case 11: return left ? (1, 0, 6) : (-1, 0, 1);
		// Level 12 splits the board into quadrants: for row 2, column 8, tiles move left and stop
		// at column 7.
		default: return top ? (left ? (1, 0, 3) : (0, -1, 7)) : (left ? (0, 1, 6) : (-1, 0, 4));
		}
	}

	[Fact]
	public void EachLevelSlidesTheTilesItsWayAndAHintAfterwardsStillFindsARealPair ()
	{
		for (int level = 2; level <= 12; level++) {
			Restart ();
			UnityEngine.Random.InitState (level);
			Play (level);
			MatchPair ();
			int[,] board = Player.Board ();
			for (int r = 1; r <= 6; r++)
				for (int c = 1; c <= 12; c++) {
					(int dr, int dc, int stop) = Slide (level, r, c);
					// A tile off its stop line must have a tile right next to it in the slide
					// direction: at level 4, a tile at 2 5 needs one at 2 6.
					if (board [r - 1, c - 1] >= 0 && (dr != 0 ? r : c) != stop)
						Assert.True (board [r - 1 + dr, c - 1 + dc] >= 0, $"level {level}: the tile at {r} {c} did not slide");
				}
			MatchPair ();
			// Two pairs matched from 72 leave 68.
			Assert.Equal (68, Tiles ());
		}
	}

	[Fact]
	public void ADeadBoardReshufflesForOneItemAndWithNoneLeftEndsTheGame ()
	{
		foreach (bool itemLeft in new[] { true, false }) {
			Restart ();
			UnityEngine.Random.InitState (1);
			Play (4);
			for (int i = 0; i < 5; i++)
				MatchPair ();
			// MatchPair adds one and the hint spends one, so 3 or 0 are left when the sixth pair
			// is expected to leave no match; a reshuffle then takes 3 to 2.
			GameManager.instance.NumItem = itemLeft ? 3 : 0;
			MatchPair ();
			Assert.Equal (60, Tiles ());
			Assert.Equal (!itemLeft, GameManager.instance.isGameOver);
			if (itemLeft) {
				Assert.Equal (2, GameManager.instance.NumItem);
				Assert.All (TypeCounts ().Values, count => Assert.Equal (0, count % 2));
				MatchPair ();
				Assert.Equal (58, Tiles ());
			} else {
				Assert.True (Shown ("LeaderboardPanel"));
			}
		}
	}

	[Fact]
	public void TheTimerRunsDownOffersMoreTimeOnceAndEndsTheGameAtZero ()
	{
		Play (1);
		MatchPair ();
		Do ("wait 1");
		Assert.True (Fill () < 1);
		// After 180 seconds of waiting the panel is still hidden; two more seconds show it.
		Do ("wait 179");
		Assert.False (Shown ("ItemPanel"));
		Do ("wait 2");
		Assert.True (Shown ("ItemPanel"));
		Assert.StartsWith ("Running out of time", TextOf ("IapText"));
		Assert.Equal ("lowTime", AudioManager.instance.efxSource.clip.name);
		Do ("click IapNo", "wait 5");
		Assert.False (Shown ("ItemPanel"));
		Do ("wait 10");
		Assert.True (GameManager.instance.isGameOver);
		// The saved score is the single pair's 100.
		Assert.Equal (100, PlayerPrefs.GetInt ("score"));
		Assert.Equal ("titleGameOver", Named ("Title").GetComponent<Image> ().sprite.name);
		Assert.True (Shown ("Continue"));
		Assert.False (Shown ("EndGame"));
	}

	[Fact]
	public void AWinKeepsTheScoreUnlocksTheNextLevelAndContinueStartsIt ()
	{
		Play (1);
		Clear ();
		GameManager.instance.NumItem = 1;
		Assert.Equal (GameManager.instance.score, PlayerPrefs.GetInt ("score"));
		Assert.Equal (1, PlayerPrefs.GetInt ("2"));
		Assert.Equal ("titleNextLevel", Named ("Title").GetComponent<Image> ().sprite.name);
		Assert.True (Shown ("Rate"));
		Do ("click Close", "click Continue");
		Assert.False (Shown ("LeaderboardPanel"));
		Assert.Equal (72, Tiles ());
		Assert.Equal ("2", TextOf ("Level"));
		Assert.Equal (2, GameManager.instance.NumItem);
	}

	[Fact]
	public void AWinAtLevelTwelveShowsTheWinLayout ()
	{
		UnityEngine.Random.InitState (2);
		Play (12);
		Clear ();
		Assert.Equal ("titleWin", Named ("Title").GetComponent<Image> ().sprite.name);
		Assert.False (Shown ("Continue"));
		Do ("click EndGame");
		// EndGame leaves no live board.
		Assert.False (BoardController.instance);
	}

	[Fact]
	public void EachItemSpendsOneAndDoesItsWork ()
	{
		Play (1);
		Do ("click Hint");
		Assert.Equal (2, Player.Marked ().Count);
		Assert.Equal ("items2", ItemCount ());
		int[,] before = Player.Board ();
		Do ("click Swap");
		Assert.Equal ("items1", ItemCount ());
		Assert.NotEqual (before, Player.Board ());
		// Swap moves tiles around but keeps the same tiles: the sorted values match.
		Assert.Equal (before.Cast<int> ().OrderBy (t => t), Player.Board ().Cast<int> ().OrderBy (t => t));
		Do ("wait 10");
		// Added so that after AddTime spends one the count still shows 1.
		GameManager.instance.NumItem++;
		Do ("click AddTime");
		Assert.True (Fill () > 0.99f);
		Assert.Equal ("items1", ItemCount ());
		int type = Player.Board () [0, 0];
		int count = TypeCounts () [type];
		// A bomb on one tile removes every tile of its type, and remainItem follows.
		Do ("click Bomb", "tap 1 1");
		Assert.False (TypeCounts ().ContainsKey (type));
		Assert.Equal (72 - count, Tiles ());
		Assert.Equal (72 - count, BoardController.instance.remainItem);
		Assert.Equal ("items0", ItemCount ());
		Assert.False (Named ("Bomb").GetComponent<Toggle> ().isOn);

		GameManager.instance.NumItem = 3;
		Clear (2);
		int[] board = Player.Board ().Cast<int> ().ToArray ();
		// The index of the largest value is a tile still on the board, since empty cells are
		// negative; 25 becomes row 3, column 2.
		int last = Array.IndexOf (board, board.Max ());
		GameManager.instance.NumItem = 1;
		Do ("click Bomb", $"tap {last / 12 + 1} {last % 12 + 1}");
		Assert.Equal (0, Tiles ());
		Assert.Equal ("titleNextLevel", Named ("Title").GetComponent<Image> ().sprite.name);
	}
}
