/*
 * A reusable message popup with two layouts, Yes/No and Ok. The first child's DOTween animation
 * opens and closes it. Ok and No both close it, while Yes gets its action each time it is used.
 * ShowPopupExitGame pauses the game and makes Yes load MainMenu, and closing the popup clears the
 * pause after the 0.3 second reverse tween.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class PopupController : MonoBehaviour
{
	public Button btOk, btYes, btNo;
	public Text txtNotify;
	// Use this for initialization
	void Start ()
	{
		btOk.onClick.AddListener(
			()=>{
				Close();
			}
		);
		btNo.onClick.AddListener(
			()=>{
				Close();
			}
		);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	public void SetText(string txt){
		txtNotify.text = txt;
	}
	public void ShowPopupYesNo(){
		gameObject.SetActive(true);
		btYes.gameObject.SetActive(true);
		btNo.gameObject.SetActive(true);
		btOk.gameObject.SetActive(false);
		gameObject.transform.GetChild(0).GetComponent<DOTweenAnimation>().DOPlayForward();
	}
	public void ShowPopupOk(){
		gameObject.SetActive(true);
		btYes.gameObject.SetActive(false);
		btNo.gameObject.SetActive(false);
		btOk.gameObject.SetActive(true);
		gameObject.transform.GetChild(0).GetComponent<DOTweenAnimation>().DOPlayForward();
	}
	public void ShowPopupCapnhat(){
		SetText("Chức năng này hiện đang cập nhật !");
		ShowPopupOk();
	}
	
	public void ShowPopupExitGame(){
		SetText("Bạn có thực sự muốn thoát game ?\n Điểm của bạn sẽ không được lưu !");
		GameManager.instance.isGamePause = true;
		// Old listeners are removed first, so repeated calls don't stack several Yes actions.
		btYes.onClick.RemoveAllListeners();
		btYes.onClick.AddListener(()=>{
			Application.LoadLevel("MainMenu");
		}
		);
		ShowPopupYesNo();
	}

	
	public void Close(){
		
		StartCoroutine(PopupClose());
	}
	private IEnumerator PopupClose(){
		gameObject.transform.GetChild(0).GetComponent<DOTweenAnimation>().DOPlayBackwards();
		yield return new WaitForSeconds(0.3f);
		gameObject.SetActive(false);
		GameManager.instance.isGamePause = false;
	}
}
