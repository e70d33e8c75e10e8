// The two scenes Unity would load from scene files (not written): the objects, their components and the wiring
// an editor would set. Nothing here does the game's work.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public static class Scenes
{
	/// <summary>
	/// Each scene is registered with the method that builds its objects; Player.Main calls this
	/// before loading MainMenu by name, so the registration has to come first.
	/// </summary>
	public static void Register ()
	{
		Host.Register ("MainMenu", 0, MainMenu);
		Host.Register ("GamePlay", 1, GamePlay);
	}

	/// <summary>
	/// A null parent leaves the object at the root. Inactive objects are templates or hidden panels
	/// that scripts turn on later: Leaderboard, for one, copies LeaderboardRow and activates each
	/// copy.
	/// </summary>
	static GameObject Make (string name, Transform parent = null, bool active = true)
	{
		var g = new GameObject (name);
		g.transform.SetParent (parent);
		g.SetActive (active);
		return g;
	}

	/// <summary>
	/// The component is returned so the caller can wire its fields at once; its object is reached
	/// through gameObject or transform.
	/// </summary>
	static T Add<T> (string name, Transform parent = null, bool active = true) where T : Component, new()
	{
		return Make (name, parent, active).AddComponent<T> ();
	}

	/// <summary>
	/// A null onClick adds no listener, so tapping such a button does nothing unless another script
	/// adds one.
	/// </summary>
	static Button MakeButton (string name, Transform parent, UnityAction onClick)
	{
		Button button = Add<Button> (name, parent);
		if (onClick != null)
			button.onClick.AddListener (onClick);
		return button;
	}

	/// <summary>An offer tab: children 0 title, 1 icon, 2 text, then its buttons.</summary>
	static void MakeTab (string name, Transform popUp, params string[] buttons)
	{
		Transform tab = Make ("Tab" + name, popUp).transform;
		// The title and icon carry no component, but they still take children 0 and 1, which puts
		// the text at index 2.
		Make (name + "Title", tab);
		Make (name + "Icon", tab);
		Add<Text> (name + "Text", tab);
		foreach (string button in buttons)
			MakeButton (button, tab, null);
	}

	/// <summary>
	/// These sprites have no image, only a name. Player.Show prints sprite names, so the name is
	/// all a player sees.
	/// </summary>
	static Sprite MakeSprite (string name)
	{
		return new Sprite { name = name };
	}

	static void MainMenu ()
	{
		// The managers are made only in this scene; GamePlay builds none of them, and PAY_Managaer
		// reaches GameManager and StartAdmob through their static fields.
		Add<GameManager> ("GameManager");
		AudioManager audio = Add<AudioManager> ("AudioManager");
		// Each field gets its own AudioSource on the same object, so each one keeps its own
		// playing state.
		audio.efxSource = audio.gameObject.AddComponent<AudioSource> ();
		audio.efxSource2 = audio.gameObject.AddComponent<AudioSource> ();
		audio.clickSource = audio.gameObject.AddComponent<AudioSource> ();
		audio.musicSource = audio.gameObject.AddComponent<AudioSource> ();
		audio.levelExpore = audio.gameObject.AddComponent<AudioSource> ();
		// Only musicSource is given a clip; the other four sources have none.
		audio.musicSource.clip = new AudioClip { name = "music" };
		Add<PartnerControl> ("PartnerControl");
		Add<StartAdmob> ("StartAdmob");

		MainMenuController menu = Add<MainMenuController> ("MainMenu");
		menu.gameObject.AddComponent<DOTweenAnimation> ();
		MakeButton ("Play", menu.transform, menu.GotoLevelSelect);
		MakeButton ("Help", menu.transform, menu.GotoHelp);
		MakeButton ("Exit", menu.transform, menu.ExitGame);
		menu.btSound = Add<Toggle> ("Sound", menu.transform);
		menu.btMusic = Add<Toggle> ("Music", menu.transform);
		// The help panel starts inactive at the root, and its y of 900 is set here as an editor
		// would set it, before any tween moves it.
		menu.pnHelp = Make ("HelpPanel", null, false);
		menu.pnHelp.transform.localPosition = new Vector3 (0, 900, 0);
		MakeButton ("HelpBack", menu.pnHelp.transform, menu.HelpToMainMenu);

		LevelSelectController select = Add<LevelSelectController> ("LevelSelect");
		select.gameObject.AddComponent<DOTweenAnimation> ();
		menu.levelSelectController = select;
		select.buttonLevels = new GameObject[12];
		// level is copied inside the loop so that each listener calls LoadLevel with its own
		// number. Without the copy, every lambda would share i, which is 13 once the loop ends.
		for (int i = 1; i <= 12; i++) {
			int level = i;
			GameObject button = MakeButton ("Level" + level, select.transform, () => select.LoadLevel (level)).gameObject;
			button.AddComponent<DOTweenAnimation> ();
			// Each level button gets three inactive star children, ImageStar1 to ImageStar3.
			for (int s = 1; s <= 3; s++)
				Make ("ImageStar" + s, button.transform, false);
			// The index is level minus 1, so Level1 sits at 0 and Level12 at 11.
			select.buttonLevels [level - 1] = button;
		}
		MakeButton ("LevelBack", select.transform, menu.LevelSelectToMainMenu);
	}

	static void GamePlay ()
	{
		Image background = Add<Image> ("Background");

		// Popups come before the board, so they are set up when the board's first moves open them.
		PopupManager popups = Add<PopupManager> ("PopupManager");
		// PopupManager is given the inactive panel that holds the popup, not the popup itself.
		popups.PanelPopupItem = Make ("ItemPanel", popups.transform, false).transform;
		Transform popUp = Make ("ItemPopup", popups.PanelPopupItem).transform;
		popUp.gameObject.AddComponent<DOTweenAnimation> ();
		// Children by index: 0 SMS, 1 AD, 2 IAP, 3 fail, 4 SMS offer, 5 ad offer, 6 invite, 7 close.
		MakeTab ("Sms", popUp, "SmsYes", "SmsNo");
		MakeTab ("Ad", popUp, "AdClose");
		MakeTab ("Iap", popUp, "IapYes", "IapNo");
		// The fail tab is built by hand because it has no title or icon, yet it still has to land
		// at index 3.
		Transform fail = Make ("TabFail", popUp).transform;
		Add<Text> ("FailText", fail);
		MakeButton ("FailClose", fail, null);
		// SmsOffer is an empty object at index 4. WatchAd and Close are the only popup buttons
		// that get a listener here.
		Make ("SmsOffer", popUp);
		MakeButton ("WatchAd", popUp, popups.clickAD);
		// The invite tab holds its text, then InviteShare with the Invite button, then InviteRate
		// with an icon and the Rate button.
		Transform invite = Make ("TabInvite", popUp).transform;
		Add<Text> ("InviteText", invite);
		MakeButton ("Invite", Make ("InviteShare", invite).transform, null);
		Transform rate = Make ("InviteRate", invite).transform;
		Make ("RateIcon", rate);
		MakeButton ("Rate", rate, null);
		MakeButton ("Close", popUp, popups.ClosePopupItem);

		popups.PanelLeaderboard = Make ("LeaderboardPanel", popups.transform, false).transform;
		Transform content = Make ("LeaderboardContent", popups.PanelLeaderboard).transform;
		content.gameObject.AddComponent<DOTweenAnimation> ();
		// Children by index: 0 title, 1 rows, 2 player, 3 best score, 4 home, 5 end game, 6 close, 7 continue.
		Add<Image> ("Title", content);
		// Rows is the parent that Leaderboard fills: it goes to Leaderboard.content below, so each
		// refresh clears and refills only these rows.
		Transform rows = Make ("Rows", content).transform;
		Transform player = Make ("Player", content).transform;
		popups.Avata = Add<Image> ("Avatar", player);
		popups.UserName = Add<Text> ("UserName", player);
		Add<Text> ("BestScore", content);
		// Home, EndGame and Continue get no listener here; PopupManager only holds references to
		// them.
		popups.btnGohome = MakeButton ("Home", content, null);
		popups.btnEndgame = MakeButton ("EndGame", content, null);
		MakeButton ("LeaderboardClose", content, popups.ClosePopupLeaderboard);
		popups.btnContinue = MakeButton ("Continue", content, null);
		// LeaderboardRow is an inactive template kept outside the content. Leaderboard sets
		// children 0 to 2 of each copy as rank, name and score, so these three Text children must
		// stay in this order.
		popups.LeaderboardEntry = Make ("LeaderboardRow", popups.transform, false);
		Add<Text> ("Rank", popups.LeaderboardEntry.transform);
		Add<Text> ("Name", popups.LeaderboardEntry.transform);
		Add<Text> ("Score", popups.LeaderboardEntry.transform);
		// The four title sprites are read by index, in this order: leaderboard, next level, game
		// over, win.
		popups.titlePopup = new[] { MakeSprite ("titleLeaderboard"), MakeSprite ("titleNextLevel"), MakeSprite ("titleGameOver"), MakeSprite ("titleWin") };
		Add<Leaderboard> ("Leaderboard").content = rows;
		Add<PAY_Managaer> ("PayManager");

		// The high-score controller sits under an inactive root, and gObjBackground is that root,
		// so the controller's own object is hidden whenever the panel is.
		GameObject highScorePanel = Make ("HighScorePanel", null, false);
		HightScoreController high = Add<HightScoreController> ("HighScore", highScorePanel.transform);
		high.gObjBackground = highScorePanel;
		high.dotAnimation = high.gameObject.AddComponent<DOTweenAnimation> ();
		high.txtScore = Add<Text> ("HighScoreValue", high.transform);
		high.myAvatar = Add<Image> ("MyAvatar", high.transform);
		high.myName = Add<Text> ("MyName", high.transform);
		MakeButton ("Menu", high.transform, high.GotoMenu);
		MakeButton ("GameContinue", high.transform, high.GameContinue);

		// Here the popup object itself is active and only its FacebookPanel starts hidden, unlike
		// ExitPopup further down.
		FacebookPopupController facebookPopup = Add<FacebookPopupController> ("FacebookPopup");
		facebookPopup.gObjBg = Make ("FacebookPanel", facebookPopup.transform, false);
		Transform panel = facebookPopup.gObjBg.transform;
		facebookPopup.dotAnimation = panel.gameObject.AddComponent<DOTweenAnimation> ();
		facebookPopup.txtNotify = Add<Text> ("FacebookText", panel);
		facebookPopup.imgAvatar = Add<Image> ("FacebookAvatar", panel);
		facebookPopup.btClose = MakeButton ("FacebookClose", panel, facebookPopup.ClosePopup);

		FacebookManager facebook = Add<FacebookManager> ("FacebookManager");
		facebook.popupController = facebookPopup;
		facebook.hightScoreController = high;
		facebook.rateURL = "market://details?id=com.example.pairs";
		// Score rows go under FacebookScores inside the high-score panel. FacebookScoreRow is
		// their inactive template, with avatar, name and score children in that order.
		facebook.ScoreScrollContent = Make ("FacebookScores", high.transform);
		facebook.ScoreEntryPanel = Make ("FacebookScoreRow", facebook.transform, false);
		Add<Image> ("RowAvatar", facebook.ScoreEntryPanel.transform);
		Add<Text> ("RowName", facebook.ScoreEntryPanel.transform);
		Add<Text> ("RowScore", facebook.ScoreEntryPanel.transform);
		// The invite button is made only after FacebookManager exists, because its listener is
		// facebook.Onclick_Invite; the popup's other fields were wired before that point.
		facebookPopup.btInvite = MakeButton ("FacebookInvite", panel, facebook.Onclick_Invite);

		// The whole exit popup starts inactive. Ok, Yes and No get no listener here.
		PopupController exit = Add<PopupController> ("ExitPopup", null, false);
		Transform question = Make ("ExitPanel", exit.transform).transform;
		question.gameObject.AddComponent<DOTweenAnimation> ();
		exit.txtNotify = Add<Text> ("ExitText", question);
		exit.btOk = MakeButton ("Ok", question, null);
		exit.btYes = MakeButton ("Yes", question, null);
		exit.btNo = MakeButton ("No", question, null);

		InfoBarController bar = Add<InfoBarController> ("InfoBar");
		Image timeBar = Add<Image> ("TimeBar", bar.transform);
		// A Filled image makes Player.Show print the time bar as its fillAmount in percent, for
		// example 0.75 as 75%, rather than a sprite name.
		timeBar.type = Image.Type.Filled;
		bar.timeBar = timeBar.gameObject;
		bar.remainItemBar = Make ("RemainBar", bar.transform);
		bar.swapNumber = Add<Image> ("ItemCount", bar.transform);
		// There are four count sprites, items0 to items3, read by index.
		bar.swapNumberSprite = new[] { MakeSprite ("items0"), MakeSprite ("items1"), MakeSprite ("items2"), MakeSprite ("items3") };
		bar.levelNumber = Add<Text> ("Level", bar.transform);

		BoardController board = Add<BoardController> ("Board");
		board.barController = bar;
		board.hightScoreController = high;
		board.bgImage = background;
		board.itemBg2 = MakeSprite ("itemBg2");
		// There are three inactive line segments, each 60 by 8.
		board.line = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			board.line [i] = Make ("Line" + (i + 1), board.transform, false);
			((RectTransform)board.line [i].transform).sizeDelta = new Vector2 (60, 8);
		}
		// These borders are children of the board. Player.Marked counts a tile as marked only when
		// an active child whose name starts with Border sits under that tile.
		board.border1 = Make ("Border1", board.transform, false);
		board.border2 = Make ("Border2", board.transform, false);
		board.star = new[] { Make ("Star1", board.transform, false), Make ("Star2", board.transform, false) };
		// The template stays inactive and is named Tile: Player.Board checks for it to tell it is
		// on the game scene, and counts only active Tile(Clone) copies as tiles. Player.Cell
		// subtracts 1 from the 61 size, giving a 60 step, so a copy at anchoredPosition (90, -90)
		// reads as row round(120/60) = 2 and column round(120/60) = 2.
		board.prefabItem = Make ("Tile", board.transform, false);
		((RectTransform)board.prefabItem.transform).sizeDelta = new Vector2 (61, 61);
		board.prefabItem.AddComponent<Image> ();
		board.prefabItem.AddComponent<Button> ();
		// Icon must remain the tile's first child, because Player.Board gets the tile type by
		// parsing the sprite name of child 0's Image.
		Add<Image> ("Icon", board.prefabItem.transform);

		Transform buttons = Make ("Buttons").transform;
		MakeButton ("Hint", buttons, board.FindCouple);
		// Swap and Rank use lambdas because ReRollMap and ShowLeaderboad each take an argument.
		MakeButton ("Swap", buttons, () => board.ReRollMap (false));
		MakeButton ("AddTime", buttons, board.AddTime);
		// Bomb is a Toggle that the board holds, not a button with a listener.
		board.btgBom = Add<Toggle> ("Bomb", buttons);
		MakeButton ("Pause", buttons, exit.ShowPopupExitGame);
		MakeButton ("Soon", buttons, exit.ShowPopupCapnhat);
		MakeButton ("Rank", buttons, () => popups.ShowLeaderboad ("leaderboard"));
		MakeButton ("FbLogin", buttons, facebook.LoginFaceBook);
		MakeButton ("FbScores", buttons, facebook.ShowScore);
		MakeButton ("Share", buttons, facebook.ShareScreenshot);
	}
}
