/*
 * Keeps the player's save state in one MonoBehaviour singleton. Awake loads the integer and string
 * key-value tables through oRMAccess into a Data object. Save writes every field back between
 * BeginTransaction and Commit, and it runs on pause and after several state changes. The class
 * also loads the player's cat items, counts down coupling timers every frame, derives the level
 * from the total star count, reports item pickups and play-lock releases to a web API, and keeps
 * dialog flags in PlayerPrefs. Most methods read state through the static instance, so Awake must
 * have run first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;
using ObveZa.Basic.Data;

using Cross.Android;

public class SaveData : MonoBehaviour {
	/// <summary>
	/// セーブデータ定義
	/// </summary>
	[SerializeField] private MainManager mainManager;

	/// <summary>
	/// セーブデータ構造体
	/// </summary>
	[System.Serializable]
	public class Data {
		public int user_id;
		/// <summary>
		/// When non-empty after Load, this replaces Global.deviceId, which is the id sent with
		/// every request here.
		/// </summary>
		public string deviceId;
		public string userName = string.Empty;
		/// <summary>
		/// Kept as text in the string table. Load parses it with double.Parse, and JoinUserItems
		/// sends it truncated to an int.
		/// </summary>
		public double playTime;
		public int loginTotal;
		public float addChanceTimer;
		/// <summary>
		/// Read back as DateTime ticks. Save ignores this field and always writes the current
		/// DateTime.Now.Ticks in its place.
		/// </summary>
		public long logoutTime;
		public int endressScore;
		public int continueLoginTotal;
		public int totalLoginDay;
		/// <summary>
		/// muteFlag, notificationFlag and muteSEFlag are stored inverted: a stored 0 loads as true,
		/// and true saves as 0.
		/// </summary>
		public bool muteFlag;
		public bool notificationFlag;
		
		public int addChance;
		public int diamondPoint;
		public int starBubblePoint;
		public int reflectionPoint;
	
		public int bombBubblePoint;
		public int allColorBubblePoint;
		public int sameColorBubblePoint;
		
		/// <summary>
		/// One entry per normal stage. Save does not write this list. Its Count plus one is
		/// compared with playLockStageSevere by the play-lock getters, and JoinNormalStageStars
		/// joins its values.
		/// </summary>
		public List<int> stageStars = new List<int>();
		public List<RankingManager.RankList.Rank> localScoreList = new List<RankingManager.RankList.Rank>();
		
		public string resisteredId;

		public int incentiveParam;
		public int facebookFirstLogin;

		public int continueLoginTotalCat;
		public int totalLoginDayCat;

		public int strokeAchieveId;
		public int eatAchieveId;
		public int loginDayAchieveId;
		public int catNumAchieveId;
		public int stageNumAchieveId;
		
		public int stageClearAchieveId;
		public int stageGameOverAchieveId;
		public int itemUseAchieveId;
		public int levelAchieveId;
		public int playTimeAchieveId;
		
		public int stageClearTotal;
		public int stageGameOverTotal;
		public int itemUseTotal;

		// 引継ぎ用

		public int chancePoint = chanceMax;
		/// <summary>
		/// Together with chancePoint above, these initializers are the values a new player gets.
		/// Load starts from a fresh Data and only overwrites fields that have a row, so a missing
		/// row keeps, for example, chancePoint 5, playLockStage 35 and playLockTimer -1.
		/// </summary>
		public int continuePoint = 1;
		public int catCapacityCurrent = 1;
		public int level = 1;
		public int playLockStage = playLockStageStart;
		public float playLockTimer = InitLockTime;
		public int babyCatCapacityCurrent = 5;
		public int tapJoyPoints;

		// 2014/12/26 Event
		public int eventId;
		public int itemPack;
		public int eventContinueTicket;
		public int eventScore;

		// 2014/1/15
		public bool muteSEFlag;
		// 2014/1/22
		public int a_body;
		public int a_face;
		public int a_foot;
		public int a_tail;
	
		// 2014/4/9 計画的引継
		public int strokeNum;
		public int unlockStroke;
		public int unityAdsDaily;
		public int levelLimitOpenFlag;
		public int unityAdsHeartNum;
		
	}
	
	/// <summary>
	/// Per-mode star lists. In this class only eventStage1 is read, by JoinEventStageStars, and
	/// nothing here saves or loads these lists.
	/// </summary>
	[System.Serializable]
	public class StageStarsData {
		// 強敵
		public List<int> difficult = new List<int>();
		// event
		public List<int> eventStage1 = new List<int>();
		public List<int> eventStage2 = new List<int>();
		public List<int> eventStage3 = new List<int>();
		public List<int> eventStage4 = new List<int>();
		public List<int> eventStage5 = new List<int>();
		// weekly
		public List<int> saturday_sunday = new List<int>();
		public List<int> monday = new List<int>();
		public List<int> tuesday = new List<int>();
		public List<int> wednesday = new List<int>();
		public List<int> thursday = new List<int>();
		public List<int> friday = new List<int>();
	}
	
    /// <summary>
    /// Each value is the Id of one row in the integer data table. Load switches on it and Save
    /// writes each field under it, so renumbering a value would load existing rows into the wrong
    /// fields. total is one past the last id and only seeds the loop key in Load.
    /// </summary>
    public enum tbl_data_int_index {
        user_id = 0,
        loginTotal = 1,
        chancePoint = 2,
        continuePoint = 3,
        endressScore = 4,
        starBubblePoint = 5,
        reflectionPoint = 6,
        continueLoginTotal = 7,
        totalLoginDay = 8,
        muteFlag = 9,
        notificationFlag = 10,
        addchance = 11,
        diamondPoint = 12,
        bombBubblePoint = 13,
        allColorBubblePoint = 14,
        sameColorBubblePoint = 15,
        catCapacityCurrent = 16,
        level = 17,
        playLockStage = 18,
        playLockTimer = 19,
        incentiveParam = 20,
        facebookFirstLogin = 21,
		continueLoginTotalCat = 22,
		totalLoginDayCat = 23,
		strokeAchieveId = 24,
		eatAchieveId = 25,
		loginDayAchieveId = 26,
		catNumAchieveId = 27,
		stageNumAchieveId = 28,
		stageClearAchieveId = 29,
		stageGameOverAchieveId = 30,
		itemUseAchieveId = 31,
		levelAchieveId = 32,
		playTimeAchieveId = 33,
		stageClearTotal = 34,
		stageGameOverTotal = 35,
		itemUseTotal = 36,
		babyCatCapacityCurrent = 37,
		tapJoyPoints = 38,
		eventId = 39,
		itemPack = 40,
		eventContinueTicket = 41,
		eventScore = 42,
        muteSEFlag = 43,
		a_body = 44,
		a_face = 45,
		a_foot = 46,
		a_tail = 47,
		strokeNum = 48,
		unlockStroke = 49,		
		unityAdsDaily = 50,				// Daily
		levelLimitOpenFlag = 51,		// Unity Level
		unityAdsHeartNum = 52,			// Movie Hart
		total = 53
    }
	
	/// <summary>
	/// Ids of rows in the string data table. Numeric values kept as text (playTime, addChanceTimer,
	/// logoutTime) are written with ToString and read back with Parse.
	/// </summary>
	public enum tbl_data_str_index {
        deviceId = 0,
        userName = 1,
        playTime = 2,
        addChanceTimer = 3,
        logoutTime = 4,
		resisteredId = 5,
        total = 6
	}
	
	/// <summary>
	/// Load, Save and StageSave return without doing anything while this or its dbManager is null.
	/// </summary>
	public ORMAccess oRMAccess;
	/// <summary>
	/// Master data access, used here for the level table.
	/// </summary>
	public ORMAccessMst oRMAccessMst;
	
    /// <summary>
    /// Set by the first SaveData to wake. Even instance methods read and write state through it.
    /// </summary>
    public static SaveData instance;

	public Data data;
	public StageStarsData stageStarsData;

	/// <summary>
	/// Static, so once the first Awake sets it to false, later SaveData objects skip global setup,
	/// loading and the pickup resend.
	/// </summary>
	private static bool initFlag = true;

	public const string plesentIconActive_key = "plesentIconActive";
	
	public const int chanceMax 					=  5;
	/// <summary>
	/// 1200 seconds, which is 20 minutes.
	/// </summary>
	public const float addChanceTime 			= 1200.0f;
    public const int catCapacityMax             =    4; // 猫保持量マックス
	
	// ■猫
	public const int babyCatCapacityMax			= 20;

	/// <summary>
	/// (60 * 60) * 24 = 86400 seconds, one day.
	/// </summary>
	public const int CouplingTime				= (60 * 60) * 24;	// 交配時間

    //プレイロック
	public const int playLockStageStart			= (10 * 3) + 5;		// ロック開始ステージ(演出のため確認メッセージから一つ前のステージをセットしておく)
    /// <summary>
    /// playLockStageStart evaluates to 35, this to 60, the span to 15 and the severe threshold to
    /// 90. AddPlayLockStage moves 35 straight to 60, and every later release adds 15 (60, 75, 90
    /// and so on).
    /// </summary>
    public const int playLockStageSecond        = (10 * 5) + 10;     // 2回目以降のロックのステージ
    public const int playLockStageSpan			= (5 * 3);			// 次回ロックまでのステージ差(モチベが下がらないようにかなり緩く設定）
	public const int playLockStageSevere		= (10 * 9) + 0;
	
	/// <summary>
	/// 3.0 * 0.75 = 2.25. GetPlayLockStageUnlockStar picks this value or the severe one depending
	/// on how many stages are recorded.
	/// </summary>
	public const float playLockStageUnlockStar	= (3.0f * 0.75f);
	public const float playLockStageUnlockStarSevere = (3.0f * 0.75f);
	
	/// <summary>
	/// (60 * 60) * 24 * 1 = 86400 seconds.
	/// </summary>
	public const float playLockTime			= (60.0f * 60.0f) * 24 * 1;	// プレイロックはじめての使用は1日後
	public const float playLockTimeSevere	= (60.0f * 60.0f) * 24 * 1;	// プレイロックはじめての使用は1日後
	
	/// <summary>
	/// -1 marks a lock timer that has never started. AddPlayLockStage also resets the timer to -1
	/// on each release.
	/// </summary>
	public const float InitLockTime 		= -1;						// 初回起動フラグ
    
	// ■連続
    public const int NoSumMax = 5;

    /// <summary>
    /// Callback for the one SendGetCatData request that asked for one. While it is non-null,
    /// further requests with a callback are refused. FinallyCat clears it.
    /// </summary>
    private System.Action<int> successAction;

	/// <summary>
	/// 猫情報リスト
	/// </summary>
	public List<Tbl_User_Item> tbl_user_catList = new List<Tbl_User_Item>();

	/// <summary>
	/// 交配猫リスト
	/// </summary>
	[System.Serializable]
	public class CouplingCat {
		/// <summary>
		/// catNo and identityNo hold the cat row's item_id and state03, and UpdateRestTime uses
		/// them to address that row. restTime holds the seconds left, loaded from state05.
		/// </summary>
		public int catNo;
		public int identityNo;
        public float restTime;
		
		public CouplingCat( int catNo, int identityNo, float restTime ) {
			this.catNo = catNo;
			this.identityNo = identityNo;
			this.restTime = restTime;
		}
	}
	
	// カップル猫
	public List<CouplingCat> couplingCatList = new List<CouplingCat>();
	/// <summary>
	/// Set when a cat row is already CouplingEnd at load, or when the last timer in couplingCatList
	/// runs out. Only LoadCouplingCat sets it back to false.
	/// </summary>
	public bool couplingFinish = false;
	
	// Level
	public Mst_Level currentLevel;
	/// <summary>
	/// Equals currentLevel when there is no next level; levelMax is then true.
	/// </summary>
	public Mst_Level nextLevel;
	public bool levelMax = false;

    //プレイ制限解除フラグ
    public bool playUnlockFlag = false;
    /// <summary>
    /// On each release, AddPlayLockStage sets playUnlockFlag and clears playLockFlag.
    /// </summary>
    public bool playLockFlag = false;
    
    public bool playLockTimerStopFlag = false;
	
	/// <summary>
	/// 解除理由
	/// </summary>
	public enum PlayUnlockType {
		/// <summary>
		/// The numeric value is sent as action_state02 in the release report. Stroke also
		/// increments unlockStroke.
		/// </summary>
		Time = 1,
		Star = 2,
		Ticket = 3,
		Diamond = 4,
		Stroke = 5,			// 計画的引継
	}
	
	/// <summary>
	/// AwakeInstance runs on every Awake, so the first instance loads its cats before InitData.
	/// InitGlobal must come before InitData, because Load replaces the device id InitGlobal sets
	/// whenever a saved one exists.
	/// </summary>
	void Awake() {
		AwakeInstance();
		
		if( initFlag ) {
			InitGlobal();
			InitData();
			// 手に入れた直後に終了した場合に備えて
			CheckSendGetCatData();

			initFlag = false;
		}
	}
	
	void Start() {
	}

	void Update() {
		// Drives the per-frame countdown of coupling timers.
		UpdateCouplingCat();
	}
	
	/// <summary>
	/// Only going to the background saves; resuming does nothing here. Coupling timers are not part
	/// of Save.
	/// </summary>
	void OnApplicationPause( bool pause ) {
		if( pause ) {
			Save();
		}
	}
	
	void OnApplicationQuit() {
	}
	
	/// <summary>
	/// The first instance keeps itself and loads cats. Destroy(this) removes only the duplicate
	/// component, not its GameObject.
	/// </summary>
	void AwakeInstance() {
		if(instance == null) {
			instance = this;
			LoadCat();
		} else {
			Destroy(this);
		}
	}

    public float GetPlayLockStageUnlockStar()
    {
        // Example: with 89 entries in stageStars, 89 + 1 >= 90 selects the severe value; with 88
        // entries it does not.
        if (instance.data.stageStars.Count + 1 >= playLockStageSevere)
        {
            return playLockStageUnlockStarSevere;
        }

        return playLockStageUnlockStar;
    }
    public float GetPlayLockTime()
    {
        // Same progress test as above, choosing between the two lock durations.
        if (instance.data.stageStars.Count + 1 >= playLockStageSevere)
        {
            return playLockTimeSevere;
        }

        return playLockTime;
    }

	/* ------------------------- */
    // Cat
	/* ------------------------- */
    
	private void LoadCat() {
		// Default bowl, food, wall and floor items are ensured before the cat list is read.
		// LoadCouplingCat reads tbl_user_catList, so LoadUserCat must run first.
		GetDefaultItem(ORMAccess.CategoryType.Bowl);
		GetDefaultItem(ORMAccess.CategoryType.Food);
		GetDefaultItem(ORMAccess.CategoryType.Wall);
        GetDefaultItem(ORMAccess.CategoryType.Floor);
		LoadUserCat();
		LoadCouplingCat();
	}
	
	private void GetDefaultItem(ORMAccess.CategoryType categoryType) {
		// Looks for item 1 with identity 0 in the category. A row is inserted only when that item
		// is missing.
		var defaultItem = instance.oRMAccess.GetDataItemOne(categoryType, 1, 0);
		if(defaultItem == null) {
			var list = instance.oRMAccess.GetDataItemList(categoryType);
			var useFlag = false;
			// えさに１をセット
			for(int i=0,max=list.Count; i<max; i++) {
				if(list[i] == null) {
					continue;
				}
				if(list[i].use_flag == 0) {
					useFlag = true;
					break;
				}
			}
			instance.oRMAccess.InsertDataItem(categoryType, 1, 0, 0, 0, 0, 0, useFlag ? ORMAccess.UseFlagType.Normal : ORMAccess.UseFlagType.Using);
		}
	}

	public void LoadUserCat() {
		// Replaces the cached list and recomputes StrokeNum and EatNum from it. Both are zeroed
		// first so repeated calls do not add up, and only positive state01 and state02 values
		// count.
		tbl_user_catList = instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Cat);
        
		CatManager.StrokeNum = 0;
		CatManager.EatNum = 0;
        for (int i = 0, max = tbl_user_catList.Count; i < max; i++)
        {
			if( tbl_user_catList[i] == null ) {
				continue;
			}
            if (tbl_user_catList[i].state01 > 0)
            {
                CatManager.StrokeNum += tbl_user_catList[i].state01;
            }
            if (tbl_user_catList[i].state02 > 0)
            {
                CatManager.EatNum += tbl_user_catList[i].state02;
            }
        }
	} 
    /// <summary>
    /// 交配猫読み込み
    /// </summary>
    public void LoadCouplingCat()
    {
		// Rebuilds from tbl_user_catList, so it reflects whatever LoadUserCat last read.
		couplingCatList.Clear();
		couplingFinish = false;
        
        for( int i = 0, max = tbl_user_catList.Count; i < max; i++ ) {
			if( tbl_user_catList[i] == null ) {
				continue;
			}
            if (tbl_user_catList[i].use_flag == (int)ORMAccess.UseFlagType.Coupling)
            {
				// Only rows whose use_flag is Coupling get a timer, seeded from state05.
				couplingCatList.Add( new CouplingCat( tbl_user_catList[i].item_id, tbl_user_catList[i].state03, tbl_user_catList[i].state05 ) );
            }
			else if( tbl_user_catList[i].use_flag == (int)ORMAccess.UseFlagType.CouplingEnd ) {
				couplingFinish = true;
            }
        }
    }
	
	/// <summary>
	/// 交配猫の時間をマイナスする
	/// </summary>
	/// <param name="minusTime"></param>
    public void InitCouplingCat(float minusTime)
    {
		// Applies one elapsed span to every timer at once. It walks backwards so RemoveAt does not
		// skip the next entry. Example: restTime 100 with minusTime 150 becomes -50, so the row is
		// written as CouplingEnd with time 0 and dropped from the list.
		for( int i = couplingCatList.Count - 1; i >= 0; i-- ) {
			if( couplingCatList[i] == null ) {
				continue;
			}
			couplingCatList[i].restTime -= minusTime;
			if( couplingCatList[i].restTime <= 0 ) {
				oRMAccess.UpdateRestTime( ORMAccess.CategoryType.Cat, couplingCatList[i].catNo, couplingCatList[i].identityNo, 0, ORMAccess.UseFlagType.CouplingEnd );
				couplingCatList.RemoveAt( i );
				// couplingFinish only turns true when the list empties, not for each cat that
				// finishes.
				if( couplingCatList.Count <= 0 ) {
					couplingFinish = true;
				}
			}
		}
    }
    
    /// <summary>
    /// 交配猫の時間を更新
    /// </summary>
    private void UpdateCouplingCat()
    {
		for( int i = couplingCatList.Count - 1; i >= 0; i-- ) {
			if( couplingCatList[i] == null ) {
				continue;
			}
			// Timeの更新
			couplingCatList[i].restTime -= Time.deltaTime;
			// 交配終了
			if( couplingCatList[i].restTime <= 0 ) {
				oRMAccess.UpdateRestTime( ORMAccess.CategoryType.Cat, couplingCatList[i].catNo, couplingCatList[i].identityNo, 0, ORMAccess.UseFlagType.CouplingEnd );
				couplingCatList.RemoveAt( i );
				if( couplingCatList.Count <= 0 ) {
					couplingFinish = true;
				}
			}
		}
    }
    
    /// <summary>
    /// 交配猫の時間を保存
    /// </summary>
    public void SaveCouplingCat()
    {
		// Truncates to whole seconds: 42.9 is stored as 42 with Coupling. 0.7 becomes 0 and is
		// written as CouplingEnd, although the entry stays in couplingCatList until its timer runs
		// out.
		for( int i = 0, max = couplingCatList.Count; i < max; i++ ) {
			if( couplingCatList[i] == null ) {
				continue;
			}
			var time = (int)couplingCatList[i].restTime;
			if( time > 0 ) {
				oRMAccess.UpdateRestTime( ORMAccess.CategoryType.Cat, couplingCatList[i].catNo, couplingCatList[i].identityNo, time, ORMAccess.UseFlagType.Coupling );
			} else {
				oRMAccess.UpdateRestTime( ORMAccess.CategoryType.Cat, couplingCatList[i].catNo, couplingCatList[i].identityNo, 0, ORMAccess.UseFlagType.CouplingEnd );
			}
		}
    }

    /// <summary>
    /// 子猫保持数取得.
    /// </summary>
    /// <returns></returns>
    public int GetBabyCatNum()
    {
        // Counts rows whose state04 is non-zero and below 100, skipping null rows and rows with
        // use_flag -5. For example, state04 values 0, 3 and 150 count as one.
        int num = 0;
        for (int i = 0, max = tbl_user_catList.Count; i < max; i++)
        {
			if( tbl_user_catList[i] == null || tbl_user_catList[i].use_flag == -5 ) {
				continue;
			}
            if (tbl_user_catList[i].state04 != 0 && tbl_user_catList[i].state04 < 100)
            {
                num++;
            }
        }
        
        return num;
    }
	
	/* ------------------------- */
	// Level
	/* ------------------------- */
	
	public void SetLevelFromStar(bool save) {
		var star = WorldManager.getStageStarsNumAll();
		var level = 1;
		var list = oRMAccessMst.GetMstLevelAll();
		// Assumes rows are ordered by rising star. It takes the id of the last row whose star is
		// at or below the total and stops at the first higher one. Example: thresholds 0, 10 and
		// 25 with 12 stars give the id of the 10-star row. The level stays 1 when no row
		// qualifies.
		for(int i=0,max=list.Count; i<max; i++) {
			// check
			if(list[i] == null) {
				continue;
			}
			if(list[i].star <= star) {
				level = list[i].id;
			} else {
				break;
			}
		}
		instance.data.level = level;
		// LoadLevel reads the level just set, so it must follow the assignment. The save is
		// optional because Load calls this with false.
		LoadLevel();
		if(save) instance.Save();
	}
	
	public void LoadLevel() {
		var currentId = instance.data.level;
		
		currentLevel = instance.oRMAccessMst.GetMstLevel(currentId);
		// Looks up the id plus one, so the next level is found only if level ids are consecutive.
		nextLevel = instance.oRMAccessMst.GetMstLevel(currentId+1);
		if(nextLevel == null) {
			// マックスだったら現在の値入れておく
			nextLevel = currentLevel;
			levelMax = true;
		} else {
			levelMax = false;
		}
	}
	
	/* ------------------------- */
    // Save Load
	/* ------------------------- */
	
	/// <summary>
	/// StageStarsを文字列にする
	/// </summary>
	/// <returns></returns>
	public string JoinNormalStageStars() {
		// Appends each value's decimal digits with no separator, for example [3, 2, 0] gives
		// "320".
		var data = string.Empty;
		
        for (int i = 0, max = instance.data.stageStars.Count; i < max; i++) {
			data += instance.data.stageStars[i];
		}
		return data;
	}
	/// <summary>
	/// EventStageStarsを文字列にする
	/// </summary>
	/// <returns></returns>
	public string JoinEventStageStars() {
		var data = string.Empty;
		
        // Only eventStage1 is joined.
        for (int i = 0, max = stageStarsData.eventStage1.Count; i < max; i++) {
			data += stageStarsData.eventStage1[i];
		}
		return data;
	}
	/// <summary>
	/// 日時報酬などを文字列にする
	/// </summary>
	/// <returns></returns>
	public string JoinUserItems() {
		// Underscore-separated, in a fixed order whose positions are the indexes SetUserItems
		// takes: continuePoint is 0, chancePoint 12, playTime 15, unityAdsHeartNum 45, for 46
		// values in all. Adding a value means appending it here and adding the next case there.
		var data = string.Empty;
		
		data += instance.data.continuePoint;
		data += "_" + instance.data.starBubblePoint;
		data += "_" + instance.data.reflectionPoint;
		data += "_" + instance.data.addChance;
		data += "_" + instance.data.diamondPoint;
		data += "_" + instance.data.bombBubblePoint;
		data += "_" + instance.data.allColorBubblePoint;
		data += "_" + instance.data.sameColorBubblePoint;
		data += "_" + instance.data.playLockStage;
		data += "_" + instance.data.catCapacityCurrent;
		data += "_" + instance.data.incentiveParam;
		data += "_" + instance.data.facebookFirstLogin;
		data += "_" + instance.data.chancePoint;
		
		data += "_" + instance.data.strokeAchieveId;
		data += "_" + instance.data.eatAchieveId;
		data += "_" + (int)instance.data.playTime;
		data += "_" + instance.data.totalLoginDay;
		data += "_" + instance.data.continueLoginTotal;
		data += "_" + instance.data.totalLoginDayCat;
		data += "_" + instance.data.continueLoginTotalCat;
		data += "_" + instance.data.loginDayAchieveId;
		data += "_" + instance.data.catNumAchieveId;
		data += "_" + instance.data.stageNumAchieveId;
		data += "_" + instance.data.stageClearAchieveId;
		data += "_" + instance.data.stageGameOverAchieveId;
		data += "_" + instance.data.itemUseAchieveId;
		data += "_" + instance.data.levelAchieveId;
		data += "_" + instance.data.playTimeAchieveId;
		data += "_" + instance.data.stageClearTotal;
		data += "_" + instance.data.stageGameOverTotal;
		data += "_" + instance.data.itemUseTotal;
		data += "_" + instance.data.babyCatCapacityCurrent;
		data += "_" + instance.data.tapJoyPoints;
		data += "_" + instance.data.eventId;
		data += "_" + instance.data.itemPack;
		data += "_" + instance.data.eventContinueTicket;
		data += "_" + instance.data.eventScore;
		
		// 2014/1/22 着せ替え
		data += "_" + instance.data.a_body;
		data += "_" + instance.data.a_face;
		data += "_" + instance.data.a_foot;
		data += "_" + instance.data.a_tail;
		data += "_" + instance.data.strokeNum;
		data += "_" + instance.data.unlockStroke;
		data += "_" + instance.data.unityAdsDaily;
		data += "_" + instance.data.levelLimitOpenFlag;
		data += "_" + instance.data.unityAdsHeartNum;
		
		return data;
	}
	
	/// <summary>
	/// 日時報酬などを設定する
	/// </summary>
	public void SetUserItems(int index, int itemNum) {
		// index is the value's position in JoinUserItems; an unknown index matches no case and
		// changes nothing. Nothing is saved here.
		switch(index) {
        case 0	: instance.data.continuePoint = itemNum; break;
        case 1	: instance.data.starBubblePoint = itemNum; break;
        case 2	: instance.data.reflectionPoint = itemNum; break;
        case 3	: instance.data.addChance = itemNum; break;
        case 4	: instance.data.diamondPoint = itemNum; break;
        case 5	: instance.data.bombBubblePoint = itemNum; break;
        case 6	: instance.data.allColorBubblePoint = itemNum; break;
        case 7	: instance.data.sameColorBubblePoint = itemNum; break;
        case 8	: instance.data.playLockStage = itemNum; break;
        case 9	: instance.data.catCapacityCurrent = itemNum; break;
        case 10	: instance.data.incentiveParam = itemNum; break;
        case 11	: instance.data.facebookFirstLogin = itemNum; break;
        case 12	: instance.data.chancePoint = itemNum; break;
		
		// achieveオープン
        case 13	: instance.data.strokeAchieveId = itemNum; break;
        case 14	: instance.data.eatAchieveId = itemNum; break;
        // playTime gets a whole number, since the joined string carries only the truncated value.
        case 15	: instance.data.playTime = itemNum; break;
        case 16	: instance.data.totalLoginDay = itemNum; break;
        case 17	: instance.data.continueLoginTotal = itemNum; break;
        case 18	: instance.data.totalLoginDayCat = itemNum; break;
        case 19	: instance.data.continueLoginTotalCat = itemNum; break;
        case 20	: instance.data.loginDayAchieveId = itemNum; break;
        case 21	: instance.data.catNumAchieveId = itemNum; break;
        case 22	: instance.data.stageNumAchieveId = itemNum; break;
		
		// achieveカウント
		case 23	: instance.data.stageClearAchieveId = itemNum; break;
		case 24	: instance.data.stageGameOverAchieveId = itemNum; break;
		case 25	: instance.data.itemUseAchieveId = itemNum; break;
		case 26	: instance.data.levelAchieveId = itemNum; break;
		case 27	: instance.data.playTimeAchieveId = itemNum; break;
		
		// stageクリアのトータル数
		case 28	: instance.data.stageClearTotal = itemNum; break;
		case 29	: instance.data.stageGameOverTotal = itemNum; break;
		case 30	: instance.data.itemUseTotal = itemNum; break;
		case 31	: instance.data.babyCatCapacityCurrent = itemNum; break;
		
		case 32	: instance.data.tapJoyPoints = itemNum; break;
		
		// 2014/12/29 Event
		case 33	: instance.data.eventId = itemNum; break;
		case 34	: instance.data.itemPack = itemNum; break;
		case 35	: instance.data.eventContinueTicket = itemNum; break;
		case 36	: instance.data.eventScore = itemNum; break;
		
		// 2014/1/22 着せ替え
		case 37	: instance.data.a_body = itemNum; break;
		case 38	: instance.data.a_face = itemNum; break;
		case 39	: instance.data.a_foot = itemNum; break;
		case 40	: instance.data.a_tail = itemNum; break;
		
		// 計画的引継
		case 41	: instance.data.strokeNum = itemNum; break;
		case 42	: instance.data.unlockStroke = itemNum; break;
     	case 43	: instance.data.unityAdsDaily = itemNum; break;
     	case 44	: instance.data.levelLimitOpenFlag = itemNum; break;
     	case 45	: instance.data.unityAdsHeartNum = itemNum; break;
		}
	}
	
	/* ------------------------- */
	// OmiyageGet
	/* ------------------------- */
    public bool SendGetCatData(int catNo, int identityNo, int scale, ORMAccess.CategoryType category, System.Action<int> successAction)
    {
        // Only one request with a callback may be pending; a second one returns false without
        // sending. Passing a null successAction still sends but leaves the slot free.
        if (this.successAction != null)
        {
            return false;
        }
        this.successAction = successAction;
        SendGetCatData(catNo, identityNo, scale, category);
        return true;
    }
	public void SendGetCatData( int catNo, int identityNo, int scale, ORMAccess.CategoryType category ) {
        // Posts the pickup with action_category 6. action_state01 carries the category number,
        // action_state02 the catNo, action_state03 the identityNo and user_state01 the scale. Both
        // the success and the failure handler end in FinallyCat.
        var jo = JsonManager.Create("https://game-api.example/bubble4_2web/rest/history/insertUserAction2",
            SendGetCatDataSuccess,
            SendGetCatDataFairule,
            null,
            "device_id",		Global.deviceId,
            "action_state01",	((int)category).ToString(),
            "action_state02",	catNo.ToString(),
            "action_state03",	identityNo.ToString(),
            "user_state01",		scale.ToString(),
            "action_category",	"6",
            "app_ver",			"1"
        );
        jo.Start();
	}
	public void SendGetCatDataSuccess( JsonOperation jo ) {
		// Category, cat number and identity come from the server's echo, not from the original
		// arguments. The item they name is then marked as Get.
		var data = jo.GetJson<CatGetData>();
		
		var catgory = (ORMAccess.CategoryType)data.action_state01;
		var catNo = data.action_state02;
		var identityNo = data.action_state03;
		
		UpdateItemUseFlag(catgory, catNo, identityNo, ORMAccess.UseFlagType.Get);
		
		FinallyCat(catNo);
    }
    public void UpdateItemUseFlag(ORMAccess.CategoryType catgoryType, int catNo, int identityNo, ORMAccess.UseFlagType useFlagType) {
		// For cats, LoadUserCat refreshes the cached list and the stroke and eat totals.
		// couplingCatList is not rebuilt.
		instance.oRMAccess.UpdateDataItem( catgoryType, catNo, identityNo, useFlagType );
        if (catgoryType == ORMAccess.CategoryType.Cat) {
			LoadUserCat();
        }
    }
	
	public void SendGetCatDataFairule( JsonOperation jo ) {
		// -1 tells the callback that the pickup failed.
		FinallyCat(-1);
	}
	
	private void FinallyCat(int catNo) {
		// The callback fires only while the scene named Cage is loaded. The slot is cleared in
		// every case so a new request can be made.
		if (Application.loadedLevelName == "Cage" && this.successAction != null)
		{
			successAction(catNo);
		}
		this.successAction = null;
	}
	
	/// <summary>
	/// Shape of the JSON response read by GetJson. action_state01 to action_state03 echo the
	/// request parameters of the same names.
	/// </summary>
	public class CatGetData {
		public int action_state01;	// カテゴリ
		public int action_state02;	// おみやげ対象カテゴリのID
		public int action_state03;	// 猫整理番号
		public int user_state01;	// エサ係数
		public int user_state02;
		public int user_state03;
		public int user_state04;
		public int user_state05;
	}
	
	private void CheckSendGetCatData() {
        // Checks categories 1 up to Max - 1; category 0 is not checked.
        for (int i = 1, max = (int)ORMAccess.CategoryType.Max; i < max; i++ ) {
            CheckSendGetItemData((ORMAccess.CategoryType)i);
        }
    }
	
    /// <summary>
    /// reserved.
    /// </summary>
    /// <param name="categoryType"></param>
    private void CheckSendGetItemData( ORMAccess.CategoryType categoryType )
    {
        var list = instance.oRMAccess.GetDataItemList( categoryType );
		for( int i = 0, max = list.Count; i < max; i++ ) {
			// Rows still in Waiting are resent without a callback, using item_id, state03 as the
			// identity and state04 as the scale.
			if( list[i].use_flag == (int)ORMAccess.UseFlagType.Waiting ) {
                SendGetCatData(list[i].item_id, list[i].state03, list[i].state04, categoryType);
			}
		}
    }


	/* ------------------------- */
	// プレイロック
	/* ------------------------- */
	#region "プレイロック"

    /// <summary>
    /// プレイロック緩和
    /// </summary>
    public void AddPlayLockStage(PlayUnlockType playUnlockType)
    {
        // The old stage is kept for the report. Example: 35 becomes 60, and 60 becomes 75.
        var savePlayUnockStage = data.playLockStage;

		if( data.playLockStage == playLockStageStart ) {
			data.playLockStage = playLockStageSecond;
		} else {
			data.playLockStage += playLockStageSpan;
		}

		// Releasing clears the lock and resets the timer to -1, the InitLockTime value.
		instance.playLockFlag = false;
		instance.data.playLockTimer = -1;
		instance.playUnlockFlag = true;
		
		JsonOperation jo, jo2;
		if (playUnlockType == PlayUnlockType.Stroke)
		{
			// unlockStroke is incremented before the report, so action_state03 carries the new
			// count.
			instance.data.unlockStroke++;
			
            // Both branches post action_category 9 with the previous lock stage and the unlock
            // type; only Stroke adds action_state03.
            jo = JsonManager.Create("https://game-api.example/bubble4_2web/rest/history/insertUserAction", 
                "device_id",        Global.deviceId,
                "action_category",  "9",
                "action_state01",   string.Empty + savePlayUnockStage,
                "action_state02",   ((int)playUnlockType).ToString(),
                "action_state03",   instance.data.unlockStroke.ToString(),
                "app_ver",          "1"
            );
            jo.Start();
		}
		else
		{
            jo2 = JsonManager.Create("https://game-api.example/bubble4_2web/rest/history/insertUserAction", 
                "device_id",        Global.deviceId,
                "action_category",  "9",
                "action_state01",   string.Empty + savePlayUnockStage,
                "action_state02",   ((int)playUnlockType).ToString(),
                "app_ver",          "1"
            );
            jo2.Start();
		}
		// Saves right away so the new lock stage and timer survive a quit.
		instance.Save();
	}

	#endregion

	/* ------------------------- */
	// Save Load
	/* ------------------------- */
	#region "Save Load"
	
	/// <summary>
	/// 読み込み
	/// </summary>
	/// <returns></returns>
	private void InitData() {
		Load();
	}
    /// <summary>
    /// 読み込む
    /// </summary>
    private void Load() {
		// Without a database nothing is loaded, and data is left as it was.
		if( oRMAccess == null || oRMAccess.dbManager == null ) {
			return;
		}
		// A fresh Data supplies the defaults for every id that has no row yet.
		var data = new Data();
		
		var dataIntList = oRMAccess.GetDataInt();
		var key = tbl_data_int_index.total;

		for (int i = 0, max = dataIntList.Count; i < max; i++) {
			// Ids outside the enum match no case and are ignored.
			key = (tbl_data_int_index)dataIntList[i].Id;
			switch (key) {
			case tbl_data_int_index.user_id:				data.user_id = dataIntList[i].Data; break;
			case tbl_data_int_index.loginTotal:				data.loginTotal = dataIntList[i].Data; break;
			case tbl_data_int_index.chancePoint:			data.chancePoint = dataIntList[i].Data; break;
			case tbl_data_int_index.continuePoint:			data.continuePoint = dataIntList[i].Data; break;
			case tbl_data_int_index.endressScore:			data.endressScore = dataIntList[i].Data; break;
			case tbl_data_int_index.starBubblePoint:		data.starBubblePoint = dataIntList[i].Data; break;
			case tbl_data_int_index.reflectionPoint:		data.reflectionPoint = dataIntList[i].Data; break;
			case tbl_data_int_index.continueLoginTotal:		data.continueLoginTotal = dataIntList[i].Data; break;
			case tbl_data_int_index.totalLoginDay:			data.totalLoginDay = dataIntList[i].Data; break;
			// Inverted storage: a stored 0 loads as true.
			case tbl_data_int_index.muteFlag:           	data.muteFlag = ( dataIntList[i].Data == 0 ? true : false ); break;
			case tbl_data_int_index.notificationFlag:   	data.notificationFlag = ( dataIntList[i].Data == 0 ? true : false ); break;
			case tbl_data_int_index.addchance:         		data.addChance = dataIntList[i].Data; break;
			case tbl_data_int_index.diamondPoint:			data.diamondPoint = dataIntList[i].Data; break;
			case tbl_data_int_index.bombBubblePoint:		data.bombBubblePoint = dataIntList[i].Data; break;
			case tbl_data_int_index.allColorBubblePoint:	data.allColorBubblePoint = dataIntList[i].Data; break;
			case tbl_data_int_index.sameColorBubblePoint:	data.sameColorBubblePoint = dataIntList[i].Data; break;
			case tbl_data_int_index.catCapacityCurrent:		data.catCapacityCurrent = dataIntList[i].Data; break;
			case tbl_data_int_index.level:					data.level = dataIntList[i].Data; break;
			case tbl_data_int_index.playLockStage:			data.playLockStage = dataIntList[i].Data; break;
			// Stored as an int, so fractional seconds are lost between sessions.
			case tbl_data_int_index.playLockTimer:      	data.playLockTimer = dataIntList[i].Data; break;
			case tbl_data_int_index.incentiveParam:			data.incentiveParam = dataIntList[i].Data; break;
			case tbl_data_int_index.facebookFirstLogin:		data.facebookFirstLogin = dataIntList[i].Data; break;
			
			// kaimono
			case tbl_data_int_index.continueLoginTotalCat:	data.continueLoginTotalCat = dataIntList[i].Data; break;
			case tbl_data_int_index.totalLoginDayCat:		data.totalLoginDayCat = dataIntList[i].Data; break;
			case tbl_data_int_index.strokeAchieveId:		data.strokeAchieveId = dataIntList[i].Data; break;
			case tbl_data_int_index.eatAchieveId:			data.eatAchieveId = dataIntList[i].Data; break;
			case tbl_data_int_index.loginDayAchieveId:		data.loginDayAchieveId = dataIntList[i].Data; break;
			case tbl_data_int_index.catNumAchieveId:		data.catNumAchieveId = dataIntList[i].Data; break;
			case tbl_data_int_index.stageNumAchieveId:		data.stageNumAchieveId = dataIntList[i].Data; break;
			// achieveカウント
			case tbl_data_int_index.stageClearAchieveId:	data.stageClearAchieveId = dataIntList[i].Data; break;
			case tbl_data_int_index.stageGameOverAchieveId:	data.stageGameOverAchieveId = dataIntList[i].Data; break;
			case tbl_data_int_index.itemUseAchieveId:		data.itemUseAchieveId = dataIntList[i].Data; break;
			case tbl_data_int_index.levelAchieveId:			data.levelAchieveId = dataIntList[i].Data; break;
			case tbl_data_int_index.playTimeAchieveId:		data.playTimeAchieveId = dataIntList[i].Data; break;

			case tbl_data_int_index.stageClearTotal:		data.stageClearTotal = dataIntList[i].Data; break;
			case tbl_data_int_index.stageGameOverTotal:		data.stageGameOverTotal = dataIntList[i].Data; break;
			case tbl_data_int_index.itemUseTotal:			data.itemUseTotal = dataIntList[i].Data; break;
			case tbl_data_int_index.babyCatCapacityCurrent:	data.babyCatCapacityCurrent = dataIntList[i].Data; break;
			
			case tbl_data_int_index.tapJoyPoints:		data.tapJoyPoints = dataIntList[i].Data; break;
			// Event
			case tbl_data_int_index.eventId:	data.eventId = dataIntList[i].Data; break;
			case tbl_data_int_index.itemPack:	data.itemPack = dataIntList[i].Data; break;
			case tbl_data_int_index.eventContinueTicket:	data.eventContinueTicket = dataIntList[i].Data; break;
			case tbl_data_int_index.eventScore:				data.eventScore = dataIntList[i].Data; break;	
			
			// 2014/1/15 BGM SE
			case tbl_data_int_index.muteSEFlag: 		data.muteSEFlag = ( dataIntList[i].Data == 0 ? true : false ); break;
			
			// 2014/1/22 着せ替え
			case tbl_data_int_index.a_body: data.a_body = dataIntList[i].Data; break;
			case tbl_data_int_index.a_face: data.a_face = dataIntList[i].Data; break;
			case tbl_data_int_index.a_foot: data.a_foot = dataIntList[i].Data; break;
			case tbl_data_int_index.a_tail: data.a_tail = dataIntList[i].Data; break;
			
			// 計画的引継ぎ
			case tbl_data_int_index.strokeNum:		data.strokeNum = dataIntList[i].Data; break;
			case tbl_data_int_index.unlockStroke:	data.unlockStroke = dataIntList[i].Data; break;
			case tbl_data_int_index.unityAdsDaily:	data.unityAdsDaily = dataIntList[i].Data; break;
			case tbl_data_int_index.levelLimitOpenFlag:	data.levelLimitOpenFlag = dataIntList[i].Data; break;
			case tbl_data_int_index.unityAdsHeartNum:	data.unityAdsHeartNum = dataIntList[i].Data; break;
			}
		}
		
		var dataStrList = oRMAccess.GetDataStr();
		var strKey = tbl_data_str_index.total; 
		for (int i = 0, max = dataStrList.Count; i < max; i++) {
			strKey = (tbl_data_str_index)dataStrList[i].Id;
			switch (strKey) {
			case tbl_data_str_index.deviceId:        	data.deviceId = dataStrList[i].Data; break;
			case tbl_data_str_index.userName:        	data.userName = dataStrList[i].Data; break;
			// Parsed back from the ToString text that Save wrote.
			case tbl_data_str_index.playTime:       	data.playTime = double.Parse(dataStrList[i].Data); break;
			case tbl_data_str_index.addChanceTimer:    	data.addChanceTimer = float.Parse(dataStrList[i].Data); break;
			case tbl_data_str_index.logoutTime:		    data.logoutTime = long.Parse(dataStrList[i].Data); break;
			case tbl_data_str_index.resisteredId:		data.resisteredId = dataStrList[i].Data; break;
			}
		}
		
		if(data != null) {
			instance.data = data;
		}
		
		// Runs before SetLevelFromStar below, which reads the star total from WorldManager.
		WorldManager.LoadStageData();
		
		WorldManager.InitDebugDevice();
        // A saved device id replaces the one InitGlobal set; a null or empty one leaves it
        // unchanged.
        if (instance.data.deviceId != null && instance.data.deviceId.Length > 0) {
            Global.deviceId = instance.data.deviceId;
        }
		
		// The stored level is recomputed from stars and not saved here.
		SetLevelFromStar( false );
		
		// data is the same object as instance.data, so the bonus lands in the live save but is
		// only written by the next Save. Example: a recomputed level of 210 with the flag unset
		// adds 6 diamonds. The flag is then set to 1 in every case, so the bonus never applies
		// again.
		if( data.level > 204 && PlayerPrefs.GetInt( "firstUpLevelUpper", 0 ) == 0 ) {
			data.diamondPoint += ( data.level - 204 );
		}
		PlayerPrefs.SetInt( "firstUpLevelUpper", 1 );
    }
	
	/// <summary>
	/// Stage保存
	/// </summary>
	/// <param name="gameMode"></param>
	/// <param name="stage"></param>
	/// <param name="data"></param>
	public void StageSave(int gameMode, int stage, int data) {
		// Skipped while there is no database.
		if( oRMAccess != null && oRMAccess.dbManager != null ) {
			oRMAccess.UpdateStage( gameMode, stage, data );
		}
	}

	/// <summary>
	/// Int型配列チェック。存在していたら上書き、していなかったらInsert
	/// </summary>
	/// <param name="dataIntList"></param>
	/// <param name="itemId"></param>
	/// <param name="data"></param>
	private void InsertAndUpdateInt( ref List<Tbl_Data_Int> dataIntList, int itemId, int data ) {
		// With no existing rows, the value is inserted. Otherwise a row with a matching Id is
		// updated and removed from the caller's list, so later calls scan fewer rows. Reaching the
		// first row with a larger Id means itemId has no row, and the value is inserted; this
		// relies on the list being in ascending Id order.
		if( dataIntList == null || dataIntList.Count <= 0 ) {
			oRMAccess.InsertDataInt2( itemId, data );
		} else {
			for( int i = 0, max = dataIntList.Count; i < max; i++ ) {
				if( dataIntList[i] == null ) {
					continue;
				} else if( dataIntList[i].Id == itemId ) {
					// update
					oRMAccess.UpdateDataInt2( itemId, data );
                    dataIntList.RemoveAt(i);
					break;
				} else if( dataIntList[i].Id > itemId ) {
					// last and insert
					oRMAccess.InsertDataInt2( itemId, data );
                    break;
				}
			}
		}
	}
	
	/// <summary>
	/// String型配列チェック。存在していたら上書き、していなかったらInsert
	/// </summary>
	/// <param name="dataStrList"></param>
	/// <param name="itemId"></param>
	/// <param name="data"></param>
	private void InsertAndUpdateStr( ref List<Tbl_Data_Str> dataStrList, int itemId, string data ) {
		// Same insert-or-update rule as InsertAndUpdateInt, applied to the string table.
		if( dataStrList == null || dataStrList.Count <= 0 ) {
			oRMAccess.InsertDataStr2( itemId, data );
		} else {
			for( int i = 0, max = dataStrList.Count; i < max; i++ ) {
				if( dataStrList[i] == null ) {
					continue;
				} else if( dataStrList[i].Id == itemId ) {
					// update
					oRMAccess.UpdateDataStr2( itemId, data );
                    dataStrList.RemoveAt(i);
					break;
				} else if( dataStrList[i].Id > itemId ) {
					// last and insert
					oRMAccess.InsertDataStr2( itemId, data );
					break;
				}
			}
		}
	}
	
    /// <summary>
    /// 保存
    /// </summary>
    public void Save() {
		// Always passes true.
		Save(true);
	}
    
    public void Save(bool commitFlag) {
		if( oRMAccess == null || oRMAccess.dbManager == null ) {
			return;
		}
		// Rows are read once, before the transaction, and each upsert removes its matched row from
		// these lists.
		var dataIntList = oRMAccess.GetDataInt();
		var dataStrList = oRMAccess.GetDataStr();

		// Every field write below sits between this BeginTransaction and the Commit at the end.
		oRMAccess.dbManager.BeginTransaction();

		// Calls follow ascending id order, the same order as the enum.
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.user_id, instance.data.user_id );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.loginTotal, instance.data.loginTotal );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.chancePoint, instance.data.chancePoint );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.continuePoint, instance.data.continuePoint );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.endressScore, instance.data.endressScore );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.starBubblePoint, instance.data.starBubblePoint );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.reflectionPoint, instance.data.reflectionPoint );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.continueLoginTotal, instance.data.continueLoginTotal );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.totalLoginDay, instance.data.totalLoginDay );
		// Inverted: true is stored as 0.
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.muteFlag, ( instance.data.muteFlag == true ? 0 : 1 ) );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.notificationFlag, ( instance.data.notificationFlag == true ? 0 : 1 ) );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.addchance, instance.data.addChance );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.diamondPoint, instance.data.diamondPoint );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.bombBubblePoint, instance.data.bombBubblePoint );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.allColorBubblePoint, instance.data.allColorBubblePoint );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.sameColorBubblePoint, instance.data.sameColorBubblePoint );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.catCapacityCurrent, instance.data.catCapacityCurrent );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.level, instance.data.level );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.playLockStage, instance.data.playLockStage );
		// Truncated to an int, for example 3599.8 is stored as 3599; -1 stays -1.
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.playLockTimer, (int)instance.data.playLockTimer );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.incentiveParam, instance.data.incentiveParam );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.facebookFirstLogin, instance.data.facebookFirstLogin );
		
		// kaimono
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.continueLoginTotalCat, instance.data.continueLoginTotalCat );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.totalLoginDayCat, instance.data.totalLoginDayCat );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.strokeAchieveId, instance.data.strokeAchieveId );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.eatAchieveId, instance.data.eatAchieveId );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.loginDayAchieveId, instance.data.loginDayAchieveId );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.catNumAchieveId, instance.data.catNumAchieveId );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.stageNumAchieveId, instance.data.stageNumAchieveId );
		// achieveカウント
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.stageClearAchieveId, instance.data.stageClearAchieveId );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.stageGameOverAchieveId, instance.data.stageGameOverAchieveId );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.itemUseAchieveId, instance.data.itemUseAchieveId );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.levelAchieveId, instance.data.levelAchieveId );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.playTimeAchieveId, instance.data.playTimeAchieveId );
		
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.stageClearTotal, instance.data.stageClearTotal );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.stageGameOverTotal, instance.data.stageGameOverTotal );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.itemUseTotal, instance.data.itemUseTotal );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.babyCatCapacityCurrent, instance.data.babyCatCapacityCurrent );

		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.tapJoyPoints, instance.data.tapJoyPoints );
		
		// Event
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.eventId, instance.data.eventId );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.itemPack, instance.data.itemPack );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.eventContinueTicket, instance.data.eventContinueTicket );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.eventScore, instance.data.eventScore );
		
		// 2014/1/15 BGM SE
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.muteSEFlag, ( instance.data.muteSEFlag == true ? 0 : 1 ) );
		
		// 2014/1/22 着せ替え
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.a_body, instance.data.a_body );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.a_face, instance.data.a_face );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.a_foot, instance.data.a_foot );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.a_tail, instance.data.a_tail );
		
		// 計画的引継ぎ
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.strokeNum, instance.data.strokeNum );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.unlockStroke, instance.data.unlockStroke );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.unityAdsDaily, instance.data.unityAdsDaily );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.levelLimitOpenFlag, instance.data.levelLimitOpenFlag );
		InsertAndUpdateInt( ref dataIntList, (int)tbl_data_int_index.unityAdsHeartNum, instance.data.unityAdsHeartNum );
		
		InsertAndUpdateStr( ref dataStrList, (int)tbl_data_str_index.deviceId, instance.data.deviceId );
		InsertAndUpdateStr( ref dataStrList, (int)tbl_data_str_index.userName, instance.data.userName );
		InsertAndUpdateStr( ref dataStrList, (int)tbl_data_str_index.playTime, instance.data.playTime.ToString() );
		InsertAndUpdateStr( ref dataStrList, (int)tbl_data_str_index.addChanceTimer, instance.data.addChanceTimer.ToString() );
		// Writes the current time in ticks, not data.logoutTime.
		InsertAndUpdateStr( ref dataStrList, (int)tbl_data_str_index.logoutTime, DateTime.Now.Ticks.ToString() );
        InsertAndUpdateStr(ref dataStrList, (int)tbl_data_str_index.resisteredId, instance.data.resisteredId);

		oRMAccess.dbManager.Commit();
    }
    
    /// <summary>
    /// バックアップ
    /// </summary>
    public void Commit()
    {
        // Does not call Save; it only forwards to Serialize.Commit.
        Serialize.Commit();
    }

    #endregion
	
	/* ------------------------- */
    // ScoreSave
	/* ------------------------- */
    /// <summary>
    /// スコア保存
    /// </summary>
    public void ScoreSave( int score ) {
        // The score goes straight to the database through oRMAccess.
        oRMAccess.UpdateDataScore( score );
    }
    
    public List<Tbl_Score> GetScore() {
        return oRMAccess.GetDataScore();
    }
	
	/* ------------------------- */
    // Dialog
	/* ------------------------- */
	public static readonly string dialogOkIdListKey = "dialog_ok_id_list_Key";
	public static readonly string dialogNoIdListKey = "dialog_no_id_list_Key";

	/// <summary>
	/// The key is the prefix plus the index, so index 3 uses dialog_ok_id_list_Key3. The
	/// preliminary 0 write is overwritten at once by the flag.
	/// </summary>
	public void SaveDialogOkIdList(int index, bool flag) {
		if( !PlayerPrefs.HasKey( dialogOkIdListKey + index ) ) {
			PlayerPrefs.SetInt( dialogOkIdListKey + index, 0 );
		}
		PlayerPrefs.SetInt( dialogOkIdListKey + index, ( flag ? 1 : 0 ) );
	}
	
	public bool GetDialogOkIdList(int index) {
		if( !PlayerPrefs.HasKey( dialogOkIdListKey + index ) ) {
			PlayerPrefs.SetInt( dialogOkIdListKey + index, 0 );
		}
		// A missing key is created as 0 and reads as false; any value of 1 or more reads as true.
		return ( PlayerPrefs.GetInt( dialogOkIdListKey + index ) < 1 ? false : true );
	}
	
	public void SaveDialogNoIdList(int index) {
		// Each call adds one to the stored count for that index, starting from 0 when the key is
		// missing.
		PlayerPrefs.SetInt( dialogNoIdListKey + index, GetDialogNo( index ) + 1 );
	}
	
	public bool GetDialogNoIdList(int index) {
		// Returns true once the count reaches NoSumMax, which is after five SaveDialogNoIdList
		// calls for the same index.
		return ( PlayerPrefs.GetInt( dialogNoIdListKey + index, 0 ) < NoSumMax ? false : true );
	}
	
	public int GetDialogNo(int index) {
		return PlayerPrefs.GetInt( dialogNoIdListKey + index, 0 );
	}

	/* ------------------------- */
    // Global
	/* ------------------------- */
	private void InitGlobal() {
		// Sets the globals before Load runs. The device id from InstallReferrer.LoadUserId may
		// later be replaced by the saved one.
		Global.mono = this;
		Global.deviceId = InstallReferrer.LoadUserId();
		Global.country = UserData.CountryCode;
		Debug.Log("deviceId = " + Global.deviceId);
		Debug.Log("country = " + Global.country);
	}
	
	/// <summary>
	/// static関数からのアクセス用
	/// </summary>
	/// <param name="add"></param>
	public static void AddChancePoint( int add ) {
		// Does nothing until a SaveData has set instance. Otherwise it adds the amount and saves
		// immediately, without clamping to chanceMax.
		if(instance == null) return;
		instance.data.chancePoint += add;
		instance.Save();
	}
	
}
