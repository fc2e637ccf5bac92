namespace Cross
{
	/// <summary>
	/// AppRequestボタン
	/// </summary>
	public class FacebookAppRequestButton : UnityEngine.MonoBehaviour
	{
		/// <summary>投稿完了時実行コールバック</summary>
		private static System.Action<FBResult> callbackEvent;



		/// <summary>
		/// 投稿完了時実行コールバック
		/// </summary>
		public static System.Action<FBResult> CallbackEvent
		{
			private get
			{
				return callbackEvent;
			}

			set
			{
				// Removing before adding keeps each handler registered once however often it is
				// assigned.
				callbackEvent -= value;
				callbackEvent += value;
			}
		}




		/// <summary>
		/// ボタン入力時呼出関数
		/// </summary>
		private void OnClick()
		{
			// The callback is passed as an instance method, so the shared static handlers run once
			// per completed request.
			FacebookManager.AppRequest(Callback);
		}


		/// <summary>
		/// 招待処理終了時実行コールバック
		/// </summary>
		/// <param name="result">FBResult</param>
		protected void Callback(FBResult result)
		{
			UnityEngine.Debug.Log("AppRequestButton.Callback");

			//実行関数が存在するか確認
			if (CallbackEvent != null)
			{
				//関数をすべて実行
				CallbackEvent(result);
			}
		}
	}
}
