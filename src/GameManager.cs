using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Persistent game state: the current level, score, pause and game-over flags, and unlock and star
/// data for levels 1 to 12.
/// </summary>
public class GameManager : MonoBehaviour {
	public static GameManager instance;
	public bool isGamePause = false;
	public bool isGameOver = false;
	public int currentLevel;
	public int NumItem;
	public int score;
	public float timeNumber = 200;
	public Sprite sprAvatar;
	public string facebookId;
	public string facebookName;

	public Dictionary<int,LevelInfo> levelUnlock = new Dictionary<int,LevelInfo>();

	// Use this for initialization
	void Awake ()
	{
		if (instance) {
			
			// if instance exists then this is redundant and should be destoryed.
			DestroyImmediate (gameObject);
		} else {
			instance = this;
			
			DontDestroyOnLoad (gameObject);

			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			ResetLevel ();
		}
	}

	void Start ()
	{
		currentLevel = 1;
		NumItem = 3;
		if (PartnerControl.instance.testEnable)
			timeNumber = 20;
		else
			timeNumber = 200;
		score = 0;
	}

	/// <summary>
	/// On every scene load the best score is kept in PlayerPrefs under "score" if beaten, then the
	/// running score resets to 0.
	/// </summary>
	void OnLevelWasLoaded (int level)
	{
		int scoreMax = PlayerPrefs.GetInt ("score");
		if (score > scoreMax) {
			PlayerPrefs.SetInt ("score", score);	
		}
		score = 0;
	}
	
	
	// Update is called once per frame
	void Update ()
	{
	}
	/// <summary>
	/// The level must already be a key from ResetLevel, or the lookup throws. The level select reads the
	/// PlayerPrefs flag, so it is saved too.
	/// </summary>
	public void UnlockLevel(int level){
		levelUnlock [level].unlock = true;
		PlayerPrefs.SetInt (level.ToString (), 1);
		GameManager.instance.currentLevel = level;
	}
	
	/// <summary>
	/// Only level 1 starts unlocked; the entries are rebuilt in memory and are not saved.
	/// </summary>
	public void ResetLevel(){
		levelUnlock[1] = new LevelInfo(true, 0);
		levelUnlock[2] = new LevelInfo(false);
		levelUnlock[3] = new LevelInfo(false);
		levelUnlock[4] = new LevelInfo(false);
		levelUnlock[5] = new LevelInfo(false);
		levelUnlock[6] = new LevelInfo(false);
		levelUnlock[7] = new LevelInfo(false);
		levelUnlock[8] = new LevelInfo(false);
		levelUnlock[9] = new LevelInfo(false);
		levelUnlock[10] = new LevelInfo(false);
		levelUnlock[11] = new LevelInfo(false);
		levelUnlock[12] = new LevelInfo(false);

	}
	/// <summary>
	/// Stars are recorded only for an unlocked current level and replace any earlier count, even a
	/// higher one.
	/// </summary>
	public void SaveLevelInfo(int star){
		if (levelUnlock[currentLevel].unlock) {
			levelUnlock[currentLevel].star = star;
		}
	}
}
