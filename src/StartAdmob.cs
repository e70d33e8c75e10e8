using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Ads: a banner on menus and popups and an interstitial at game over, win and item offers; kept across
/// scene loads like AudioManager, a second copy destroys itself.
/// </summary>
public class StartAdmob : MonoBehaviour {
	public static StartAdmob current;
	public BannerView banner;
	public InterstitialAd interstitial;

	void Awake ()
	{
		if (current) {
			DestroyImmediate (gameObject);
		} else {
			current = this;
			DontDestroyOnLoad (gameObject);
			banner = new BannerView ();
			interstitial = new InterstitialAd ();
			interstitial.LoadAd ();
		}
	}

	public void ShowBanner ()
	{
		banner.Show ();
	}

	public void HideBanner ()
	{
		banner.Hide ();
	}

	/// <summary>
	/// A shown interstitial is used up, so the next one starts loading at once.
	/// </summary>
	public void ShowInterstitial ()
	{
		if (interstitial.IsLoaded ()) {
			interstitial.Show ();
			interstitial.LoadAd ();
		}
	}
}
