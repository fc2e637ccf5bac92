// Facebook SDK stand-in and the SDK-facing part of the Cross Facebook wrapper: sign-in answers with
// a local user (kept in the data folder), requests and posts are printed and answered at once.
// Friends are FACEBOOK_FRIENDS (comma list, default friend1,friend2).
using System;
using System.Linq;
using UnityEngine;

public class FBResult
{
	public string Text { get; private set; }
	public string Error { get; private set; }
	public FBResult(string text, string error = null) { Text = text; Error = error; }
}

namespace Facebook
{
	public enum HttpMethod { GET }
}

namespace UnityEngine
{
	public static class FB
	{
		public static string AppId { get { return "local"; } }
		public static string UserId { get { return DeviceStore.Get("facebook_user") ?? ""; } }
		public static bool IsLoggedIn { get { return UserId != ""; } }

		internal static string[] Friends
		{
			get { return DeviceStore.Setting("FACEBOOK_FRIENDS", "friend1,friend2").Split(',').Select(s => s.Trim()).Where(s => s != "").ToArray(); }
		}

		public static void Init(Action onInitComplete, Action<bool> onHideUnity, string authResponse)
		{
			Engine.Print("facebook: init");
			if (onInitComplete != null) onInitComplete();
		}

		public static void Login(string scope, Action<FBResult> callback)
		{
			DeviceStore.Set("facebook_user", "fb_" + Cross.Android.UserData.DeviceId);
			Engine.Print("facebook: login " + UserId);
			if (callback != null) callback(new FBResult("{\"is_logged_in\":true,\"user_id\":\"" + UserId + "\"}"));
		}

		public static void Logout()
		{
			DeviceStore.Set("facebook_user", null);
			Engine.Print("facebook: logout");
		}

		public static void API(string query, Facebook.HttpMethod method, Action<FBResult> callback)
		{
			Engine.Print("facebook: api " + method + " " + query);
			string data = string.Join(",", Friends.Select(f => "{\"id\":\"" + f + "\",\"name\":\"" + f + "\"}"));
			if (callback != null) callback(new FBResult("{\"data\":[" + data + "]}"));
		}
	}
}

namespace Cross
{
	/// <summary>The SDK-facing part; the game's own part (the daily invite filter) is beside the game's code.</summary>
	public static partial class FacebookManager
	{
		static Action<FBResult> loginComplete;
		static Action logoutComplete;
		static int requests;

		public static string DeviceId { get { return Android.UserData.DeviceId; } }

		/// <summary>The SDK is ready from the start, so the callback runs at once.</summary>
		public static void InitCompleteExecuteAndRegister(Action callback) { callback(); }
		public static void LoginCompleteRegister(Action<FBResult> callback) { loginComplete += callback; }
		public static void LogoutCompleteRegister(Action callback) { logoutComplete += callback; }

		/// <summary>Logs in (true) or out (false).</summary>
		public static void SetActive(bool login, Action<FBResult> callback)
		{
			if (login)
			{
				FB.Login("public_profile", result =>
				{
					if (loginComplete != null) loginComplete(result);
					if (callback != null) callback(result);
				});
				return;
			}
			FB.Logout();
			if (logoutComplete != null) logoutComplete();
			if (callback != null) callback(new FBResult("{}"));
		}

		/// <summary>The request dialog sends to every friend in FACEBOOK_FRIENDS.</summary>
		public static void AppRequest(Action<FBResult> callback)
		{
			string[] to = FB.Friends;
			Engine.Print("facebook: app request to " + string.Join(",", to));
			if (callback != null) callback(new FBResult("{\"request\":\"" + ++requests + "\",\"to\":[" + string.Join(",", to.Select(f => "\"" + f + "\"")) + "]}"));
		}

		public static void Feed(string name, string description, string imageUrl, Action<FBResult> callback)
		{
			Engine.Print("facebook: feed " + name + " | " + description + " | " + imageUrl);
			if (callback != null) callback(new FBResult("{\"id\":\"" + FB.UserId + "_" + ++requests + "\"}"));
		}
	}
}
