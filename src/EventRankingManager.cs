/*
 * Runs the event screen. On start it asks the server for the current event. From the reply it
 * unlocks or locks the event buttons, sets the shared static stage settings and opens the Gift
 * tab. The ranking, reward and how-to tabs each hide the others and fill their windows, either
 * from a web request or from the cached event reply. A "Loading..." message window stays up while
 * a request runs, and error messages close on the next click. Each frame, the ranking rows are
 * recycled as the panel scrolls, so a fixed set of rows can show a longer list.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

public class EventRankingManager : MonoBehaviour {
	/// <summary>
	/// Vertical spacing between ranking rows. It is negative, so each later row is placed lower.
	/// </summary>
	private const float indexHeight = -90;
	/// <summary>
	/// Caps how many ranking rows are created. Entries past this are shown by recycling rows in
	/// Switch.
	/// </summary>
	private const int RankMax = 20;
	public const int EventBlockTotal = 9;
	/// <summary>
	/// Scratch vector for editing a row's localPosition, which cannot be changed one component at a
	/// time.
	/// </summary>
	private Vector3 vecTemp;

	public MessageWindow eventWindow;
	public UISprite howToTabSprite;
	public UISprite howToTabLabelSprite;
	public UISprite giftTabSprite;
	public UISprite giftTabLabelSprite;
	public UISprite rankTabSprite;
	public UISprite rankTabLabelSprite;
	public RankingIndex indexOriginal;
	public RankingIndex indexSelf;
	public GameObject rankingButton;
	public RankListEvent rankList;
	/// <summary>
	/// Rows cloned from indexOriginal. CreateIndexList rebuilds them and Switch repositions and
	/// relabels them.
	/// </summary>
	private List<RankingIndex> indexList = new List<RankingIndex>();
	private int rankNum;
	public MessageWindow rankingWindow;
	/// <summary>
	/// Set to -1 when the reply has no self entry. Values of 0 or below are shown as out of range.
	/// </summary>
	public int selfRank = -1;
	public UILabel selfRankLabel;
	public GameObject messageWindow;
	public UILabel messageText;
	public GameObject touchFillter;

	/// <summary>
	/// JSON shape of the LoadEventUserRank reply: the player's own entry plus the ranked list.
	/// </summary>
	[System.Serializable]
	public class RankListEvent{
		public SelfRank SelfUserRankDto;
		public EventUserRankList[] EventUserRankDtoList;

		[System.Serializable]
		public class SelfRank{
			public string deviceId;
			public int userRank;
			public string userName;
			public string countryCode;
			public string updateDatetime;
			public int userValue;
		}

		[System.Serializable]
		public class EventUserRankList{
			public string deviceId;
			public int userRank;
			public string userName;
			public string countryCode;
			public string updateDatetime;
			public int userValue;
		}
	}

	public EventInformation EventInfo;

	public static int CurrentScore;

	/// <summary>
	/// JSON shape of the LoadCurrentEvent reply. EventInfoBean is preferred over EventInfoBean2 in
	/// CheckEventSuccess.
	/// </summary>
	[System.Serializable]
	public class EventInformation{
		public EventInfoDto EventInfoBean;
		public EventInfoDto EventInfoBean2;
		public int eventUserValue01;
		public int isTtlStart;
		public string marketURL;
		public string marketURLiOS;

		[System.Serializable]
		public class EventInfoDto{
			public int eventId;
			public string eventName;
			public int rankingType01;
			public int rankingType02;
			public int rankingType03;
			public string eventStartDatetime;
			public string eventEndDatetime;
			public string ttlStartDatetime;
			public string ttlEndDatetime;
			public string description01;
			public string description02;
			public string description03;
			public int rewardFlag;
			public int activeFlag;

			public string eventNameEn;
			public string description01En;
			public string description02En;
			public string description03En;
			/// <summary>
			/// These defaults are used when the reply leaves the fields out. CheckEventSuccess
			/// copies them into the stage statics and clamps them there.
			/// </summary>
			public int eventState01 = 9;
			public int eventState02 = 9;
			public int eventState03 = 60;
			public int eventState04 = 5;
		}
	}

	public GameObject informationWindow;
	public UILabel informationLabel;

	public static bool OldMapEventFlag;
	public static int EventDataNo;

	/// <summary>
	/// Static, so the last reward list loaded stays available across instances.
	/// </summary>
	public static EventReward eventReward;

	/// <summary>
	/// JSON shape of the LoadEventRewards reply, used both for the Gift tab and for the old map
	/// event check.
	/// </summary>
	[System.Serializable]
	public class EventReward{
		public EventRewardDto[] EventRewardBeanList;

		[System.Serializable]
		public class EventRewardDto{
			public int id;
			public string eventId;
			public int rankingCatId;
			public int rankingStatus01;
			public int ptNeededStart;
			public int ptNeededEnd;
			public int presentCatId;
			public int presentId;
			public int presentVolume;
			public string description;
			public string descriptionEn;
		}
	}

	public GameObject rewardWindow;
	public RewardIndex rewardIndexOriginal;
	private List<RewardIndex> rewardIndexList = new List<RewardIndex>();
	public MessageWindow versionUpWindow;
	public UILabel updateText;
	/// <summary>
	/// Set when an old map event cannot be joined. UpdateEventButton opens the version-up window
	/// once, the next time the event window is open.
	/// </summary>
	private bool versionUpFlag;
	private string marketURL;

	/// <summary>
	/// Distance one row moves when Switch wraps a row from the top of the list to the bottom, or
	/// back.
	/// </summary>
	private Vector3 offset = new Vector3(0f, indexHeight, 0f);
	[SerializeField] private UIPanel panel;
	[SerializeField] private GameObject limitTop;
	[SerializeField] private GameObject limitBottom;
	/// <summary>
	/// Index in EventUserRankDtoList of the entry shown in the topmost row. Each wrap moves it by
	/// one.
	/// </summary>
	private int topIndex;
	/// <summary>
	/// Panel position from the previous frame. Switch compares against it to tell the scroll
	/// direction.
	/// </summary>
	private Vector3 oldPnaelPosition = new Vector3();
	private Vector2 clipOffset;
	/// <summary>
	/// Holds -1 while no event is active. The ranking and reward loaders refuse to send a request
	/// while it is negative.
	/// </summary>
	public static int EventId = -1;
	public static int EventStageWidth = 9;
	public static int EventStageHeight = 9;
	public static int EventStageTime = 60;
	public static int EventBlockColorTotal = 5;
	/// <summary>
	/// False from the moment a score upload starts until its success callback runs.
	/// CheckEventSuccess resends the saved score while it is false.
	/// </summary>
	public static bool SaveSuccess = true;
	/// <summary>
	/// Vertical spacing between reward rows. They go downward from the template.
	/// </summary>
	private const float rewardIndexHeight = 105;
	public BoxCollider eventButtonCollider;
	public UISprite eventButtonLockSprite;
	public GameObject playEventButtonLock;
	public BreathMove playEventButtonBreathMove;
	public BoxCollider playEventButtonCollider;
	/// <summary>
	/// True keeps the play button locked. CheckEventSuccess clears it once the event's play period
	/// has started (isTtlStart not 0).
	/// </summary>
	private bool eventPlayLock = true;
	/// <summary>
	/// Stage number of an old map event, taken from rankingType03. A value above 1 forces the
	/// version-up path.
	/// </summary>
	private int eventStageNo = -1;
	public GameObject baloon;
	public UILabel baloonLabel;
	/// <summary>
	/// Event reply cached by CheckEventSuccess. The how-to tab reads it instead of sending a new
	/// request.
	/// </summary>
	private EventInformation eventInfoCheck;
	private EventInformation.EventInfoDto eventInfoDto;
	public static bool AccumulationEventFlag;
	private const string EventBaloonFlagKey = "EventBaloonFlagKey";
	/// <summary>
	/// True until the stored value equals the current EventId. Setting it to true records the
	/// current EventId, so the getter then returns false. Setting it to false does nothing.
	/// </summary>
	public static bool EventBaloonFlag{
		get{ return !(PlayerPrefs.GetInt(EventBaloonFlagKey, 0) == EventId); }
		set{ if(value)PlayerPrefs.SetInt(EventBaloonFlagKey, EventId); }
	}

	private enum TabMode{
		HowTo,Star,Gift,Max,
	}

	/// <summary>
	/// Starts at Max, so the first SwitchTab call for any tab always runs.
	/// </summary>
	private TabMode tabMode = TabMode.Max;

	/// <summary>
	/// Hides the reward template and the message window before the event request, so the request's
	/// callbacks find the UI in a known state.
	/// </summary>
	private void Start(){
		StartTab();
		StartMessageWindow();
		CheckEvent();
	}

	/// <summary>
	/// The message window, event button and row recycling are all polled every frame.
	/// </summary>
	private void Update(){
		UpdateMessageWindow();
		UpdateEventButton();
		Switch();
	}

	/// <summary>
	/// Old rows are destroyed first, so calling this again after a reload does not stack duplicate
	/// rows.
	/// </summary>
	public void CreateIndexList(){
		for(int i = 0; i < indexList.Count; i++){
			ObveZa.Basic.GameObject.Destroy(indexList[i].gameObject);
		}
		indexList.Clear();

		// The template has to be active when it is cloned, or the clones start inactive. It is
		// hidden again at the end.
		if(!indexOriginal.gameObject.activeSelf){
			indexOriginal.gameObject.SetActive(true);
		}

		// Replaces the stored array with only the non-null, non-zero entries. Switch and its index
		// math then work on this filtered list too.
		rankList.EventUserRankDtoList = System.Array.FindAll(rankList.EventUserRankDtoList, rank => rank != null && rank.userValue != 0);
		rankNum = rankList.EventUserRankDtoList.Length;
		// For example, 35 entries create 20 rows. Switch shows the other 15 by recycling rows.
		if(rankNum > RankMax){
			rankNum = RankMax;
		}
		for(int i = 0; i < rankNum; i++){
			if(rankList.EventUserRankDtoList[i].userValue == 0){
				continue;
			}
			GameObject gameObject = GameObject.Instantiate(indexOriginal.gameObject) as GameObject;
			gameObject.transform.parent = indexOriginal.transform.parent;
			gameObject.transform.localPosition = indexOriginal.transform.localPosition;
			gameObject.transform.localScale = indexOriginal.transform.localScale;
			indexList.Add(gameObject.GetComponent<RankingIndex>());

			if(rankList.EventUserRankDtoList[i] != null){
				indexList[i].name = "Index_" + i;
				indexList[i].playerName.text = rankList.EventUserRankDtoList[i].userName;
				indexList[i].rank.text = (i + 1).ToString() + "th";
				indexList[i].date.text = rankList.EventUserRankDtoList[i].updateDatetime;
				indexList[i].point.text = rankList.EventUserRankDtoList[i].userValue.ToString() + "";
				indexList[i].country.text = rankList.EventUserRankDtoList[i].countryCode;
				indexList[i].countrySprite.spriteName = rankList.EventUserRankDtoList[i].countryCode.ToUpper();
			}
			vecTemp = indexList[i].transform.localPosition;
			// Row i is placed i times -90 below the template. For example, the fourth row (i = 3)
			// sits 270 units lower.
			vecTemp.y = indexOriginal.transform.localPosition.y + i * indexHeight;
			indexList[i].transform.localPosition = vecTemp;
		}
		// A self entry with a deviceId counts as ranked and shows its server data. The self row is
		// hidden in both branches.
		if(rankList.SelfUserRankDto != null && rankList.SelfUserRankDto.deviceId != null){
			indexSelf.playerName.text = rankList.SelfUserRankDto.userName;
			indexSelf.rank.text = rankList.SelfUserRankDto.userRank <= 0?"":(rankList.SelfUserRankDto.userRank + "th");
			indexSelf.date.text = rankList.SelfUserRankDto.updateDatetime;
			indexSelf.point.text = rankList.SelfUserRankDto.userValue.ToString() + "";
			indexSelf.country.text = rankList.SelfUserRankDto.countryCode;
			indexSelf.countrySprite.spriteName = rankList.SelfUserRankDto.countryCode.ToUpper();
			indexSelf.gameObject.SetActive(false);
		}else{
			// Without server data, the name comes from the reply if there is one, and otherwise
			// from save data. The score falls back to CurrentScore.
			indexSelf.playerName.text = rankList.SelfUserRankDto != null ? rankList.SelfUserRankDto.userName : SaveData.instance.data.userName;
			indexSelf.rank.text = "";
			indexSelf.date.text = "";
			indexSelf.point.text = "" + CurrentScore;
			indexSelf.country.text = "";
			indexSelf.gameObject.SetActive(false);
		}

		// Hidden so the template does not show among the clones.
		indexOriginal.gameObject.SetActive(false);
	}

	private void StartTab(){
		rewardIndexOriginal.gameObject.SetActive(false);
	}

	/// <summary>
	/// ボタン押下時の切り替え処理
	/// </summary>
	/// <param name="tabName">タブ名.</param>
	private void SwitchTab(string tabName){
		// Each case returns early when its tab is already selected, so a repeated tap sends no new
		// request. Star is the exception: it reloads whenever the ranking window is closed.
		switch(tabName){
		case "HowTo" :
			if(tabMode == TabMode.HowTo)return;
			tabMode = TabMode.HowTo;
			hideOtherTab(howToTabSprite.gameObject);
			// Passing null works because the how-to text is built from the event reply cached by
			// CheckEventSuccess, not from the argument.
			LoadWebDataInformationSuccess(null);
			break;
		case "Star" :
			if(tabMode == TabMode.Star && rankingWindow && rankingWindow.openFlag)return;
			tabMode = TabMode.Star;
			hideOtherTab(rankTabSprite.gameObject);
			// Resets the scroll and topIndex before reloading, so recycled rows restart at entry
			// 0.
			InitPanel();
			LoadWebDataStar();
			break;
		case "Gift" :
			if(tabMode == TabMode.Gift)return;
			tabMode = TabMode.Gift;
			hideOtherTab(giftTabSprite.gameObject);
			LoadWebDataReward();
			break;
		default :
			break;
		}
	}

	/// <summary>
	/// 渡されたオブジェクト以外のタブと表示物を非アクティブにする
	/// </summary>
	/// <param name="mainObject">Main object.</param>
	private void hideOtherTab(GameObject mainObject){
		// Grays every tab except the chosen one and hides that tab's window. The ranking tab is
		// handled only by closing its window through openFlag.
		if(mainObject != howToTabSprite.gameObject){
			howToTabSprite.color = Color.gray;
			howToTabLabelSprite.color = Color.gray;
			if(informationWindow){
				informationWindow.SetActive(false);
			}
		}else{
			howToTabSprite.color = Color.white;
			howToTabLabelSprite.color = Color.white;
		}
		if(mainObject != rankTabSprite.gameObject){
			if(rankingWindow){
				rankingWindow.openFlag = false;
			}
		}
		if(mainObject != giftTabSprite.gameObject){
			giftTabSprite.color = Color.gray;
			giftTabLabelSprite.color = Color.gray;
			if(rewardWindow){
				rewardWindow.SetActive(false);
			}
		}else{
			giftTabSprite.color = Color.white;
			giftTabLabelSprite.color = Color.white;
		}
	}

	/// <summary>
	/// 3.スター賞
	/// </summary>
	private void LoadWebDataStar(){
		// Without an active event it just closes the message window and sends no request.
		if (EventId < 0){
			LoadWebDataFailure(null);
			return;
		}
		// Webリクエスト
		JsonOperation jsonOperation = JsonManager.Create("https://game-api.example/rest/battle/LoadEventUserRank", LoadWebDataSuccess, LoadWebDataFailure, null, "device_id", Global.deviceId, "event_id", EventId.ToString(), "type_id", "1");
		jsonOperation.Start();
		// The touch filter is turned on, so a click cannot dismiss the loading message before the
		// reply arrives.
		OpenMessageWindow("Loading...", true);
	}

	/// <summary>
	/// Loads the web data success.
	/// </summary>
	/// <param name="jo">Jo.</param>
	private void LoadWebDataSuccess(JsonOperation jo){
		// A reply that does not parse as RankListEvent goes to the failure path, which only closes
		// the message window.
		if (jo.GetJson<RankListEvent>() == null){
			LoadWebDataFailure(jo);
			return;
		}

		rankList = jo.GetJson<RankListEvent>();

		// The [2222FF] markup colors the rank text. A rank of 0 or below is shown as out of range
		// in both languages.
		selfRank = rankList.SelfUserRankDto != null ? rankList.SelfUserRankDto.userRank : -1;
		if (MainManager.instance.GetLanguageIsJapanese(false)){
			if (selfRank > 0){
				selfRankLabel.text = "現在の順位 : [2222FF]" + selfRank + "位";
			}else{
				selfRankLabel.text = "現在の順位 : [2222FF]圏外";
			}
		}else{
			if (selfRank > 0){
				selfRankLabel.text = "Your rank : [2222FF]" + selfRank;
			}else{
				selfRankLabel.text = "Your rank : [2222FF]out of range";
			}
		}
		// The window opens before the rows are built, and the loading message closes last.
		if(rankingWindow){
			rankingWindow.openFlag = true;
		}
		CreateIndexList();
		CloseMessageWindow();
	}

	/// <summary>
	/// Loads the web data failure.
	/// </summary>
	/// <param name="jo">Jo.</param>
	private void LoadWebDataFailure(JsonOperation jo){
		CloseMessageWindow();
	}

	//================================================
	// メッセージウィンドウ
	//================================================

	private void StartMessageWindow(){
		CloseMessageWindow();
	}

	/// <summary>
	/// メッセージウィンドウの更新
	/// </summary>
	private void UpdateMessageWindow(){
		// Only messages opened with the filter off (the error messages) close on a mouse-up. While
		// the filter is active, clicks are ignored.
		if(!touchFillter.activeSelf){
			if(Input.GetMouseButtonUp(0)){
				CloseMessageWindow();
			}
		}
	}

	/// <summary>
	/// メッセージウィンドウを開く
	/// </summary>
	private void OpenMessageWindow(string message, bool fillterFlag){
		messageWindow.SetActive(true);
		// Passing true blocks click-to-close. Passing false lets the next click close the message.
		touchFillter.SetActive(fillterFlag);
		messageText.text = message;
	}

	/// <summary>
	/// メッセージウィンドウを閉じる
	/// </summary>
	private void CloseMessageWindow(){
		messageWindow.SetActive(false);
		// Turns the filter back on, so UpdateMessageWindow stays idle while no message is shown.
		touchFillter.SetActive(true);
	}

	/// <summary>
	/// イベント情報の取得
	/// </summary>
	private void LoadWebDataInformation(){
		// Webリクエスト
		JsonOperation jsonOperation = JsonManager.Create("https://game-api.example/rest/battle/LoadCurrentEvent", LoadWebDataInformationSuccess, LoadWebDataInformationFailure, null, "device_id", Global.deviceId);
		jsonOperation.Start();
		OpenMessageWindow("Loading...", true);
	}
	/// <summary>
	/// Loads the web data success.
	/// </summary>
	/// <param name="jo">Jo.</param>
	private void LoadWebDataInformationSuccess(JsonOperation jo){
		// 取得失敗
		if (eventInfoCheck == null){
			return;
		}
		// If the cached reply is missing, the method returns before this line, so any loading
		// message stays open.
		CloseMessageWindow();
		if (eventInfoDto == null){
			return;
		}
		if (MainManager.instance.GetLanguageIsJapanese(false)){
			// A section heading is added only when its description is non-null. A null description
			// itself adds nothing to the text, but the blank lines after it are still added.
			informationLabel.text = eventInfoDto.eventName + "\n\n◆イベント期間:\n" + 
				eventInfoDto.ttlStartDatetime + " ～ " + eventInfoDto.ttlEndDatetime + "\n\n" + 
				(eventInfoDto.description01 == null?"":"◆説明:\n") + eventInfoDto.description01 + "\n\n" +
				(eventInfoDto.description02 == null?"":"◆ルール:\n") + eventInfoDto.description02 + "\n\n" +
				(eventInfoDto.description03 == null?"":"◆注意事項:\n") + eventInfoDto.description03 + "\n\n";
		}else{
			informationLabel.text = eventInfoDto.eventNameEn + "\n\nEvent period:\n" + 
				eventInfoDto.ttlStartDatetime + " ～ " + eventInfoDto.ttlEndDatetime + "\n\n" + 
				(eventInfoDto.description01En == null?"":"◆Information:\n") + eventInfoDto.description01En + "\n\n" +
				(eventInfoDto.description02En == null?"":"◆Rule:\n") + eventInfoDto.description02En + "\n\n" +
				(eventInfoDto.description03En == null?"":"◆Notes:\n") + eventInfoDto.description03En + "\n\n";
		}
		if (!informationWindow.activeSelf){
			informationWindow.SetActive(true);
		}
	}

	/// <summary>
	/// Loads the web data failure.
	/// </summary>
	/// <param name="jo">Jo.</param>
	private void LoadWebDataInformationFailure(JsonOperation jo){
		OpenMessageWindow("Network error", false);
		// A tab's mode is set before its load starts, so this call returns at once and does not
		// request again.
		SwitchTab("HowTo");
	}

	/// <summary>
	/// イベント報酬一覧の取得
	/// </summary>
	private void LoadWebDataReward(){
		if (EventId < 0){
			LoadWebDataRewardFailure(null);
			return;
		}

		// Old reward rows are destroyed before the request, so the list stays empty while loading
		// and after a failure.
		for(int i = 0; i < rewardIndexList.Count; i++){
			Destroy(rewardIndexList[i].gameObject);
		}
		rewardIndexList.Clear();

		// Webリクエスト
		JsonOperation jsonOperation = JsonManager.Create("https://game-api.example/rest/battle/LoadEventRewards", LoadWebDataRewardSuccess, LoadWebDataRewardFailure, null, "device_id", Global.deviceId, "event_id", EventId.ToString());
		jsonOperation.Start();
		OpenMessageWindow("Loading...", true);
	}
	/// <summary>
	/// Loads the web data reward success.
	/// </summary>
	/// <param name="jo">Jo.</param>
	private void LoadWebDataRewardSuccess(JsonOperation jo){
		if (jo.GetJson<EventReward>() == null){
			LoadWebDataRewardFailure(jo);
			return;
		}
		eventReward = jo.GetJson<EventReward>();
		// The reply is stored in the static eventReward before the rows are built from it.
		CloseMessageWindow();
		CreateRewardIndex(eventReward);
		if (!rewardWindow.activeSelf){
			rewardWindow.SetActive(true);
		}
	}

	/// <summary>
	/// Loads the web data reward failure.
	/// </summary>
	/// <param name="jo">Jo.</param>
	private void LoadWebDataRewardFailure(JsonOperation jo){
		OpenMessageWindow("Network error", false);
		// When this follows a Gift load, tabMode is already Gift, so the call returns without
		// loading again.
		SwitchTab("Gift");
	}

	// 旧タイプのマップイベントは並列で処理する
	private void LoadWebDataRewardOldMapEvent(){
		if (EventId < 0){
			LoadWebDataRewardFailure(null);
			return;
		}

		for(int i = 0; i < rewardIndexList.Count; i++){
			Destroy(rewardIndexList[i].gameObject);
		}
		rewardIndexList.Clear();

		// Webリクエスト
		JsonOperation jsonOperation = JsonManager.Create("https://game-api.example/rest/battle/LoadEventRewards", LoadWebDataRewardSuccessOldMapEvent, LoadWebDataRewardFailureOldMapEvent, null, "device_id", Global.deviceId, "event_id", EventId.ToString());
		// No loading message is shown, since this check runs alongside the event setup rather than
		// on a tab press.
		jsonOperation.Start();
	}
	/// <summary>
	/// Loads the web data reward success.
	/// </summary>
	/// <param name="jo">Jo.</param>
	private void LoadWebDataRewardSuccessOldMapEvent(JsonOperation jo){
		if (jo.GetJson<EventReward>() == null){
			return;
		}
		eventReward = jo.GetJson<EventReward>();
		bool playLock = true;
		// An empty or missing reward list clears playLock. So does any reward with presentId of 0
		// or below, or a Cat-category reward with presentId above 1.
		if (eventReward.EventRewardBeanList == null || eventReward.EventRewardBeanList.Length <= 0){
			playLock = false;
		}else{
			for (int i = 0, num = eventReward.EventRewardBeanList.Length; i < num; i++){
				if (eventReward.EventRewardBeanList[i] == null){
					continue;
				}
				if ((eventReward.EventRewardBeanList[i].presentCatId == (int)BuyDiamondWindow.Category.Cat && eventReward.EventRewardBeanList[i].presentId > 1) || eventReward.EventRewardBeanList[i].presentId <= 0){
					playLock = false;
					break;
				}
			}
		}
		// For example, rankingType03 = 2 gives eventStageNo 2, which clears playLock whatever the
		// rewards are.
		if (eventStageNo > 1){
			playLock = false;
		}
		// The play button unlocks only when every check passed and the event's play period has
		// started.
		if (playLock){
			playEventButtonLock.SetActive(eventPlayLock);
			playEventButtonBreathMove.enabled = !eventPlayLock;
			playEventButtonCollider.enabled = !eventPlayLock;
		}else{
			// When the event is playable but the checks failed, the button stays locked and a
			// version-up prompt is queued instead.
			if (!eventPlayLock){
				versionUpWindow.text = MainManager.instance.GetLanguageIsJapanese(false) ? "アプリのバージョンが\n古いので参加できません。" : "Please update \nto the latest version.";
				updateText.text = MainManager.instance.GetLanguageIsJapanese(false) ? "更新する" : "Update";
				versionUpFlag = true;
			}
		}
	}

	private void LoadWebDataRewardFailureOldMapEvent(JsonOperation jo){

	}

	/// <summary>
	/// アプリマーケットを開く
	/// </summary>
	private void SendAppMarket(){
		Application.OpenURL(marketURL);
	}

	/// <summary>
	/// 報酬を表示する
	/// </summary>
	/// <param name="data">Data.</param>
	private void CreateRewardIndex(EventReward data){
		string details = string.Empty;
		string details2 = string.Empty;
		// Old map events label rewards by stage cleared. Other events label them by a rank range.
		if (OldMapEventFlag){
			details = MainManager.instance.GetLanguageIsJapanese(false) ? "ステージ" : "Stage ";
			details2 = MainManager.instance.GetLanguageIsJapanese(false) ? "クリア" : " Clear";
		}else{
			details = MainManager.instance.GetLanguageIsJapanese(false) ? string.Empty : "Rank.";
			details2 = MainManager.instance.GetLanguageIsJapanese(false) ? "位" : string.Empty;
		}
		for (int i = 0; data.EventRewardBeanList != null && i < data.EventRewardBeanList.Length; i++){
			RewardIndex rewardIndex = Instantiate(rewardIndexOriginal) as RewardIndex;
			rewardIndex.transform.parent = rewardIndexOriginal.transform.parent;
			rewardIndex.transform.localScale = rewardIndexOriginal.transform.localScale;
			// Each new row is placed 105 units below the previous one. The third row (count 2)
			// sits 210 below the template.
			rewardIndex.transform.localPosition = rewardIndexOriginal.transform.localPosition + Vector3.down * rewardIndexHeight * rewardIndexList.Count;
			// Clones of the template start inactive because StartTab hid the template, so each one
			// is activated here.
			rewardIndex.gameObject.SetActive(true);
			rewardIndex.id = data.EventRewardBeanList[i].id;
			rewardIndex.presentType = data.EventRewardBeanList[i].presentCatId;
			rewardIndex.presentId = data.EventRewardBeanList[i].presentId;
			rewardIndex.elementVolume = data.EventRewardBeanList[i].presentVolume;
			rewardIndex.getCountLabel.text = rewardIndex.elementVolume.ToString();
			if (OldMapEventFlag){
				// For example, ptNeededEnd 5 in English gives "Stage 5 Clear".
				rewardIndex.getRankLabel.text = details + data.EventRewardBeanList[i].ptNeededEnd + details2;
			}else{
				// For example, ptNeededStart 1 and ptNeededEnd 3 give "Rank.1 ～ 3" in English and
				// "1位 ～ 3位" in Japanese.
				rewardIndex.getRankLabel.text = details + data.EventRewardBeanList[i].ptNeededStart + details2 + " ～ " + data.EventRewardBeanList[i].ptNeededEnd + details2;
			}
			if (MainManager.instance.GetLanguageIsJapanese(false)){
				rewardIndex.itemNameLabel.text = data.EventRewardBeanList[i].description;
			}else{
				rewardIndex.itemNameLabel.text = data.EventRewardBeanList[i].descriptionEn;
			}

			BuyDiamondWindow.SetSpriteName(rewardIndex.icon, (BuyDiamondWindow.Category)rewardIndex.presentType, rewardIndex.presentId);
			// An empty sprite name after SetSpriteName means the reward had no matching icon, so
			// NotSupport changes the row's icon and label instead.
			if (string.IsNullOrEmpty(rewardIndex.icon.spriteName)){
				BuyDiamondWindow.NotSupport(rewardIndex.icon, rewardIndex.itemNameLabel);
			}

			// Rewards whose rankingStatus01 is -1 get a black icon.
			if (data.EventRewardBeanList[i].rankingStatus01 == -1){
				rewardIndex.icon.color = Color.black;
			}
			rewardIndexList.Add(rewardIndex);
		}
	}
	
	private void Switch(){
		// Does nothing until a ranking has loaded, rows exist and the panel and limit markers are
		// set.
		if(rankList.EventUserRankDtoList == null || indexList == null || indexList.Count <= 0 || panel == null || limitTop == null || limitBottom == null){
			return;
		}
		// The panel's localPosition change since the last frame gives the scroll direction. A
		// positive y change means the panel moved up.
		Vector3 moveDirection = panel.transform.localPosition - oldPnaelPosition;
		oldPnaelPosition = panel.transform.localPosition;
		if(moveDirection.y == 0){
			return;
		}
		RankingIndex[] sortWork = new RankingIndex[indexList.Count];
		for (int i = 0, num = indexList.Count; i < num; i++){
			if (indexList[i] == null){
				continue;
			}
			// If any row is inactive, the whole pass is skipped.
			if (!indexList[i].gameObject.activeSelf){
				return;
			}
			sortWork[i] = indexList[i];
		}
		// 最上段最下段で切り替えするオブジェクトを取得
		for(int i = 0, num = indexList.Count; i < num; i++){
			GameObject topObject = null;
			GameObject bottomObject = null;
			// Scans all rows for the highest and lowest by localPosition.y. This repeats once per
			// row, so several rows can wrap in one frame.
			for(int j = 0, num2 = indexList.Count; j < num2; j++){
				if(indexList[j] == null){
					continue;
				}
				if(topObject == null || topObject.transform.localPosition.y < indexList[j].transform.localPosition.y){
					topObject = indexList[j].gameObject;
				}
				if(bottomObject == null || bottomObject.transform.localPosition.y > indexList[j].transform.localPosition.y){
					bottomObject = indexList[j].gameObject;
				}
			}
			if(topObject == null || bottomObject == null){
				return;
			}
			// Scrolling up with entries still below the last row: a top row that has passed
			// limitTop moves under the bottom row. For example, with 35 entries and 20 rows this
			// can happen until topIndex reaches 15.
			if(rankList.EventUserRankDtoList.Length > topIndex + num && moveDirection.y > 0){
				if(topObject.transform.position.y > limitTop.transform.position.y){
					topObject.transform.localPosition = bottomObject.transform.localPosition + offset;
					topIndex++;
					continue;
				}
			}
			// Scrolling down: a bottom row below limitBottom moves above the top row while earlier
			// entries remain, that is, while topIndex is above 0.
			if(0 < topIndex && moveDirection.y < 0){
				if(bottomObject.transform.position.y < limitBottom.transform.position.y){
					bottomObject.transform.localPosition = topObject.transform.localPosition - offset;
					topIndex--;
				}
			}
		}
	
		// 画面上の昇順になるようにソート
		if (sortWork != null || sortWork.Length > 0){
			for (int i = 0, num = indexList.Count; i < num; i++){
				// Bubble sort that swaps neighbors unless the first is already higher. sortWork
				// ends up ordered from the highest row on screen to the lowest.
				for (int j = 0, num2 = num - 1; j < num2; j++){
					if (sortWork[j] == null || sortWork[j + 1] == null || sortWork[j].transform.localPosition.y > sortWork[j + 1].transform.localPosition.y){
						continue;
					}
					RankingIndex swapIndex = sortWork[j];
					sortWork[j] = sortWork[j + 1];
					sortWork[j + 1] = swapIndex;
				}
			}
			
			// Fills rows from top to bottom with consecutive entries starting at topIndex. It
			// stops at the end of the list.
			int index = topIndex;
			int listMax = rankList.EventUserRankDtoList.Length;
			for (int i = 0, num = sortWork.Length; i < num; i++){
				if (listMax <= index){
					break;
				}
				if (sortWork[i] == null || !sortWork[i].gameObject.activeSelf){
					continue;
				}
				sortWork[i].playerName.text = rankList.EventUserRankDtoList[index].userName;
				// Rank text comes from the entry's list position, so with topIndex 3 the top row
				// shows "4th".
				sortWork[i].rank.text = (index + 1).ToString() + "th";
				sortWork[i].date.text = rankList.EventUserRankDtoList[index].updateDatetime;
				sortWork[i].point.text = rankList.EventUserRankDtoList[index].userValue.ToString() + "";
				sortWork[i].country.text = rankList.EventUserRankDtoList[index].countryCode;
				sortWork[i].countrySprite.spriteName = rankList.EventUserRankDtoList[index].countryCode.ToUpper();
				index ++;
			}
		}
	}

	public void InitPanel(){
		// Resets the scroll state that Switch relies on. Rows are positioned again when
		// CreateIndexList runs after the load.
		topIndex = 0;
		oldPnaelPosition = new Vector3();
		panel.transform.localPosition = Vector3.zero;
		panel.clipOffset = clipOffset;
	}

	public void CheckEvent(){
		// Webリクエスト
		JsonOperation jsonOperation = JsonManager.Create("https://game-api.example/rest/battle/LoadCurrentEvent", CheckEventSuccess, CheckEventFailure, null, "device_id", Global.deviceId);
		jsonOperation.Start();
	}
	/// <summary>
	/// Loads the web data success.
	/// </summary>
	/// <param name="jo">Jo.</param>
	private void CheckEventSuccess(JsonOperation jo){
		// A reply that does not parse takes the same path as a network failure and leaves the
		// event locked.
		eventInfoCheck = jo.GetJson<EventInformation>();
		if(eventInfoCheck == null){
			CheckEventFailure(null);
			return;
		}
		eventInfoDto = null;
		OldMapEventFlag = false;
		AccumulationEventFlag = false;
		// EventInfoBean2 is used only when EventInfoBean is absent.
		if(eventInfoCheck.EventInfoBean != null){
			eventInfoDto = eventInfoCheck.EventInfoBean;
		}else if(eventInfoCheck.EventInfoBean2 != null){
			eventInfoDto = eventInfoCheck.EventInfoBean2;
		}
		// The event is accepted only when it is active and rankingType02 is 0, 1 or 2. Anything
		// else falls through to CheckEventFailure.
		if(eventInfoDto != null && eventInfoDto.activeFlag >= 1){
			if(eventInfoDto.rankingType02 == 0 || eventInfoDto.rankingType02 == 1 || eventInfoDto.rankingType02 == 2){
				EventId = eventInfoDto.eventId;
				int isTtlStart = eventInfoCheck.isTtlStart;
				eventButtonLockSprite.gameObject.SetActive(false);
				eventButtonCollider.enabled = true;
				marketURL = eventInfoCheck.marketURL;
				// isTtlStart 0 keeps play locked. Any other value unlocks the play button.
				eventPlayLock = (isTtlStart == 0);
				playEventButtonLock.SetActive(eventPlayLock);
				playEventButtonBreathMove.enabled = !eventPlayLock;
				playEventButtonCollider.enabled = !eventPlayLock;
				// The balloon shows only after the cat tutorial, while play is open, and until
				// EventBaloonFlag records this event.
				if (CageManager.CatTutorialFlag && !eventPlayLock && EventBaloonFlag){
					baloon.SetActive(true);
				}

				if(eventInfoDto.rankingType02 == 0 || eventInfoDto.rankingType02 == 2){
					// 無限モード
					CurrentScore = eventInfoCheck.eventUserValue01;
					// eventState02 is the width and eventState01 is the height. The values are
					// clamped below.
					EventStageWidth = eventInfoDto.eventState02;
					EventStageHeight = eventInfoDto.eventState01;
					EventStageTime = eventInfoDto.eventState03;
					EventBlockColorTotal = eventInfoDto.eventState04;
					// Out-of-range sizes fall back to 9. For example, a width of 12 or 0 becomes
					// 9.
					if (EventStageWidth > 9 || EventStageWidth <= 0){
						EventStageWidth = 9;
					}
					if (EventStageHeight > 9 || EventStageHeight <= 0){
						EventStageHeight = 9;
					}
					// Only a board under 3 in both directions is raised to 3x3. A 2x5 board stays
					// as it is.
					if (EventStageWidth < 3 && EventStageHeight < 3){
						EventStageWidth = 3;
						EventStageHeight = 3;
					}
					if (EventStageTime <= 1){
						EventStageTime = 60;
					}
					// Color counts outside 3 to 5 become 5, and times of 1 or less become 60.
					if (EventBlockColorTotal < 3 || EventBlockColorTotal > 5){
						EventBlockColorTotal = 5;
					}
					// Runs after clamping, so the blank stage string matches the final width and
					// height.
					SetEventStageData();
					rankingButton.SetActive(true);
					if(eventInfoDto.rankingType02 == 2){
						AccumulationEventFlag = true;
						// Accumulation events keep a saved running score. A new EventId resets it
						// to 0.
						if(SaveData.instance.data.eventId != EventId){
							SaveData.instance.data.eventId = EventId;
							SaveData.instance.data.eventScore = 0;
						}
						// Resends the saved score when the previous upload never reported success.
						if(!SaveSuccess){
							SaveUserEventData(SaveData.instance.data.eventScore);
						}
					}
				}else if(eventInfoDto.rankingType02 == 1){
					// 旧マップタイプ
					OldMapEventFlag = true;
					// eventStageNo and EventDataNo come from rankingType03 and eventState01.
					eventStageNo = eventInfoDto.rankingType03;
					EventDataNo = eventInfoDto.eventState01;
					// The play button stays locked until LoadWebDataRewardSuccessOldMapEvent
					// decides from the rewards.
					playEventButtonLock.SetActive(true);
					playEventButtonBreathMove.enabled = false;
					playEventButtonCollider.enabled = false;
					LoadWebDataRewardOldMapEvent();
					rankingButton.SetActive(false);
					// A new event id clears the stored event stage data, so progress from an
					// earlier event is not reused.
					if(SaveData.instance.data.eventId != EventId){
						SaveData.instance.data.eventId = EventId;
						SaveData.instance.oRMAccess.DeleteStageType(2);
						SaveData.instance.stageStarsData.eventStage1.Clear();
					}
				}
				// Every accepted event type ends by opening the Gift tab, which loads the reward
				// list.
				SwitchTab("Gift");
				return;
			}
		}
		CheckEventFailure(null);
	}

	/// <summary>
	/// Loads the web data failure.
	/// </summary>
	/// <param name="jo">Jo.</param>
	private void CheckEventFailure(JsonOperation jo){
		// Resets the shared event statics so other code sees no event, then locks the event button
		// and hides the balloon.
		EventId = -1;
		CurrentScore = 0;
		OldMapEventFlag = false;
		eventPlayLock = true;
		eventButtonLockSprite.gameObject.SetActive(true);
		eventButtonCollider.enabled = false;
		baloon.SetActive(false);
	}

	private void UpdateEventButton(){
		if(baloon.activeSelf){
			baloonLabel.text = MainManager.instance.GetLanguageIsJapanese(false) ? "開催中" : "Now";
		}
		// Opens the version-up window once, on the first frame the event window is open while the
		// flag is set.
		if (eventWindow.openFlag && versionUpFlag){
			versionUpFlag = false;
			versionUpWindow.openFlag = true;
		}
	}

	public static void SetEventStageData(){
		string dataText = string.Empty;
		// Builds a blank stage of height times width "0" characters. For example, 9x9 gives 81
		// characters.
		for(int i = 0; i < EventStageHeight; i++){
			for(int j = 0; j < EventStageWidth; j++){
				dataText += "0";
			}
		}
		StageData.endlessEventStageData[1] = dataText;
	}

	public static void SaveUserEventData(int score){
		// Only a success callback is passed, so SaveSuccess turns true again only when that
		// callback runs.
		SaveSuccess = false;
		JsonOperation jsonOperation = JsonManager.Create("https://game-api.example/rest/battle/insertEventUserScore", SaveUserEventDataSuccess, "device_id", Global.deviceId, "user_value01", score.ToString(), "user_value02", "0", "user_value03", "0", "user_value04", "0", "user_value05", "0", "login_datetime", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
		jsonOperation.Start();
	}

	private static void SaveUserEventDataSuccess(JsonOperation jo){
		SaveSuccess = true;
	}
}
