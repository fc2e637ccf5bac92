namespace ObveZa.Basic {
	/// <summary>
	/// GameObject補助
	/// </summary>
	public static class GameObject {
		/// <summary>
		/// nullでなければ破棄します
		/// </summary>
		public static void Destroy(UnityEngine.GameObject gameObject) {
			if(gameObject != null) {
				UnityEngine.Object.Destroy(gameObject);
			}
		}
	}
}
