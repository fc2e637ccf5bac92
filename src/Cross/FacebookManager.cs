/*
 * Filters a Facebook invite result down to recipients not yet counted today. The reply JSON's "to"
 * array is compared with a comma-joined ID list kept in PlayerPrefs together with the date it
 * belongs to. That list is reset when the day changes and saved back with the new IDs, so each ID
 * is returned at most once per day.
 */
namespace Cross
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using LitJson;

	/// <summary>
	/// Facebook: 招待結果の判定
	/// </summary>
	public static partial class FacebookManager
	{
		private const string RequestDateKey = "FacebookRequestDate";
		private const string RequestUserKey = "FacebookRequestUser";

		/// <summary>
		/// 招待結果のうち、今日まだ招待していない相手のID(一日に一人一回)
		/// </summary>
		public static List<string> AppDailyUniqueValidRequestUser(FBResult result)
		{
			List<string> list = new List<string>();
			if (result == null || !string.IsNullOrEmpty(result.Error) || string.IsNullOrEmpty(result.Text))
			{
				return list;
			}

			JsonData json = JsonMapper.ToObject(result.Text);
			if (!json.IsObject || !json.ContainsKey("to") || !json["to"].IsArray)
			{
				return list;
			}

			string today = DateTime.Now.ToString("yyyyMMdd");
			// A new local date clears yesterday's list before any check is made.
			if (PlayerPrefs.GetString(RequestDateKey) != today)
			{
				PlayerPrefs.SetString(RequestDateKey, today);
				PlayerPrefs.SetString(RequestUserKey, string.Empty);
			}
			List<string> requested = new List<string>(PlayerPrefs.GetString(RequestUserKey).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));

			for (int i = 0; i < json["to"].Count; i++)
			{
				string id = json["to"][i].ToString();
				// Empty IDs and IDs already seen are skipped. Because new IDs join requested at
				// once, a repeated ID within the same result is also returned only once. Example:
				// stored "a,b" and "to" [b, c] return [c] and store "a,b,c".
				if (string.IsNullOrEmpty(id) || requested.Contains(id))
				{
					continue;
				}
				requested.Add(id);
				list.Add(id);
			}
			PlayerPrefs.SetString(RequestUserKey, string.Join(",", requested.ToArray()));
			return list;
		}
	}
}
