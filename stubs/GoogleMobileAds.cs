// Stand-in for the AdMob SDK: its request and size types, and a platform interstitial client that
// loads at once and shows by printing a line.
using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Api {
	public class AdRequest {
	}

	public class AdSize {
	}
}

namespace GoogleMobileAds.Common {
	internal class InterstitialClient : IGoogleMobileAdsInterstitialClient {
		string adUnitId;
		bool loaded;
		public void CreateInterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
		public void LoadAd(AdRequest request) { loaded = adUnitId != null; }
		public bool IsLoaded() => loaded;
		public void ShowInterstitial() {
			if (loaded)
				Console.WriteLine("AdMob interstitial shown: " + adUnitId);
			loaded = false;
		}
		public void DestroyInterstitial() { loaded = false; }
	}
}
