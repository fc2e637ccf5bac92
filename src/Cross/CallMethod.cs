/*
 * A serializable deferred call: it names a target GameObject, a method name and an optional string
 * argument, and sends them through Unity's SendMessage when Call or Send is invoked. Other windows
 * keep lists of these as success or close callbacks.
 */
namespace Cross
{
	using UnityEngine;

	/// <summary>
	/// 後から呼ぶメソッド(対象オブジェクトへのSendMessage)
	/// </summary>
	[System.Serializable]
	public class CallMethod
	{
		/// <summary>送信先</summary>
		public GameObject target;

		/// <summary>メソッド名</summary>
		public string methodName;

		/// <summary>引数(空なら引数なしで送信)</summary>
		public string param;


		public CallMethod(GameObject target, string methodName) : this(target, methodName, null)
		{
		}

		public CallMethod(GameObject target, string methodName, string param)
		{
			this.target = target;
			this.methodName = methodName;
			this.param = param;
		}


		/// <summary>
		/// 送信します
		/// </summary>
		public void Call()
		{
			// With no target or no method name, the call does nothing.
			if(target == null || string.IsNullOrEmpty(methodName))
			{
				return;
			}

			if(string.IsNullOrEmpty(param))
			{
				// DontRequireReceiver means a target without that method is skipped silently
				// instead of logging an error.
				target.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				target.SendMessage(methodName, param, SendMessageOptions.DontRequireReceiver);
			}
		}

		public void Send()
		{
			Call();
		}
	}
}
