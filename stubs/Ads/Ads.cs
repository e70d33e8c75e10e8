// Stand-in for the ad SDK: a banner that shows and hides and an interstitial that loads (a second after it
// is asked) and shows; each prints what it would show.
using System.Collections;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class BannerView
	{
		public bool visible;

		public void Show ()
		{
			if (!visible)
				Debug.Log ("[ad] banner shown");
			visible = true;
		}

		public void Hide ()
		{
			if (visible)
				Debug.Log ("[ad] banner hidden");
			visible = false;
		}
	}

	public class InterstitialAd
	{
		public int shown;
		bool loaded;

		public void LoadAd ()
		{
			Host.Run (null, Load ());

			IEnumerator Load ()
			{
				yield return new WaitForSeconds (1f);
				loaded = true;
			}
		}

		public bool IsLoaded ()
		{
			return loaded;
		}

		public void Show ()
		{
			if (!loaded)
				return;
			loaded = false;
			shown++;
			Debug.Log ("[ad] interstitial shown");
		}
	}
}
