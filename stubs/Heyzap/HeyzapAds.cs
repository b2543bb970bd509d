// Stand-in for the Heyzap ad SDK (not available here): no ad service, it only records the calls.

public static class HeyzapAds {
	public const int FLAG_NO_OPTIONS = 0;

	// Set once start has been called.
	public static bool Started;

	public static void start(string publisher_id, int flags) {
		Started = true;
	}
}

public static class HZInterstitialAd {
	// How many interstitials were asked for; none is shown.
	public static int Shows;

	public static void show(string tag) {
		Shows++;
	}
}
