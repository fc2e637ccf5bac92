/*
 * Static wrappers that each build a JsonOperation through JsonManager.Create and start it at once.
 * Post field names and values are passed as alternating strings, and results arrive only through
 * the given callbacks.
 */
using System;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// ゲームサーバーへの問い合わせ。各関数は Post のフィールド名で URL へ送信を開始します
/// </summary>
public static class Service
{
	/// <summary>
	/// サーバーに保存されたユーザーステータスを読み込みます
	/// </summary>
	public static void LoadUserStatusJewel12C(Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally, string deviceId)
	{
		// Only the device id is posted; the success, failure and finally callbacks pass unchanged
		// to JsonManager.Create.
		JsonManager.Create(URL.LoadUserStatusJewel12C, success, failure, @finally, Post.DeviceID, deviceId).Start();
	}

	/// <summary>
	/// 削除フラグを戻します
	/// </summary>
	public static void UpdateUserStatusDeleteFlg(Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally, string deviceId)
	{
		// Posts to the same URL as UpdateUserStatus, but sends only the device id and DeleteFlg
		// set to "0".
		JsonManager.Create(URL.UpdateUserStatus, success, failure, @finally, Post.DeviceID, deviceId, Post.DeleteFlg, "0").Start();
	}

	/// <summary>
	/// ユーザーステータスを更新します
	/// </summary>
	public static void UpdateUserStatus(Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally,
		string appVer, string deviceId, string country, string userName, int stageCount, double playTime, int endressScore, int starTotal,
		int level, int tapJoyPoints, string userAchieve, string userEvent, string userItems, bool notificationFlag, string countryCodeSim)
	{
		// Every value is sent as text. playTime is cast to long, which drops fractions so 125.9
		// seconds becomes "125", and notificationFlag becomes "1" or "0".
		JsonManager.Create(URL.UpdateUserStatus, success, failure, @finally,
			Post.AppVerStr, appVer,
			Post.DeviceID, deviceId,
			Post.CountryCode, country,
			Post.UserName, userName,
			Post.UserState1, stageCount.ToString(),
			Post.UserState2, ((long)playTime).ToString(),
			Post.UserState3, endressScore.ToString(),
			Post.UserState4, starTotal.ToString(),
			Post.UserState5, level.ToString(),
			Post.UserState6, tapJoyPoints.ToString(),
			Post.UserAchieve, userAchieve,
			Post.UserEvent, userEvent,
			Post.UserItems, userItems,
			Post.PushFlag, notificationFlag ? "1" : "0",
			Post.UserState7, countryCodeSim).Start();
	}

	/// <summary>
	/// 引き継ぎコードを発行します
	/// </summary>
	public static void DeviceLoadChangeCode(Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally, string deviceId)
	{
		JsonManager.Create(URL.DeviceLoadChangeCode, success, failure, @finally, Post.DeviceID, deviceId).Start();
	}

	/// <summary>
	/// 招待コードと引き継ぎコードで引き継ぎを実行します
	/// </summary>
	public static void DeviceExecuteDeviceChange(Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally, string deviceId, string invitationCode, string changeCode)
	{
		// Sends the device id with both codes in one request; the server's reply reaches only the
		// callbacks.
		JsonManager.Create(URL.DeviceExecuteDeviceChange, success, failure, @finally, Post.DeviceID, deviceId, Post.InvitationCode, invitationCode, Post.ChangeCode, changeCode).Start();
	}
}
