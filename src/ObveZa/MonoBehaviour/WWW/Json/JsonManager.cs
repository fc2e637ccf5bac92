/*
 * Creates JsonOperation objects, passing each one the scene's JsonManager instance, and routes
 * each outcome to the success or failure callbacks.
 */
namespace ObveZa.MonoBehaviour.WWW.Json
{
	using System;
	using Basic;

	/// <summary>
	/// WWWオペレーションの生成と、そのコルーチンの容器
	/// </summary>
	public class JsonManager : UnityEngine.MonoBehaviour
	{
		/// <summary>シーンに置かれた容器</summary>
		public static JsonManager instance;

		void Awake()
		{
			// Each Awake overwrites instance, so the last container to wake is the one used;
			// calling Create before any Awake passes null.
			instance = this;
		}

		/// <summary>
		/// オペレーションを生成します。終了時には、成功なら成功時関数、それ以外は失敗時関数、続いて終了時関数を実行します
		/// </summary>
		public static JsonOperation Create(string url, Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally, params string[] parameter)
		{
			JsonOperation operation = new JsonOperation(instance, url, success, failure, null, parameter);
			operation.AddFinally(Dispatch, @finally);
			return operation;
		}

		public static JsonOperation Create(string url, Action<JsonOperation> success, params string[] parameter)
		{
			return Create(url, success, null, null, parameter);
		}

		public static JsonOperation Create(string url, params string[] parameter)
		{
			return Create(url, null, null, null, parameter);
		}

		static void Dispatch(JsonOperation operation)
		{
			// Any mode other than Success, not only an explicit failure, runs the failure list.
			// Null or empty lists do nothing, and null entries are skipped.
			var list = operation.mode == JsonOperation.Mode.Success ? operation.success : operation.failure;
			if(list.IsNullOrEmpty())
			{
				return;
			}

			for(int i = 0; i < list.Count; ++i)
			{
				if(list[i] != null)
				{
					list[i].Invoke(operation);
				}
			}
		}
	}
}
