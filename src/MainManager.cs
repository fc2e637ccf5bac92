/*
 * Acts as the game's global controller: the first instance registers itself as instance and later
 * copies destroy themselves. Start runs a fixed chain of setup steps, and Update advances the
 * play-time, chance-point, dialog, play-lock and display-filter timers each frame. User progress
 * moves between the local SaveData store and the server in one order. The first run pulls the
 * server status and merges stars, cats and items into local storage, and only after that flag is
 * cleared does SaveUserStatus push local status, cat and item strings back. Pausing or quitting
 * saves status and login time and schedules local notifications; resuming credits the offline time
 * to chance points and cancels them. It also plays BGM and effects from inspector lists indexed by
 * enum value, shows server-driven incentive dialogs, swaps Japanese and English sprite names, and
 * reacts to referral and invite callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

/// <summary>
/// Most of the state this class works on lives in SaveData.instance.data, which the methods here
/// read and write directly and persist through SaveData.instance.Save.
/// </summary>
public class MainManager : MonoBehaviour
{
    /// <summary>
    /// Language codes stored under the two PlayerPrefs keys below; the same numbers are the row
    /// indices of spriteTable and spriteButtonTable, so Japanese has to stay 0 and English 1 to
    /// match the row order.
    /// </summary>
    public static readonly int languageJapanese = 0;
    public static readonly int languageEnglish = 1;
    /// <summary>
    /// settingLanguageKey drives the non-button sprites, notification texts and the reward message
    /// title; settingButtonLanguageKey drives the button sprites and the button labels, so the two
    /// languages can differ.
    /// </summary>
    public static readonly string settingLanguageKey = "Setting_Language_Key";
    public static readonly string settingButtonLanguageKey = "Setting_Language_Button_Key";
    /// <summary>
    /// Set by the first Awake that finds it null; later copies leave it unchanged and destroy
    /// themselves.
    /// </summary>
    public static MainManager instance { get; private set; }

    /// <summary>
    /// PlayerPrefs key read through LoadUserStatusFirst; the value is stored inverted, so a missing
    /// key or 0 means the server status has not been merged yet and 1 means it has.
    /// </summary>
    private const string loadUserStatusJewel12Key = "LoadUserStatusJewel12Key"; // ユーザーステータス読み込み済みフラグキー
    public static bool sendTimePlayUnlockFlag; // プレイ解禁通知送信済みフラグ

    /// <summary>
    /// Delay in milliseconds for the second notification pair: 3 days × 86,400,000 ms =
    /// 259,200,000.
    /// </summary>
    private const long PlayNowTime = 259200000L; // 残りステージを遊ぼう3日
    /// <summary>
    /// 7 days × 86,400,000 ms = 604,800,000, used by the third notification pair.
    /// </summary>
    private const long MorePlayNowTime = 604800000L; // 残りステージを遊ぼう7日

    /// <summary>
    /// Seconds the display filter stays up after DisplayFillter is set to true;
    /// UpdateDisplayFillter counts it down.
    /// </summary>
    private const float DisplayFillterTime = 3f; // ディスプレイフィルター強制表示タイル

    private enum IncentiveType
    {
        DiamondPoint = 1, // ダイヤ
    }

    // アイテム付与パラメータ
    public enum IncentiveParamsType
    {
        /// <summary>
        /// Values are sent to the server as disp_type and also index incentiveMessageEndFlags; Max
        /// sizes that array, so any new kind has to come before it.
        /// </summary>
        TitleRate = 0,
        StageStartRate = 1,
        StageResultRate = 2,
        /// <summary>
        /// When a TitleVerCheck dialog is not shown, CheckLatestVersion falls back to requesting
        /// TitleRate.
        /// </summary>
        TitleVerCheck = 3,
        Max = 4
    }

    // 猫パラメータ
    public enum CatStatusType
    {
        /// <summary>
        /// Stroke and Eat are passed as state column numbers to UpdateDataState, so Stroke writes
        /// state01 and Eat writes state02 of a cat row.
        /// </summary>
        Name = 0,
        Stroke = 1, // なでる数
        Eat = 2, // 餌を食べる数
        Max = 3,
    }

    // バックグラウンド音楽
    public enum BgmType
    {
        /// <summary>
        /// Index into bgmList; SetBGM ignores values with no assigned AudioSource.
        /// </summary>
        BgmMap = 0,
    }

    // 効果音
    public enum SoundType
    {
        /// <summary>
        /// Each value indexes soundList, so the inspector list has to hold the clips in this order;
        /// Max is the count StopSoundAll walks.
        /// </summary>
        BookFlip = 0,
        BuyItem,
        Dialog,
        GameOver,
        GetDiamond,
        GetExp,
        GetNewCat,
        HeatSound,
        LevelUp,
        RestTouchBonus,
        StageClear,
        StageLockOpen,
        StageOpen,
        Star,
        TouchSound,
        BubbleBreak,
        BubbleFall,
        Max,
    }

    // [BackGroundMusic] BackGroundMusicのAudioSource
    public AudioSource bgm;

    // 猫テクスチャリスト
    public CatAtlasList catAtlasList;

    // タップジョイメッセージ
    public GameObject tapJoyMessageObject;
    public MessageWindow tapJoyMessageWindow;
    public UILabel tapJoyMessageWindowTitle;

    /// <summary>
    /// Set by ApplicationQuit so SaveUserStatusFinish drops server replies that arrive while the
    /// app shuts down.
    /// </summary>
    private bool appEnd = false;

    // アプリケーションが終了したフラグ

    // セーブフラグ
    private bool save = false;

    // 上書きフラグ
    private bool overwrite = false;

    // 広告リスト
    public AdList adList;

    // 戻るボタン押した時に表示するURL
    [HideInInspector]
    public string backButtonNeutralUrl;

    // インセンティブフラグ
    private IncentiveFlag incentiveFlag;

    // インセンティブフラグ 表示位置
    private int incentiveDispType;

    // ダイアログを表示を遅らせるタイマー
    private float dialogOpenTimer = 0.0f;

    // 属性番号
    private int attributeIndex;

    // 情報表示ダイアログ
    public MessageWindow informationDialog;

    public UILabel informationDialogTitle;

    /// <summary>
    /// positiveMessage handles the OK button of ordinary incentive dialogs and
    /// positiveMessageVerCheck that of version-check dialogs; LoadIncentiveFlagSuccess enables
    /// exactly one of them through onClickFlag.
    /// </summary>
    public TouchMessage positiveMessage;
    public TouchMessage positiveMessageVerCheck;
    public GameObject informationDialogPositiveObject;
    public GameObject informationDialogNegativeObject;
    public UILabel informationDialogPositiveLabel;
    public UILabel informationDialogNegativeLabel;

    /// <summary>
    /// Original local positions of the two dialog buttons, captured in InitInformationDailog and
    /// restored before each layout because a one-button layout moves the remaining button to x = 0.
    /// </summary>
    public Vector3 positivePos;
    public Vector3 negativePos;

    // 猫データの同期を行う場合はTrueに設定する
    public bool catFlag = true;

    // BGM
    public List<AudioSource> bgmList = new List<AudioSource>();

    // 効果音
    public List<AudioSource> soundList = new List<AudioSource>();

    // リファラ広告コントローラー
    public Cross.Android.Ad.AdController referrerInterstitial;

    // リファラ広告表示ステージで表示するフラグ
    public bool adReferrerFlag = false;

    // リファラ広告のバックボタンフラグ
    public bool backbuttonAdFlag = false;

    // 情報表示ダイアログの終了フラグ
    private bool[] incentiveMessageEndFlags = new bool[(int)IncentiveParamsType.Max];

    // ディスプレイフィルター
    [SerializeField]
    private GameObject displayFillter;

    // ディスプレイフィルター強制表示タイム
    private float displayFillterTimer = 0.0f;

    // 通知
    private readonly Cross.Android.Notification.Parameter[] Parameters = new Cross.Android.Notification.Parameter[]
    {
        // 日本語 0つめ
        new Cross.Android.Notification.Parameter(0, "体力が全回復しました。", "バブルキャット", "体力が全回復しました。", 0 * 60 * 1000),
        // 英語 1つめ
        new Cross.Android.Notification.Parameter(0, "Life was all recovered.", "Bubble Cat", "Life was all recovered.", 0 * 60 * 1000),
        // 日本語 2つめ
        new Cross.Android.Notification.Parameter(1, "猫ちゃんと遊ぼう！", "バブルキャット", "猫ちゃんと遊ぼう！", PlayNowTime),
        // 英語 3つめ
        new Cross.Android.Notification.Parameter(1, "Let's play with the cats!", "Bubble Cat", "Let's play with the cats!", PlayNowTime),
        // 日本語 4つめ
        new Cross.Android.Notification.Parameter(2, "猫ちゃんと遊ぼう！", "バブルキャット", "猫ちゃんと遊ぼう！", MorePlayNowTime),
        // 英語 5つめ
        new Cross.Android.Notification.Parameter(2, "Let's play with the cats!", "Bubble Cat", "Let's play with the cats!", MorePlayNowTime),
    };

    // アセットバンドル読み込み時のスプライトの置き換え
    private string[,] spriteTable = new string[,]
    {
        // 日本語 → 英語
        {
            "logo_30_jp", // モンスター図鑑
            "tx_cat_food_jp", // ネコアイテム
            "tx_event_jp", // イベント
            "tx_ready_jp", // 準備中
            "tx_setting_jp", // 設定
            "tx_shop_jp", // ショップ
            "tx_unlock_jp", // モンスター
            "tx_level_up_jp", // 経験値
            "tx_publish_jp",      // 公開設定
            "tx_take_over_jp",    // 引き継ぎコード
            "tx_achieve_jp",
            "tx_goods_shop_jp",
            "tx_menu_jp"
        },
        // 英語 → 日本語
        {
            "logo_30", // モンスター図鑑
            "tx_cat_food", // ネコアイテム
            "tx_event", // イベント
            "tx_ready", // そうび
            "tx_setting", // 設定
            "tx_shop", // ショップ
            "tx_unlock", // モンスター
            "tx_level_up", // 経験値
            "tx_publish",      // 公開設定
            "tx_take_over",    // 引き継ぎコード
            "tx_achieve",
            "tx_goods_shop",
            "tx_menu"
        }
    };

    // ボタンのみのアセットバンドル読み込み時のスプライトの置き換え
    private string[,] spriteButtonTable = new string[,]
    {
        // 日本語 → 英語
        {
            "achieve_jp",
            "event_jp",
            "event_explanation_jp",
            "event_present_jp",
            "event_ranking_jp",
            "logo_1_jp",
            "logo_2_jp",
            "logo_3_jp",
            "logo_4_jp",
            "logo_13_jp",
            "logo_14_jp",
            "logo_15_jp",
            "logo_20_jp",
            "logo_24_jp",
            "logo_28_jp",
            "logo_29_jp",
            "logo_32_jp",
            "logo_33_jp",
            "logo_34_jp",
            "logo_36_jp",
            "logo_37_jp",
            "menu_jp",
            "achieve_jp",
            "tx_change_jp",
            "tx_layout_jp",
        },
        // 英語 → 日本語
        {
            "achieve",
            "event",
            "event_explanation",
            "event_present",
            "event_ranking",
            "logo_1",
            "logo_2",
            "logo_3",
            "logo_4",
            "logo_13",
            "logo_14",
            "logo_15",
            "logo_20",
            "logo_24",
            "logo_28",
            "logo_29",
            "logo_32",
            "logo_33",
            "logo_34",
            "logo_36",
            "logo_37",
            "menu",
            "achieve",
            "tx_change",
            "tx_layout",
        }
    };

    // Use this for initialization
    void Awake()
    {
        // Registration happens in Awake so instance exists before any Start in the scene reads it.
        InitInstance();
    }

    /// <summary>
    /// InitInformationDailog runs before OpenInformationDialog so the saved button positions exist
    /// when the reply is laid out, and InitUserStatus decides between pulling and pushing server
    /// status before the other services start.
    /// </summary>
    void Start()
    {
        InitBGM();
        InitChancePoint();
        InitPlayTime();
        InitUserStatus();
        InitAdvertisement();
        InitInformationDailog();
        OpenInformationDialog((int) IncentiveParamsType.TitleVerCheck);
        InitFirstLogin();
        InitUserLogin();
        InitStagePlayLockTimer();
        InitFacebook();
        InitNotification();
        DiamondShop.LoadProductInfo();
        InitReferrerAd();
    }

    // Update is called once per frame
    void Update()
    {
        // Every timer advances by Time.deltaTime, so none of them move while the app is paused;
        // InitChancePoint credits the offline gap from logoutTime instead.
        UpdatePlayTime();
        UpdateChancePoint();
        UpdateInformationDialog();
        UpdateStagePlayLockTimer();
        UpdateDisplayFillter();
    }

    void LateUpdate()
    {
    }

    void FixedUpdate()
    {
    }

    void OnDestroy()
    {
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void OnApplicationPause(bool pause)
    {
        // 一時停止中
        if (pause)
        {
            // On pause, status goes to the server, session seconds and logoutTime are saved, and
            // local notifications are scheduled for the time away.
            SaveUserStatus(SaveUserStatusFinish, SaveUserStatusFailure);
            SaveUserLogin();
            SetNotification();
        }
        else
        {
            // On resume, startTime restarts so the background period is not added to playTime
            // again, playTimeTotal is reloaded, InitChancePoint credits points for the seconds
            // since logoutTime, pending notifications are cancelled and tap points are queried
            // again.
            startTime = (int)Time.realtimeSinceStartup;
            InitPlayTime();
            InitChancePoint();
            InitNotification();
            Cross.TapjoyPlugin.GetTapPoints();
        }
    }

    void OnApplicationFocus(bool focus)
    {

    }

    void OnApplicationQuit()
    {
    }

    #region インスタンス

    /// <summary>
    /// インスタンスの初期化
    /// </summary>
    private void InitInstance()
    {
        // A second copy deactivates before Destroy so its Start and Update never run; Destroy
        // itself only takes effect at the end of the frame.
        if (MainManager.instance != null)
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
            return;
        }
        MainManager.instance = this;
    }

    #endregion

    #region 音楽と効果音

    /// <summary>
    /// 音楽初期化
    /// </summary>
    private void InitBGM()
    {
        // The map track is selected at launch even when muteFlag is set; SetBGM then stores it
        // without playing it.
        SetBGM(BgmType.BgmMap);
    }

    /// <summary>
    /// 音楽出力
    /// </summary>
    /// <param name="bgmType">音楽</param>
    public void SetBGM(BgmType bgmType)
    {
        // Empty or out-of-range slots are ignored, and selecting the track already held in bgm
        // does nothing, so repeated calls do not restart it. With muteFlag set the new track is
        // still stored in bgm but stays silent.
        int input = (int)bgmType;
        // サウンドを呼び出し
        if (instance.bgmList.Count <= input || input < 0 || instance.bgmList[input] == null)
            return;
        // サウンドを切り替える処理
        if (bgm != instance.bgmList[input])
        {
            // サウンドを再生しているなら
            if (bgm != null)
            {
                bgm.Stop();
            }
            bgm = instance.bgmList[input];
            // ミュートフラグがFalseならサウンドを再生
            if (!SaveData.instance.data.muteFlag)
                bgm.Play();
        }
    }

    /// <summary>
    /// 効果音出力
    /// </summary>
    /// <param name="soundType">効果音</param>
    public void PlaySound(SoundType soundType)
    {
        // Missing clips are ignored and muteSEFlag silences the effect; calling Play on an
        // AudioSource that is already playing restarts it from the beginning.
        int input = (int)soundType;
        // サウンドを呼び出し

        if (!CheckSoundExist(input))
            return;
        if (!SaveData.instance.data.muteSEFlag)
            instance.soundList[input].Play();

    }

    /// <summary>
    /// pitch is written to the shared AudioSource and stays set, so later PlaySound calls for the
    /// same effect also use it until another delayed call changes it; delay is in seconds, as
    /// PlayDelayed takes it.
    /// </summary>
    public void PlayDelaydSound(SoundType soundType, float pitch, float delay)
    {
        int input = (int)soundType;
        // サウンドを呼び出し

        if (!CheckSoundExist(input))
            return;
        if (!SaveData.instance.data.muteSEFlag)
        {
            instance.soundList[input].pitch = pitch;
            instance.soundList[input].PlayDelayed(delay);
        }

    }

    /// <summary>
    /// With checkIsPlay true an effect that is already playing is left running instead of
    /// restarted, which keeps rapid repeats from cutting it off.
    /// </summary>
    public void PlaySound(SoundType soundType, bool checkIsPlay)
    {
        int input = (int) soundType;
        // サウンドを呼び出し

        if (!CheckSoundExist(input))
            return;
        // サウンドが再生されていないならサウンドを再生
        if (checkIsPlay && instance.soundList[input].isPlaying)
            return;
        if (!SaveData.instance.data.muteSEFlag)
            instance.soundList[input].Play();
    }

    /// <summary>
    /// Stops the effect regardless of the mute flags.
    /// </summary>
    public void StopSound(SoundType soundType)
    {
        int input = (int)soundType;
        // サウンドを呼び出し

        if(!CheckSoundExist(input))
            return;

        instance.soundList[input].Stop();
    }

    /// <summary>
    /// Walks every SoundType below Max; unassigned slots are skipped by the existence check in
    /// StopSound.
    /// </summary>
    public void StopSoundAll()
    {
        for (int i = 0; i < (int) SoundType.Max; i++)
        {
            StopSound((SoundType) i);
        }
    }

    /// <summary>
    /// True only when index lies inside soundList and the slot is assigned; the play and stop
    /// methods share it to avoid out-of-range and null access.
    /// </summary>
    private bool CheckSoundExist(int index)
    {
        if (instance.soundList.Count <= index || index < 0 || instance.soundList[index] == null)
            return false;
        return true;
    }

    #endregion

    #region アプリケーションの終了

    /// <summary>
    /// アプリケーションの終了
    /// </summary>
    public void ApplicationQuit()
    {
        // appEnd is set first so SaveUserStatusFinish ignores replies that arrive during shutdown;
        // status is sent, session time and logoutTime saved and notifications scheduled before
        // Application.Quit.
        appEnd = true;
        SaveUserStatus();
        SaveUserLogin();
        SetNotification();
        Application.Quit();
    }

    #endregion

    #region チャンスポイント

    /// <summary>
    /// チャンスポイントの初期化
    /// </summary>
    private void InitChancePoint()
    {
        // チャンスポイント時間加算
        float addTime = (DateTime.Now.Ticks - SaveData.instance.data.logoutTime) / 10000000L;

        // addTime is whole seconds since logoutTime: ticks are 100 ns, so dividing by 10,000,000
        // gives seconds, and the long division drops the fraction before conversion, e.g.
        // 25,000,000 ticks give 2. A clock set backwards gives a negative value, which this check
        // skips.
        if (addTime > 0.0f)
        {
            SaveData.instance.data.addChanceTimer -= addTime;
            SaveData.instance.InitCouplingCat(addTime);
        }

        // Grants one point per elapsed interval until the timer is no longer negative. Example:
        // cap 5, 3 points, timer 100, addChanceTime 300 and 700 s away: timer −600 gives 4 points
        // and −300, then 5 points and 0, and the loop ends.
        while (SaveData.instance.data.addChanceTimer < 0.0f)
        {
            if (SaveData.instance.data.chancePoint < SaveData.chanceMax + SaveData.instance.data.addChance)
            {
                SaveData.instance.data.chancePoint++;
                SaveData.instance.data.addChanceTimer += SaveData.addChanceTime;
            }
            else
            {
                // At the cap the timer is parked at a full addChanceTime and any remaining offline
                // time is discarded.
                SaveData.instance.data.addChanceTimer = SaveData.addChanceTime;
                break;
            }
        }
    }

    /// <summary>
    /// チャンスポイントの更新
    /// </summary>
    private void UpdateChancePoint()
    {
        // Below the cap the timer counts down each frame and grants one point when it turns
        // negative; at or above the cap it is held at a full interval, so the first point after
        // spending one arrives a whole addChanceTime later. Points above the cap, as from
        // incentives, are left as they are.
        if (SaveData.instance.data.chancePoint < SaveData.chanceMax + SaveData.instance.data.addChance)
        {
            SaveData.instance.data.addChanceTimer -= Time.deltaTime;

            if (SaveData.instance.data.addChanceTimer < 0.0f)
            {
                SaveData.instance.data.chancePoint++;
                // Reset to a full interval rather than adding one, so any overshoot past zero in
                // that frame is lost.
                SaveData.instance.data.addChanceTimer = SaveData.addChanceTime;
            }
        }
        else
        {
            SaveData.instance.data.addChanceTimer = SaveData.addChanceTime;
        }
    }

    #endregion

    #region プレイ時間

    /// <summary>
    /// プレイ時間
    /// </summary>
    public double playTimeTotal { get; private set; }

    /// <summary>
    /// プレイ時間の初期化
    /// </summary>
    private void InitPlayTime()
    {
        // playTimeTotal starts from the saved playTime and grows by frame time in UpdatePlayTime;
        // SaveUserLogin updates playTime from realtimeSinceStartup rather than from this value.
        playTimeTotal = SaveData.instance.data.playTime;
    }

    /// <summary>
    /// プレイ時間の更新
    /// </summary>
    private void UpdatePlayTime()
    {
        playTimeTotal += Time.deltaTime;
    }

    #endregion

    // ユーザーステータス
    public bool LoadUserStatusFirst
    {
        get
        {
            // A missing key reads as 0, so a fresh install counts as not yet loaded.
            return PlayerPrefs.GetInt(loadUserStatusJewel12Key, 0) == 0;
        }
        set
        {
            // Writes 0 for true and 1 for false, the reverse of the usual bool-to-int mapping.
            PlayerPrefs.SetInt(loadUserStatusJewel12Key, value ? 0 : 1);
        }
    }

    /// <summary>
    /// ユーザーステータスの初期化
    /// </summary>
    public void InitUserStatus()
    {
        // The first run fetches and merges server status, and InitData then clears the flag and
        // pushes; later runs push local status straight away. SaveUserStatus checks the flag, so
        // no push happens while it is set.
        if (LoadUserStatusFirst)
        {// 初回読み込み
            LoadUserStatus();
        }
        else
        {// 送信
            SaveUserStatus();
        }

    }

    /// <summary>
    /// ユーザーステータスの読み込み
    /// </summary>
    private void LoadUserStatus()
    {
        // Only a success callback is passed; until it runs and reaches InitData,
        // LoadUserStatusFirst stays true and SaveUserStatus sends nothing.
        Service.LoadUserStatusJewel12C(LoadUserStatusSuccess, null, null, Global.deviceId);
    }

    /// <summary>
    /// ユーザーステータス読み込み成功
    /// </summary>
    /// <param name="jo"></param>
    private void LoadUserStatusSuccess(ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo)
    {
        // Merges server status into local storage and then moves on to InitData, directly or after
        // the delete-flag update. When eof is false or the local database is missing it returns
        // early instead, and the first-load flag stays set; a false status skips the merge but
        // still continues to InitData.
        var items = jo.GetJson<UserStatusItems>();
        if (items.status)
        {
            if (!items.eof)
            {// end of file 配列の終端の空判定
                return;
            }

            if (SaveData.instance.oRMAccessMst == null || SaveData.instance.oRMAccessMst.dbManager == null)
            {
                return;
            }

            // save records whether any section changed local data, so SetLevelFromStar and Save
            // run once at the end.
            save = false;
            // In overwrite mode, set by LoadDataForcing, local stage rows, normal stage stars and,
            // with catFlag, item rows are wiped first, so the merge below takes server values
            // instead of keeping higher local ones. deviceId is cleared here and refilled when
            // SaveUserStatusFinish next receives the server ids.
            if (overwrite)
            {
                SaveData.instance.oRMAccess.DeleteStage();

                if (catFlag)
                {
                    SaveData.instance.oRMAccess.DeleteUserItem();
                }

                // 戦歴を初期化
                SaveData.instance.data.stageStars.Clear();
                SaveData.instance.data.deviceId = string.Empty; // 念の為ここでIDを消しておく

                save = true;
            }

            // userAchieve holds one digit per normal stage, stage i+1 at index i. Each stage keeps
            // the higher of local and server stars, new stages are appended, and only changed
            // entries go to SQLite through StageSave. Example: local [3,1] and server "223" give
            // [3,2,3], saving stages 2 and 3. A non-digit character makes int.Parse throw.
            if (!string.IsNullOrEmpty(items.userAchieve))
            {// ステージ読み込み
                int star;
                bool check;
                for (int i = 0, max = items.userAchieve.Length; i < max; i++)
                {
                    star = int.Parse(items.userAchieve[i].ToString()); // 何故か日本語文字入らないので確認
                    check = false;
                    if (SaveData.instance.data.stageStars.Count < i + 1)
                    {
                        SaveData.instance.data.stageStars.Add(star);
                        check = true;
                    }
                    else if (SaveData.instance.data.stageStars[i] < star)
                    {
                        SaveData.instance.data.stageStars[i] = star;
                        check = true;
                    }
                    // ★スコアをSQLiteに反映する
                    if (check)
                        SaveData.instance.StageSave((int)WorldManager.Mode.Normal, i + 1, SaveData.instance.data.stageStars[i]);
                }
                save = true;
            }
            // サーバの値をローカルに反映させる

            if (!string.IsNullOrEmpty(items.userEvent))
            {
                int star;
                bool check;
                // The same merge applied to event stages, kept in stageStarsData.eventStage1 and
                // saved under the Event1 area number.
                int areaNo = (int)WorldManager.Mode.Event1;
                for (int i = 0, max = items.userEvent.Length; i < max; i++)
                {
                    star = int.Parse(items.userEvent[i].ToString()); // 何故か日本語文字入らないので確認
                    check = false;
                    if (SaveData.instance.stageStarsData.eventStage1.Count < i + 1)
                    {
                        SaveData.instance.stageStarsData.eventStage1.Add(star);
                        check = true;
                    }
                    else if (SaveData.instance.stageStarsData.eventStage1[i] < star)
                    {
                        SaveData.instance.stageStarsData.eventStage1[i] = star;
                        check = true;
                    }
                    // ★スコアをSQLiteに反映する
                    if (check)
                    {
                        SaveData.instance.StageSave(areaNo, i + 1, SaveData.instance.stageStarsData.eventStage1[i]);
                        Debug.Log("★★★★★★★★★★★★★");
                    }
                }
                save = true;
            }

            // サーバの値をローカルに反映させる

            if (!string.IsNullOrEmpty(items.userItems))
            { // グッズの読み込み
                // userItems is underscore-separated integers, the i-th going to SetUserItems(i,
                // ...); "5_0_2" sets indices 0, 1 and 2 to 5, 0 and 2. An empty piece, as in
                // "5__2", makes int.Parse throw.
                string[] userItemArray = items.userItems.Split('_');

                for (int i = 0, max = userItemArray.Length; i < max; i++)
                {
                    SaveData.instance.SetUserItems(i, int.Parse(userItemArray[i]));
                }
                save = true;
            }

            // With catFlag false no cat or furniture data is read from the server, matching
            // UpdateCatStatus, which then sends none.
            if (catFlag)
            {
                if (items.userCats != null)
                {// 猫ステータス 猫は猫名が不明なので、固定で作成しておく
                    // Null entries are skipped; LoadUserCat and LoadCouplingCat are called once,
                    // after all cat rows have been written.
                    for (int i = 0, max = items.userCats.Length; i < max; i++)
                    {
                        if (items.userCats[i] == null)
                            continue;

                        LoadCatAsServer(items.userCats[i].name, items.userCats[i].st01, items.userCats[i].st02,
                            items.userCats[i].st03, items.userCats[i].st04, items.userCats[i].st05, items.userCats[i].no, items.userCats[i].useFlag);
                    }
                    SaveData.instance.LoadUserCat();
                    SaveData.instance.LoadCouplingCat(); // 念の為育成更新
                }

                // Each furniture array holds one value per item number, index i for item i+1, in
                // the server's use-flag form; LoadItemAsServer converts it and skips numbers
                // beyond the category's item count.
                if (items.h1Array != null)
                {// ベット
                    for (int i = 0, max = items.h1Array.Length; i < max; i++)
                    {
                        LoadItemAsServer(i + 1, items.h1Array[i], ORMAccess.CategoryType.Bed);
                    }
                }

                if (items.b1Array != null)
                {// フード皿
                    for (int i = 0, max = items.b1Array.Length; i < max; i++)
                    {
                        LoadItemAsServer(i + 1, items.b1Array[i], ORMAccess.CategoryType.Bowl);
                    }
                }

                if (items.t1Array != null)
                {// トリム
                    for (int i = 0, max = items.t1Array.Length; i < max; i++)
                    {
                        LoadItemAsServer(i + 1, items.t1Array[i], ORMAccess.CategoryType.Board);
                    }
                }

                if (items.f1Array != null)
                {// フロア
                    for (int i = 0, max = items.f1Array.Length; i < max; i++)
                    {
                        LoadItemAsServer(i + 1, items.f1Array[i], ORMAccess.CategoryType.Floor);
                    }
                }

                if (items.ct1Array != null)
                {// カーテン
                    for (int i = 0, max = items.ct1Array.Length; i < max; i++)
                    {
                        LoadItemAsServer(i + 1, items.ct1Array[i], ORMAccess.CategoryType.Curtain);
                    }
                }

                if (items.fd1Array != null)
                {// フード
                    for (int i = 0, max = items.fd1Array.Length; i < max; i++)
                    {
                        LoadItemAsServer(i + 1, items.fd1Array[i], ORMAccess.CategoryType.Food);
                    }
                }

                if (items.w1Array != null)
                {// ネコ壁紙
                    for (int i = 0, max = items.w1Array.Length; i < max; i++)
                    {
                        LoadItemAsServer(i + 1, items.w1Array[i], ORMAccess.CategoryType.Wall);
                    }
                }

                if (items.wd1Array != null)
                {// ネコ窓
                    for (int i = 0, max = items.wd1Array.Length; i < max; i++)
                    {
                        LoadItemAsServer(i + 1, items.wd1Array[i], ORMAccess.CategoryType.Window);
                    }
                }

                if (items.m1Array != null)
                {// マット
                    for (int i = 0, max = items.m1Array.Length; i < max; i++)
                    {
                        LoadItemAsServer(i + 1, items.m1Array[i], ORMAccess.CategoryType.Mat);
                    }
                }

                if (items.d1Array != null)
                {// ぶら下がり
                    for (int i = 0, max = items.d1Array.Length; i < max; i++)
                    {
                        LoadItemAsServer(i + 1, items.d1Array[i], ORMAccess.CategoryType.Dangle);
                    }
                }

                if (items.to1Array != null)
                {// おもちゃ
                    for (int i = 0, max = items.to1Array.Length; i < max; i++)
                    {
                        LoadItemAsServer(i + 1, items.to1Array[i], ORMAccess.CategoryType.Toy);
                    }
                }
            }

            // Runs only when something was merged; SetLevelFromStar sees the merged stars before
            // the single Save.
            if (save)
            {
                SaveData.instance.SetLevelFromStar(true);
                SaveData.instance.Save();
            }
        }

        // 上書きフラグがONの場合は削除フラグ更新のフローに回す
        if (overwrite)
        {
            // overwrite is cleared before the delete-flag request so a later plain load is not
            // treated as an overwrite; that request's success callback goes on to InitData.
            overwrite = false;
            InitDeleteFlg();
        }
        else
        {
            InitData();
        }
    }

    /// <summary>
    /// ユーザーステータスの初期化
    /// </summary>
    private void InitData()
    {
        // The flag has to be cleared first, because SaveUserStatus sends nothing while
        // LoadUserStatusFirst is true.
        LoadUserStatusFirst = false;
        SaveUserStatus();
    }

    /// <summary>
    /// 削除フラグの初期化
    /// </summary>
    private void InitDeleteFlg()
    {
        // InitData runs only from the success callback, so until this request succeeds the
        // first-load flag stays set and nothing is pushed.
        Service.UpdateUserStatusDeleteFlg(delegate(ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo) { InitData(); }, null, null, Global.deviceId);
    }

    /// <summary>
    /// 現在の添え与えデータを元に猫のステータスを作成する
    /// </summary>
    private void LoadCatAsServer(string name, int strokeNum, int eatNum, int identityNo, int scale, int coupleTime, int catNo, int useFlag)
    {
        // Only catNo 1 passes this range check. Row columns follow the insert order: state01
        // strokes, state02 eats, state03 the number among cats of that kind, state04 scale,
        // state05 coupleTime. An existing row keeps the larger stroke and eat counts and takes the
        // server scale and coupleTime; a new row is inserted only when strokeNum is not negative.
        if (catNo > 0 && catNo <= 1)
        {
            var tblDataItem = SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, catNo, identityNo);

            if (tblDataItem == null)
            {
                if (strokeNum >= 0)
                {// strokeNumが正常に取り出せているか？
                    SaveData.instance.oRMAccess.InsertDataItem(ORMAccess.CategoryType.Cat, catNo, strokeNum, eatNum, identityNo, scale, coupleTime, (ORMAccess.UseFlagType)useFlag);
                }
            }
            else
            {
                if (strokeNum > tblDataItem.state01)
                {
                    SaveData.instance.oRMAccess.UpdateDataState(ORMAccess.CategoryType.Cat, catNo, identityNo, (int)CatStatusType.Stroke, strokeNum);
                }
                if (eatNum > tblDataItem.state02)
                {
                    SaveData.instance.oRMAccess.UpdateDataState(ORMAccess.CategoryType.Cat, catNo, identityNo, (int)CatStatusType.Eat, eatNum);
                }

                SaveData.instance.oRMAccess.UpdateDataState(ORMAccess.CategoryType.Cat, catNo, identityNo, 4, scale); // オートマチック養成連携
                SaveData.instance.oRMAccess.UpdateDataState(ORMAccess.CategoryType.Cat, catNo, identityNo, 5, coupleTime); // オートマチック養成連携
            }
            // ネコの名前
            if (!string.IsNullOrEmpty(name))
            {
                // An empty server name leaves the local name as it is.
                SaveData.instance.oRMAccess.UpdateName(ORMAccess.CategoryType.Cat, catNo, identityNo, name);
            }

            save = true;
        }
    }

    /// <summary>
    /// 現在の添え与えデータを元にアイテムのステータスを作成する
    /// </summary>
    private void LoadItemAsServer(int itemNo, int useFlagType, ORMAccess.CategoryType categoryType)
    {
        // カテゴリ最大数を決定
        var category = (BuyDiamondWindow.Category)((int)BuyDiamondWindow.Category.Cat + (int)categoryType - 1);
        // The cast maps ORMAccess category n to BuyDiamondWindow.Category.Cat + n − 1, so both
        // enums have to list categories in the same order for GetItemNum to return the right
        // count.
        int max = BuyDiamondWindow.GetItemNum(category);

        // 存在するアイテムかどうか
        if (itemNo > 0 && itemNo <= max)
        {
            // Only the identity-0 row of the item is looked up and written; further copies with
            // higher identities are not touched.
            var tblDataItem = SaveData.instance.oRMAccess.GetDataItemOne(categoryType, itemNo, 0);

            if(tblDataItem == null)
            {
                // Server values are one above the stored use flag, matching UpdateItemStatus,
                // which sends use_flag + 1: server 2 is stored as 1 and later sent back as 2. With
                // no row yet, a negative value inserts nothing.
                if (useFlagType >= 0)
                {// useFlagが1〜3の範囲であればトップでセットしてokであるので、要求されているデータを-1する
                    SaveData.instance.oRMAccess.InsertDataItem(categoryType, itemNo, 0, 0, 0, 0, 0, (ORMAccess.UseFlagType)(useFlagType - 1));
                }
            }
            else
            {
                SaveData.instance.oRMAccess.UpdateDataItem(categoryType, itemNo, 0, (ORMAccess.UseFlagType)(useFlagType - 1));
            }
            save = true;
        }
    }

    /// <summary>
    /// 渡されたネコを大きさ指定と最大個数の指定から追加したり
    /// 指定した大きさでネコを更新したり書き換えたりする
    /// </summary>
    public void GetCatGift(ORMAccess.CategoryType category, int itemNo, int scale)
    {
        // キャラクターの個数を頭に入れておく
        int max = BuyDiamondWindow.GetItemNum((BuyDiamondWindow.Category)((int)category + (int)BuyDiamondWindow.Category.Cat - 1));

        // 猫チェック
        if (category == ORMAccess.CategoryType.Cat)
        {
            // Cats are capped at item number 1 regardless of GetItemNum; other categories use the
            // shop's item count, and numbers outside 1..max are ignored.
            max = 1;
        }

        if (itemNo > 0 && itemNo <= max)
        {
            var tblItem = SaveData.instance.oRMAccess.GetDataItemList(category,itemNo);
            if (tblItem == null || tblItem.Count <= 0)
            {
                // The first copy of an item gets identity 0 and starts in Waiting state before
                // being reported through SendGetCatData.
                SaveData.instance.oRMAccess.InsertDataItem(category, itemNo, 0, 0, 0, scale, 0, ORMAccess.UseFlagType.Waiting);
                SaveData.instance.SendGetCatData(itemNo, 0, scale, category);

            }
            else
            {
                //　次に追加すべき配備番号を決定する
                int identityNo = 0;
                // The next identity is one above the highest state03 among the item's rows,
                // skipping nulls; rows with state03 0 and 2 give 3, even though 1 is free.
                for (int i = 0, max_i = tblItem.Count; i < max_i; i++)
                {
                    if (tblItem[i] == null)
                        continue;

                    if (identityNo <= tblItem[i].state03)
                    {
                        identityNo = tblItem[i].state03 + 1;
                    }
                }
                SaveData.instance.oRMAccess.InsertDataItem(category, itemNo, 0, 0, identityNo, scale, 0, ORMAccess.UseFlagType.Waiting);
                SaveData.instance.SendGetCatData(itemNo, identityNo, scale, category);
            }
        }
    }

    /// <summary>
    /// 指定のアイテムに関する、次の識別番号を返す
    /// </summary>
    public int GetIdentityNo(ORMAccess.CategoryType category, int itemNo)
    {
        // Same numbering as GetCatGift without inserting: returns one above the highest state03
        // among the item's rows, or 0 when there are none or itemNo is out of range.
        int identityNo = 0;
        int max = BuyDiamondWindow.GetItemNum((BuyDiamondWindow.Category)((int)category + (int)BuyDiamondWindow.Category.Cat - 1));

        if (category == ORMAccess.CategoryType.Cat)
        {
            max = 1;
        }

        if (itemNo > 0 && itemNo <= max)
        {
            var tblItem = SaveData.instance.oRMAccess.GetDataItemList(category, itemNo);
            if (tblItem != null && tblItem.Count > 0)
            {
                for (int i = 0, max_i = tblItem.Count; i < max_i; i++)
                {
                    if (tblItem[i] == null)
                        continue;

                    if (identityNo <= tblItem[i].state03)
                    {
                        identityNo = tblItem[i].state03 + 1;
                    }
                }
            }
        }
        return identityNo;
    }

    /// <summary>
    /// ユーザーステータス保存
    /// </summary>
    public void SaveUserStatus()
    {
        // Uses the class's own finish and failure handlers.
        SaveUserStatus(SaveUserStatusFinish, SaveUserStatusFailure);
    }

    /// <summary>
    /// ユーザーステータス保存
    /// </summary>
    public void SaveUserStatus(System.Action<ObveZa.MonoBehaviour.WWW.Json.JsonOperation> success,
                               System.Action<ObveZa.MonoBehaviour.WWW.Json.JsonOperation> failure)
    {
        // The star total comes from all stages and debug users report 0. Nothing is sent until the
        // first server load has been merged, and UpdateCatStatus is queued right after the status
        // request rather than after its reply.
        int star = WorldManager.getStageStarsNumAll();

        if (WorldManager.DebugUser)
            star = 0;

        if (!LoadUserStatusFirst)
        {
            Service.UpdateUserStatus(success, failure, null,
                "1",
                Global.deviceId,
                Global.country,
                SaveData.instance.data.userName,
                SaveData.instance.data.stageStars.Count,
                SaveData.instance.data.playTime,
                SaveData.instance.data.endressScore,
                star,
                SaveData.instance.data.level,
                SaveData.instance.data.tapJoyPoints,
                SaveData.instance.JoinNormalStageStars(),
                SaveData.instance.JoinEventStageStars(),
                SaveData.instance.JoinUserItems(),
                SaveData.instance.data.notificationFlag,
                Cross.Utility.CountryCodeSim
            );
            UpdateCatStatus();
        }
    }

    /// <summary>
    /// ユーザーステータス保存成功
    /// </summary>
    /// <param name="jo"></param>
    public void SaveUserStatusFinish(ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo)
    {
        // Replies after ApplicationQuit are ignored.
        if (appEnd)
        {
            return;
        }

        var userStatus = jo.GetJson<UserStatus>();
        if (userStatus != null)
        {
            // An install without a local deviceId adopts the ids the server returned, which also
            // covers the id cleared by an overwrite load.
            if (string.IsNullOrEmpty(SaveData.instance.data.deviceId))
            {// 端末IDがNullの場合はサーバから端末IDなどを保存する 引き継ぎコード無しの初回プレイは認める
                SaveUserData(userStatus);
            }
            if (userStatus.isFirst == 1)
            {
                // isFirst 1 sends a one-off Register event through the tracking call.
                GrowthPush.TrackEvent("Register");
            }
            // delete_flg 1 saves the server ids and then reloads everything in overwrite mode
            // through LoadDataForcing.
            if (userStatus.delete_flg == 1)
            {
                SaveUserData(userStatus);
                LoadDataForcing();
            }
        }
    }

    /// <summary>
    /// ユーザー情報セーブ
    /// </summary>
    /// <param name="userStatus">ユーザー情報</param>
    private void SaveUserData(UserStatus userStatus)
    {
        // Global.deviceId is updated along with the saved copy so later requests in this session
        // use the server-assigned id.
        SaveData.instance.data.user_id = userStatus.user_id;
        SaveData.instance.data.deviceId = userStatus.deviceId;
        SaveData.instance.data.resisteredId = userStatus.resistered_id;
        Global.deviceId = SaveData.instance.data.deviceId;
        SaveData.instance.Save();
    }

    public void LoadDataForcing()
    {
        // Setting LoadUserStatusFirst true stops SaveUserStatus from pushing local data while the
        // reload runs, and overwrite makes LoadUserStatusSuccess wipe local rows before merging.
        // Outside the Title and Start scenes the game goes back to Title.
        LoadUserStatusFirst = true;
        overwrite = true;
        LoadUserStatus();

        if (Application.loadedLevelName != "Title" && Application.loadedLevelName != "Start")
        {
            SceneManager2.instance.Load("Title");
        }
    }

    /// <summary>
    /// ユーザーステータス保存失敗
    /// </summary>
    /// <param name="jo">保存失敗したJSON</param>
    public void SaveUserStatusFailure(ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo)
    {
    }

    /// <summary>
    /// 保持している猫データをサーバに送る 完了処理
    /// </summary>
    /// <param name="jo"></param>
    private void SaveCatStatusFinish(ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo)
    {
    }

    /// <summary>
    /// 保持している猫データをサーバに送る 失敗処理
    /// </summary>
    /// <param name="jo"></param>
    private void SaveCatStatusFailure(ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo)
    {
    }

    /// <summary>
    /// 保持しているアイテムを猫SQLiteからサーバに送る
    /// 読み込んでいる猫SQLはこのメソッドに来る前に更新しておくこと
    /// </summary>
    private void UpdateCatStatus()
    {
        // Sends the whole local cat table and then one request per furniture category; with
        // catFlag false nothing is sent.
        if (!catFlag)
        {// 猫フラグがオフの場合は抜け出る
            return;
        }

        // 猫データを更新する
        var catList = SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Cat);
        if (catList != null && catList.Count > 0)
        {
            // Each cat becomes eight fields joined by '_' in the order name, state01 to state05,
            // item_id, use_flag, and cats are joined by '&'. Example: two cats give
            // "A_5_3_0_1_0_1_2&B_0_0_1_1_0_1_0".
            int max = 8;
            string[] array = new string[max]; // 猫状態値
            string cat = string.Empty;
            for (int i = 0, max_i = catList.Count; i < max_i; i++)
            {
                if (catList[i] == null)
                    continue;

                if (i != 0)
                {
                    cat += "&";
                }
                array[0] = catList[i].name;
                array[1] = catList[i].state01.ToString();
                array[2] = catList[i].state02.ToString();
                array[3] = catList[i].state03.ToString();
                array[4] = catList[i].state04.ToString();
                array[5] = catList[i].state05.ToString();
                array[6] = catList[i].item_id.ToString();
                array[7] = catList[i].use_flag.ToString();
                for (int j = 0; j < max; j++)
                {
                    if (j == 0)
                    {
                        cat += array[j];

                    }
                    else
                    {
                        cat = cat + "_" + array[j];
                    }
                }
            }

            // Both handlers are empty, so the outcome of this request has no effect here.
            var jsonCatData = ObveZa.MonoBehaviour.WWW.Json.JsonManager.Create("https://api.example/bubble4_2web/rest/user/updateCatStatus2",
                SaveCatStatusFinish, SaveCatStatusFailure, null, "device_id", Global.deviceId, "cat_state", cat);
            jsonCatData.Start();
        }

        #region 複合テーブル

        // 猫ベッド
        UpdateItemStatus(ORMAccess.CategoryType.Bed, "https://api.example/bubble4_2web/rest/user/updateHouseStatus");

        // 猫用品 フード皿
        UpdateItemStatus(ORMAccess.CategoryType.Bowl, "https://api.example/bubble4_2web/rest/user/updateBowlStatus");

        // 猫用品 トリム
        UpdateItemStatus(ORMAccess.CategoryType.Board, "https://api.example/bubble4_2web/rest/user/updateTrimStatus");

        // 猫用品 フロア
        UpdateItemStatus(ORMAccess.CategoryType.Floor, "https://api.example/bubble4_2web/rest/user/updateFroolStatus");

        // 猫用品 カーテン
        UpdateItemStatus(ORMAccess.CategoryType.Curtain, "https://api.example/bubble4_2web/rest/user/updateCurtainStatus");

        // 猫用品 フード
        UpdateItemStatus(ORMAccess.CategoryType.Food, "https://api.example/bubble4_2web/rest/user/updateFoodStatus");

        // 猫用品 ネコ壁紙
        UpdateItemStatus(ORMAccess.CategoryType.Wall, "https://api.example/bubble4_2web/rest/user/updateWallStatus");

        // 猫用品 ネコ窓
        UpdateItemStatus(ORMAccess.CategoryType.Window, "https://api.example/bubble4_2web/rest/user/updateWindowStatus");

        // 猫用品 マット
        UpdateItemStatus(ORMAccess.CategoryType.Mat, "https://api.example/bubble4_2web/rest/user/updateMatStatus");

        // 猫用品 ぶらさがり
        UpdateItemStatus(ORMAccess.CategoryType.Dangle, "https://api.example/bubble4_2web/rest/user/updateDangleStatus");

        // 猫用品 おもちゃ
        UpdateItemStatus(ORMAccess.CategoryType.Toy, "https://api.example/bubble4_2web/rest/user/updateToyStatus");
        #endregion
    }

    /// <summary>
    /// 猫のアイテムの状態を、指定のURLに送信する
    /// </summary>
    /// <param name="categoryType">指定のカテゴリ</param>
    /// <param name="url">指定のURL</param>
    private void UpdateItemStatus(ORMAccess.CategoryType categoryType, string url)
    {
        // Builds one POST field per item number 1..max, keyed by the category prefix from
        // GetItemPost, the number and "_1". Example: with prefix P, max 3 and only item 2 held
        // with use_flag 0, the fields are P1_1=-1, P2_1=1, P3_1=-1, after the device_id pair.
        // Categories with no rows send nothing.
        var item = SaveData.instance.oRMAccess.GetDataItemList(categoryType);
        if (item != null && item.Count > 0)
        {
            BuyDiamondWindow.Category category = (BuyDiamondWindow.Category)((int)BuyDiamondWindow.Category.Cat + (int)categoryType - 1);
            int max = BuyDiamondWindow.GetItemNum(category);
            string post = BuyDiamondWindow.GetItemPost(category);

            string[] itemArray = new string[max]; // ベット状態値
            List<string> keyValue = new List<string>();
            keyValue.Add("device_id");
            keyValue.Add(Global.deviceId);

            int h;
            // Every slot starts at "-1", so item numbers with no matching row still get a field.
            for (h = 0; h < max; h++)
            {
                itemArray[h] = "-1";
            }
            for (int i = 0, max_i = max; i < max_i; i++)
            {
                for (int j = 0, max_j = item.Count; j < max_j; j++)
                {
                    if (item[j] == null)
                        continue;

                    // Only the identity-0 row is reported, and the break keeps the first matching
                    // row.
                    if (item[j].item_id == i + 1 && item[j].state03 == 0)
                    {
                        itemArray[i] = (item[j].use_flag + 1).ToString();
                        break;
                    }
                }
                keyValue.Add(post + (i + 1) + "_1");
                keyValue.Add(itemArray[i]);
            }

            var json = ObveZa.MonoBehaviour.WWW.Json.JsonManager.Create(url, SaveCatStatusFinish, SaveCatStatusFailure, null, keyValue.ToArray());
            json.Start();
        }
    }

    /// <summary>
    /// 広告の初期化
    /// </summary>
    private void InitAdvertisement()
    {
        // A successful reply replaces adList; after a failure adList keeps its previous value and
        // GetAdFlag searches that.
        var json = ObveZa.MonoBehaviour.WWW.Json.JsonManager.Create("https://api.example/bubble4_2web/rest/user/loadAdStatus",
            LoadAdvertisementFlagSuccess, LoadAdvertisementFlagFailure, null, "device_id", Global.deviceId, "country_code", Global.country);
        json.Start();
    }

    /// <summary>
    /// 広告初期化成功
    /// </summary>
    /// <param name="jo"></param>
    private void LoadAdvertisementFlagSuccess(ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo)
    {
        adList = jo.GetJson<AdList>();
    }

    /// <summary>
    /// 広告フラグ
    /// </summary>
    public AdList.Ad GetAdFlag(int id)
    {
        // Linear search by id returning the first match, or null when no list has arrived or no
        // entry matches.
        if (adList != null)
        {
            for (int i = 0; i < adList.adList.Length; i++)
            {
                if (adList.adList[i].id == id)
                {
                    return adList.adList[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 広告初期化失敗
    /// </summary>
    /// <param name="jo"></param>
    private void LoadAdvertisementFlagFailure(ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo)
    {
    }

    /// <summary>
    /// 戻るボタン 中立時にURLを開く
    /// </summary>
    private void AndroidBackButtonNeutral()
    {
        Application.OpenURL(backButtonNeutralUrl);
    }

    #region FirstLogin ファーストログイン

    /// <summary>
    /// ファーストログインの初期化
    /// </summary>
    private void InitFirstLogin()
    {
        // ライフ強制表示チェック初期化
        NoLifeWindow.NoLifeFlag = false;
    }

    #endregion

    #region UserLogin ユーザーログイン

    /// <summary>
    /// Whole seconds of realtimeSinceStartup at session start or last resume; SaveUserLogin
    /// subtracts it to get the session length.
    /// </summary>
    public int startTime { get; private set; }

    /// <summary>
    /// ユーザーログインの初期化
    /// </summary>
    private void InitUserLogin()
    {
        // Counted once per Start; the incentive dialog's intervalVolume check reads this total.
        SaveData.instance.data.loginTotal++;

        startTime = (int)Time.realtimeSinceStartup;
    }

    /// <summary>
    /// ユーザーログインの保存
    /// </summary>
    private void SaveUserLogin()
    {
        // Adds the seconds since startTime to playTime and records logoutTime in ticks, which
        // InitChancePoint and InitStagePlayLockTimer later subtract from the current time.
        // startTime is not reset here; OnApplicationPause resets it on resume, so each pause adds
        // only the time since the last resume. The session length is computed again for the server
        // request.
        SaveData.instance.data.playTime += (int)Time.realtimeSinceStartup - startTime;
        SaveData.instance.data.logoutTime = DateTime.Now.Ticks;
        SaveData.instance.Save();
        SaveData.instance.SaveCouplingCat();

        var json = ObveZa.MonoBehaviour.WWW.Json.JsonManager.Create("https://api.example/bubble4_2web/rest/history/insertUserLogin",
            SaveUserLoginSuccess, SaveUserLoginFailure, null, "device_id", Global.deviceId, "total_playtime", ((int)Time.realtimeSinceStartup - startTime).ToString(),
            "app_ver", "1");
        json.Start();
    }

    /// <summary>
    /// ユーザーログインの保存成功
    /// </summary>
    /// <param name="jo"></param>
    private void SaveUserLoginSuccess(ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo)
    {
    }

    /// <summary>
    /// ユーザーログインの保存失敗
    /// </summary>
    /// <param name="jo"></param>
    private void SaveUserLoginFailure(ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo)
    {
    }

    #endregion

    #region InformationDialog インフォメーションダイヤログ

    private void InitInformationDailog()
    {
        // Has to run before any incentive reply is laid out, since the layout restores these
        // positions.
        positivePos = informationDialogPositiveObject.transform.localPosition;
        negativePos = informationDialogNegativeObject.transform.localPosition;
    }

    /// <summary>
    /// インセンティブ初期化 通信開始
    /// </summary>
    /// <param name="dispType"></param>
    public void OpenInformationDialog(int dispType)
    {
        Debug.Log("OpenInformationDialog");

        // Each dispType is requested at most once per session: the flag is set before the request,
        // so a failed request is not retried. dispType has to be below IncentiveParamsType.Max.
        if (incentiveMessageEndFlags[dispType])
        {// ダイアログが終了していた場合は抜け出る
            return;
        }
        incentiveMessageEndFlags[dispType] = true;
        incentiveDispType = dispType;

        var json = ObveZa.MonoBehaviour.WWW.Json.JsonManager.Create("https://api.example/bubble4_2web/rest/user/loadIncentiveFlgResource",
            LoadIncentiveFlagSuccess, LoadIncentiveFlagFailure, null, "device_id", Global.deviceId, "country_code", Global.country.ToLower(), "disp_type", incentiveDispType.ToString());
        json.Start();
    }

    /// <summary>
    /// インフォメーションダイヤログ
    /// </summary>
    private void UpdateInformationDialog()
    {
        // Opens the dialog on the frame dialogOpenTimer crosses zero; while it is 0 nothing
        // happens.
        if (dialogOpenTimer > 0.0f)
        {
            dialogOpenTimer -= Time.deltaTime;
            if (dialogOpenTimer <= 0.0f)
            {
                informationDialog.Open();
            }
        }
    }

    /// <summary>
    /// インフォメーション初期化成功
    /// </summary>
    /// <param name="jo"></param>
    private void LoadIncentiveFlagSuccess(ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo)
    {
        Debug.Log("LoadIncentiveFlagSuccess");

        // Picks the first entry with activeFlg 1 and runs a chain of checks; when any check fails,
        // the method ends, and for a version-check entry CheckLatestVersion then requests the
        // TitleRate dialog instead.
        incentiveFlag = jo.GetJson<IncentiveFlag>();

        if (incentiveFlag == null || incentiveFlag.incentive_list == null || incentiveFlag.incentive_list.Length <= 0)
            return;

        attributeIndex = -1;
        for (int i = 0; i < incentiveFlag.incentive_list.Length; i++)
        {
            if (incentiveFlag.incentive_list[i].activeFlg == 1) // 広告が有効
            {
                attributeIndex = i;
                break;
            }
        }

        if (attributeIndex == -1) // 有効な広告がなかった場合
            return;

        // With intervalVolume n above 0 the dialog can appear only on logins whose loginTotal is a
        // multiple of n, e.g. n = 3 allows logins 3, 6 and 9; 0 or less turns this check off.
        IncentiveFlag.Attribute item = incentiveFlag.incentive_list[attributeIndex];

        // バージョンチェックの必要があるかどうか
        bool verCheck = item.dispType == (int) IncentiveParamsType.TitleVerCheck;

        // 頻度が規定の数になってないに、処理が終わっていない場合
        if (item.intervalVolume > 0 && SaveData.instance.data.loginTotal % item.intervalVolume != 0)
        {
            CheckLatestVersion(verCheck);
            return;
        }

        // 一度だけ表示
        if (item.isOneTimeOnly == -1)
        {
            // A one-time entry (isOneTimeOnly −1) already answered with OK or cancel is not shown
            // again.
            if (SaveData.instance.GetDialogOkIdList(item.id))
            {// OKで配信してすでに配布済み
                CheckLatestVersion(verCheck);
                return;
            }
            if (SaveData.instance.GetDialogNoIdList(item.id))
            {// キャンセルで配信してすでに配布済み
                CheckLatestVersion(verCheck);
                return;
            }
        }

        // パラメータを切り出したもの chargeGetSendParam 123456
        if (!verCheck)
        {
            // incentiveParam holds one decimal digit per incentive id, id n at the 10^(n−1) place,
            // and a 1 there marks it granted. Example: id 3 gives volume 100; 1101 / 100 = 11 and
            // 11 % 10 = 1, so the dialog is skipped. A value below volume leaves that digit at 0.
            int param = SaveData.instance.data.incentiveParam;
            int key = item.id - 1;
            int volume = 1;
            if (item.isOneTimeOnly == -1 && key >= 0)
            {
                for (int i = 0; i < key; i++)
                {
                    volume *= 10;
                }

                if (param >= volume)
                {
                    param /= volume;
                    if (param % 10 == 1)
                    {// すでに配信済みで再ログイン
                        CheckLatestVersion(verCheck);
                        return;
                    }
                }
            }
        }

        if (verCheck)
        {
            // Version-check entries are shown only when intervalType is above 46; otherwise the
            // fallback runs.
            if (46 >= item.intervalType)
            { // 最新バージョンでなかった場合
                CheckLatestVersion(verCheck);
                return;
            }
            positiveMessage.onClickFlag = false;
            positiveMessageVerCheck.onClickFlag = true;
        }
        else
        {
            // Other entries are shown only when stageStars has more entries than intervalType,
            // e.g. intervalType 10 needs at least 11.
            if (item.intervalType >= SaveData.instance.data.stageStars.Count)
            {// 最新ステージがクリアしていた場合
                CheckLatestVersion(verCheck);
                return;
            }
            positiveMessage.onClickFlag = true;
            positiveMessageVerCheck.onClickFlag = false;
        }

        // タイトルを決定
        informationDialogTitle.text = item.title;

        // メッセージ出力
        informationDialog.text = item.message;

        // Positions are restored first because an earlier one-button layout may have moved a
        // button to the centre.
        informationDialogPositiveObject.transform.localPosition = positivePos;
        informationDialogNegativeObject.transform.localPosition = negativePos;

        // テキストの状態
        if (string.IsNullOrEmpty(item.textOk) ||
            item.textCode == 2)
        {// ボタンを表示して欲しくないのでFalse
            // textCode 2 or an empty textOk hides OK and centres the cancel button; textCode 1 or
            // an empty textNg does the reverse below.
            informationDialogPositiveObject.SetActive(false);
            Vector3 pos = informationDialogNegativeObject.transform.localPosition;
            pos.x = 0.0f;
            informationDialogNegativeObject.transform.localPosition = pos;
        }
        else
        {
            informationDialogPositiveObject.SetActive(true);
            informationDialogPositiveLabel.text = item.textOk;
        }
        if (string.IsNullOrEmpty(item.textNg) ||
            item.textCode == 1)
        {// ボタンを表示して欲しくないのでFalse
            informationDialogNegativeObject.SetActive(false);

            Vector3 pos = informationDialogPositiveObject.transform.localPosition;
            pos.x = 0.0f;
            informationDialogPositiveObject.transform.localPosition = pos;
        }
        else
        {
            informationDialogNegativeObject.SetActive(true);
            informationDialogNegativeLabel.text = item.textNg;
        }

        // ダイアログを開く
        if (((!string.IsNullOrEmpty(item.textOk)) && item.textCode != 2) ||
            ((!string.IsNullOrEmpty(item.textNg)) && item.textCode != 1))
        {
            // Opens only when at least one button is visible; with both hidden the dialog stays
            // closed.
            informationDialog.Open();
        }
    }

    /// <summary>
    /// インフォメーション初期化失敗
    /// </summary>
    /// <param name="jo"></param>
    private void LoadIncentiveFlagFailure(ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo)
    {
        // Only logs; the flag set in OpenInformationDialog stays set, so this dispType is not
        // requested again this session.
        Debug.Log("LoadIncentiveFlagFailure");
        jo.DebugLog();
    }

    /// <summary>
    /// バージョンチェックの場合は通常のダイアログを開く
    /// </summary>
    private void CheckLatestVersion(bool verCheck)
    {
        // Ordinary dialogs end silently; a skipped version check falls back to TitleRate, which
        // OpenInformationDialog still shows at most once.
        if (!verCheck)
            return;

        OpenInformationDialog((int) IncentiveParamsType.TitleRate);
    }

    /// <summary>
    /// インセンティブ 肯定側
    /// </summary>
    private void InformationDialogPositive()
    {
        // Reads the entry chosen by the last LoadIncentiveFlagSuccess through attributeIndex, so
        // it has to be reached only from a dialog opened there.
        IncentiveFlag.Attribute item = incentiveFlag.incentive_list[attributeIndex];

        if (item.isOneTimeOnly == -1)
        {
            SaveData.instance.SaveDialogOkIdList(item.id, true);
        }

        // 配信アイテム
        int param = SaveData.instance.data.incentiveParam;
        // Sets the id's digit in incentiveParam when it is still 0. Example: id 2 and param 0 give
        // volume 10; 0 < 10, so param becomes 10, and a second call finds 10 / 10 = 1 with digit 1
        // and adds nothing.
        int key = item.id - 1;
        int volume = 1;
        if (key >= 0)
        {
            for (int i = 0; i < key; i++)
            {
                volume *= 10;
            }

            if (param >= volume)
            {
                param /= volume;
                if (param % 10 == 0)
                {// 配信済みでない場合ここが通る OKで配信済みフラグ
                    SaveData.instance.data.incentiveParam += volume;
                }
            }
            else
            {// 配信済みでない場合ここが通る OKで配信済みフラグ
                SaveData.instance.data.incentiveParam += volume;
            }
        }

        // Only types 1, 2, 3 and 21 grant incentiveVolume of a resource; any other type grants
        // nothing, but item.url is still opened.
        switch (item.incentiveType)
        {
            case 1: // コンティニュー
                SaveData.instance.data.continuePoint += item.incentiveVolume;
                break;
            case 2: // スターバブル
                SaveData.instance.data.starBubblePoint += item.incentiveVolume;
                break;
            case 3: // チャンスポイント
                SaveData.instance.data.chancePoint += item.incentiveVolume;
                break;
            case 21: // ダイヤ
                SaveData.instance.data.diamondPoint += item.incentiveVolume; 
                break;
        }

        // openUrlを自動で開いてくれるメソッド
        Application.OpenURL(item.url);
    }

    /// <summary>
    /// インセンティブ 中立
    /// </summary>
    private void InformationDialogNeutral()
    {
    }

    /// <summary>
    /// インセンティブ 否定側
    /// </summary>
    private void InformationDialogNegative()
    {
        // Only one-time entries record the cancel, which later stops LoadIncentiveFlagSuccess from
        // showing them; nothing is granted.
        IncentiveFlag.Attribute item = incentiveFlag.incentive_list[attributeIndex];

        if (item.isOneTimeOnly == -1)
        {
            SaveData.instance.SaveDialogNoIdList(item.id);
        }
    }

    #endregion

    #region Notification 通知

    /// <summary>
    /// 通知のセット
    /// </summary>
    private void SetNotification()
    {
        if (Parameters == null && Parameters.Length <= 0)
            return;

        // Each even index of Parameters holds Japanese text and the next odd index English, and
        // each pair is chosen by the text language setting. The first pair is the full-recovery
        // notice, scheduled only while chance points are below the cap; a true notificationFlag
        // suppresses all three pairs.
        Cross.Android.Notification.Parameter target = Parameters[0];
        if (!GetLanguageIsJapanese(false) && Parameters.Length >= 1)
        { // 言語で分岐
            target = Parameters[1];
        }

        // インスタンスの初期化が完了していれば、要求クエリを使ってセット処理を走らせる
        if (target != null)
        {
            if (!SaveData.instance.data.notificationFlag && SaveData.instance.data.chancePoint < SaveData.chanceMax + SaveData.instance.data.addChance)
            {// 全回復時に通知 秒からミリ秒を求める
                // Delay in ms: remaining full intervals plus the running timer, in seconds, cut to
                // whole seconds before × 1000. Example: cap 5, 3 points, addChanceTime 300 and
                // timer 120.5 give (5 − 3 − 1) × 300 + 120.5 = 420.5 s, so 420,000 ms.
                long when = (long)((SaveData.chanceMax + SaveData.instance.data.addChance - SaveData.instance.data.chancePoint - 1) * SaveData.addChanceTime + SaveData.instance.data.addChanceTimer) * 1000L;
                Cross.Android.Notification.SetNotificationSchedule(target.id, target.ticker, target.title, target.text, when);
            }
        }

        if (Parameters.Length <= 2)
            return;

        // The second and third pairs pass their own stored timing fields instead of a computed
        // delay.
        target = Parameters[2];
        if (!GetLanguageIsJapanese(false) && Parameters.Length >= 3)
        { // 言語で分岐
            target = Parameters[3];
        }
        if (target != null)
        {
            if (!SaveData.instance.data.notificationFlag)
            {
                Cross.Android.Notification.SetNotificationSchedule(target.id, target.ticker, target.title, target.text, target.when, target.time);
            }
        }

        if (Parameters.Length <= 4)
            return;

        target = Parameters[4];
        if (!GetLanguageIsJapanese(false) && Parameters.Length >= 5)
        { // 言語で分岐
            target = Parameters[5];
        }
        if (target != null)
        {
            if (!SaveData.instance.data.notificationFlag)
            {
                Cross.Android.Notification.SetNotificationSchedule(target.id, target.ticker, target.title, target.text, target.when, target.time);
            }
        }
    }

    /// <summary>
    /// 通知の初期化
    /// </summary>
    private void InitNotification()
    {
        // Clears everything already scheduled, then cancels schedules 0 through Parameters.Length
        // − 1 by index; Start and resume both call this, so notifications set at pause are removed
        // once the app is back.
        Cross.Android.Notification.CancelNotificationAll();

        for (int i = 0, max = Parameters.Length; i < max; i++)
        {
            Cross.Android.Notification.CancelNotificationSchedule(i);
        }
    }

    #endregion

    #region MEMO

    private void OpenTwitter()
    {
    }

    #endregion

    private void InitPlayerPrefs()
    {
        // Sets a default only when a key is missing: country "JP" gives Japanese and any other
        // value English; a stored choice is kept.
        if (!PlayerPrefs.HasKey(settingLanguageKey))
        {
            if (Global.country == "JP")
            {
                PlayerPrefs.SetInt(settingLanguageKey, languageJapanese);
            }
            else
            {
                PlayerPrefs.SetInt(settingLanguageKey, languageEnglish);
            }
        }

        if (!PlayerPrefs.HasKey(settingButtonLanguageKey))
        {
            if (Global.country == "JP")
            {
                PlayerPrefs.SetInt(settingButtonLanguageKey, languageJapanese);
            }
            else
            {
                PlayerPrefs.SetInt(settingButtonLanguageKey, languageEnglish);
            }
        }
    }

    /// <summary>
    /// アセットバンドル読み込んだタイミングでの言語確認
    /// </summary>
    public void AllSpriteTranslationInit()
    {
        // Applies the stored text language to spriteTable names and the stored button language to
        // spriteButtonTable names, so the two can differ.
        InitPlayerPrefs();

        if (PlayerPrefs.GetInt(settingLanguageKey) == languageJapanese)
        { // 日本語で表示
            AllSpriteTranslationJapanese(false);
        }
        else
        {
            AllSpriteTranslationEnglish(false);
        }

        if (PlayerPrefs.GetInt(settingButtonLanguageKey) == languageJapanese)
        { // 日本語で表示
            AllSpriteTranslationJapanese(true);
        }
        else
        {
            AllSpriteTranslationEnglish(true);
        }
    }

    /// <summary>
    /// 日本語
    /// </summary>
    public void AllSpriteTranslationJapanese(bool buttonFlag)
    {
        InitPlayerPrefs();

        CheckAndChangeSpriteTable(languageJapanese, buttonFlag);
    }

    /// <summary>
    /// 英語
    /// </summary>
    public void AllSpriteTranslationEnglish(bool buttonFlag)
    {
        InitPlayerPrefs();

        CheckAndChangeSpriteTable(languageEnglish, buttonFlag);
    }

    /// <summary>
    /// UISpriteを取得してボタンとボタン以外の文字を書き換える
    /// </summary>
    /// <param name="language">置き換え後の言語</param>
    /// <param name="buttonFlag">ボタン文章であるかどうか</param>
    private void CheckAndChangeSpriteTable(int language, bool buttonFlag)
    {
        // Resources.FindObjectsOfTypeAll also returns inactive objects, so hidden UI is renamed
        // too, not only what is on screen.
        UISprite[] spriteList = Resources.FindObjectsOfTypeAll(typeof(UISprite)) as UISprite[];

        if (spriteList == null || spriteList.Length <= 0)
            return;

        if (buttonFlag)
        {
            ChangeSprite(spriteList, spriteButtonTable, language);
        }
        else
        {
            ChangeSprite(spriteList, spriteTable, language);
        }
    }

    /// <summary>
    /// UISpriteを表示する文字を書き換える
    /// </summary>
    /// <param name="spriteList">スプライトリスト</param>
    /// <param name="table">テーブル</param>
    /// <param name="language">置き換え後の言語</param>
    private void ChangeSprite(UISprite[] spriteList, string[,] table, int language)
    {
        if (spriteList == null || spriteList.Length <= 0)
            return;

        int targetLanguage; // 置き換え対象の言語

        // Rows are indexed by language number, and columns have to line up across both rows. The
        // search row is the opposite language, and matches are renamed to the same column of the
        // target row. Example: switching to English (1) searches row 0, so "tx_shop_jp" becomes
        // "tx_shop". Names in neither row stay, and the break makes the first matching column win.
        if (language == languageEnglish)
        {// 英語に置き換える → 日本語の文章から置き換える必要がある → targetLanguage = 日本語
            targetLanguage = languageJapanese;
        }
        else
        { // 日本語に置き換える → 英語から置き換える必要がある → targetLanguage = 英語
            targetLanguage = languageEnglish;
        }

        for (int i = 0; i < spriteList.Length; i++)
        {
            if (spriteList[i] == null)
                continue;

            for (int j = 0; j < table.GetLength(1); j++)
            {
                if (spriteList[i].spriteName == table[targetLanguage, j])
                {
                    spriteList[i].spriteName = table[language, j];
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 現在設定されている言語的に日本語ならTrueを返す
    /// </summary>
    public bool GetLanguageIsJapanese(bool buttonCheckFlag = false)
    {
        // A missing key reads as 0, so this reports Japanese until InitPlayerPrefs has stored a
        // choice.
        if (buttonCheckFlag)
            return PlayerPrefs.GetInt(settingButtonLanguageKey) == languageJapanese;

        return PlayerPrefs.GetInt(settingLanguageKey) == languageJapanese;
    }

    /// <summary>
    /// FacebookButton押した時のLabel文言
    /// </summary>
    /// <returns></returns>
    public string GetFacebookButtonLabel()
    {
        // Button labels follow the button language setting, not the text setting.
        if (GetLanguageIsJapanese(true))
        {
            return "友達招待";
        }
        return "Invitation";
    }

    /// <summary>
    /// TweetButton押した時のLabel文言
    /// </summary>
    /// <returns></returns>
    public string GetTweetButtonLabel()
    {
        if (GetLanguageIsJapanese(true))
        {
            return "つぶやく";
        }
        return "Tweet";
    }

    #region Facebook

    /// <summary>
    /// Facebook初期化
    /// </summary>
    private void InitFacebook()
    {
        // Assignment replaces any earlier callback with CallbackFacebook.
        Cross.FacebookAppRequestButton.CallbackEvent = CallbackFacebook;
    }

    /// <summary>
    /// Facebookコールバック
    /// </summary>
    /// <param name="result">Facebookの結果</param>
    private void CallbackFacebook(FBResult result)
    {
        // Each non-empty user id in the list sends one invite record and grants one diamond,
        // saving after each; three such ids give three diamonds and three saves.
        List<string> appUserIdList = Cross.FacebookManager.AppDailyUniqueValidRequestUser(result);

        if (ObveZa.Basic.Collection.IsNullOrEmpty(appUserIdList)) // そもそも配布対象の問題
            return;

        // 紹介アイテムの種類とアイテムの付与数を決定しておく
        IncentiveType type = IncentiveType.DiamondPoint;

        for (int i = 0, max_i = appUserIdList.Count; i < max_i; i++)
        {
            if (string.IsNullOrEmpty(appUserIdList[i]))
                continue;

            // 相手が招待リストを受け取った際に送られる紹介情報を作る
            Cross.FacebookService.Invite(Cross.FacebookManager.DeviceId,
                FB.UserId, (int)type, appUserIdList[i]);

            // なんらかのアイテムを付与する
            SetIncentive(type);
        }
    }

    /// <summary>
    /// インセンティブをセットする
    /// </summary>
    /// <param name="type">インセンティブの種類</param>
    private void SetIncentive(IncentiveType type)
    {
        switch(type)
        {
            case IncentiveType.DiamondPoint: // ダイヤ
                // DiamondPoint adds exactly one diamond per call; the save runs for any type.
                SaveData.instance.data.diamondPoint++;
                break;
        }

        // インセンティブを得たら、とりあえずSave!
        SaveData.instance.Save();
    }

    #endregion

    /// <summary>
    /// ステージプレイロック初期化
    /// </summary>
    private void InitStagePlayLockTimer()
    {
        // Only an active lock (above 0) is adjusted. Offline seconds since logoutTime are
        // subtracted, and an expired lock is set to 1 rather than 0 so UpdateStagePlayLockTimer
        // clears it about a second into play. Example: 600 s left and 900 s away give −300, stored
        // as 1.
        if (SaveData.instance.data.playLockTimer > 0.0f)
        {
            // 経過時間加算
            float addTime = (DateTime.Now.Ticks - SaveData.instance.data.logoutTime) / 10000000L;

            if (addTime > 0.0f)
            {
                SaveData.instance.data.playLockTimer -= addTime;
            }

            if (SaveData.instance.data.playLockTimer <= 0.0f)
            {
                SaveData.instance.data.playLockTimer = 1.0f;
            }
            SaveData.instance.Save();
        }
    }

    /// <summary>
    /// ステージプレイロックの更新
    /// </summary>
    private void UpdateStagePlayLockTimer()
    {
        // Frozen while playLockTimerStopFlag is set; otherwise counts down and clamps at 0, the
        // unlocked value.
        if (SaveData.instance.playLockTimerStopFlag)
            return;

        if (SaveData.instance.data.playLockTimer > 0.0f)
        {
            SaveData.instance.data.playLockTimer -= Time.deltaTime;
            
            if (SaveData.instance.data.playLockTimer <= 0.0f)
            {
                SaveData.instance.data.playLockTimer = 0.0f;
            }
        }
    }

    /// <summary>
    /// アプリケーションを終了する
    /// </summary>
    public void Finish()
    {
        ApplicationQuit();
    }

    /// <summary>
    /// タップジョイメッセージ
    /// </summary>
    /// <param name="tapPoints"></param>
    public void OpenTapJoyMessage(int tapPoints)
    {
        tapJoyMessageObject.SetActive(true);
        // The title follows the text language setting; the count is shown as "x" and tapPoints,
        // e.g. x50.
        tapJoyMessageWindowTitle.text = !GetLanguageIsJapanese(false) ? "You got Orb!" : "オーブをゲットしました！";
        tapJoyMessageWindow.text = "x" + tapPoints;
        tapJoyMessageWindow.openFlag = true;
    }

    public void FinishTapJoyMessage()
    {
        tapJoyMessageObject.SetActive(false);
    }

    /// <summary>
    /// リファラ広告の初期化
    /// </summary>
    private void InitReferrerAd()
    {
        // A type other than −1 requests the referrer list at once; −1 defers the request to
        // SaveEvent, and the handler is removed before being added so repeated calls leave one
        // subscription.
        int type = Cross.Android.InstallReferrer.LoadType();

        if (type != -1)
        {
            LoadAdReffereType(type);
        }
        else
        {
            Cross.Android.InstallReferrer.SaveEvent -= LoadAdReffereType;
            Cross.Android.InstallReferrer.SaveEvent += LoadAdReffereType;
        }
    }

    /// <summary>
    /// リファラ広告のタイプを読み込み
    /// </summary>
    /// <param name="referrerType"></param>
    private void LoadAdReffereType(int referrerType)
    {
        // referrerType is not sent; the server is queried by device id only.
        var json = ObveZa.MonoBehaviour.WWW.Json.JsonManager.Create("https://api.example/bubble4_2web/rest/referrer/loadAdReferrerType",
            LoadAdReffereTypeSuccess, LoadAdReffereTypeFailure, null, "device_id", Global.deviceId);
        json.Start();
    }

    private void LoadAdReffereTypeSuccess(ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo)
    {
        // Unsubscribes and calls ResetType before checking the reply, so the referrer is handled
        // once even when the list is empty; the first entry matching InstallReferrer.ReferrerType
        // activates and plays the interstitial.
        var adReferrer = jo.GetJson<AdReferrerType>();
        Cross.Android.InstallReferrer.SaveEvent -= LoadAdReffereType;
        Cross.Android.InstallReferrer.ResetType();
        if (adReferrer == null || adReferrer.referrerTypeList == null || adReferrer.referrerTypeList.Length <= 0)
        {
            return;
        }

        for (int i = 0, max = adReferrer.referrerTypeList.Length; i < max; i++) 
        {
            if (Cross.Android.InstallReferrer.ReferrerType == adReferrer.referrerTypeList[i].referrerType)
            {
                adReferrerFlag = true;
                referrerInterstitial.gameObject.SetActive(true);
                // backbuttonAdFlag is set only when the ad reports success; a false result clears
                // both flags through ReferrerInterstitialResult.
                referrerInterstitial.Play(result =>
                {
                    if (result)
                        backbuttonAdFlag = true;
                    ReferrerInterstitialResult(result);
                });
                break;
            }
        }
    }

    /// <summary>
    /// Only false has an effect; true leaves the flags as they were.
    /// </summary>
    public void ReferrerInterstitialResult(bool result)
    {
        if (!result)
        {
            adReferrerFlag = false;
            backbuttonAdFlag = false;
        }
    }

    private void LoadAdReffereTypeFailure(ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo)
    {
    }

    /// <summary>
    /// ディスプレイフィルターを表示する処理
    /// </summary>
    public bool DisplayFillter
    {
        set
        {
            // Write-only switch: true shows the filter and starts a DisplayFillterTime countdown,
            // false hides it and stops the countdown; with no filter assigned the timer is not
            // touched either.
            if (displayFillter == null)
                return;

            displayFillter.SetActive(value);

            if (value)
            {
                displayFillterTimer = DisplayFillterTime;
            }
            else
            {
                displayFillterTimer = 0.0f;
            }
        }
    }

    /// <summary>
    /// ディスプレイフィルターの強制表示を終了するタイミングを計算する処理
    /// </summary>
    private void UpdateDisplayFillter()
    {
        // Hides the filter on the first frame after the countdown passes zero, about 3 s after
        // being turned on; setting it true again restarts the full 3 s.
        if (displayFillterTimer > 0.0f)
        {
            displayFillterTimer -= Time.deltaTime;
            if (displayFillterTimer <= 0.0f)
            {
                DisplayFillter = false;
            }
        }
    }

    #region ユーザーステータス

    /// <summary>
    /// ユーザーステータス
    /// </summary>
    [Serializable]
    public class UserStatus
    {
        /// <summary>
        /// Reply of the status update; SaveUserStatusFinish reads user_id, deviceId, resistered_id,
        /// delete_flg and isFirst.
        /// </summary>
        public int user_id; // サーバ設定値
        public string deviceId; // デバイスID
        public string user_state01;
        public string user_state02; // ユーザーステータス
        public string user_state03; // ユーザーステータス
        public string user_state04; // ユーザーステータス
        public string user_state05; // ユーザーステータス
        public string resistered_id; // 引き継ぎID
        public int delete_flg;
        public int isFirst;
        public bool status;
        public bool eof; // end of file 配列の終端の空判定
    }

    /// <summary>
    /// ユーザー情報複数
    /// </summary>
    public class UserStatusItems
    {
        /// <summary>
        /// userAchieve and userEvent are digit strings, one star count per stage, and userItems is
        /// '_'-separated integers; null or empty skips that section in LoadUserStatusSuccess.
        /// </summary>
        public string userAchieve; // 全星取った総数 存在しないユーザーはnull
        public string userItems; // ユーザーアイテムユーザー情報 存在しないユーザーはnull
        public string userEvent; // アイベントの星の情報です

        /// <summary>
        /// A false status skips the merge, and a false eof below ends LoadUserStatusSuccess before
        /// InitData.
        /// </summary>
        public bool status;

        public CatState[] userCats;
        public string[] c1Array; // 猫
        public int[] c2Array; // ねこ
        public int[] c3Array; // にゃんこ
        /// <summary>
        /// Furniture arrays: index i is item number i + 1, and the value is the stored use flag
        /// plus one.
        /// </summary>
        public int[] h1Array; // ベッド
        public int[] b1Array; // フード皿
        public int[] t1Array; // トリム
        public int[] f1Array; // フロア
        public int[] ct1Array; // カーテン
        public int[] fd1Array; // フード
        public int[] w1Array; // ネコ壁紙
        public int[] wd1Array; // ねこ窓
        public int[] m1Array; // ねこ用マット
        public int[] d1Array; // ネコ用ブラ下がり
        public int[] to1Array; // ねこ用おもちゃ

        public bool eof; // end of file 配列の終端の空判定

        /// <summary>
        /// 猫ステータス
        /// </summary>
        public class CatState
        {
            /// <summary>
            /// st01 to st05 land in state01 to state05 of the cat row; no is the cat kind, accepted
            /// by LoadCatAsServer only when it is 1, and useFlag is cast straight to UseFlagType
            /// with no offset, unlike furniture values.
            /// </summary>
            public string name; // 猫の名前
            public int st01; // 遊んだ時間
            public int st02; // 餌を食べた時間
            public int st03; // 同じ猫の中の番号
            public int st04; // 猫オートマチック連携用
            public int st05; // 猫オートマチック連携用
            public int no; // 猫の種類
            public int useFlag; // 配備する猫を決定するフラグ
        }
    }

    #endregion

    #region AD

    /// <summary>
    /// 広告フラグ
    /// </summary>
    [Serializable]
    public class AdList
    {
        /// <summary>
        /// GetAdFlag reads only id; the other fields reach callers as the server sent them.
        /// </summary>
        public Ad[] adList;

        /// <summary>
        /// 広告属性
        /// </summary>
        [Serializable]
        public class Ad
        {
            public int id;
            public int appearanceId;
            public int percentage;
            public int state01;
            public int state02;
            public int state03;
            public int state04;
            public int state05;
            public int state06;
            public string string01;
            public string string02;
        }
    }
    #endregion

    #region Incentive

    /// <summary>
    /// インセンティブフラグ
    /// </summary>
    [Serializable]
    public class IncentiveFlag
    {
        public Attribute[] incentive_list;

        /// <summary>
        /// インセンティブ属性
        /// </summary>
        [Serializable]
        public class Attribute
        {
            /// <summary>
            /// LoadIncentiveFlagSuccess reads activeFlg, dispType, intervalType, intervalVolume,
            /// isOneTimeOnly, textCode and the texts; id, incentiveType, incentiveVolume and url
            /// are used when OK is pressed.
            /// </summary>
            public int id;
            public int activeFlg;
            public string startDatetime;
            public string endDatetime;
            public int dispType;
            public int intervalType;
            public int intervalVolume;
            public int stateCode;
            public int textCode;
            public int isOneTimeOnly;
            public int incentiveType;
            public int incentiveVolume;
            public string title;
            public string message;
            public string textOk;
            public string textNg;
            public string imageName;
            public string url;
        }
    }

    #endregion

    /// <summary>
    /// リファラ広告のタイプ
    /// </summary>
    [Serializable]
    public class AdReferrerType
    {
        /// <summary>
        /// LoadAdReffereTypeSuccess compares each referrerType with the installed referrer type and
        /// acts on the first match.
        /// </summary>
        public ReferrerTypeList[] referrerTypeList;

        [Serializable]
        public class ReferrerTypeList
        {
            public int referrerType;
        }
    }
}
