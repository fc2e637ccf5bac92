namespace ObveZa.Basic {
	/// <summary>
	/// 文字列補助
	/// </summary>
	public static class String {
		/// <summary>
		/// 左からlength文字(足りなければ全体)
		/// </summary>
		public static string SubstringLeft(string text, int length) {
			return text.Length <= length ? text : text.Substring(0, length);
		}

		/// <summary>
		/// 右からlength文字(足りなければ全体)
		/// </summary>
		public static string SubstringRight(string text, int length) {
			return text.Length <= length ? text : text.Substring(text.Length - length);
		}

		/// <summary>
		/// 連結
		/// </summary>
		public static string Append(string[] texts) {
			return string.Concat(texts);
		}
	}
}
