namespace ObveZa.Basic.Data {
	/// <summary>
	/// 保存データ
	/// </summary>
	public static class Serialize {
		/// <summary>
		/// 保存内容を書き出します
		/// </summary>
		public static void Commit() {
			UnityEngine.PlayerPrefs.Save();
		}
	}
}
