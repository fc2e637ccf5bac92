using UnityEngine;

namespace ObveZa.MonoBehaviour.WWW.Json {
	/// <summary>
	/// Field names the game posts to its web service, plus a few fixed values. Each key string must
	/// match the server's spelling exactly. If a string is changed, the value goes out under a name
	/// the server does not use.
	/// </summary>
	public static class Post {
		#region WebAPI Parameters
		/// <summary>
		/// ユニティ動作時、デバイスIDクラスから取得出来ないのでここで作る
		/// </summary>
		public const string UNITY_DEVICE_ID = "123456789";
		/// <summary>
		/// Fixed country that goes with the fixed device id above when running inside Unity. Every
		/// such session therefore reports the same device and country.
		/// </summary>
		public const string UNITY_COUNTRY = "JP";
		
		/// <summary>
		/// デバイスID
		/// </summary>
		public const string DeviceID = "device_id";
		public const string CountryCode = "country_code";
		
		/// <summary>
		/// ユーザー名
		/// </summary>
		public const string UserName = "user_name";
		/// <summary>
		/// WAVE数？
		/// </summary>
		public const string UserValue01 = "user_value01";
		
		/// <summary>
		/// 更新日時
		/// </summary>
		public const string Period = "period";
		public const string SortType = "sort_type";
		
		public const string TotalPlaytime = "total_playtime";
		
		// (Int Array)ユーザーステータス情報
		public const string UserState1 = "user_state01";
		/// <summary>
		/// These slots follow one pattern with a two-digit, zero-padded suffix. For example,
		/// UserState7 sends "user_state07".
		/// </summary>
		public const string UserState2 = "user_state02";
		public const string UserState3 = "user_state03";
		public const string UserState4 = "user_state04";
		public const string UserState5 = "user_state05";
		public const string UserState6 = "user_state06";
		public const string UserState7 = "user_state07";
		
		/// <summary>
		/// (bit)実績取得状況
		/// </summary>
		public const string UserAchieve = "user_achieve";
		/// <summary>
		/// (bit)イベント取得状況
		/// </summary>
		public const string UserEvent = "user_event";
		/// <summary>
		/// 所持アイテムセット情報
		/// </summary>
		public const string UserItems = "user_items";
		/// <summary>
		/// プッシュフラグ
		/// </summary>
		public const string PushFlag = "push_flag";
		
		/// <summary>
		/// コメント
		/// </summary>
		public const string Comment = "comment";
		
		/// <summary>
		/// ・１:起動・２:ネット接続・3:閉じる
		/// </summary>
		public const string ActionCategory = "action_category";
		/// <summary>
		/// スコア、購入金額、最終スコア、閉じた種類
		/// </summary>
		public const string ActionState01 = "action_state01";
		public const string ActionState02 = "action_state02";
		public const string ActionState03 = "action_state03";
		
		/// <summary>
		/// 0:全部、1:日、2:週、3:月
		/// </summary>
		public const string DispType = "disp_type";
		
		/// <summary>
		/// アプリバージョン（文字列）
		/// </summary>
		public const string AppVerStr = "app_ver";
		/// <summary>
		/// アプリバージョン
		/// </summary>
		public const string AppVer = "1";
		/// <summary>
		/// アプリバージョン（数値）
		/// </summary>
		public const int AppVerCode = 46;
		
		/// <summary>
		/// アイテム種類
		/// 2：肉、3：餌、4：ケース、5：布
		/// </summary>
		public const string ItemCategory = "item_category";
		/// <summary>
		/// アイテム番号
		/// </summary>
		public const string ItemRank = "item_rank";
		/// <summary>
		/// 使用前数
		/// </summary>
		public const string ItemBefore = "item_before";
		/// <summary>
		/// 使用後数
		/// </summary>
		public const string ItemAfter = "item_after";
		
		/// <summary>
		/// 処理ステータス
		/// 0:ConsumePurchase未実行
		/// 1:OK(レシート振り込み済・詳細記録あり)
		/// 2:OK(レシート振り込み済・ポップアップ済・レシート振り込みメール記録なし)
		/// 3:NG(自動決済処理時のNG)
		/// 4:NG(決済手順にNGあり)
		/// 5:NG(Apple未決済)
		/// 6:NG(Android未決済)
		/// 7:NG(不正リクエスト)
		/// 8:NG(不正レシート)
		/// 9:NG(タイムアウト)
		/// 10:OK(レシート振り込み済・リアル詳細記録あり)
		/// 11:NG(リアルトランザクション失敗)
		/// 12:OK(レシート振り込み済・！ポップアップ済！・レシート振り込みメール記録なし)
		/// 13:NG(レシート取得失敗・ConsumePurchase記録なし)
		/// 14:NG(レシート取得失敗・ConsumePurchase記録あり)
		/// 15:OK(リアルトランザクション成功・レシート振り込み済)
		/// </summary>
		public const string CompleteStatus = "complete_status";
		
		/// <summary>
		/// 購入商品名
		/// </summary>
		public const string PruductId = "pruduct_id";
		/// <summary>
		/// 購入金額
		/// </summary>
		public const string CashValue = "cash_value";
		/// <summary>
		/// 注文番号
		/// </summary>
		public const string OrderNumber = "order_number";
		/// <summary>
		/// レシートデータ
		/// </summary>
		public const string Id = "id";
		
		/// <summary>
		/// アイテムID
		/// </summary>
		public const string ItemId = "item_id";
		/// <summary>
		/// 1:ゴールド、2：ダイヤ
		/// </summary>
		public const string CoinType = "coin_type";
		/// <summary>
		/// 通貨使用種類
		/// 1:餌使用
		/// 2:呼び出し
		/// 3:遊びに行く(アイテムタブ時のみ)
		/// 4:カテゴリー解放
		/// 5:部屋変更
		/// 6：衣服、小物、ベッド購入
		/// </summary>
		public const string CoinUsage = "coin_usage";
		/// <summary>
		/// 使用前数
		/// </summary>
		public const string CoinBefore = "coin_before";
		/// <summary>
		/// 使用後数
		/// </summary>
		public const string CoinAfter = "coin_after";
		/// <summary>
		/// プレゼントID
		/// </summary>
		public const string PresentId = "present_id";
		/// <summary>
		/// イベントID
		/// </summary>
		public const string EventId = "event_id";
		
		/// <summary>
		/// 種別ID
		/// </summary>
		public const string TypeId = "type_id";
		/// <summary>
		/// UserValue1 carries the same key string as UserValue01, so both names post the same
		/// field.
		/// </summary>
		public const string UserValue1 = "user_value01";
		public const string UserValue2 = "user_value02";
		public const string UserValue3 = "user_value03";
		public const string UserValue4 = "user_value04";
		public const string UserValue5 = "user_value05";
		
		/// <summary>
		/// デバイスチェンジリクエストID
		/// </summary>
		public const string InvitationCode = "invitation_code";
		/// <summary>
		/// 引き継ぎコード
		/// </summary>
		public const string ChangeCode = "change_code";
		/// <summary>
		/// 削除フラグ
		/// </summary>
		public const string DeleteFlg = "delete_flg";
		/// <summary>
		/// ネコの慣れ具合
		/// </summary>
		public const string CatState = "cat_state";
		
		/// <summary>
		/// FBID
		/// </summary>
		public const string FacebookId = "facebook_id";
		/// <summary>
		/// Sent alongside FacebookId. The endpoint notes list it as an integer for InsertFacebook
		/// but as a comma-separated list for InsertFBInvitation.
		/// </summary>
		public const string RequestId = "request_id";
		
		/// <summary>
		/// Generic integer slots whose meaning depends on the endpoint. The InsertFacebook notes
		/// give one use of int01.
		/// </summary>
		public const string Int01 = "int01";
		public const string Int02 = "int02";
		public const string Int03 = "int03";
		public const string Int04 = "int04";
		public const string Int05 = "int05";
		
		/// <summary>
		/// Generic string slots, with the same two-digit suffix pattern as the integer slots.
		/// </summary>
		public const string String01 = "string01";
		public const string String02 = "string02";
		public const string String03 = "string03";
		public const string String04 = "string04";
		public const string String05 = "string05";
		
		/// <summary>
		/// フレンド判定(Android/FB)
		/// </summary>
		public const string FBIdentity = "friend_identity";
		
		/// <summary>
		/// 端末にしか分からないデバイスID
		/// </summary>
		public const string DeviceToken = "device_token";
		#endregion
	}
	
	/// <summary>
	/// Endpoint addresses. They are const strings, so code in other assemblies keeps the value it
	/// was compiled with until it is rebuilt.
	/// </summary>
	public static class URL {
		#region WebAPI URL
		/// <summary>
		/// Base for every endpoint below. Each endpoint is joined at compile time, for example Main
		/// + "/user/updateUserStatus". Changing this string moves all of them at once.
		/// </summary>
		public const string Main = "https://service.example/bubble4_2web/rest";
		public const string UpdateUserStatus = Main + "/user/updateUserStatus";
		/// <summary>
		/// ユーザーのスコアを登録します。<br />
		/// ・異常なデータの場合はエラー発生<br />
		/// </summary>
		public const string InsertUserScore = Main + "/battle/insertUserScore";
		/// <summary>
		/// 指定期間のランキングリストをカウントして返します。<br />
		/// </summary>
		public const string LoadRankingList = Main + "/battle/loadRankingList";
		///<summary>
		/// ユーザーのログイン情報を登録します。<br />
		///</summary>
		public const string InsertUserLogin = Main + "/history/insertUserLogin";
		///<summary>
		/// ユーザーのアクション情報を登録します。<br />
		///</summary>
		public const string InsertUserAction = Main + "/history/insertUserAction";
		///<summary>
		/// ユーザーのアクション情報を登録します。<br />
		///</summary>
		public const string InsertUserAction2 = Main + "/history/insertUserAction2";
		///<summary>
		/// ユーザーの広告視聴フラグを返します。<br />
		///</summary>
		public const string LoadAdStatus = Main + "/user/loadAdStatus";
		///<summary>
		/// ユーザーの広告視聴フラグを返します。<br />
		///</summary>
		public const string LoadAdStatusById = Main + "/user/loadAdStatusById";
		public const string LoadIncentiveFlgResource = Main + "/user/loadIncentiveFlgResource";
		///<summary>
		/// 広告表示可能か判定するためのフラグ群を返す
		///</summary>
		public const string UtilFlags = Main + "/user/checkUtil";
		///<summary>
		/// ユーザーの決済情報を登録します。<br />
		///</summary>
		public const string InsertUserPurchase = Main + "/history/insertUserPurchase";
		///<summary>
		/// ユーザーのアイテム行動情報を登録します。<br />
		///</summary>
		public const string InsertUserItems = Main + "/history/insertUserItems";
		///<summary>
		/// 指定期間のランキングリストをカウント
		///</summary>
		public const string LoadStarRankingList = Main + "/battle/loadStarRankingList";
		///<summary>
		/// プレゼント一覧を取得
		///</summary>
		public const string RequestPresentList = Main + "/user/requestPresentList";
		///<summary>
		/// プレゼント受け取り済みを返す
		///</summary>
		public const string RequestPresentHistory = Main + "/user/requestPresentHistory";
		///<summary>
		/// プレゼント受け取り
		///</summary>
		public const string RequestPresentItem = Main + "/user/requestPresentItem";
		///<summary>
		/// サーバー時間取得
		///</summary>
		public const string LoadDateTime = Main + "/battle/loadDateTime";
		
		/// <summary>
		/// 現在開催中のイベントを取得する
		/// </summary>
		public const string LoadCurrentEvent = Main + "/battle/LoadCurrentEvent";
		/// <summary>
		/// イベントの報酬を取得する
		/// </summary>
		public const string LoadEventRewards = Main + "/battle/LoadEventRewards";
		/// <summary>
		/// イベント順位を取得する
		/// </summary>
		public const string LoadEventUserRank = Main + "/battle/LoadEventUserRank";
		/// <summary>
		/// イベントスコア更新
		/// </summary>
		public const string InsertEventUserScore = Main + "/battle/insertEventUserScore";
		
		/// <summary>
		/// ジュエル12Bで取得し、ユーザーのステータスを更新
		/// </summary>
		public const string LoadUserStatusJewel12B = Main + "/user/loadUserStatusJewel12b";
		/// <summary>
		/// ジュエル12Cで取得し、ユーザーのステータスを更新
		/// </summary>
		public const string LoadUserStatusJewel12C = Main + "/user/loadUserStatusJewel12c";
		
		/// <summary>
		/// ネコ情報を更新する
		/// </summary>
		public const string UpdateCatStatus = Main + "/user/updateCatStatus";
		/// <summary>
		/// A separate endpoint from UpdateCatStatus. The two paths differ only by the trailing 2,
		/// so take care to pick the intended one.
		/// </summary>
		public const string UpdateCatStatus2 = Main + "/user/updateCatStatus2";
		/// <summary>
		/// ハウス情報を更新する
		/// </summary>
		public const string UpdateHouseStatus = Main + "/user/updateHouseStatus";
		/// <summary>
		/// エサ皿情報を更新する
		/// </summary>
		public const string UpdateBowlStatus = Main + "/user/updateBowlStatus";
		/// <summary>
		/// フルーツ情報を更新する
		/// </summary>
		public const string UpdateFroolStatus = Main + "/user/updateFroolStatus";
		/// <summary>
		/// 壁掛け情報を更新する
		/// </summary>
		public const string UpdateTrimStatus = Main + "/user/updateTrimStatus";
		/// <summary>
		/// カーテン情報を更新する
		/// </summary>
		public const string UpdateCurtainStatus = Main + "/user/updateCurtainStatus";
		/// <summary>
		/// エサ情報を更新する
		/// </summary>
		public const string UpdateFoodStatus = Main + "/user/updateFoodStatus";
		/// <summary>
		/// 壁紙情報を更新する
		/// </summary>
		public const string UpdateWallStatus = Main + "/user/updateWallStatus";
		/// <summary>
		/// 窓情報を更新する
		/// </summary>
		public const string UpdateWindowStatus = Main + "/user/updateWindowStatus";
		/// <summary>
		/// カーペット情報を更新する
		/// </summary>
		public const string UpdateMatStatus = Main + "/user/updateMatStatus";
		/// <summary>
		/// オモチャ情報を更新する
		/// </summary>
		public const string UpdateDangleStatus = Main + "/user/updateDangleStatus";
		/// <summary>
		/// 猫じゃらし情報を更新する
		/// </summary>
		public const string UpdateToyStatus = Main + "/user/updateToyStatus";
		
		/// <summary>
		/// デバイスチェンジリクエストを取得する
		/// </summary>
		public const string DeviceLoadChangeCode = Main + "/device/loadChangeCode";
		/// <summary>
		/// デバイスチェンジを実行する
		/// </summary>
		public const string DeviceExecuteDeviceChange = Main + "/device/executeDeviceChange";
		
		/// <summary>
		/// ユーザー情報を取得する(決済前)
		/// </summary>
		public const string LoadProductInfo = Main + "/user/loadProductInfo";
		
		///<summary>
		/// インストール経路タイプを取得する
		///</summary>
		public const string LoadAdReferrerType = Main + "/referrer/loadAdReferrerType";
		
		///<summary>
		/// Facebookユーザ情報登録API<br />
		/// Params...パラメータは以下のものを指定<br />
		///	facebook_id = integer<br />
		///	request_id = integer<br />
		///	device_id = String<br />
		///	int01 = integer 板
		///	</summary>
		public const string InsertFacebook = Main + "/facebook/insertFacebook";

		///<summary>
		/// Facebookユーザ情報更新API<br />
		/// Params...パラメータは以下のものを指定<br />
		///	facebook_id = integer<br />
		///	request_id = integer<br />
		///	device_id = String<br />
		///	int01 = integer<br />
		/// </summary>
		public const string UpdateFacebookUser = Main + "/facebook/updateFacebookUser";
		
		///<summary>
		/// FBからのinvitation済みのリストを取得する<br />
		///	device_id = String<br />
		///</summary>
		public const string GetFBAlreadyInvitedIds = Main + "/user/getFBInvitedFriendIdList";
		
		///<summary>
		/// FBへのinvitationを登録する<br />
		/// device_id = String<br />
		/// request_id = integer カンマ区切りのリスト<br />
		///</summary>
		public const string InsertFBInvitation = Main + "/user/insertUserFBInvitation";

		///<summary>
		/// プッシュ通知端末情報登録<br />
		///	device_token = String<br />
		///device_id = String<br />
		///</summary>
		public const string InsertDeviceToken = Main +"/user/updateDeviceTokenStatus";
		
		/// <summary>
		/// This path uses snake_case, and some battle paths start with a capital letter. Paths are
		/// sent exactly as written, so keep each one in the form shown.
		/// </summary>
		public const string CheckNgPurchase =  Main +"/user/check_ng";
		#endregion
	}
}
