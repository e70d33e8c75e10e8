/*
 * Keeps one audio player alive across scenes: the first instance claims the static instance and
 * survives scene loads, and later copies destroy themselves. Start loads the effect clips from
 * Resources into a table keyed by name, which PlayEfx and PlayEfx2 look up, then restores the
 * sound and music settings from PlayerPrefs. Effects, clicks and the level sound play only while
 * isSoundOn is true, but the music methods ignore it.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Quản Lý Sound
/// </summary>
[RequireComponent (typeof(AudioSource))]
public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;
    
    public AudioSource efxSource;
	public AudioSource efxSource2;
    public AudioSource clickSource;
    public AudioSource musicSource;
	public AudioSource levelExpore;
    public bool isSoundOn = true;

    /// <summary>
    /// Filled in Start. Passing an unknown name to PlayEfx or PlayEfx2 makes the indexer throw
    /// KeyNotFoundException.
    /// </summary>
    public Dictionary<string,AudioClip> efxClip = new Dictionary<string, AudioClip> ();
	
    void Awake()
    {
        // Any copy created when a scene holding this object loads again is destroyed at once, so
        // only the first one survives.
        if (instance)
        {
            DestroyImmediate(gameObject);
        } else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            // A missing key reads as an empty string, so on first launch neither value matches and
            // both settings are turned on and saved as defaults.
            if (!PlayerPrefs.GetString("Sound").Equals("on") && !PlayerPrefs.GetString("Sound").Equals("off"))
            {
                SetSound(true);
                SetMusic(true);
            }
        }
    }
    // Use this for initialization
    void Start()
    {
		//global
        efxClip.Add("button_click",Resources.Load<AudioClip> ("Sounds/buttonClick"));
		
        
        
		efxClip.Add("badChose",Resources.Load<AudioClip> ("Sounds/badChose"));
		efxClip.Add("goodChose",Resources.Load<AudioClip> ("Sounds/goodChose"));
		efxClip.Add("combo",Resources.Load<AudioClip> ("Sounds/combo"));
		
		efxClip.Add("gameOver",Resources.Load<AudioClip> ("Sounds/gameOver"));
		
		//phan item
		efxClip.Add("swap",Resources.Load<AudioClip> ("Sounds/swapAllItem"));
		efxClip.Add("find",Resources.Load<AudioClip> ("Sounds/hintSound"));
		efxClip.Add("lowTime",Resources.Load<AudioClip> ("Sounds/lowTime"));
		efxClip.Add("itemClick",Resources.Load<AudioClip> ("Sounds/itemClick")); 
		efxClip.Add("newGame",Resources.Load<AudioClip> ("Sounds/newGame"));
		efxClip.Add("winGame",Resources.Load<AudioClip> ("Sounds/winGame"));
		efxClip.Add("bom",Resources.Load<AudioClip> ("Sounds/bom"));
        // GetSound is true only for the exact string "on".
        isSoundOn = GetSound();
        if(GetMusic()) 
            PlayMusic();
    }
    public void PlayClickSound()
    {
        if (isSoundOn)
        {
            clickSource.clip = efxClip["button_click"];
            clickSource.Play();
        }
    }
	public void ExploreLevle(){
		if (isSoundOn){
			
			levelExpore.Play();
		}
	}
    /// <summary>
    /// Setting the clip and calling Play cuts off any effect still playing on efxSource. PlayEfx2
    /// uses a second source, so two effects can sound together.
    /// </summary>
    public void PlayEfx(string name)
    {
		
        if (isSoundOn)
        {
			
            efxSource.clip = efxClip[name];
            efxSource.Play();
        }
    }

	public void PlayEfx2(string name)
    {
        if (isSoundOn)
        {
            efxSource2.clip = efxClip[name];
            efxSource2.Play();
        }
    }
    public void PlayMusic()
    {
        musicSource.Play();
    }
    public void ResumeMusic()
    {
        if (!musicSource.isPlaying)
        {
            PlayMusic();
        }else{
            musicSource.UnPause();
        }
    }
    public void PauseMusic()
    {
            musicSource.Pause();
        
        
    }
    public void StopEfxSound()
    {
        efxSource.Stop();
    }
	
	
	public void StopEfxSound2()
	{
		efxSource2.Stop();
	}
	
	public void StopAllEfxSound()
	{
		efxSource.Stop();
		efxSource2.Stop ();
	}
    public void StopAll()
    {
        efxSource.Stop();
        efxSource2.Stop();
        musicSource.Stop();
    }
    /// <summary>
    /// Turning sound off also stops both effect sources that are already playing. Either way the
    /// choice is saved under "Sound" at once.
    /// </summary>
    public void SetSound(bool isOn)
    {
        if(isOn){
            isSoundOn = true;
            PlayerPrefs.SetString("Sound","on");
        }else{
            isSoundOn = false;
            StopAllEfxSound();
            PlayerPrefs.SetString("Sound","off");
        }
        PlayerPrefs.Save();
    }
    public bool GetSound()
    {
        if(PlayerPrefs.GetString("Sound").Equals("on"))
            return true;
        return false;
    }
    
    /// <summary>
    /// Unlike SetSound, this leaves isSoundOn unchanged. It resumes or pauses the music source
    /// right away and stores the choice under "Music".
    /// </summary>
    public void SetMusic(bool isMusicOn)
    {
        if(isMusicOn){
            ResumeMusic();
            PlayerPrefs.SetString("Music","on");
        }else{
            PauseMusic();
            PlayerPrefs.SetString("Music","off");
        }
        PlayerPrefs.Save();
    }
    public bool GetMusic()
    {
        if(PlayerPrefs.GetString("Music").Equals("on"))
            return true;
        return false;
    }
}
