/*
 * Starts GrowthPush push services once per process, then sets a "PushNotification" tag from the
 * saved notification setting.
 */
using UnityEngine;
using System;

public class GrowthPushComponent : MonoBehaviour {
	[SerializeField]
	private int applicationId;
	[SerializeField]
	private string secret;
	[SerializeField]
	private string senderId;
	[SerializeField]
	private bool debug;
	private bool lateUpdate = true;
	/// <summary>
	/// Static, so only the first instance's Awake initializes GrowthPush; instances created later
	/// skip it.
	/// </summary>
	private static bool awake = true;
	void Awake () {
		if (awake) {
			awake = false;
			// debug picks the Development environment and is also passed on as GrowthPush's debug
			// flag.
			GrowthPush.Initialize (applicationId, secret, debug ? GrowthPush.Environment.Development : GrowthPush.Environment.Production, debug, senderId);
			GrowthPush.TrackEvent ("Launch");
			GrowthPush.SetDeviceTags ();
			GrowthPush.ClearBadge ();
		}
	}

	void LateUpdate () {
		// Per instance, the tag is pushed once, on the first LateUpdate.
		if (lateUpdate) {
            lateUpdate = false;
            ChangeNotificationFlag();
		}
    }

    /// <summary>
    /// プッシュ通知の設定拒否
    /// </summary>
    public static void ChangeNotificationFlag() {
        if ( SaveData.instance == null ) { return; }
        // A true notificationFlag sends OFF and false sends ON; nothing is sent while
        // SaveData.instance is null.
        if ( SaveData.instance.data.notificationFlag ) {
            GrowthPush.SetTag( "PushNotification" , "OFF" );
        }
        else {
            GrowthPush.SetTag( "PushNotification" , "ON" );
        }
    }
}
