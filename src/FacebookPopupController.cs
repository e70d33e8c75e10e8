/*
 * Shows and hides a popup panel with a DOTween animation, in two forms. ShowAvatarPopup shows the
 * invite button and the avatar. ShowPopup hides both and leaves only the text set by SetText.
 * ClosePopup plays the tween backwards and turns the background off after 0.3 seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using GameSparks.Api.Requests;
using System.Collections.Generic;

public class FacebookPopupController : MonoBehaviour
{
	public GameObject gObjBg;
	public DOTweenAnimation dotAnimation;
	public Button btClose, btInvite;
	public Image imgAvatar;
	public Text txtNotify;
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	public void SetText (string text)
	{
		txtNotify.text = text;
	}

	public void SetAvatar (Sprite sprite)
	{
		imgAvatar.sprite = sprite;
	}

	public void ShowAvatarPopup ()
	{
		gObjBg.SetActive (true);
		btInvite.gameObject.SetActive (true);
		imgAvatar.gameObject.SetActive (true);
		dotAnimation.DOPlayForward ();
	}



	public void ShowPopup ()
	{
		gObjBg.SetActive (true);
		btInvite.gameObject.SetActive (false);
		imgAvatar.gameObject.SetActive (false);
		dotAnimation.DOPlayForward ();
	}
	public void ClosePopup ()
	{
		StartCoroutine (_ClosePopup ());
	}
	IEnumerator _ClosePopup ()
	{
		dotAnimation.DOPlayBackwards ();
		// The wait lets the reverse tween play out before the panel is deactivated.
		yield return new WaitForSeconds (0.3f);
		gObjBg.SetActive (false);
	}

}
