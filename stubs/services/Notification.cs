// Android local notifications stand-in: the schedule is kept as the phone keeps its alarms (in the
// data folder) and each change is printed; nothing is shown.
using UnityEngine;

namespace Cross.Android
{
	public static class Notification
	{
		public class Parameter
		{
			public int id;
			public string ticker, title, text;
			/// <summary>Milliseconds from now; time repeats it every so many ms (0: once).</summary>
			public long when, time;
			public Parameter(int id, string ticker, string title, string text, long when)
			{
				this.id = id; this.ticker = ticker; this.title = title; this.text = text; this.when = when;
			}
		}

		public static void SetNotificationSchedule(int id, string ticker, string title, string text, long when, long time = 0)
		{
			string line = "notification: schedule " + id + " in " + when / 1000 + " s" + (time > 0 ? " every " + time / 1000 + " s" : "") + ": " + title + ": " + text;
			DeviceStore.Set("notification." + id, line);
			Engine.Print(line);
		}

		public static void CancelNotificationSchedule(int id)
		{
			if (DeviceStore.Get("notification." + id) == null) return;
			DeviceStore.Set("notification." + id, null);
			Engine.Print("notification: cancel " + id);
		}

		public static void CancelNotificationAll()
		{
			foreach (string key in DeviceStore.Keys("notification.")) CancelNotificationSchedule(int.Parse(key.Substring(13)));
		}
	}
}
