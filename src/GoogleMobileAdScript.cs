/*
 * Component holding two inspector-set ID strings, empty by default, without behaviour.
 */
using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class GoogleMobileAdScript : MonoBehaviour {
	
	public string adMobMediationID = string.Empty;
	public string adMobInterstitialID = string.Empty;
}
