using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Game
{
	[Fact]
	public void SoundSetOffIsSavedAndRestoredOnTheNextStart ()
	{
		Do ("click Sound");
		Assert.Equal ("off", PlayerPrefs.GetString ("Sound"));
		Assert.False (AudioManager.instance.isSoundOn);
		Restart ();
		Assert.True (Named ("Sound").GetComponent<Toggle> ().isOn);
		Assert.False (AudioManager.instance.isSoundOn);
	}
}
