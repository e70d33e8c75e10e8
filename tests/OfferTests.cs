/*
 * Checks the in-game item offer at level 1. With the item count set to zero, each item button is
 * expected to open a purchase prompt. A store purchase pays out only once AppStore.answerPaid is
 * set. Watching an ad grants items or refills the timer. Each test drives the game through text
 * commands passed to Do and reads the results from GameManager.instance and named UI objects.
 */
using UnityEngine;
using Xunit;

public class OfferTests : Game
{
	public OfferTests ()
	{
		Play (1);
		// With no items left, the item buttons are expected to open the offer rather than spend an
		// item.
		GameManager.instance.NumItem = 0;
	}

	[Fact]
	public void EachItemOutOfStockOpensItsOfferAndNoOrCloseClosesIt ()
	{
		// AddTime expects no space after the line break, unlike the other three, and each string
		// must match exactly.
		foreach ((string button, string text) in new[] {
			("Hint", "Purchase 3 items.\n Cost: 0.99 USD"), ("Swap", "Purchase 3 items.\n Cost: 0.99 USD"),
			("AddTime", "Purchase 3 items.\nCost: 0.99 USD"), ("Bomb", "Purchase 3 items.\n Cost: 0.99 USD") }) {
			Do ("click " + button);
			Assert.True (Shown ("IapYes"));
			Assert.Equal (text, TextOf ("IapText"));
			// Hint's prompt is closed with Close and the others with IapNo, and either one must
			// hide ItemPanel.
			Do (button == "Hint" ? "click Close" : "click IapNo");
			Assert.False (Shown ("ItemPanel"));
		}
		// Opening and closing the offers must leave the board at 72 tiles and the items at zero.
		Assert.Equal (72, Tiles ());
		Assert.Equal (0, GameManager.instance.NumItem);
		// A stored smsCount of 10 must not change the AddTime offer text.
		PlayerPrefs.SetInt ("smsCount", 10);
		Do ("click AddTime");
		Assert.Equal ("Purchase 3 items.\nCost: 0.99 USD", TextOf ("IapText"));
	}

	[Fact]
	public void APurchaseGivesNothingUnlessTheStoreSaysPaid ()
	{
		Do ("click Hint", "click IapYes");
		Assert.False (Shown ("ItemPanel"));
		// Before answerPaid is set, the purchase fails after a second with message 9 and grants
		// nothing. Afterwards the same steps add 3 items.
		Do ("wait 1");
		Assert.Equal (Language.languageIngame [9], TextOf ("FailText"));
		Assert.Equal (0, GameManager.instance.NumItem);
		Do ("click FailClose");
		AppStore.answerPaid = true;
		Do ("click Hint", "click IapYes", "wait 1");
		Assert.Equal (3, GameManager.instance.NumItem);
		Assert.False (Shown ("ItemPanel"));
	}

	[Fact]
	public void WatchingTheAdGivesItemsOrAFullTimer ()
	{
		Do ("click Swap", "click WatchAd");
		Assert.Equal (3, GameManager.instance.NumItem);
		Assert.False (Shown ("ItemPanel"));
		// Records the interstitial count so the later ad click can be shown to display at least
		// one more.
		int shown = StartAdmob.current.interstitial.shown;
		// 184 seconds is expected to bring up the low-time ad prompt. Watching it refills the bar
		// above 0.99 and adds no items.
		Do ("wait 184");
		Assert.Equal ("Running out of time ! click ad to receive more times.", TextOf ("AdText"));
		Do ("click WatchAd");
		Assert.True (StartAdmob.current.interstitial.shown > shown);
		Assert.True (Named ("TimeBar").GetComponent<UnityEngine.UI.Image> ().fillAmount > 0.99f);
		Assert.Equal (3, GameManager.instance.NumItem);
	}

	[Fact]
	public void ContinueAfterGameOverResumesTheGameWithItems ()
	{
		Do ("wait 200");
		Assert.True (GameManager.instance.isGameOver);
		Do ("click Continue");
		Assert.StartsWith ("Play continue", TextOf ("IapText"));
		Do ("click WatchAd");
		Assert.False (GameManager.instance.isGameOver);
		Assert.False (Shown ("LeaderboardPanel"));
		// Continuing through the ad leaves 2 items, and the timer runs again, so the fill drops
		// below 1 after 2 seconds.
		Assert.Equal (2, GameManager.instance.NumItem);
		Do ("wait 2");
		Assert.True (Named ("TimeBar").GetComponent<UnityEngine.UI.Image> ().fillAmount < 1);
		MatchPair ();
		// 72 tiles minus one matched pair gives 70.
		Assert.Equal (70, Tiles ());
	}
}
