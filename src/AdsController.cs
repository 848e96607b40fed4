/*
 * Initialises AdMob with one unit ID and wires interstitial loading to display, so ShowAd only
 * requests a load and the loaded event shows the ad.
 */
using UnityEngine;
using SA.Common.Pattern;

public class AdsController : MonoBehaviour {

	private string adUnitId = "YOUR_ADMOB_AD_UNIT_ID";

	private void Start() {
		Singleton<AndroidAdMobController>.Instance.Init (adUnitId);
		Singleton<AndroidAdMobController>.Instance.SetInterstisialsUnitID (adUnitId);

		Singleton<AndroidAdMobController>.Instance.OnInterstitialLoaded += ShowInterstitialAd;
	}

	public void ShowAd() {
		// Other platforms do nothing.
		if (Application.platform == RuntimePlatform.Android ) {
			Singleton<AndroidAdMobController>.Instance.LoadInterstitialAd ();
		}
	}

	private void ShowInterstitialAd() {
		Singleton<AndroidAdMobController>.Instance.ShowInterstitialAd();
	}

}
