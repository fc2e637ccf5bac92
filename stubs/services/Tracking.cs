// Push (GrowthPush), analytics and Tapjoy stand-ins: each call is printed and nothing is sent.
using UnityEngine;

public static class GrowthPush
{
	public enum Environment { Development, Production }

	/// <summary>
	/// Secret, debug and senderId are ignored and nothing registers with GrowthPush, which uses
	/// them to register the device for push.
	/// </summary>
	public static void Initialize(int applicationId, string secret, Environment environment, bool debug, string senderId)
	{
		Engine.Print("push: register " + applicationId + " " + environment);
	}
	public static void TrackEvent(string name) { Engine.Print("push: event " + name); }
	public static void SetDeviceTags() { Engine.Print("push: device tags"); }
	public static void ClearBadge() { Engine.Print("push: clear badge"); }
	public static void SetTag(string name, string value) { Engine.Print("push: tag " + name + " " + value); }
}

public static class AnalyticsManager
{
	public static void SendScreenView(string screen) { Engine.Print("analytics: screen " + screen); }
	public static void SendEvent(string category, string action, string label)
	{
		Engine.Print("analytics: event " + category + " " + action + " " + label);
	}
}

namespace Cross.Android.Analytics
{
	/// <summary>A button whose tap is reported as an event.</summary>
	public class AnalyticsButton : MonoBehaviour
	{
		public string category = "", action = "", label = "";
		void OnClick() { AnalyticsManager.SendEvent(category, action, label); }
	}
}

namespace Cross
{
	public static class TapjoyPlugin
	{
		public static void GetTapPoints() { Engine.Print("tapjoy: get tap points"); }
	}
}
