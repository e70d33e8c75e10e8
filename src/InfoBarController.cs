/*
 * Updates the in-game bar: the level number, the remaining-item bar, the swap count shown as a
 * sprite, and the time fill.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class InfoBarController : MonoBehaviour
{
	public GameObject timeBar, remainItemBar;

	public Image swapNumber;
	public Sprite[] swapNumberSprite;
	public Text levelNumber;
	// Use this for initialization
	void Start ()
	{
	
		SetLevelNumber ();
	}

	public void SetLevelNumber ()
	{
		levelNumber.text = GameManager.instance.currentLevel + "";
	}

	public void UpdateRemainItem (int remain, int total)
	{
		// The division is done in float, so 3 of 12 items left scales the bar to a width of 0.25.
		remainItemBar.transform.localScale = new Vector3 ((float)remain / total, 1, 1);
	}

	public void UpdateSwapNumber (int number)
	{
		// Only counts 0 to 3 have a sprite. Any other value leaves the current sprite shown.
		if (number < 4 && number >= 0) {
			swapNumber.sprite = swapNumberSprite [number];
		}
	}

	public void UpdateTimeNumber (float percent)
	{
		timeBar.transform.GetComponent<Image> ().fillAmount = percent;
	}
}
