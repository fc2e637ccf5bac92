/*
 * Component exposing one inspector-editable ID string, empty by default, without behaviour.
 */
using UnityEngine;

public class GoogleMobileShowInterstitial : MonoBehaviour {

	public string adMobInterstitialID = string.Empty;
}
