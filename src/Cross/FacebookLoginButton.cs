/*
 * Keeps a set of objects in step with the Facebook login state and runs follow-up work after a
 * login from this button. Switch is registered with FacebookManager's init, login and logout
 * notifications, and it activates the listed objects only while FB.IsLoggedIn is false. A click
 * passes the opposite state to FacebookManager.SetActive along with Callback. Callback refreshes
 * the objects and, when logged in, runs the class-wide static callbacks, a one-time reward and
 * successMethodList.
 */
namespace Cross
{
	using System.Collections.Generic;
	using UnityEngine;
	using ObveZa.MonoBehaviour.WWW.Json;
	using ObveZa.Basic;

	/// <summary>
	/// ログインボタン
	/// </summary>
	public class FacebookLoginButton : UnityEngine.MonoBehaviour
	{
		/// <summary>コールバック関数リスト</summary>
		protected static List<System.Action<FBResult>> callbackList;


		/// <summary>主に切り替わるオブジェクトリスト</summary>
		public List<UnityEngine.GameObject> loginActiveOffList;

		/// <summary>ログイン成功時に呼ぶメソッド</summary>
		public List<CallMethod>  successMethodList = new List<CallMethod>();



		/// <summary>
		/// コンポーネント有効化関数
		/// </summary>
		private void OnEnable()
		{
			FacebookManager.InitCompleteExecuteAndRegister(Switch);
			FacebookManager.LoginCompleteRegister((fbr) => Switch());
			FacebookManager.LogoutCompleteRegister(Switch);

			// Also applied at once so the objects match the current state before any notification
			// arrives.
			Switch();
		}


		/// <summary>
		/// ボタン入力時呼出関数
		/// </summary>
		private void OnClick()
		{
			// Passes true while logged out and false while logged in.
			FacebookManager.SetActive(!UnityEngine.FB.IsLoggedIn, Callback);
		}



		/// <summary>
		/// 主切り替えオブジェクト切替関数
		/// </summary>
		private void Switch()
		{
			if (loginActiveOffList != null && loginActiveOffList.Count > 0)
			{
				for (int i = 0, max = loginActiveOffList.Count; i < max; ++i)
				{
					if (loginActiveOffList[i] == null)
					{
						continue;
					}

					loginActiveOffList[i].SetActive(!UnityEngine.FB.IsLoggedIn);
				}
			}
		}


		/// <summary>
		/// ログイン処理終了時実行コールバック
		/// </summary>
		/// <param name="result">FBResult</param>
		private void Callback(FBResult result)
		{
			Switch();

			if (UnityEngine.FB.IsLoggedIn == false)
			{
				return;
			}


			//登録コールバック関数実行
			if (callbackList != null && callbackList.Count > 0)
			{
				//nullの参照を抹消
				for (int i = callbackList.Count - 1; i >= 0; --i)
				{
					// Walking backward keeps RemoveAt from shifting entries that have not been
					// checked yet.
					if (callbackList[i] == null)
					{
						callbackList.RemoveAt(i);
					}
				}


				// The count is read once, so a callback registered while this loop runs waits for
				// a later login.
				if (callbackList.Count >= 1)
				{
					//関数をすべて実行
					for (int i = 0, imax = callbackList.Count; i < imax; ++i)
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

			if (SaveData.instance.data.facebookFirstLogin == 0 && !MainManager.instance.LoadUserStatusFirst)
			{
				// The flag goes from 0 to 1 and is saved, so the three diamonds are granted once:
				// 10 becomes 13, and later logins leave the total alone.
				SaveData.instance.data.facebookFirstLogin = 1;
				SaveData.instance.data.diamondPoint += 3;
				SaveData.instance.Save();
			}

			for (int i = 0; i < successMethodList.Count; ++i)
			{
				if (successMethodList[i] == null)
				{
					continue;
				}

				successMethodList[i].Call();
			}
		}


		/// <summary>
		/// ログイン処理終了時実行登録・発行コールバック
		/// </summary>
		/// <param name="callback">コールバック</param>
		public static void CallbackAddRegister(System.Action<FBResult> callback)
		{
			if (callback == null)
			{
				return;
			}


			if (callbackList == null)
			{
				callbackList = new List<System.Action<FBResult>>();
			}

			callbackList.Add(callback);
		}
	}
}
