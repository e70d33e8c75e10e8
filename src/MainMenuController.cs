/*
 * Sets up the main menu: the sound and music toggles, and the tween transitions to the level
 * select screen and the help panel. A checked toggle means off, so each listener passes !value to
 * AudioManager, which saves the choice. Moving to level select or help shows the ad banner, and
 * returning from help hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MainMenuController : MonoBehaviour
{
    public LevelSelectController levelSelectController;
    public GameObject pnHelp;
    public Toggle btSound;
    public Toggle btMusic;
    // Use this for initialization
    void Start()
    {
		

        btSound.onValueChanged.AddListener(
            delegate(bool value) { 
                AudioManager.instance.PlayClickSound();
                AudioManager.instance.SetSound(!value);
		
		
            }
        );
        btMusic.onValueChanged.AddListener(
            delegate(bool value) { 
                AudioManager.instance.PlayClickSound();
                AudioManager.instance.SetMusic(!value);
		
		
            }
        );
        // Setting isOn below fires the listeners, which play a click and pass the off state to
        // AudioManager. Clearing isSoundOn first keeps that click silent, and the last line
        // restores isSoundOn from the saved setting.
        AudioManager.instance.isSoundOn = false;
        if (!AudioManager.instance.GetMusic())
            btMusic.isOn = true;

        if (!AudioManager.instance.GetSound())
            btSound.isOn = true;

        AudioManager.instance.isSoundOn = AudioManager.instance.GetSound();
    }
	
    public void ExitGame()
    {
        AudioManager.instance.PlayClickSound();
        Application.Quit();
		
    }
    public void GotoLevelSelect()
    {
        AudioManager.instance.PlayClickSound();
        StartAdmob.current.ShowBanner();
        GetComponent<DOTweenAnimation>().DOPlayForward();
        levelSelectController.GetComponent<DOTweenAnimation>().DOPlayForward();
        levelSelectController.TriggerAnimation(true);
    }
    public void LevelSelectToMainMenu()
    {
        AudioManager.instance.PlayClickSound();
        
        GetComponent<DOTweenAnimation>().DOPlayBackwards();
        levelSelectController.GetComponent<DOTweenAnimation>().DOPlayBackwards();
        levelSelectController.TriggerAnimation(false);
        

    }
    public void GotoHelp()
    {
        StartAdmob.current.ShowBanner();
        AudioManager.instance.PlayClickSound();
        pnHelp.SetActive(true);
        // The menu slides down by 900 while the help panel slides to 0, so the two swap places in
        // 0.3 seconds. HelpToMainMenu reverses this and deactivates the panel only once its tween
        // completes.
        gameObject.transform.DOLocalMoveY(-900,0.3f,true).SetEase(Ease.OutBack);
        pnHelp.transform.DOLocalMoveY(0,0.3f,true).SetEase(Ease.OutBack);
    }
    public void HelpToMainMenu()
    {
        AudioManager.instance.PlayClickSound();
        StartAdmob.current.HideBanner();
        gameObject.transform.DOLocalMoveY(0,0.3f,true).SetEase(Ease.OutBack);
        pnHelp.transform.DOLocalMoveY(900,0.3f,true).SetEase(Ease.OutBack).OnComplete(()=>{
            pnHelp.SetActive(false);
        });
        
        
         
    }
    
    
}
