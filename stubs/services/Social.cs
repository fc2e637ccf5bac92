// LINE, Twitter and Play Games stand-ins: the apps count as installed unless LINE_INSTALLED or
// TWITTER_INSTALLED is 0; a send or tweet is printed and answered as done; Play Games sign-in
// answers with a local player, kept in the data folder.
using System;
using UnityEngine;

namespace Cross.Android
{
	public static class LineManager
	{
		public static bool IsExistApplication { get { return DeviceStore.Flag("LINE_INSTALLED", true); } }

		/// <summary>Opens LINE with the text, then sends callbackMethod to target.</summary>
		public static void SendMessage(string text, GameObject target, string callbackMethod)
		{
			if (!IsExistApplication) { Engine.Print("line: not installed"); return; }
			Engine.Print("line: send " + (text ?? "").Replace("\n", "\\n"));
			if (target != null) target.SendMessage(callbackMethod);
		}
	}

	/// <summary>A button that sends its message to LINE; LineResult comes back to its object.</summary>
	public class LineSendMessageButton : MonoBehaviour
	{
		public string message = "";
		protected void OnClick() { LineManager.SendMessage(message, gameObject, "LineResult"); }
	}

	public static class TwitterManager
	{
		public static bool IsExistApplication { get { return DeviceStore.Flag("TWITTER_INSTALLED", true); } }

		/// <summary>Opens the tweet screen with the text, then sends callbackMethod to target.</summary>
		public static void Tweet(string text, GameObject target, string callbackMethod)
		{
			if (!IsExistApplication) { Engine.Print("twitter: not installed"); return; }
			Engine.Print("twitter: tweet " + (text ?? "").Replace("\n", "\\n"));
			if (target != null) target.SendMessage(callbackMethod);
		}
	}
}

namespace Cross
{
	public static class GooglePlayGamesManager
	{
		public static bool IsLoggedIn { get { return DeviceStore.Get("playgames_user") != null; } }

		public static void Login(Action<bool> callback)
		{
			DeviceStore.Set("playgames_user", "player_" + Android.UserData.DeviceId);
			Engine.Print("playgames: login " + DeviceStore.Get("playgames_user"));
			if (callback != null) callback(true);
		}

		/// <summary>Reports an achievement's progress (100: unlocked); refused while signed out.</summary>
		public static void ReportProgress(string achievementId, double progress, Action<bool> callback)
		{
			Engine.Print("playgames: achievement " + achievementId + " " + progress + (IsLoggedIn ? "" : " refused, signed out"));
			if (callback != null) callback(IsLoggedIn);
		}
	}
}
