/*
 * Sends an invite record (device, Facebook ID, request ID and incentive type as Int01) to the game
 * server and starts the request with no result callback.
 */
namespace Cross
{
	using ObveZa.MonoBehaviour.WWW.Json;

	/// <summary>
	/// Facebookのサーバー記録
	/// </summary>
	public static class FacebookService
	{
		/// <summary>
		/// 招待を記録します
		/// </summary>
		public static void Invite(string deviceId, string facebookId, int incentiveType, string requestId)
		{
			JsonManager.Create(URL.InsertFacebook, Post.DeviceID, deviceId, Post.FacebookId, facebookId, Post.RequestId, requestId, Post.Int01, incentiveType.ToString()).Start();
		}
	}
}
