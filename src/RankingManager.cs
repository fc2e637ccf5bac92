/*
 * Fetches ranking lists from a web JSON API and shows them as a scrolling list of at most 20
 * reusable rows. Lists are cached in static fields per world mode (Normal or Event1). SetRanking
 * reuses the cached list until it is older than 300 seconds; Start and SwitchTab always clear it.
 * LoadWebData or LoadWebDataStar either render the cache or start a request whose success callback
 * stores the list and rebuilds rows through SetRankingData and CreateIndexList. Each frame Update
 * calls Switch, which moves rows that scroll past the limit markers to the other end and relabels
 * them from topIndex, so a list longer than the row count can be browsed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ObveZa.MonoBehaviour.WWW.Json;
using ObveZa.Basic;
using GameObject = UnityEngine.GameObject;

public class RankingManager : MonoBehaviour
{
    /// <summary>
    /// Filled by jo.GetJson&lt;RankList&gt;, so field names must match the keys of the response.
    /// </summary>
    [Serializable]
    public class RankList//ランキングのデータセット
    {
        [Serializable]
        public class Rank
        {
            public int rankNo;
            public int point;
            public string userName;
            public string countryCode;
            public string insertTime;
        }
        /// <summary>
        /// Shown in array order: row n gets entry n with rank text n+1, and rankNo is not used.
        /// </summary>
        public Rank[] rankList = null;
        /// <summary>
        /// Shown only in star mode, where a value above 0 counts as ranked.
        /// </summary>
        public int selfRank;
    }

    /// <summary>
    /// Sent as the integer "period" parameter: All 0, Today 1, Yesterday 2.
    /// </summary>
    private enum Period
    {
        All,
        Today,
        Yesterday,
    }

    private RankingManager.Period period;

    /// <summary>
    /// Caps the number of row objects; longer lists are reached by recycling rows in Switch.
    /// </summary>
    private const int indexMax = 20;//一覧の表示数
    /// <summary>
    /// Negative so each row sits 90 units below the one before it.
    /// </summary>
    private const float indexHeight = -90;//一つ下に置くy座標の調整数
    private const int reloadTime = 300;//リロード間隔（仮5分）
    private const string rankingColor = "[2222FF]";

    private Vector3 vecTemp;//座標入れるよう仮変数
	public static bool stageSelectToRankingFlag;//ステージセレクトから遷移した場合のランキング画面表示フラグ
    public GameObject offsetObject;//基準オフセット(今回はランキング中央）
    public MessageWindow messageWindowPanel;//PopeUpパネル
    public GameObject backButton;
    [SerializeField]
    private bool touchFlag = false;//データ取りに行ってるときにタッチ情報を受け付けない
    List<RankingIndex> indexList = new List<RankingIndex>();
    /// <summary>
    /// Added to the lowest row's position to put a recycled row below it, and subtracted from the
    /// highest row's position to put one above it.
    /// </summary>
    private Vector3 offset = new Vector3(0, indexHeight, 0);
    /// <summary>
    /// Panel position seen by the previous Switch; the difference gives the scroll direction.
    /// </summary>
    private Vector3 oldPnaelPosition = new Vector3();

    public bool starRankingFlag = true;
    private int indexNum = 0;

    public RankingIndex indexOriginal;
    public GameObject indexListObject;
    /// <summary>
    /// Static, so the cached lists outlive this component and are shared by every instance, one per
    /// world mode.
    /// </summary>
    private static RankList normalRankList;
    private static RankList eventRankList;
    private RankList tempRankList;
    /// <summary>
    /// Time of the last successful download, checked by SetRanking against reloadTime.
    /// </summary>
    private static DateTime successTime = new DateTime();

    public UILabel reloadLabel;

    [SerializeField]
    private UIPanel panel = null;//パネル
    [SerializeField]
    private GameObject limitTop = null;
    [SerializeField]
    private GameObject limitBottom = null;
    /// <summary>
    /// Index of the list entry shown on the topmost row; it goes up when a row wraps from top to
    /// bottom and down for the reverse.
    /// </summary>
    private int topIndex = 0;
    /// <summary>
    /// Captured in Start, before any scrolling, so InitPanel can restore it.
    /// </summary>
    private Vector2 clipOffset;//元のクリップ情報

    public GameObject localFilter;
    public GameObject worldFilter;
    public GameObject starFilter;
    public GameObject yesterdayFilter;
    public GameObject todayFilter;
    public GameObject allFillter;

    public GameObject periodGameobject;

    private bool localFlag = false;

    public GameObject selfRankGameObject;
    public UILabel selfRankLabel;
    private int selfRank = -1;

    public GameObject messageWindow;
    public UILabel messageText;
    public GameObject touchFillter;

    void Awake()
   { 
    }

    
    // Use this for initialization
    void Start()
    {
        // Kept hidden until CreateIndexList fills and activates it.
        indexListObject.SetActive(false);

        clipOffset = panel.clipOffset;
        // Clears the cache for the current world mode, so the first load on this screen always
        // goes to the network.
        SetRankList(null);//開いたタブの一覧を取る

        CloseMessageWindow();
    }

    private void SetRanking()
    {
        if (touchFlag == true)
        {
            return;
        }
        touchFlag = true;

        if (GetRankList() != null)
        {
            // A list loaded 301 seconds ago is dropped and fetched again; within 300 seconds
            // LoadWebData rebuilds rows from the cache without a request.
            if ((DateTime.Now - successTime).TotalSeconds > reloadTime)
            {
                SetRankList(null);
            }
        }

        InitPanel();

        if (starRankingFlag == false)
        {
            LoadWebData();
        }
        else
        {
            LoadWebDataStar();
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (offsetObject != null)
        {
            AndroidBackButtonCustom.NormalRankingFlag = offsetObject.activeSelf;
        }
        else
        {
            AndroidBackButtonCustom.NormalRankingFlag = false;
        }

        // Escape, which is the Android back key, clears the popup's openFlag.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (messageWindowPanel && messageWindowPanel.gameObject.activeSelf)
            {
                messageWindowPanel.openFlag = false;
            }
        }

		// The ranking content follows the popup's active state every frame, and no scrolling work
		// runs while it is hidden.
		if(messageWindowPanel.gameObject.activeSelf==false){
			offsetObject.SetActive (false);
			return;
		}

		offsetObject.SetActive (true);

        Switch();//スイッチ機能・・・これでインスタンスは消えない
    }

    /// <summary>
    /// Writes both the per-mode static cache and tempRankList; in any other world mode neither is
    /// changed. Passing null clears the cache.
    /// </summary>
    private void SetRankList(RankList rankList)
    {
        if (WorldManager.worldMode == WorldManager.Mode.Normal)
        {
            normalRankList = rankList;
            tempRankList = rankList;
        }
        else if (WorldManager.worldMode == WorldManager.Mode.Event1)
        {
            eventRankList = rankList;
            tempRankList = rankList;
        }
    }

    private RankList GetRankList()
    {
        if (WorldManager.worldMode == WorldManager.Mode.Normal)
        {
            return normalRankList;
        }
        else if (WorldManager.worldMode == WorldManager.Mode.Event1)
        {
            return eventRankList;
        }

        // Other modes have no cache.
        return null;
    }
    public void CreateIndexList()
    {
        tempRankList = GetRankList();

        if (tempRankList == null)
        {
            return;
        }

        // Rows from an earlier build are destroyed so they don't pile up.
        for (int n = 0; n < indexList.Count; n++)//一覧作成する前に一旦全削除
        {
            ObveZa.Basic.GameObject.Destroy(indexList[n].gameObject);
        }
        indexList.Clear();

        // Instantiate copies the original's active state, so the original is switched on for
        // cloning and switched off again after the loop.
        if (indexOriginal.gameObject.activeSelf==false)//複製するので、オリジナルを一瞬アクテゥブにする
        {
            indexOriginal.gameObject.SetActive(true);
        }

        string starPrefix = (starRankingFlag == true) ? "★" : string.Empty;
        string starSuffix = (starRankingFlag == true) ? string.Empty : string.Empty;

        // A 50-entry list makes 20 rows; a 7-entry list makes 7.
        indexNum = tempRankList.rankList.Length;

        if (indexNum > indexMax)
        {
            indexNum = indexMax;
        }

        for (int n = 0; n < indexNum; n++)//ここで一覧を作る
        {
            GameObject obj = Instantiate(indexOriginal.gameObject) as GameObject;//オリジナルを複製してインスタ
            obj.transform.parent = indexOriginal.transform.parent;
            obj.transform.localPosition = indexOriginal.transform.localPosition;//クリップ内で適当に見えないとこに移動
            obj.transform.localScale = indexOriginal.transform.localScale;
            indexList.Add(obj.GetComponent<RankingIndex>());//リストに格納
            // A null entry or one with negative points keeps the labels cloned from the original.
            if (tempRankList.rankList[n] != null)
            {
                if (tempRankList.rankList[n].point>= 0)
                {
                    indexList[n].playerName.text = tempRankList.rankList[n].userName;
                    indexList[n].rank.text = (n + 1).ToString() + "th";
                    indexList[n].date.text = tempRankList.rankList[n].insertTime;
                    indexList[n].point.text = starPrefix + tempRankList.rankList[n].point.ToString() + starSuffix;
                    indexList[n].country.text = tempRankList.rankList[n].countryCode;
                    indexList[n].countrySprite.spriteName = tempRankList.rankList[n].countryCode;
                }
            }
            vecTemp = indexList[n].transform.localPosition;//元の座標をindexOriginalから取得し
            // Row n goes to the original's y plus n times -90, so row 3 sits 270 units below row
            // 0.
            vecTemp.y = indexOriginal.transform.localPosition.y + (n * indexHeight);//y座標を上から下に順に並ぶように設置
            indexList[n].transform.localPosition = vecTemp;
        }
        indexOriginal.gameObject.SetActive(false);
        indexListObject.SetActive(true);
    }

    private void Switch()
    {
        tempRankList = GetRankList();

        // Nothing to recycle until rows and the limit markers exist.
        if (tempRankList == null || tempRankList.rankList == null || indexList == null || indexList.Count <= 0 ||
            panel == null || limitTop == null || limitBottom == null)
        {
            return;
        }

        string starPrefix = (starRankingFlag == true) ? "★" : string.Empty;
        string starSuffix = (starRankingFlag == true) ? string.Empty : string.Empty;
        //オフセットの位置比較用

        Vector3 offsetPos = panel.transform.localPosition - oldPnaelPosition;//スクロールで移動した値を、位置ベクトル減算して正負を取る
        // The stored position makes the next frame's difference positive when the list scrolled up
        // and negative when it scrolled down; no movement returns early.
        oldPnaelPosition = panel.transform.localPosition;
        if (offsetPos.y == 0)//y軸が同じであれば
        {
            return;
        }

        // Copy of the rows that gets sorted by height before relabelling.
        RankingIndex[] sortWork = new RankingIndex[indexList.Count];

        for (int n = 0, max = indexList.Count; n < max; n++)
        {
            if (indexList[n] == null)
            {
                continue;
            }
            
            if (indexList[n].gameObject.activeSelf == false)
            {
                return;
            }

            sortWork[n] = indexList[n];
        }

        // Each pass finds the current topmost and bottommost rows and moves at most one of them,
        // so several rows can wrap in one fast frame.
        for (int n = 0, max = indexList.Count; n < max; n++)
        {
            GameObject objHighest = null;//現状上限
            GameObject objLowest = null;//現状下限

            for (int j = 0, max2 = indexList.Count; j < max2; j++)
            {
                if (indexList[j] == null)
                {
                    continue;
                }

                //上限値はゼロか、ゼロでない場合で、一番上の値でない場合
                if (objHighest == null || objHighest.transform.localPosition.y < indexList[j].transform.localPosition.y )
                {
                    objHighest = indexList[j].gameObject;
                }
                //下限値はNullか、Null取ない場合で、一番下の値でない場合
                if (objLowest == null || objLowest.transform.localPosition.y > indexList[j].transform.localPosition.y  )
                {
                    objLowest = indexList[j].gameObject;
                }
            }

            if (objHighest == null || objLowest == null)
            {
                return;
            }

            //指定数をオーバーしておらず、上に移動しようとした時
            if ((tempRankList.rankList.Length > topIndex + indexList.Count) && offsetPos.y > 0)
            {
                // A top row above limitTop moves to 90 units below the lowest row; continue skips
                // the downward check for this pass.
                if (objHighest.transform.position.y > limitTop.transform.position.y)//リミッター位置判定
                {
                    objHighest.transform.localPosition = objLowest.transform.localPosition + offset;
                    topIndex++;
                    continue;
                }
            }

            // While scrolling down and not at the first entry, a bottom row below limitBottom
            // moves above the highest row.
            if (0 < topIndex && offsetPos.y < 0)//0以下でなく、下に移動しようとした時
            {//ソートにより入れ替わった最下端が点線下かどうか
                if (objLowest.transform.position.y < limitBottom.transform.position.y)//リミッター位置判定
                {
                    objLowest.transform.localPosition = objHighest.transform.localPosition - offset;
                    topIndex--;
                }
            }
        }

        if (sortWork != null || sortWork.Length > 0)
        {
            // Bubble sort on descending local y; labels are then assigned in that order, starting
            // at entry topIndex.
            for (int k = 0, max3 = indexList.Count; k < max3; k++)
            {
                for (int q = 0, max4 = max3 - 1; q < max4; q++)
                {
                    if (sortWork[q] == null || sortWork[q + 1] == null)
                    {
                        continue;
                    }

                    // Pairs already in descending order, or at equal height, stay as they are.
                    if (sortWork[q].transform.localPosition.y >= sortWork[q + 1].transform.localPosition.y)
                    {
                        continue;
                    }
                    RankingIndex temp = sortWork[q];
                    sortWork[q] = sortWork[q + 1];
                    sortWork[q + 1] = temp;
                }
            }

            // Row k from the top shows entry topIndex+k: with topIndex 3 the top row shows entry 3
            // labelled "4th".
            int tempPoint = topIndex;
            int listMax = tempRankList.rankList.Length;

            for (int n = 0, listCount = sortWork.Length; n < listCount; n++)
            {
                //ランキングリストが最大まで表示していたら終了
                if (listMax <= tempPoint)
                {
                    break;
                }

                if (sortWork[n] == null || sortWork[n].gameObject.activeSelf == false)
                {
                    continue;
                }

                sortWork[n].playerName.text = tempRankList.rankList[tempPoint].userName;
                sortWork[n].rank.text = (tempPoint + 1).ToString() + "th";
                sortWork[n].date.text = tempRankList.rankList[tempPoint].insertTime;
                sortWork[n].point.text = starPrefix + tempRankList.rankList[tempPoint].point.ToString() + starSuffix;
                if (string.IsNullOrEmpty(tempRankList.rankList[tempPoint].countryCode))
                {
                    // 情報が無ければ仮に US
                    tempRankList.rankList[tempPoint].countryCode = "US";
                }
                // The default is written into the cached entry itself, so it persists for later
                // relabels.
                sortWork[n].country.text = tempRankList.rankList[tempPoint].countryCode;
                // Only the sprite name is upper-cased; the label keeps the code as received.
                sortWork[n].countrySprite.spriteName = tempRankList.rankList[tempPoint].countryCode.ToUpper();

                tempPoint++;
            }
        }
    }

    //パネル初期化
    public void InitPanel()
    {
        // oldPnaelPosition is zeroed along with the panel, so the next Switch measures scrolling
        // from the origin.
        topIndex = 0;//パネルの初期位置に戻す
        oldPnaelPosition  = new Vector3();
        panel.transform.localPosition = Vector3.zero;
        panel.clipOffset = clipOffset;
    }

    private void StartTab()
    {
        // An empty tab name matches no case, so the star flag stays as it is and only the filters
        // and the data are refreshed.
        period = Period.Today;
        SwitchTab(string.Empty);
    }

    private void SwitchTab(string tabName)//少し複雑になった押したボタンの判定と、画像の呼び出し
    {
        switch (tabName)
        {
            // Pressing the tab that is already selected returns without reloading.
            case "Star":
                if (starRankingFlag == true)
                {
                    return;
                }

                starRankingFlag = true;
                break;

            case "World":
                if (starRankingFlag == false)
                {
                    return;
                }

                starRankingFlag = false;
                break;
        }

        // A filter is hidden on the selected tab; star mode also hides the period selector, and
        // world mode hides the self-rank display.
        if (starRankingFlag == true)
        {
            if (starFilter.activeSelf)
            {
                starFilter.SetActive(false);
            }

            if (!worldFilter.activeSelf)
            {
                worldFilter.SetActive(true);
            }

            if (periodGameobject.activeSelf)
            {
                periodGameobject.SetActive(false);
            }
        }
        else
        {
            if (!starFilter.activeSelf)
            {
                starFilter.SetActive(true);
            }
            if (worldFilter.activeSelf)
            {
                worldFilter.SetActive(false);
            }
            if (!periodGameobject.activeSelf)
            {
                periodGameobject.SetActive(true);
            }
            if (selfRankGameObject.activeSelf)
            {
                selfRankGameObject.SetActive(false);
            }
        }
        
        // In world mode the filter for the current period is hidden and the others shown; in star
        // mode all three period filters are shown.
        if (starRankingFlag == false && period == Period.Yesterday)
        {
            if (yesterdayFilter.activeSelf)
            {
                yesterdayFilter.SetActive(false);
            }
        }
        else
        {
            if (!yesterdayFilter.activeSelf)
            {
                yesterdayFilter.SetActive(true);
            }
        }

        if (starRankingFlag == false && period == Period.Today)
        {
            if (todayFilter.activeSelf)
            {
                todayFilter.SetActive(false);
            }
        }
        else
        {
            if (!todayFilter.activeSelf)
            {
                todayFilter.SetActive(true);
            }
        }

        if (starRankingFlag == false && period == Period.All)
        {
            if (allFillter.activeSelf)
            {
                allFillter.SetActive(false);
            }
        }
        else
        {
            if (!allFillter.activeSelf)
            {
                allFillter.SetActive(true);
            }
        }

        // The cache is always dropped and the scroll reset, so a tab change fetches fresh data.
        SetRankList(null);//タブの一覧は取り直す
        InitPanel();
        if (starRankingFlag == false)
        {
            LoadWebData();//ランキング更新
        }
        else
        {
            LoadWebDataStar();
        }
    }

    private void LoadWebData()
    {
        // Cached data is rendered directly; otherwise a request goes out with device id, country,
        // period and sort type, and "Loading..." is shown with the touch filter on.
        if (GetRankList() != null)
        {
            SetRankingData();
        }
        else
        {
            //WEBAPIを実行
            JsonOperation jo = JsonManager.Create("https://ranking.example/bubble4_2web/rest/battle/loadRankingList", LoadWebDataSuccess, LoadWebDataFailure, null,
                //登録情報各種をセット
                "device_id", Global.deviceId,
                "country_code", Global.country,
                "period", ((int)period).ToString(), 
                "sort_type", "2"
                );
            jo.Start();
            OpenMessageWindow("Loading...", true);
        }
    }

    /// <summary>
    /// The star request sends only device id and sort type, with no period or country.
    /// </summary>
    private void LoadWebDataStar()
    {
        if (GetRankList() != null)
        {
            SetRankingData();
        }
        else
        {
            //WEBAPIを実行
            JsonOperation jo = JsonManager.Create("https://ranking.example/bubble4_2web/rest/battle/loadStarRankingList", LoadWebDataSuccess, LoadWebDataFailure, null,
                //登録情報各種をセット
                "device_id", Global.deviceId,
                "sort_type", "2"
                );
            jo.Start();
            OpenMessageWindow("Loading...", true);
        }
    }

    private void LoadWebDataSuccess(JsonOperation jo)
    {
        // A null result stores nothing and goes to the failure path.
        SetRankList(jo.GetJson<RankList>());

        if (tempRankList == null)
        {
            LoadWebDataFailure(jo);
            return;
        }

        // Timestamp for SetRanking's 300-second staleness check.
        successTime = DateTime.Now;

        SetRankingData();
    }

    /// <summary>
    /// Releases touchFlag, sets the update note and, in star mode, the self-rank text, then
    /// rebuilds rows, closes the loading window and marks the popup open.
    /// </summary>
    private void SetRankingData()
    {
        //ランキングリストを再生成
        touchFlag = false;

        tempRankList = GetRankList();
        if (tempRankList == null)
        {
            return;
        }

        selfRank = tempRankList.selfRank;

        // Five minutes matches reloadTime, which is 300 seconds.
        int interval = 5;
        reloadLabel.text = MainManager.instance.GetLanguageIsJapanese() ?
                            "※ランキングは" + interval + "分毎に更新されます。" : "Updated every " + interval + " minutes.";

        if (starRankingFlag == true)
        {
            //自分の順位を表示
            if (MainManager.instance.GetLanguageIsJapanese() == true)
            {
                // Counts as ranked only with a positive selfRank and at least one star; otherwise
                // out-of-range text is shown. The rankingColor prefix is an NGUI colour tag for
                // the text after it.
                if ((selfRank > 0) && (WorldManager.getStageStarsNumAll() > 0))
                {
                    selfRankLabel.text = "現在の順位 : " + rankingColor + selfRank + "位";
                }
                else
                {
                    selfRankLabel.text = "現在の順位 : " + rankingColor + "圏外";
                }
            }
            else
            {
                if ((selfRank > 0) && (WorldManager.getStageStarsNumAll() > 0))
                {
                    selfRankLabel.text = "Your rank : " + rankingColor + selfRank + "";
                }
                else
                {
                    selfRankLabel.text = "Your rank : " + rankingColor + "out of range";
                }
            }

            if (selfRankGameObject.activeSelf == false)
            {
                selfRankGameObject.SetActive(true);
            }
        }

        CreateIndexList();
        //ロード終了
        CloseMessageWindow();
        messageWindowPanel.openFlag = true;
    }

    /// <summary>
    /// Releases touchFlag and shows the error with the touch filter off, so another tab can be
    /// tried.
    /// </summary>
    private void LoadWebDataFailure(JsonOperation jo)
    {
        //ランキングリストを再生成
        touchFlag = false;
        messageWindowPanel.openFlag = true;
        OpenMessageWindow("Network error", false);
    }

    /// <summary>
    /// fillterFlag sets whether the touch filter is active while the message is shown.
    /// </summary>
    private void OpenMessageWindow(string message, bool fillterFlag)
    {
        if (messageWindow.activeSelf == false)
        {
            messageWindow.SetActive(true);
        }

        if (touchFillter.activeSelf != fillterFlag)
        {
            touchFillter.SetActive(fillterFlag);
        }

        messageText.text = message;
    }

    private void CloseMessageWindow()
    {
        messageWindow.SetActive(false);
        touchFillter.SetActive(true);
    }

	/// <summary>
	/// The static stageSelectToRankingFlag picks which scene the back button returns to.
	/// </summary>
	private void TouchBackButton(){
		if (stageSelectToRankingFlag) {
            SceneManager2.instance.Load("StageSelect000");
		} else {
            SceneManager2.instance.Load("ModeSelect");
		}
	}
}
