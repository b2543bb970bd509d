/*
 * Starts the Heyzap SDK on Awake in initialize mode, or shows the default interstitial at random
 * on Start in interstitial mode.
 */
using UnityEngine;

public class HZAds : MonoBehaviour {
	public enum HZAdMode {
		hzInitialize,
		hzInterstitial,	
		hzBanner,
		hzVideo
	};
	
	public string publisher_id;
	public HZAdMode mode = HZAdMode.hzInterstitial;
	public float Probability = 0.3f;
	
	void Awake () {
		if(mode == HZAdMode.hzInitialize) {
			HeyzapAds.start(publisher_id, HeyzapAds.FLAG_NO_OPTIONS);
		}
	}
	
	void Start () {
		// Probability 0 never shows an ad; 0.3 shows one on about three Starts in ten.
		if(Random.Range(0f, 1f) < Probability) {
			switch (mode) {
			case HZAdMode.hzInterstitial:
				HZInterstitialAd.show("default");
				break;
			}
		}
	}
	
	void Update () {
	}
	
}
