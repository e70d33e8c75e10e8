/*
 * Drives the in-game popups and the leaderboard panel, finding their parts by child index under
 * PanelPopupItem and PanelLeaderboard. Start resolves the tabs, texts and buttons and wires their
 * clicks, so every show method depends on Start having run. The offer, failure and rate/invite
 * views share one popup. Its DOTween animation plays forward to open and backward to close, after
 * which ClosePopup hides every tab and the panel. ShowLeaderboad reads an outcome code, picks the
 * leaderboard layout and Continue action, and after a level win may chain a rate or invite prompt.
 * Ad banners and interstitials are requested around these transitions.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class PopupManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake; FacebookManager opens its popups through it.
    /// </summary>
    public static PopupManager instance;
    /// <summary>
    /// Roots of the two panels; initObject depends on the order of their children, so reordering
    /// them in the scene changes what each lookup finds.
    /// </summary>
    public Transform PanelPopupItem;
    public Transform PanelLeaderboard;
    private Transform popUp;
    private Transform panelcontentLeaderboard;
    private Transform TabSMS;
    private Transform TabIAP;
    private Transform TabAD;
    private Transform Tabfail;
    private Transform TabInvite;
    public GameObject LeaderboardEntry;

    private Text contentFail;
    private Text contentSMS;
    private Text contentIAP;
    private Text contentAD;
    private Text contentIntive;

    private Button btYes_SMS;
    private Button btYes_IAP;
    private Button btNo_SMS;
    private Button btNo_IAP;
    private Button btcloseFail;
    private Button btnCloseAD;
    private Button btnShare;
    private Button btnRate;
    public Button btnContinue;
    public Button btnGohome;
    public Button btnEndgame;
    /// <summary>
    /// Set by detectRate: whether the invite popup is offered this time.
    /// </summary>
    bool sharefb;
    public Image Avata;
    public Text UserName;

    /// <summary>
    /// The last offer as {kind, variant}. SetPopupText stores the caller's array itself, and the ad
    /// and purchase handlers pass it on.
    /// </summary>
    int[] itemID = new int[2];
    /// <summary>
    /// Leaderboard title sprites by index, as chosen in setcontentLeaderboard: 0 plain leaderboard,
    /// 1 next level, 2 game over, 3 win.
    /// </summary>
    public Sprite[] titlePopup = new Sprite[4];

	void Awake () {
        instance = this;
    }

	void Start () {
        // The show methods need these references, so none of them may be called before Start has
        // run.
        initObject();
    }

    void Update() {

    }
    void initObject() {
        // Order of popUp's children: 0 SMS tab, 1 AD tab, 2 IAP tab, 3 fail tab, 4 and 5 shared
        // elements toggled by ChangeContentPopup, 6 invite tab.
        panelcontentLeaderboard = PanelLeaderboard.GetChild(0);
        popUp = PanelPopupItem.GetChild(0);
        TabSMS = popUp.GetChild(0);
        TabIAP = popUp.GetChild(2);
        TabAD = popUp.GetChild(1);
        Tabfail = popUp.GetChild(3);
        TabInvite = popUp.GetChild(6);
        // In the SMS, IAP and AD tabs child 2 is the text and child 3 the first button; in SMS and
        // IAP child 4 is the second button.
        contentSMS = TabSMS.GetChild(2).GetComponent<Text>();
        contentIAP = TabIAP.GetChild(2).GetComponent<Text>();
        contentAD = TabAD.GetChild(2).GetComponent<Text>();
        contentFail = Tabfail.GetChild(0).GetComponent<Text>();
        contentIntive = TabInvite.GetChild(0).GetComponent<Text>();
        btYes_SMS = TabSMS.GetChild(3).GetComponent<Button>();
        btYes_IAP = TabIAP.GetChild(3).GetComponent<Button>();
        btNo_SMS = TabSMS.GetChild(4).GetComponent<Button>();
        btNo_IAP = TabIAP.GetChild(4).GetComponent<Button>();
        btcloseFail = Tabfail.GetChild(1).GetComponent<Button>();
        btnCloseAD = TabAD.GetChild(3).GetComponent<Button>();

        // In the invite tab, child 1 holds the share button and child 2 the rate button;
        // ShowPopupRate shows one of these two groups.
        btnRate = TabInvite.GetChild(2).GetChild(1).GetComponent<Button>();
        btnShare = TabInvite.GetChild(1).GetChild(0).GetComponent<Button>();

        btnRate.onClick.AddListener(() => {
			FacebookManager.instance.OpenURLRate ();
		});

		btnShare.onClick.AddListener(() => {
			FacebookManager.instance.Onclick_Invite ();
		});

		btnCloseAD.onClick.AddListener(() => {
            ClosePopupItem();
		});

		btNo_SMS.onClick.AddListener(() => {
            ClosePopupItem();
		});

		btNo_IAP.onClick.AddListener(() => {
            ClosePopupItem();
		});

		btcloseFail.onClick.AddListener(() => {
            ClosePopupItem();
        });

        // The home and end-game buttons both load the MainMenu scene.
        btnGohome.onClick.AddListener(() => {
            Application.LoadLevel("MainMenu");
        });

        btnEndgame.onClick.AddListener(() => {
            Application.LoadLevel("MainMenu");
        });

		btYes_SMS.onClick.AddListener(() => {
            ClosePopupItem();
		});

		// Only the IAP yes button passes the offer to the payment manager before closing; SMS yes
		// only closes.
		btYes_IAP.onClick.AddListener(() => {
            agreeIAP();
            ClosePopupItem();
		});
    }

    /// <summary>
    /// Sets the texts for an offer given as {kind, variant}; a kind outside 0 to 5 leaves the IAP
    /// and AD texts as they were.
    /// </summary>
    public void SetPopupText(int[] item) {
        itemID = item;
        // After 10 or more recorded SMS uses the SMS text is set as well; the IAP and AD labels
        // are set for every offer.
        if(PlayerPrefs.GetInt("smsCount") >= 10) {
            // Offer {1,0} gets language entry 15; every other offer gets entry 14.
            if(itemID[0] == 1 && itemID[1] == 0) {
                contentSMS.text = Language.languageIngame[15];
            } else {
                contentSMS.text = Language.languageIngame[14];
            }
        }
        {
            // Kind 0 builds both texts from language entries, kind 1 depends on the variant, and
            // kinds 3 to 5 share one text.
            switch(itemID[0]) {
                case 0:
                    contentIAP.text = Language.languageIngame[0]+ "\n" + Language.languageIngame[7];
                    contentAD.text = Language.languageIngame[0] + "\n" + Language.languageIngame[5];
                    break;
                case 1:
                    if(itemID[1] == 0) {
                        contentIAP.text = "Running out of time ! Purchase more .\nCost: 0.99 USD";
                        contentAD.text = "Running out of time ! click ad to receive more times.";
                    } else {
                        contentIAP.text = "Purchase 3 items.\nCost: 0.99 USD";
                        contentAD.text = "Click ad to receive 3 items ";
                    }
                    
                    break;
                case 2:
                    contentIAP.text = "Play continue and receive 3 items.\nCost: 0.99 USD";
                    contentAD.text = "Click ad to play continue and receive 3 items";
                    break;
                case 3:
                    contentIAP.text = "Purchase 3 items.\n Cost: 0.99 USD";
                    contentAD.text = "Click ad to receive 3 items ";
                    break;
                case 4:
                    contentIAP.text = "Purchase 3 items.\n Cost: 0.99 USD";
                    contentAD.text = "Click ad to receive 3 items ";
                    break;
                case 5:
                    contentIAP.text = "Purchase 3 items.\n Cost: 0.99 USD";
                    contentAD.text = "Click ad to receive 3 items ";
                    break;
            }
        }
        
    }

    /// <summary>
    /// Clears every tab, fills and lays out the offer, then plays the open animation; a banner and
    /// an interstitial are requested on each call.
    /// </summary>
    public void ShowPopupItem(int[] item) {
		hideALltab ();
        SetPopupText(item);
        ChangeContentPopup("item");
        PanelPopupItem.gameObject.SetActive(true);
        popUp.GetComponent<DOTweenAnimation>().DOPlayForward();
        
        StartAdmob.current.ShowBanner();
		StartAdmob.current.ShowInterstitial ();
    }
    /// <summary>
    /// The banner is hidden at once, before the close animation ends.
    /// </summary>
    public void ClosePopupItem() {
        StartAdmob.current.HideBanner();
        StartCoroutine(ClosePopup());
    }
    public IEnumerator ClosePopup() {
        popUp.GetComponent<DOTweenAnimation>().DOPlayBackwards();
        // Gives the backward tween 0.3 seconds before the tabs and panel are hidden.
        yield return new WaitForSeconds(0.3f);
		TabAD.gameObject.SetActive(false);
		TabSMS.gameObject.SetActive(false);
		TabIAP.gameObject.SetActive(false);
		Tabfail.gameObject.SetActive(false);
		TabInvite.gameObject.SetActive(false);
        PanelPopupItem.gameObject.SetActive(false);
    }

    public void ClosePopupLeaderboard() {
        StartCoroutine(CloseLeaderboard());
    }
    public IEnumerator CloseLeaderboard() {
        panelcontentLeaderboard.GetComponent<DOTweenAnimation>().DOPlayBackwards();
        yield return new WaitForSeconds(0.3f);
        PanelLeaderboard.gameObject.SetActive(false);
    }

    void hideALltab() {
		TabAD.gameObject.SetActive(false);
		TabSMS.gameObject.SetActive(false);
		TabIAP.gameObject.SetActive(false);
		Tabfail.gameObject.SetActive(false);
		TabInvite.gameObject.SetActive(false);
    }

    /// <summary>
    /// An unknown code still opens the popup, with every tab hidden and no text set.
    /// </summary>
    public void ShowPopupFail(string code) {
		hideALltab ();
		if (code == "sms") {
			Tabfail.gameObject.SetActive (true);
			contentFail.text = Language.languageIngame[9];
		}
		if (code == "fb") {
			Tabfail.gameObject.SetActive (true);
			contentFail.text = Language.languageIngame[10];
		}
		// success also uses the fail tab, only with a different text.
		if (code == "success") {
			Tabfail.gameObject.SetActive (true);
			contentFail.text = Language.languageIngame[11];
		}
        PanelPopupItem.gameObject.SetActive(true);
        ChangeContentPopup ("fail");
		popUp.GetComponent<DOTweenAnimation> ().DOPlayForward ();
    }
    public void ShowPopupRate(string code) {
		hideALltab ();
		// rate shows the rate group (child 2) and hides the share group (child 1); any other code
		// does the reverse with the invite text.
		if (code == "rate") {
			TabInvite.gameObject.SetActive (true);
			TabInvite.GetChild (1).gameObject.SetActive (false);
            TabInvite.GetChild(2).gameObject.SetActive(true);
            contentIntive.text = Language.languageIngame[12];
            PanelPopupItem.gameObject.SetActive(true);
            ChangeContentPopup ("rate");
		} else {
			TabInvite.gameObject.SetActive (true);
			TabInvite.GetChild (1).gameObject.SetActive (true);
			TabInvite.GetChild (2).gameObject.SetActive (false);
            contentIntive.text = Language.languageIngame[13];
            PanelPopupItem.gameObject.SetActive(true);
            ChangeContentPopup("invite");
        }
        popUp.GetComponent<DOTweenAnimation> ().DOPlayForward ();
    }
    /// <summary>
    /// Sets popUp children 4 and 5 for each view. item also switches to the IAP-only layout, while
    /// fail shows the close button and hides the offer tabs. Any other name changes nothing.
    /// </summary>
    private void ChangeContentPopup(string namepop) {
        if(namepop == "fail") {
            popUp.GetChild(4).gameObject.SetActive(false);
            popUp.GetChild(5).gameObject.SetActive(false);
            btcloseFail.gameObject.SetActive(true);
            TabSMS.gameObject.SetActive(false);
            TabIAP.gameObject.SetActive(false);
            TabAD.gameObject.SetActive(false);
        } else if(namepop == "item") {
            popUp.GetChild(4).gameObject.SetActive(true);
            popUp.GetChild(5).gameObject.SetActive(true);
            // setOnlyIAP then hides child 4 again and moves child 5, so for offers only child 5 of
            // the pair stays visible.
            setOnlyIAP();
            btcloseFail.gameObject.SetActive(false);
        } else if(namepop == "rate") {
            popUp.GetChild(4).gameObject.SetActive(false);
            popUp.GetChild(5).gameObject.SetActive(false);
        }else if(namepop == "invite") {
            popUp.GetChild(4).gameObject.SetActive(false);
            popUp.GetChild(5).gameObject.SetActive(false);
        }
    }

    void setOnlyIAP() {
        // Moves the IAP tab's child 1 to local (0,150,0) and hides its child 0; the popup's child
        // 5 moves to the same height.
        TabIAP.GetChild(1).transform.localPosition = new Vector3(0,150,0);
        TabIAP.GetChild(0).gameObject.SetActive(false);
        TabIAP.gameObject.SetActive(true);
        popUp.GetChild(4).gameObject.SetActive(false);
        popUp.GetChild(5).transform.localPosition = new Vector3(0, 150, 0);
    }
    /// <summary>
    /// The same layout as setOnlyIAP, applied to the SMS tab.
    /// </summary>
    void setOnlySms() {
        TabSMS.GetChild(1).transform.localPosition = new Vector3(0, 150, 0);
        TabSMS.GetChild(0).gameObject.SetActive(false);
        TabSMS.gameObject.SetActive(true);
        popUp.GetChild(4).gameObject.SetActive(false);
        popUp.GetChild(5).transform.localPosition = new Vector3(0, 150, 0);
    }
    /// <summary>
    /// Known codes are win, leaderboard or empty, gameover and nextlevel. Any other code only shows
    /// the banner and refreshes the user info and score text, without opening the panel.
    /// </summary>
    public void ShowLeaderboad(string code = "") {
        StartAdmob.current.ShowBanner();
        if (code != "nextlevel")
        {
            // Except after nextlevel, FacebookManager reloads the profile if a session exists.
            FacebookManager.instance.SetInit();
        }
        StartCoroutine (Showleader(code));
	}
	IEnumerator Showleader(string code) {
        // Defers the panel work to the end of the current frame.
        yield return new WaitForEndOfFrame();
        hideALltab();
        FacebookManager.instance.GetUserInfo();
        // Shows the score stored in PlayerPrefs first; layouts 7 and 8 overwrite it with
        // GameManager's current score.
        panelcontentLeaderboard.GetChild(3).GetComponent<Text>().text = PlayerPrefs.GetInt("score").ToString();
        if (code == "win") {
			setcontentLeaderboard (5);
		}
		if (code == "leaderboard" || code == string.Empty) {
			setcontentLeaderboard (6);
        }
        if (code == "gameover") {
            // Closes any open offer popup before the game-over layout opens.
            ClosePopupItem();
            setcontentLeaderboard(7);
        }
        if (code == "nextlevel") {
            setcontentLeaderboard(8);
            // The prompt is considered only when currentLevel is 2. With Rate 0 it asks for a
            // rating, and detectRate sets Rate to 1. With Rate 1, detectRate sets sharefb, so the
            // invite shows on at most one such call per day of year. Any other Rate value only
            // closes the popup.
            if (GameManager.instance.currentLevel == 2) {
                if (PlayerPrefs.GetInt("Rate") == 0) {
                    ShowPopupRate("rate");
                    detectRate();
                } else if (PlayerPrefs.GetInt("Rate") == 1) {
                    detectRate();
                    if (sharefb) {
                        ShowPopupRate("invite");
                    } else {
                        ClosePopupItem();
                    }
                } else {
                    ClosePopupItem();
                }
               
            }else {
                ClosePopupItem();
            }
           
        }
        // ClosePopupItem hides the banner that ShowLeaderboad showed, so it shows again.
        StartAdmob.current.ShowBanner();
    }

    /// <summary>
    /// Opens the leaderboard in layout lg: 5 win, 6 plain, 7 game over, 8 next level. Continue's
    /// listeners are cleared first so only one action remains; other values keep the previous title
    /// and children. Then it loads the entries and plays the open tween.
    /// </summary>
    public void setcontentLeaderboard(int lg) {
        PanelLeaderboard.gameObject.SetActive(true);
        btnContinue.onClick.RemoveAllListeners();
        if (lg == 8) {
            btnContinue.onClick.AddListener(() => {
                BoardController.instance.NextLevel();
            });
            panelcontentLeaderboard.GetChild(0).GetComponent<Image>().sprite = titlePopup[1];
            panelcontentLeaderboard.GetChild(3).GetComponent<Text>().text = GameManager.instance.score.ToString();
            btnEndgame.gameObject.SetActive(false);
            // Panel children 6 and 7 are alternatives: 7 shows for next level and game over, 6 for
            // the plain view, and neither for a win.
            panelcontentLeaderboard.GetChild(7).gameObject.SetActive(true);
            panelcontentLeaderboard.GetChild(6).gameObject.SetActive(false);
            StartAdmob.current.ShowInterstitial();
        } else if (lg == 7) {
            panelcontentLeaderboard.GetChild(0).GetComponent<Image>().sprite = titlePopup[2];
            btnContinue.onClick.AddListener(() => {
                // After game over, Continue opens offer {2,0}, the play-on offer.
                ShowPopupItem(new int[] { 2, 0 });
            });
            panelcontentLeaderboard.GetChild(3).GetComponent<Text>().text = GameManager.instance.score.ToString();
            btnEndgame.gameObject.SetActive(false);
            panelcontentLeaderboard.GetChild(7).gameObject.SetActive(true);
            panelcontentLeaderboard.GetChild(6).gameObject.SetActive(false);
            StartAdmob.current.ShowInterstitial();
        } else if (lg == 6) {
            panelcontentLeaderboard.GetChild(0).GetComponent<Image>().sprite = titlePopup[0];
            btnEndgame.gameObject.SetActive(false);
            panelcontentLeaderboard.GetChild(7).gameObject.SetActive(false);
            panelcontentLeaderboard.GetChild(6).gameObject.SetActive(true);
        } else if (lg == 5) {
            panelcontentLeaderboard.GetChild(0).GetComponent<Image>().sprite = titlePopup[3];
            btnEndgame.gameObject.SetActive(true);
            panelcontentLeaderboard.GetChild(7).gameObject.SetActive(false);
            panelcontentLeaderboard.GetChild(6).gameObject.SetActive(false);
        }
        
        Loadleaderboard ();
        panelcontentLeaderboard.GetComponent<DOTweenAnimation>().DOPlayForward();
    }
    void Loadleaderboard() {
        Leaderboard.instance.GetLeaderboard();
    }
    /// <summary>
    /// Passes the current offer to the ad flow, then closes the popup.
    /// </summary>
    public void clickAD() {
        PAY_Managaer.instance.SetContentAD(itemID);
        ClosePopupItem();
    }
    void agreeIAP() {
        PAY_Managaer.instance.SetContentIAP(itemID);
    }
    /// <summary>
    /// Rate 0 becomes 1 on the first call. With Rate 1, inviteFirsttoday keeps the day of year of
    /// the last invite, and since DayOfYear is never 0, a stored 0 means none yet. Example: stored
    /// 40, today 41 gives sharefb true and stores 41; a second call on day 41 gives false.
    /// </summary>
    void detectRate() {
        if (PlayerPrefs.GetInt("Rate") == 0)
        {
            PlayerPrefs.SetInt("Rate", 1);
        }
        else if (PlayerPrefs.GetInt("Rate") == 1)
        {
            if (PlayerPrefs.GetInt("inviteFirsttoday") != 0)
            {
                System.DateTime time1 = System.DateTime.Now;
                if (time1.DayOfYear != PlayerPrefs.GetInt("inviteFirsttoday"))
                {
                    sharefb = true;
                    PlayerPrefs.SetInt("inviteFirsttoday", time1.DayOfYear);
                }
                else sharefb = false;
            } else {
                sharefb = true;
                PlayerPrefs.SetInt("inviteFirsttoday", System.DateTime.Now.DayOfYear);
            }
        }
    }
}
