/*
 * Checks the social features around a level-1 game: the leaderboard, the pause and exit popups,
 * Facebook login, scores, sharing, invites, rating and ads. The tests set and read the fields of
 * the FB, GameSparks and StartAdmob objects. Each test drives the game with text commands and
 * inspects named UI objects. Restart followed by Play (1) starts a fresh game inside a single
 * test. Printed captures what the commands write to the console.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SocialTests : Game
{
	public SocialTests ()
	{
		Play (1);
	}

	/// <summary>
	/// Swaps Console.Out for a StringWriter while the commands run and returns what they wrote. The
	/// finally block restores the previous writer even if a command throws, so later output still
	/// reaches the original console.
	/// </summary>
	static string Printed (params string[] commands)
	{
		TextWriter console = Console.Out;
		var output = new StringWriter ();
		Console.SetOut (output);
		try {
			Do (commands);
		} finally {
			Console.SetOut (console);
		}
		return output.ToString ();
	}

	[Fact]
	public void TheLeaderboardShowsTheBestScoreAndTheServersRows ()
	{
		Do ("click FbLogin");
		MatchPair ();
		Do ("wait 200");
		// One matched pair followed by running out the clock is expected to give a best score of
		// 100.
		Assert.Equal ("100", TextOf ("BestScore"));
		Do ("click Rank");
		Assert.Equal ("titleLeaderboard", Named ("Title").GetComponent<Image> ().sprite.name);
		Assert.Equal ("Local Player", TextOf ("UserName"));
		Transform row = Named ("Rows").transform.GetChild (0);
		// Each child of a row is a Text cell holding the rank, the name and the score.
		Assert.Equal (new[] { "1", "Local Player", "100" }, row.Cast<Transform> ().Select (t => t.GetComponent<Text> ().text));
		// Clicking Rank a second time must not duplicate rows, so the count stays at one.
		Do ("click Rank");
		Assert.Equal (1, Named ("Rows").transform.childCount);
		Do ("click LeaderboardClose");
		Assert.False (Shown ("LeaderboardPanel"));
		Do ("click Rank", "click Home");
		// Home is expected to destroy the board. Unity's bool conversion of a destroyed object is
		// false.
		Assert.False (BoardController.instance);
	}

	[Fact]
	public void TheExitQuestionPausesAndTheUpdateNoticeCloses ()
	{
		Do ("click Pause");
		Assert.True (GameManager.instance.isGamePause);
		float fill = Named ("TimeBar").GetComponent<Image> ().fillAmount;
		Do ("wait 3");
		// The fill is compared exactly after 3 seconds, so any timer progress while paused fails
		// the test.
		Assert.Equal (fill, Named ("TimeBar").GetComponent<Image> ().fillAmount);
		Do ("click No");
		Assert.False (Shown ("ExitPopup"));
		Assert.False (GameManager.instance.isGamePause);
		Do ("click Soon");
		Assert.Equal ("Chức năng này hiện đang cập nhật !", TextOf ("ExitText"));
		Do ("click Ok");
		Assert.False (Shown ("ExitPopup"));
		Do ("click Pause", "click Yes");
		Assert.False (BoardController.instance);
	}

	[Fact]
	public void FacebookLoginPausesWhileItsDialogShowsThenGreetsThePlayerOrSaysItFailed ()
	{
		// Host.Tap is used so timeScale can be checked at 0 before any wait. After 0.1 seconds the
		// game is back at 1.
		Host.Tap (Player.Find ("FbLogin"));
		Assert.Equal (0, Time.timeScale);
		Do ("wait 0.1");
		Assert.Equal (1, Time.timeScale);
		Assert.Equal ("Chào mừng Local Player !", TextOf ("FacebookText"));
		Assert.Equal ("Local Player", TextOf ("MyName"));
		Assert.NotNull (Named ("MyAvatar").GetComponent<Image> ().sprite);
		Assert.True (Shown ("HighScorePanel"));
		Assert.Equal ("Local Player", GameSparks.Api.Requests.Server.player);

		Host.Tap (Player.Find ("Rank"));
		// After login is dropped, FB.calls must stay unchanged over a further second, so nothing
		// keeps calling FB.
		FB.IsLoggedIn = false;
		Do ("wait 1");
		int calls = FB.calls;
		Do ("wait 1");
		Assert.Equal (calls, FB.calls);

		Restart ();
		Play (1);
		// refuseLogin makes the login fail. The Facebook panel stays open with an error, and no
		// high-score panel appears.
		FB.refuseLogin = true;
		Do ("click FbLogin");
		Assert.Equal ("Không kết nối được facebook, xin thử lại !", TextOf ("FacebookText"));
		Assert.True (Shown ("FacebookPanel"));
		Assert.False (Shown ("HighScorePanel"));
	}

	[Fact]
	public void FacebookScoresListEachPlayerAndTheOwnScoreWhenNoneWasEarned ()
	{
		Do ("click FbScores");
		Assert.True (FB.IsLoggedIn);
		MatchPair ();
		Do ("wait 200");
		// The earned score is stored under the player's own UserId.
		Assert.Equal (100, FB.scores [FB.UserId]);
		Do ("click Home", "click Play", "click Level1", "click FbScores");
		// Child 1 of a score row holds the name and child 2 holds the score.
		Transform row = Named ("FacebookScores").transform.GetChild (0);
		Assert.Equal ("Local Player", row.GetChild (1).GetComponent<Text> ().text);
		Assert.Equal ("100", row.GetChild (2).GetComponent<Text> ().text);
		Assert.Equal ("100", TextOf ("HighScoreValue"));
	}

	[Fact]
	public void ShareSendsAScreenshotWhenLoggedIn ()
	{
		Do ("click Share");
		// Sharing before login sends no photo.
		Assert.Empty (FB.photos);
		Do ("click FbLogin", "click Share");
		// 137 80 78 71 are the first four bytes of the PNG signature, so exactly one PNG
		// screenshot was sent.
		Assert.Equal (new byte[] { 137, 80, 78, 71 }, FB.photos.Single ().Take (4));
		Assert.Equal ("Chia sẻ thành công ! Xin cám ơn !", TextOf ("FacebookText"));
		Assert.True (Shown ("FacebookAvatar"));
	}

	[Fact]
	public void RateOpensTheStoreAndInviteSendsARequestOrSaysFacebookFailed ()
	{
		Clear ();
		Assert.Contains ("Open URL: market://", Printed ("click Rate"));
		Do ("click Close");
		Restart ();
		Play (1);
		Clear ();
		Do ("click Invite");
		// An invite before login fails with message 10. After login it succeeds with message 11
		// and exactly one request.
		Assert.Equal (Language.languageIngame [10], TextOf ("FailText"));
		Do ("click FailClose", "click FbLogin", "click Share", "click FacebookInvite");
		Assert.Equal (Language.languageIngame [11], TextOf ("FailText"));
		Assert.Single (FB.requests);
	}

	[Fact]
	public void TheHighScorePanelContinuesOrGoesToTheMenu ()
	{
		Do ("click FbLogin");
		MatchPair ();
		Do ("click GameContinue");
		Assert.False (Shown ("HighScorePanel"));
		// After GameContinue the board is expected to hold 72 tiles.
		Assert.Equal (72, Tiles ());
		Restart ();
		Play (1);
		Do ("click FbLogin", "wait 200", "click GameContinue");
		// Once time runs out, GameContinue leads to the continue offer instead.
		Assert.StartsWith ("Play continue", TextOf ("IapText"));
		Do ("click Close", "click Menu");
		Assert.False (BoardController.instance);
	}

	[Fact]
	public void AdsShowOnMenusPopupsAndGameOverAndHideWhenClosed ()
	{
		int shown = StartAdmob.current.interstitial.shown;
		GameManager.instance.NumItem = 0;
		Do ("click Hint");
		Assert.True (StartAdmob.current.banner.visible);
		// Opening the offer shows the banner and exactly one interstitial. Closing it hides the
		// banner, and running out the clock adds more than one further interstitial.
		Assert.Equal (shown + 1, StartAdmob.current.interstitial.shown);
		Do ("click IapNo");
		Assert.False (StartAdmob.current.banner.visible);
		Do ("wait 200");
		Assert.True (StartAdmob.current.interstitial.shown > shown + 2);
	}
}
