// Device stand-in: what the game asks the phone (device id, country, language, install referrer,
// the back key, a native log), answered from the settings, and the few facts a phone keeps between
// starts, kept in device.txt in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>The settings (environment variables) and the device's own store.</summary>
static class DeviceStore
{
	static Dictionary<string, string> values;
	static string loadedFrom;

	public static string Setting(string name, string def)
	{
		string v = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(v) ? def : v;
	}
	public static bool Flag(string name, bool def)
	{
		string v = Setting(name, null);
		return v == null ? def : v != "0" && v.ToLowerInvariant() != "false";
	}

	static Dictionary<string, string> Values
	{
		get
		{
			string file = Path.Combine(Application.persistentDataPath, "device.txt");
			if (values == null || loadedFrom != file)
			{
				loadedFrom = file;
				values = File.Exists(file)
					? File.ReadAllLines(file).Where(l => l.Contains('\t')).ToDictionary(l => l.Substring(0, l.IndexOf('\t')), l => l.Substring(l.IndexOf('\t') + 1))
					: new Dictionary<string, string>();
			}
			return values;
		}
	}
	public static string Get(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }
	public static List<string> Keys(string prefix) { return Values.Keys.Where(k => k.StartsWith(prefix)).ToList(); }
	/// <summary>Keeps a value; null forgets it.</summary>
	public static void Set(string key, string value)
	{
		if (value == null) Values.Remove(key); else Values[key] = value.Replace("\n", " ");
		File.WriteAllLines(loadedFrom, values.Select(p => p.Key + "\t" + p.Value));
	}
}

/// <summary>A native debug log.</summary>
public static class LocaleUtil
{
	public static void printNativeIOS(string text) { Engine.Print("log: " + text); }
}

namespace Cross
{
	public static class Utility
	{
		/// <summary>The phone's language is Japanese (GAME_COUNTRY JP).</summary>
		public static bool Japanese { get { return Application.systemLanguage == SystemLanguage.Japanese; } }
		public static string CountryCodeSim { get { return Android.UserData.CountryCode; } }
	}
}

namespace Cross.Android
{
	public static class UserData
	{
		/// <summary>GAME_DEVICE_ID, else an id made once for this data folder.</summary>
		public static string DeviceId
		{
			get
			{
				string id = DeviceStore.Setting("GAME_DEVICE_ID", null) ?? DeviceStore.Get("device_id");
				if (id == null) DeviceStore.Set("device_id", id = Guid.NewGuid().ToString("N").Substring(0, 16));
				return id;
			}
		}
		public static string MacAddress { get { return "02:00:00:00:00:00"; } }
		public static string PackageName { get { return "com.example.game"; } }
		public static string CountryCode { get { return DeviceStore.Setting("GAME_COUNTRY", "US"); } }
	}

	/// <summary>The install referrer: GAME_REFERRER (a type number), none if unset.</summary>
	public static class InstallReferrer
	{
		public static int ReferrerType { get { int t; return int.TryParse(DeviceStore.Setting("GAME_REFERRER", ""), out t) ? t : -1; } }
		/// <summary>The saved type, -1 when none was received or it was reset.</summary>
		public static int LoadType() { return DeviceStore.Get("referrer_reset") != null ? -1 : ReferrerType; }
		/// <summary>The referrer arrives before the first start, so it is never saved later.</summary>
		public static event Action<int> SaveEvent { add { } remove { } }
		public static void ResetType()
		{
			DeviceStore.Set("referrer_reset", "1");
			Engine.Print("referrer: reset");
		}
		public static string LoadUserId() { return UserData.DeviceId; }
	}

	/// <summary>The phone's back key (the host's `key Escape`).</summary>
	public abstract class AndroidButton : MonoBehaviour
	{
		void Update() { if (Input.GetKeyDown(KeyCode.Escape)) Execute(); }
		protected abstract void Execute();
	}
}
