/*
 * Connects the game to Facebook and, through it, to GameSparks, and feeds the results into the
 * popup and high-score controllers. Awake initializes the SDK. Once a session exists, either found
 * at init or created by LoginFaceBook or ShowScore, the picture and name requests run side by
 * side. Their callbacks store the avatar sprite, id and name on GameManager.instance. An
 * interactive login also sends the token to GameSparks and retries on error. Scores are posted to
 * and read from the Graph API, and the score callback rebuilds the leaderboard rows under
 * ScoreScrollContent, loading each avatar with its own request.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class FacebookManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so each new instance overwrites it; PopupManager reaches this component
    /// through it.
    /// </summary>
    public static FacebookManager instance;

    /// <summary>
    /// Last parsed profile; DealWithUserName and _HandleShowScore both overwrite it.
    /// </summary>
    Dictionary<string, string> profile;
    /// <summary>
    /// Score entries from the last score response, each a dictionary holding score and user keys.
    /// </summary>
    List<object> scoresList;
    public GameObject ScoreScrollContent;
    public GameObject ScoreEntryPanel;
    public GameObject PrefabLeaderboardEntry;
    public FacebookPopupController popupController;
    public HightScoreController hightScoreController;
    public string rateURL;

    /// <summary>
    /// Counts GameSparks connect attempts; it is zeroed only in Start, so the cap in
    /// GameSparkslogin counts every attempt since then.
    /// </summary>
    int numReconnect;
    /// <summary>
    /// Consecutive error counts for the picture and name requests, each set back to zero when that
    /// request succeeds.
    /// </summary>
    int numRetryPicture, numRetryName;
    void Awake()
    {
        instance = this;
        // Init runs only while the SDK is uninitialized, so an instance that wakes later, for
        // example after a scene reload, skips both Init and its SetInit callback.
        if (!FB.IsInitialized) {
            FB.Init(SetInit, OnHideUnity);
        }        
    }
    void Start() {
        numReconnect = 0;
    }
    /// <summary>
    /// Init callback, also called by PopupManager.ShowLeaderboad to reload the profile; while
    /// logged out it does nothing.
    /// </summary>
    public void SetInit()
    {
        if (FB.IsLoggedIn)
        {
            OnLoggedIn(true);
        }
    }

    private void OnLoggedIn(bool isLoggedIn)
    {
        if (isLoggedIn) {
            FB.API(FacebookUtil.GetPictureURL("me", 128, 128), Facebook.HttpMethod.GET, DealWithProfilePicture);
            FB.API("/me?fields=id,name", Facebook.HttpMethod.GET, DealWithUserName);
        }
    }

    /// <summary>
    /// Pauses game time while the SDK hides the game and restores normal speed when the game is
    /// shown again.
    /// </summary>
    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = 1f;
        }
    }

    public void LoginFaceBook() {
        if (!FB.IsLoggedIn) {
            // The callback runs whatever the outcome; CallbackFBlogin judges success by
            // FB.IsLoggedIn, not by the result object.
            FB.LogInWithPublishPermissions("publish_actions", CallbackFBlogin);
        }
    }

    void CallbackFBlogin(FBResult result) {
        if (FB.IsLoggedIn) {
            FB.API(FacebookUtil.GetPictureURL("me", 128, 128), Facebook.HttpMethod.GET, DealWithProfilePicture);
            FB.API("/me?fields=id,name", Facebook.HttpMethod.GET, DealWithUserName);
            // Only this interactive login path connects GameSparks; a session found at init loads
            // the profile but does not connect.
            GameSparkslogin();
        } else {
            // Login refused or failed: a retry message is shown in the Facebook popup.
            popupController.SetText("Không kết nối được facebook, xin thử lại !");
            popupController.ShowPopup();
        }
    }

    public void GameSparkslogin()
    {
        // Counted before the send, so the first attempt makes it 1. Failures retry while it is
        // below 5, giving at most five attempts; the fifth failure sees 5 and stops.
        numReconnect++;
        if (FB.IsLoggedIn)
        {
            new GameSparks.Api.Requests.FacebookConnectRequest().SetAccessToken(FB.AccessToken).Send((response) =>
            {
                if (response.HasErrors)
                {
                    Debug.Log("Something failed with connecting with Facebook");
                    if(numReconnect<5)
                    GameSparkslogin();
                }
                else
                {
                    Debug.Log("Connecting GameSparks successful "+numReconnect.ToString());
                    // Opens the high-score view once GameSparks accepts the Facebook token.
                    hightScoreController.Show();
                }
            });
        }
    }

    /// <summary>
    /// On error the request is sent again at once, up to five times in a row.
    /// </summary>
    private void DealWithProfilePicture(FBResult result)
    {
        if (result.Error != null)
        {
            // The post-increment compares the old count. Errors seen at counts 0 through 4 resend,
            // and the sixth straight error gives up.
            if(numRetryPicture++<5)
            FB.API(FacebookUtil.GetPictureURL("me", 128, 128), Facebook.HttpMethod.GET, DealWithProfilePicture);
            return;
        } else {
            numRetryPicture = 0;
            // The sprite rect assumes the 128 by 128 picture that was requested; pivot (0,0) is
            // the bottom-left corner. The same sprite goes to GameManager and to both controllers.
            GameManager.instance.sprAvatar = Sprite.Create(result.Texture, new Rect(0, 0, 128, 128), new Vector2(0, 0));
            popupController.SetAvatar(GameManager.instance.sprAvatar);
            hightScoreController.SetAvatar(GameManager.instance.sprAvatar);
        }
    }

    private void DealWithUserName(FBResult result)
    {
        if (result.Error != null)
        {
            // Sent again at once, up to five times in a row.
            if(numRetryName++<5)
            FB.API("/me?fields=id,name", Facebook.HttpMethod.GET, DealWithUserName);
            return;
        }
        numRetryName = 0;
        // The parsed profile must hold both id and name, since the dictionary indexers below throw
        // on a missing key.
        profile = FacebookUtil.DeserializeJSONProfile(result.Text);
        GameManager.instance.facebookId = profile["id"];
        GameManager.instance.facebookName = profile["name"];
        hightScoreController.SetName(GameManager.instance.facebookName);
        // Puts a message containing the player's name into the Facebook popup text.
        popupController.SetText("Chào mừng " + GameManager.instance.facebookName + " !");
    }

    public void ShareScreenshot() {
        // A session is required because the screenshot is posted to the player's own photos.
        if(FB.IsLoggedIn) {
            StartCoroutine(TakeScreenshot());
        }
    }
    /// <summary>
    /// The screen is read once the frame has been drawn, then posted as a photo.
    /// </summary>
    IEnumerator TakeScreenshot() {
        yield return new WaitForEndOfFrame();
        Texture2D screenshot = new Texture2D(Screen.width, Screen.height);
        screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenshot.Apply();
        WWWForm form = new WWWForm();
        // The PNG bytes go as a file field named image, and the form is posted to me/photos.
        form.AddBinaryData("image", screenshot.EncodeToPNG(), "Screenshot.png");
        FB.API("me/photos", Facebook.HttpMethod.POST, _CallBackShareScreenshot, form);
    }
    /// <summary>
    /// Runs when the photo post returns and shows the avatar popup with a thank-you message.
    /// </summary>
    void _CallBackShareScreenshot(FBResult result) {
        popupController.SetText("Chia sẻ thành công ! Xin cám ơn !");
        popupController.ShowAvatarPopup();
    }

    /// <summary>
    /// Shows the logged-in player's avatar and name on the leaderboard.
    /// </summary>
    public void GetUserInfo() {
        if (FB.IsLoggedIn) {
            // Reads the sprite and name cached on GameManager by the picture and name callbacks;
            // both keep their earlier values until those callbacks have run.
            PopupManager.instance.Avata.sprite = GameManager.instance.sprAvatar;
            PopupManager.instance.UserName.text = GameManager.instance.facebookName;
        }
    }

    public void OpenURLRate() {
        Application.OpenURL(rateURL);
    }

    public void Onclick_Invite() {
        // The result picks the popup code, success or fb; PopupManager.ShowPopupFail turns each
        // into its text.
        FB.AppRequest("Come and play with me !", (FBResult result) => {
            if (result.Error == null) {
                PopupManager.instance.ShowPopupFail("success");
            } else {
                PopupManager.instance.ShowPopupFail("fb");
            }
        });
    }

    public void SetScore(int score) {
        var scoreData = new Dictionary<string, string>();
        // The score is sent as a string form field, and the callback below receives the result.
        scoreData.Add("score", score.ToString());
        FB.API("/me/scores", Facebook.HttpMethod.POST, _CallBackSetSCores, scoreData);
    }

    void _CallBackSetSCores(FBResult result) {
    }
    public void ShowScore() {
        // While logged out, the login flow runs instead. It ends in the GameSparks connect and
        // hightScoreController.Show, not in this score request.
        if (!FB.IsLoggedIn)
        {
            FB.LogInWithPublishPermissions("publish_actions", CallbackFBlogin);
        } else
        {
            // Requests the app's scores with score and user fields; meanwhile the header is filled
            // at once from the cached name and avatar.
            FB.API("/app/scores?fields=score,user.limit(30)", Facebook.HttpMethod.GET, _CallBackShowScores);
            hightScoreController.SetName(GameManager.instance.facebookName);
            hightScoreController.SetAvatar(GameManager.instance.sprAvatar);

        }
    }
    /// <summary>
    /// Refreshes the cached profile from a profile response, then requests the score list as
    /// ShowScore does.
    /// </summary>
    void _HandleShowScore(FBResult result)
    {
        profile = FacebookUtil.DeserializeJSONProfile(result.Text);
        GameManager.instance.facebookId = profile["id"];
        GameManager.instance.facebookName = profile["name"];
        hightScoreController.SetName(GameManager.instance.facebookName);
        FB.API("/app/scores?fields=score,user.limit(30)", Facebook.HttpMethod.GET, _CallBackShowScores);
    }
    void _CallBackShowScores(FBResult result) {
        scoresList = FacebookUtil.DeserializeScores(result.Text);

        // Destroy takes effect at the end of the frame, so the children can be removed while
        // iterating the transform, and the old rows vanish as the new ones appear.
        foreach ( Transform child in ScoreScrollContent.transform)
        {
            Destroy(child.gameObject);
        }

        foreach (object obj in scoresList)
        {
            Dictionary<string, object> entry = (Dictionary<string, object>)obj;
            Dictionary<string, object> user = (Dictionary<string, object>)entry["user"];
            // The player's own entry sets the header score only while GameManager.instance.score
            // is 0; otherwise the header keeps its current value.
            if (user["id"].ToString().Equals(GameManager.instance.facebookId) && GameManager.instance.score == 0)
            {
                hightScoreController.SetScore(entry["score"].ToString());
            }

            GameObject ScoreEntry = Instantiate(ScoreEntryPanel);
            ScoreEntry.transform.SetParent(ScoreScrollContent.transform);
            // SetParent keeps world scale by default, which can change the local scale under a
            // scaled canvas, so it is reset to one.
            ScoreEntry.GetComponent<RectTransform>().localScale = Vector3.one;
            // The row prefab needs an Image at child 0 for the avatar, a Text at child 1 for the
            // name and a Text at child 2 for the score.
            ScoreEntry.transform.GetChild(1).GetComponent<Text>().text = user["name"].ToString();
            ScoreEntry.transform.GetChild(2).GetComponent<Text>().text = entry["score"].ToString();
            ScoreEntry.SetActive(true);
            // Each row fetches its own avatar. ScoreEntry is declared inside the loop, so each
            // callback updates its own row, and on error the row keeps its prefab image.
            FB.API(FacebookUtil.GetPictureURL(user["id"].ToString(), 128, 128), Facebook.HttpMethod.GET,
                (FBResult pictureResult) =>
                {
                    if (pictureResult.Error != null)
                    {
                        //Something Went Wrong
                    }
                    else
                    {
                        ScoreEntry.transform.GetChild(0).GetComponent<Image>().sprite = Sprite.Create(pictureResult.Texture, new Rect(0, 0, 128, 128), new Vector2(0, 0));
                    }
                });

        }

    }   
}
