/*
 * Wraps one HTTP request made with Unity's WWW, together with its form fields and the actions to
 * run when it ends. The constructor stores the manager, the url, the first success, failure and
 * finally actions, and the initial fields. AddWWWForm and RemoveAtWWWForm then change the post
 * dictionary, and each change rebuilds the WWWForm from the whole dictionary. Start creates the
 * WWW object, clears the parsed JSON and runs ConnectThread as a coroutine on the manager;
 * ConnectThread polls once per frame, sets mode and status, marks isComplete and runs the finally
 * actions. Afterwards GetJson parses the response text with LitJson and keeps the last result
 * together with its type.
 */
namespace ObveZa.MonoBehaviour.WWW.Json
{
	using Basic;

	using UnityEngine;

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Cross;
	using LitJson;

	/// <summary>
	/// WWWオペレーションオブジェクト
	/// </summary>
	public class JsonOperation
	{
		/// <summary>制限時間(秒)</summary>
		public const float TimeLimit = 30.0f;


		/// <summary>WWWクラスオブジェクト</summary>
		public WWW www;

		/// <summary>WWWFormオブジェクト</summary>
		public WWWForm form;


		/// <summary>Url</summary>
		public string url;

		/// <summary>Post</summary>
		public Dictionary<string, string> post;


		/// <summary>オペレーションモード</summary>
		public Mode mode;

		/// <summary>オペレーションステータス</summary>
		public Status status;

		/// <summary>成功時関数</summary>
		public List<Action<JsonOperation>> success;

		/// <summary>失敗時関数</summary>
		public List<Action<JsonOperation>> failure;

		/// <summary>終了時関数</summary>
		public List<Action<JsonOperation>> @finally;
        
		/// <summary>関数実行条件</summary>
		public Func<JsonOperation, bool> addJudge;


		/// <summary>中断フラグ</summary>
		public bool isComplete;

		/// <summary>完了登録フラグ</summary>
		public bool isRegister;


		/// <summary>客の投げた生成JSON</summary>
		public object json;

		/// <summary>客の投げたキャスト用JSON</summary>
		private Type jsonType;


		/// <summary>接続管理クラス</summary>
		private JsonManager manager;
		
		/// <summary>戻り値</summary>
		public object send;



		/// <summary>
		/// JsonOperationコンストラクタ
		/// </summary>
		/// <param name="manager">呼出容器</param>
		/// <param name="url">Url</param>
		/// <param name="success">成功時駆動アクション</param>
		/// <param name="failure">失敗時駆動アクション</param>
		/// <param name="finally">終了時駆動アクション</param>
		/// <param name="parameter">Post</param>
		public JsonOperation(JsonManager manager, string url, Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally, params string[] parameter)
		{
			if(manager == null)
			{
				Debug.Log("JsonManagerの参照がありません。");
				// Returning early leaves manager null, so a later Start only logs and does
				// nothing.
				return;
			}


			if(string.IsNullOrEmpty(url) == true)
			{
				Debug.Log("urlが設定されていません。");
				return;
			}


			this.manager = manager;
			this.url = url;

			if(success != null)
			{
				this.success = new List<Action<JsonOperation>>();
				this.success.Add(success);
			}

			if(failure != null)
			{
				this.failure = new List<Action<JsonOperation>>();
				this.failure.Add(failure);
			}

			if(@finally != null)
			{
				this.@finally = new List<Action<JsonOperation>>();
				this.@finally.Add(@finally);
			}


			// With no parameters the form stays null and Start issues a plain GET; otherwise the
			// fields are merged into post and the form is built from post.
			if(parameter.IsNullOrEmpty() == false)
			{
				DictionaryToWWWForm(ref form, ref post, parameter);
			}
			else
			{
				form = null;
			}
		}


		/// <summary>
		/// 接続開始処理
		/// </summary>
		public void Start()
		{
			if(manager == null)
			{
				Debug.Log("JsonManagerの参照がありません。");
				return;
			}


			// A null form gives a GET request; a built form makes Unity send a POST with those
			// fields.
			if(form == null)
			{
				www = new WWW(url);
			}
			else
			{
				www = new WWW(url, form);
			}

			// Clearing json drops the result that GetJson cached from any earlier run of this
			// operation.
			json = null;
			status = Status.Pending;
			mode = Mode.Connect;

			manager.StartCoroutine(ConnectThread());
		}


		/// <summary>
		/// 関数コレクションを既存のリストにセットして返します
		/// </summary>
		/// <param name="list">既存のリスト</param>
		/// <param name="collection">関数コレクション</param>
		/// <returns>関数リスト</returns>
		private List<Action<JsonOperation>> AddAction(List<Action<JsonOperation>> list, params Action<JsonOperation>[] collection)
		{
			if(collection.IsNullOrEmpty())
			{
				return list;
			}


			// A null or empty list is replaced by a new one so the added actions can be stored; a
			// null or empty collection returns the list untouched, which may still be null.
			if(list.IsNullOrEmpty())
			{
				list = new List<Action<JsonOperation>>();
			}


			for(int i = 0; i < collection.Length; ++i)
			{
				if(collection[i] == null)
				{
					continue;
				}

				list.Add(collection[i]);
			}

			return list;
		}



		/// <summary>
		/// 成功時関数を追加
		/// </summary>
		/// <param name="success">成功時関数</param>
		public void AddSuccess(params Action<JsonOperation>[] success)
		{
			this.success = AddAction(this.success, success);
		}
		
		/// <summary>
		/// 失敗時関数を追加
		/// </summary>
		/// <param name="failure">失敗時関数</param>
		public void AddFailure(params Action<JsonOperation>[] failure)
		{
			this.failure = AddAction(this.failure, failure);
		}

		/// <summary>
		/// 終了時関数を追加
		/// </summary>
		/// <param name="finally">終了時関数</param>
		public void AddFinally(params Action<JsonOperation>[] @finally)
		{
			this.@finally = AddAction(this.@finally, @finally);
		}



		/// <summary>
		/// Postを追加
		/// </summary>
		/// <param name="parameter">Post</param>
		public void AddWWWForm(params string[] parameter)
		{
			if(parameter.IsNullOrEmpty())
			{
				return;
			}

			DictionaryToWWWForm(ref form, ref post, parameter);
		}

		/// <summary>
		/// 指定のPostを削除
		/// </summary>
		/// <param name="parameter"></param>
		public void RemoveAtWWWForm(params string[] parameter)
		{
			if(parameter.IsNullOrEmpty())
			{
				return;
			}


			if(post == null)
			{
				return;
			}


			for(int i = 0; i < parameter.Length; ++i)
			{
				// Empty keys, keys not in post and keys whose value is null are skipped and stay
				// in post.
				if(string.IsNullOrEmpty(parameter[i]) == true || post.ContainsKey(parameter[i]) == false || post[parameter[i]] == null)
				{
					continue;
				}

				post.Remove(parameter[i]);
			}

			// The form is rebuilt from the remaining post entries so removed keys no longer reach
			// the request; the empty key merges nothing back into post.
			DictionaryToWWWForm(ref form, ref post, string.Empty);
		}



		/// <summary>
		/// Dictionaryを解析してWWWForm構造を組みます
		/// </summary>
		/// <param name="form">WWWForm</param>
		/// <param name="post">Dictionary</param>
		/// <param name="paramater">Dictionaryキー</param>
		private void DictionaryToWWWForm(ref WWWForm form, ref Dictionary<string, string> post, params string[] paramater)
		{
			if(paramater.IsNullOrEmpty())
			{
				Debug.Log("formが設定されていません。");
				return;
			}


			// The whole form is rebuilt from post on every call, so fields added earlier stay in
			// the request.
			post = ObveZa.Basic.Collection.CollectionToDictionary(ref post, paramater);
			form = new WWWForm();

			foreach(string key in post.Keys)
			{
				// A null value is sent as an empty field rather than dropped.
				if(post[key] == null)
				{
					form.AddField(key, string.Empty);
				}
				else
				{
                form.AddField(key, post[key]);
				}
			}
		}

		/// <summary>
		/// JSON判定
		/// </summary>
		/// <returns>JSONである場合true</returns>
		public bool IsJson()
		{
			if(www == null)
			{
				return false;
			}

			if(string.IsNullOrEmpty(www.text) == true)
			{
				return false;
			}

			// Only the first and last characters are checked: "{}" passes, while an array such as
			// "[1]" fails.
			if(ObveZa.Basic.String.SubstringLeft(www.text, 1) != "{" || ObveZa.Basic.String.SubstringRight(www.text, 1) != "}")
			{
				return false;
			}

			return true;
		}


		/// <summary>
		/// JSONを指定の型にキャストして返します
		/// </summary>
		/// <typeparam name="T">指定の型</typeparam>
		/// <returns>指定の型にキャストされたJSON</returns>
		public T GetJson<T>()
		{
			if(www == null)
			{
				return default(T);
			}

			// The default is returned while the request is still running, when it has a WWW error,
			// or when its text is empty or not wrapped in braces.
			if(www.isDone == false)
			{
				return default(T);
			}

			if(string.IsNullOrEmpty(www.error) == false)
			{
				return default(T);
			}


			if(string.IsNullOrEmpty(www.text) == true)
			{
				return default(T);
			}

			if(IsJson() == false)
			{
				return default(T);
			}


			// A result cached for the same T is reused; asking for another type parses the text
			// again and replaces the cache.
			if(json != null && jsonType == typeof(T))
			{
				return (T)json;
			}


			Debug.Log(www.text);

			try
			{
				json = JsonMapper.ToObject<T>(www.text);
				jsonType = typeof(T);
			}
			catch(Exception e){
				Debug.Log(e.GetType().Name + ": " + e.Message);
			}


			// If parsing threw, json still holds null or a value parsed for another type, so this
			// test fails and the default is returned.
			if(json is T)
			{
				return (T)json;
			}


			Debug.Log("JSONキャスト失敗 : " + typeof(T).Name);
			return default(T);
		}


		/// <summary>
		/// Json情報をDebug.Logに出力します
		/// </summary>
		public void DebugLog()
		{
			if(www == null)
			{
				Debug.Log("wwwの参照がありません。");
				return;
			}

			Debug.Log(www.url);

			if(string.IsNullOrEmpty(www.error) == true)
			{
				Debug.Log(www.text);
			}
			else
			{
				Debug.Log(www.error);
			}


			if(post == null)
			{
				return;
			}

			foreach(string key in post.Keys)
			{
				Debug.Log(ObveZa.Basic.String.Append(new string[] { key, " : ", post[key] }));
			}
		}




		/// <summary>
		/// WWW接続コルーチン
		/// </summary>
		/// <returns>CoroutineのIEnumerator</returns>
		public IEnumerator ConnectThread()
		{
			// Elapsed time is checked every frame while the request runs; past TimeLimit the request
			// is aborted and ends as a failure with status TimeOut.
			DateTime time = DateTime.Now;  // 開始時点の時刻

			try
			{
				do
				{
					// Yielding first lets at least one frame pass before isDone is read.
					yield return null;

					// Example: a request still running 30.5 seconds after Start is disposed and
					// ends as Failure with TimeOut, and yield break still runs the finally block
					// below.
					if(www.isDone == false && (DateTime.Now - time).TotalSeconds > TimeLimit)
					{
						www.Dispose();
						mode = Mode.Failure;
						status = Status.TimeOut;
						yield break;
					}
				}
				while(www.isDone == false);


				try
				{
					// 接続時間がLimitを超えたら中止する
					TimeSpan span = DateTime.Now - time;
					// A request that is seen finished only after the limit gets status TimeOut,
					// yet can still get mode Success when it has no error, e.g. when it is first
					// seen done at 31 seconds.
					if(span.TotalSeconds > TimeLimit)
					{
						status = Status.TimeOut;
					}


					// On success the status stays Pending unless the time check above changed it.
					if(string.IsNullOrEmpty(www.error))
					{
						mode = Mode.Success;
					}
					else
					{
						mode = Mode.Failure;
						status = Status.WWWError;
					}
				}
				catch(SystemException)
				{
					mode = Mode.Failure;
					status = Status.Error;
				}
			}
			finally
			{
				// Runs on the normal, timeout and error exits alike; only the finally list is
				// executed in this class, and the success and failure lists are not.
				isComplete = true;

				// 終了時リスト
				ActionListExecute(@finally);
			}
		}




		/// <summary>
		/// 関数リストを実行します
		/// </summary>
		/// <param name="action">関数リスト</param>
		private void ActionListExecute(List<Action<JsonOperation>> action)
		{
			if(action.IsNullOrEmpty())
			{
				return;
			}


			// Actions run in insertion order; an exception from one stops the rest of the list and
			// propagates out of the caller.
			for(int i = 0; i < action.Count; ++i)
			{
				if(action[i] == null)
				{
					continue;
				}

				action[i].Invoke(this);
			}
		}




		/// <summary>接続モード</summary>
		public enum Mode
		{
			/// <summary>
			/// None is the default before Start, Connect holds while the request runs, and Success
			/// or Failure is set once ConnectThread ends.
			/// </summary>
			None,
			Connect,
			Success,
			Failure,
		}


		/// <summary>接続時のステータス</summary>
		public enum Status
		{
			/// <summary>
			/// Start sets Pending; ConnectThread may change it to Error, WWWError or TimeOut.
			/// </summary>
			Pending,
			Error,
			WWWError,
			Maintenance,
			ServerError,
			DeficitJson,
			TimeOut,
		}
	}
}
