/*
 * Tests the main menu and its managers: each starts the program anew, then clicks through the
 * menus and reads the managers, saved settings, tween states and the objects Host holds.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Game
{
	[Fact]
	public void StartWakesTheManagersOnceWithSoundAndMusicOn ()
	{
		// All three managers exist once the main menu has run.
		Assert.True (GameManager.instance && PartnerControl.instance && StartAdmob.current);
		Assert.Equal ("on", PlayerPrefs.GetString ("Sound"));
		Assert.True (AudioManager.instance.musicSource.isPlaying);
		GameManager manager = GameManager.instance;
		Play (1);
		// Going back to the main menu must leave the same managers and no second copy of any of
		// them.
		Do ("click Pause", "click Yes");
		Assert.Same (manager, GameManager.instance);
		Assert.Single (Host.Objects (), g => g.name == "GameManager");
		Assert.Single (Host.Objects (), g => g.name == "AudioManager");
		Assert.Single (Host.Objects (), g => g.name == "StartAdmob");
	}

	[Fact]
	public void SoundAndMusicSetOffAreSavedAndRestoredOnTheNextStart ()
	{
		Do ("click Sound", "click Music");
		Assert.Equal ("off", PlayerPrefs.GetString ("Sound"));
		Assert.False (AudioManager.instance.isSoundOn);
		Assert.False (AudioManager.instance.musicSource.isPlaying);
		Restart ();
		// A toggle that is on stands for sound or music turned off, as the saved settings show.
		Assert.True (Named ("Sound").GetComponent<Toggle> ().isOn);
		Assert.True (Named ("Music").GetComponent<Toggle> ().isOn);
		Assert.False (AudioManager.instance.isSoundOn);
		Assert.False (AudioManager.instance.musicSource.isPlaying);
		Do ("click Music");
		Assert.Equal ("on", PlayerPrefs.GetString ("Music"));
		Assert.True (AudioManager.instance.musicSource.isPlaying);
	}

	[Fact]
	public void PlayAndHelpMoveBetweenTheMenus ()
	{
		Do ("click Play");
		Assert.True (Named ("LevelSelect").GetComponent<DOTweenAnimation> ().playedForward);
		Assert.True (Named ("Level5").GetComponent<DOTweenAnimation> ().playedForward);
		Assert.True (StartAdmob.current.banner.visible);
		Do ("click LevelBack");
		Assert.False (Named ("MainMenu").GetComponent<DOTweenAnimation> ().playedForward);
		Assert.False (Named ("Level5").GetComponent<DOTweenAnimation> ().playedForward);
		Do ("click Help");
		// Help slides its panel into view and the menu 900 units down.
		Assert.Equal (0, Named ("HelpPanel").transform.localPosition.y);
		Assert.Equal (-900, Named ("MainMenu").transform.localPosition.y);
		Do ("click HelpBack");
		Assert.False (Shown ("HelpPanel"));
		Assert.Equal (0, Named ("MainMenu").transform.localPosition.y);
	}

	[Fact]
	public void ExitEndsTheProgram ()
	{
		Do ("click Exit");
		Assert.True (Host.quit);
	}

	[Fact]
	public void OnlyAnUnlockedLevelLoadsAndEarnedStarsShow ()
	{
		// On a first run level 2 is locked, so no board loads.
		Do ("click Play", "click Level2");
		Assert.False (BoardController.instance);
		// Index 1 holds level 2's stars; two of three are shown.
		GameManager.instance.levelUnlock [1].star = 2;
		Play (2);
		Assert.True (BoardController.instance);
		Assert.Equal ("2", TextOf ("Level"));
		Do ("click Pause", "click Yes");
		Assert.True (Shown ("ImageStar2"));
		Assert.False (Shown ("ImageStar3"));
	}
}
