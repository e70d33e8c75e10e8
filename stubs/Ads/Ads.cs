// Stand-in for the ad SDK: a banner that shows and hides and an interstitial that loads and shows; each
// prints what it would show.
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
			loaded = true;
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
