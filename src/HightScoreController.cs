/*
 * Drives the end-of-level score panel. ShowEndGame writes GameManager's score into the text and
 * plays the opening tween, and GameContinue decides what the continue button does. After a game
 * over it asks PopupManager for an item popup with {2,0}. Otherwise it closes the panel and then
 * calls BoardController.NextLevel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class HightScoreController : MonoBehaviour {
	public GameObject gObjBackground;
	public DOTweenAnimation dotAnimation;
	public Text txtScore;
	public Image myAvatar;
	public Text myName;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void GotoMenu(){
		
		Application.LoadLevel("MainMenu");
	}
	public void GameContinue(){
		if(GameManager.instance.isGameOver){
			Debug.Log("ShowPopupBuyTime");
			PopupManager.instance.ShowPopupItem(new int[]{2,0});
		}else{
			Debug.Log("goto StartCoroutine(NextLevel())");
			StartCoroutine(NextLevel());
		}
	}
	public void SetScore( string number){
		txtScore.text = number;
	}
	public void SetAvatar(Sprite sprite){
		myAvatar.sprite = sprite;
	}
	public void SetName(string text){
		myName.text = text;
	}
	public void Show(){
		gObjBackground.SetActive(true);
		dotAnimation.DOPlayForward();
	}
	public void ShowEndGame(){
		if(!GameManager.instance.isGameOver){			
			txtScore.text =  GameManager.instance.score + "";
			
		}else{
			txtScore.text = GameManager.instance.score +"";
			
		}
		// ShowEndGame activates this object itself, while Show activates gObjBackground. NextLevel
		// and ClosePopup deactivate only gObjBackground.
		gameObject.SetActive(true);
		dotAnimation.DOPlayForward();
	}
	void ShowPopupBuyTime(){
		PopupManager.instance.ShowPopupItem(new int[]{2,0});
	}
	public void Close(){
		
		StartCoroutine(ClosePopup());
	}
	IEnumerator NextLevel(){
		dotAnimation.DOPlayBackwards();
		// Waiting 0.2 seconds lets the closing tween run before the panel hides and the next level
		// starts.
		yield return new WaitForSeconds(0.2f);
		gObjBackground.SetActive(false);
		BoardController.instance.NextLevel();
		yield return null;
	}
	
	public IEnumerator ClosePopup()
	{
		print ("close popup");
		dotAnimation.DOPlayBackwards ();
		yield return new WaitForSeconds (0.3f);
		gObjBackground.SetActive (false);
		yield return null;
	}
}
