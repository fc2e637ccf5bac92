// Ad network stand-in: every ad is loaded at once and shown as a blank ad that closes as watched;
// a line is printed for each.
using System;
using UnityEngine;
using Cross.Assets;

namespace Cross.Assets
{
	/// <summary>The ad table the manager loads.</summary>
	public class AdTable : ScriptableObject { }
}

namespace Cross.Android.Ad
{
	public static class AdManager
	{
		public static bool IsLoaded { get { return true; } }
		/// <summary>Raised when the table has loaded; it is loaded from the start, so never later.</summary>
		public static event Action<AdTable> StartExecute { add { } remove { } }
	}

	public class AdController : MonoBehaviour
	{
		public enum AdType { Banner, Interstitial, Rectangle, Dialog }

		[Serializable] public class AdStatus { public string string01 = "", string02 = ""; }
		[Serializable] public class DialogButton { public string text = ""; }
		[Serializable] public class AlertDialog { public DialogButton neutralButton = new DialogButton(); }

		public AdType adType = AdType.Interstitial;
		/// <summary>The dialog ad's link (string01) and its label (string02).</summary>
		public AdStatus Status;
		public AlertDialog alertDialogJapanese, alertDialogEnglish;

		bool loaded;
		public bool IsLoaded { get { return loaded; } }

		public void Load()
		{
			if (loaded) return;
			loaded = true;
			Engine.Print("ad: " + name + " loaded");
		}

		public void Play(bool show = true)
		{
			Load();
			if (show) Show();
		}

		public void Play(Action<bool> onClosed)
		{
			Load();
			Show(onClosed);
		}

		/// <summary>A banner stays up until Close; the others close at once, watched.</summary>
		public void Show(Action<bool> onClosed = null)
		{
			Load();
			bool stays = adType == AdType.Banner || adType == AdType.Rectangle;
			Engine.Print("ad: " + name + " " + adType + (stays ? " shown" : " shown and watched"));
			if (onClosed != null) onClosed(true);
		}

		public void Close() { Engine.Print("ad: " + name + " closed"); }
	}
}
