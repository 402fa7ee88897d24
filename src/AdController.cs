using GoogleMobileAds.Api;
using GoogleMobileAds.Common;
using UnityEngine.Advertisements;

// Shows interstitials from AdMob or Unity Ads; AdMob keeps the next ad loaded.
public static class AdController {
	public enum ADProvider {
		AdMob,
		UnityAD
	}

	// The AdMob interstitial ad unit: a placeholder until the game's own id is set here.
	public static string adMobInterstitialId = "ADMOB_INTERSTITIAL_AD_UNIT_ID";
	static IGoogleMobileAdsInterstitialClient interstitial;

	// true takes the ad from AdMob, false from Unity Ads.
	public static void ShowInterstitial(bool adMob) {
		ShowInterstitial(adMob ? ADProvider.AdMob : ADProvider.UnityAD);
	}

	public static void ShowInterstitial(ADProvider provider) {
		if (provider == ADProvider.UnityAD) {
			Advertisement.Show();
			return;
		}
		if (interstitial == null) {
			interstitial = new InterstitialClient();
			interstitial.CreateInterstitialAd(adMobInterstitialId);
			interstitial.LoadAd(new AdRequest());
		}
		if (interstitial.IsLoaded()) {
			interstitial.ShowInterstitial();
			interstitial.LoadAd(new AdRequest());
		}
	}
}
