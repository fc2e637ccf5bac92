/*
 * Records a LINE send on the game server through a request built from URL.Main plus a fixed path.
 * The caller's success, failure and finally callbacks receive the JsonOperation.
 */
namespace Cross
{
	using System;
	using ObveZa.MonoBehaviour.WWW.Json;

	/// <summary>
	/// LINE送信のサーバー記録
	/// </summary>
	public static class LineService
	{
		/// <summary>送信記録API(今日の同じ種類の送信回数を返します)</summary>
		public const string SendMessageURL = URL.Main + "/line/sendMessage";

		/// <summary>
		/// 送信を記録します。成功時の結果は UtilityJsonObject {count}
		/// </summary>
		public static void SendMessage(string deviceId, int type, Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally)
		{
			// The type is sent as its decimal string next to the device ID, and the request starts
			// immediately.
			JsonManager.Create(SendMessageURL, success, failure, @finally, Post.DeviceID, deviceId, Post.TypeId, type.ToString()).Start();
		}
	}
}
