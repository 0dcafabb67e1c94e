// Stand-ins for the four ad services that GameManager calls: each logs what it is asked, and no
// interstitial is available unless a test's own call sets `available`.
using UnityEngine;

public static class AdMob {
	public static void StartAdMob () {
		Debug.Log ("AdMob.StartAdMob");
	}
}

public static class HZInterstitialAd {
	public static bool available;

	public static bool isAvailable (string tag) {
		Debug.Log ("HZInterstitialAd.isAvailable " + tag);
		return available;
	}

	public static void show (string tag) {
		Debug.Log ("HZInterstitialAd.show " + tag);
	}
}

public static class LeadBoltWrapper {
	public static void LoadInterstitial () {
		Debug.Log ("LeadBoltWrapper.LoadInterstitial");
	}
}

namespace ChartboostSDK {

	public class CBLocation {
		public static readonly CBLocation Default = new CBLocation ();

		public override string ToString () {
			return "Default";
		}
	}

	public static class CBExternal {
		public static bool available;

		public static bool hasInterstitial (CBLocation location) {
			Debug.Log ("CBExternal.hasInterstitial " + location);
			return available;
		}

		public static void showInterstitial (CBLocation location) {
			Debug.Log ("CBExternal.showInterstitial " + location);
		}
	}
}
