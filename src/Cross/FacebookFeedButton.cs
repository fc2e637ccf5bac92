namespace Cross
{
	/// <summary>
	/// Feedボタン
	/// </summary>
	public class FacebookFeedButton : UnityEngine.MonoBehaviour
	{
		/// <summary>投稿リンク名</summary>
		public string linkName;

		/// <summary>投稿詳細文</summary>
		public string linkDescription;

		/// <summary>投稿画像URL</summary>
		public string imageUrl;



		/// <summary>
		/// ボタン入力時呼出関数
		/// </summary>
		private void OnClick()
		{
			// The callback only logs; the result of the post is not passed on.
			FacebookManager.Feed(linkName, linkDescription, imageUrl, Callback);
		}




		/// <summary>
		/// 投稿終了時実行コールバック
		/// </summary>
		/// <param name="result">FBResult</param>
		private void Callback(FBResult result)
		{
			UnityEngine.Debug.Log("FacebookFeedButton.Callback");
		}
	}
}
