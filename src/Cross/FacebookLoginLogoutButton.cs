/*
 * Drives a combined login and logout button that shows the listed objects only while FB.IsLoggedIn
 * is true, the reverse of FacebookLoginButton. Switch is registered with FacebookManager's init,
 * login and logout notifications and is also applied on enable. A click passes the opposite of the
 * current state to FacebookManager.SetActive with Callback. Callback refreshes the objects and,
 * after a login, runs the callbacks held in the class-wide static list.
 */
namespace Cross
{
	using System.Collections.Generic;
	using ObveZa.MonoBehaviour.WWW.Json;
	using ObveZa.Basic;

	/// <summary>
	/// ログイン・ログアウトボタン
	/// </summary>
	public class FacebookLoginLogoutButton : UnityEngine.MonoBehaviour
	{
		/// <summary>コールバック関数リスト</summary>
		protected static List<System.Action<FBResult>> callbackList;


		/// <summary>主に切り替わるオブジェクトリスト</summary>
		public List<UnityEngine.GameObject> loginActiveOffList;



		/// <summary>
		/// コンポーネント有効化関数
		/// </summary>
		private void OnEnable()
		{
			FacebookManager.InitCompleteExecuteAndRegister(Switch);
			FacebookManager.LoginCompleteRegister((fbr) => Switch());
			FacebookManager.LogoutCompleteRegister(Switch);

			Switch();
		}


		/// <summary>
		/// ボタン入力時呼出関数
		/// </summary>
		private void OnClick()
		{
			FacebookManager.SetActive(!UnityEngine.FB.IsLoggedIn, Callback);
		}




		/// <summary>
		/// 主切り替えオブジェクト切替関数
		/// </summary>
		private void Switch()
		{
			if(loginActiveOffList == null || loginActiveOffList.Count <= 0)
			{
				return;
			}


			for(int i = 0, max = loginActiveOffList.Count; i < max; ++i)
			{
				if(loginActiveOffList[i] == null)
				{
					continue;
				}

				loginActiveOffList[i].SetActive(UnityEngine.FB.IsLoggedIn);
			}
		}


		/// <summary>
		/// ログイン処理終了時実行コールバック
		/// </summary>
		/// <param name="result">FBResult</param>
		private void Callback(FBResult result)
		{
			Switch();


			if(UnityEngine.FB.IsLoggedIn == false)
			{
				return;
			}
			// Registered callbacks run only when this instance has at least one entry in
			// loginActiveOffList.
			if (loginActiveOffList == null || loginActiveOffList.Count <= 0)
			{
				return;
			}


			//登録コールバック関数実行
			if(callbackList != null && callbackList.Count > 0)
			{
				//nullの参照を抹消
				for(int i = callbackList.Count - 1; i >= 0; --i)
				{
					// Backward order keeps RemoveAt from skipping entries, and null callbacks are
					// removed for good.
					if(callbackList[i] == null)
					{
						callbackList.RemoveAt(i);
					}
				}


				if(callbackList.Count >= 1)
				{
					//関数をすべて実行
					for(int i = 0, imax = callbackList.Count; i < imax; ++i)
					{
						// An exception in one callback is logged and the callbacks after it still
						// run.
						try
						{
							callbackList[i].Invoke(result);
						}
						catch (System.Exception e)
						{
							UnityEngine.Debug.LogException(e);
						}
					}
				}
			}
		}


		/// <summary>
		/// ログイン処理終了時実行登録・発行コールバック
		/// </summary>
		/// <param name="callback">コールバック</param>
		public static void CallbackAddRegister(System.Action<FBResult> callback)
		{
			if(callback == null)
			{
				return;
			}


			if(callbackList == null)
			{
				// Created on first registration; entries are not deduplicated, so registering the
				// same callback twice runs it twice.
				callbackList = new List<System.Action<FBResult>>();
			}

			callbackList.Add(callback);
		}
	}
}
