/*
 * Only holds a public screen name string; it defines no behavior.
 */
using UnityEngine;

public class GoogleAnalyticsUse : MonoBehaviour {

    public string screenName;

}
