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
		/// 列挙子の値がしきい値、ラベルが実績ID。StageClear30とLevel30は同じ値なので名前で分けます
		/// </summary>
		private static void Report(string kind, int count)
		{
			if (!GooglePlayGamesManager.IsLoggedIn)
			{
				return;
			}

			foreach (FieldInfo field in typeof(global::GooglePlayGamesAchievementId).GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				if (!field.Name.StartsWith(kind) || (int)field.GetValue(null) > count)
				{
					continue;
				}
				EnumLabel label = (EnumLabel)Attribute.GetCustomAttribute(field, typeof(EnumLabel));
				GooglePlayGamesManager.ReportProgress(label.label, 100.0, null);
			}
		}
	}
}
