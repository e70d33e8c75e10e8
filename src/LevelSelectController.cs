/*
 * Shows stars on the level buttons and loads a chosen level. OpenStage activates the children
 * named ImageStar1 up to the saved star count for that level, and CheckAllUnlockLevel does this
 * for each unlocked level. LoadLevel opens the GamePlay scene only when the level's PlayerPrefs
 * flag is 1.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class LevelSelectController : MonoBehaviour
{
	public GameObject[] buttonLevels;
	private int nextUnlockLevel;
	private int[] arrLevel = {0,1};
	// Use this for initialization
	void Start ()
	{
		OpenStage(1);
	// Level 1 is always marked playable, so LoadLevel accepts it.
	PlayerPrefs.SetInt ("1", 1);
		nextUnlockLevel = GameManager.instance.currentLevel;
			
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	public void TriggerAnimation(bool state){
		if (state) {
			for (int i =0; i<buttonLevels.Length; i++) {
				buttonLevels[i].GetComponent<DOTweenAnimation>().DOPlay();
			}
		} else {
			for (int i =0; i<buttonLevels.Length; i++) {
				
				buttonLevels[i].GetComponent<DOTweenAnimation>().DORewind();
			}
		}
	}
	public void CheckAllUnlockLevel(){
		
		
		for (int i = 0; i<buttonLevels.Length; i++) {
			
			if(GameManager.instance.levelUnlock[i+1].unlock)
			{
				OpenStage(i+1);
			}
			
		}
		
		
	}
	
	public void OpenStage(int index){
		// Levels count from 1 while buttonLevels counts from 0. A star count of 0 activates
		// nothing.
		for (int i = 1; i<=GameManager.instance.levelUnlock[index].star; i++) {
			buttonLevels[index-1].transform.Find("ImageStar"+i).gameObject.SetActive(true);
		}
	}
	
	public void CloseStage(int index){
		for (int i = 1; i <= 3; i++) {
			buttonLevels [index - 1].transform.Find ("ImageStar" + i).gameObject.SetActive (false);
		}
	}
	
	public void LoadLevel(int level)
	{
		arrLevel [1] = level;
		AudioManager.instance.PlayClickSound ();
		if (PlayerPrefs.GetInt (level.ToString ()) == 1) {
			GameManager.instance.currentLevel = level;
				Application.LoadLevel ("GamePlay");
			}
	
	}
}
