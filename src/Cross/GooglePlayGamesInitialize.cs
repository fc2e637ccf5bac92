/*
 * Reports Google Play Games achievements by reflection over the public static fields of
 * GooglePlayGamesAchievementId. A field whose name begins with the kind, followed by a number, is
 * a threshold, and its EnumLabel holds the achievement ID. Every threshold at or below the current
 * count is reported as 100% each time, and nothing happens while the player is logged out.
 */
namespace Cross
{
	using System;
	using System.Reflection;

	/// <summary>
	/// Google Play Games: 実績の達成判定
	/// </summary>
	public static class GooglePlayGamesInitialize
	{
		/// <summary>
		/// クリアしたステージ数が届いた実績を報告します
		/// </summary>
		public static void CheckAchieveStageClear()
		{
			Report("StageClear", SaveData.instance.data.stageStars.Count);
		}

		/// <summary>
		/// レベルが届いた実績を報告します
		/// </summary>
		public static void CheckAchieveLevel()
		{
			Report("Level", SaveData.instance.data.level);
		}

		/// <summary>
		/// 列挙子名の数字がしきい値、ラベルが実績ID。種類は名前の頭で分けます
		/// </summary>
		private static void Report(string kind, int count)
		{
			if (!GooglePlayGamesManager.IsLoggedIn)
			{
				return;
			}

			foreach (FieldInfo field in typeof(global::GooglePlayGamesAchievementId).GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				// Example: a field "StageClear10" has threshold 10 and is reported once 10 or more
				// stages are cleared. Every field starting with the kind must end in digits, or
				// int.Parse throws.
				if (!field.Name.StartsWith(kind) || int.Parse(field.Name.Substring(kind.Length)) > count)
				{
					continue;
				}
				EnumLabel label = (EnumLabel)Attribute.GetCustomAttribute(field, typeof(EnumLabel));
				GooglePlayGamesManager.ReportProgress(label.label, 100.0, null);
			}
		}
	}
}
