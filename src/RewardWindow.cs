/*
 * Drives a reward panel that is fed by JSON web requests. Start shows the panel only when ad flag
 * 19 has a percentage of 100 or more, and then InitNewFlg queries the new-status endpoint.
 * NewFlgSuccess hides the panel when the list is empty; otherwise it submits all rewards and
 * toggles the NEW logos, and RewardSuccess2 passes each returned reward to the template RewardBox.
 * InitReward fetches the app list, and RewardSuccess rebuilds one box per app by cloning the
 * template, then opens the window. Every request identifies the device by DeviceId, falling back
 * to MacAddress when that is empty.
 */
using UnityEngine;
using System.Collections;
using ObveZa.MonoBehaviour.WWW.Json;
using System.IO;
using System.Collections.Generic;

public class RewardWindow : MonoBehaviour
{
	[System.Serializable]
	public class RewardList
	{
		[System.Serializable]
		public class Reward
		{
			public int app_id;
			public string name_jp;
			public string name_en;
			public string desc_jp;
			public string desc_en;
			public string icon_path;
			public string market_url;
			/// <summary>
			/// push_type is used 1-based: RewardSuccess indexes the title and label arrays with
			/// push_type - 1.
			/// </summary>
			public int push_type;
			public string install_date;
			public string pckg_name;
		}
		
		public Reward[] app_list;
	}
	
	[System.Serializable]
	public class NewFlg
	{
		/// <summary>
		/// status decides whether the NEW logos show; a list_size of zero or less hides the whole
		/// panel.
		/// </summary>
		public bool status;
        	public int list_size;
	}
	
    	[System.Serializable]
	public class RewardFlg
	{
        	public class Reward{
          		public int app_id;
          		public int push_type;
        	}
		public Reward[] reward_list;
	}
	
	public UICamera uiCamera;
	public GameObject 			rewardBox ;
	public GameObject 			rewardBoxZero ;	
	
	private const string GetRewardListURL = "http://203.0.113.10:8080/RewardService/rest/user/get_appli_list";
    private const string GetNewFlgURL = "http://203.0.113.10:8080/RewardService/rest/user/check_new_status";
    private const string SubmitRewardAll = "http://203.0.113.10:8080/RewardService/rest/user/submit_reward_all";
    
    private JsonOperation operation;
    private JsonOperation newoperation;
    private JsonOperation submitreward;
    
    private RewardList rewardList;
	
	public MessageWindow rewardWindow ;
	public MessageWindow messageWindow;
	public UILabel       title ;
	public UILabel       description ;
	public UILabel       rewardZerotext ;
	public List<GameObject> 	newLogoList;
	public List<GameObject> 	rewardButtonList;
	private List<RewardBox> rewardBoxList = new List<RewardBox>();
    	
    void Start ()
    {
		// 広告フラグにより表示を切り替える
        MainManager.AdList.Ad adFlag = MainManager.instance.GetAdFlag (19);
        // Unlike a random roll, this is all or nothing: a missing flag or any percentage below 100
        // hides the panel and every non-null reward button.
        if (adFlag == null || adFlag.percentage < 100) {
				gameObject.SetActive(false);

				for(int i = 0 ; i < rewardButtonList.Count ; i++)
				{
				    if(rewardButtonList[i] == null)continue;

					rewardButtonList[i].SetActive(false);
				}
		}else {
				// 見れますよ
				InitNewFlg(); 
				for(int i = 0 ; i < rewardButtonList.Count ; i++)
				{
				    if(rewardButtonList[i] == null)continue;
					rewardButtonList[i].SetActive(true);
				}
		}
		// Only non-JP countries get these English texts; JP keeps the texts set in the scene.
		if (Global.country != "JP")
		{
			title.text = "How to get";
			description.text = "After starting application first time,\npress the Get button on this page\nto receive reward.\nIt takes few minutes to reflect reward in game.";
			rewardZerotext.text = "Currently no application can use this.";
		}
    }

	void Update()
	{
		// The UI camera is active only while the reward window or the message window is shown.
		uiCamera.gameObject.SetActive(rewardWindow.gameObject.activeSelf || messageWindow.gameObject.activeSelf);
	}


	void InitNewFlg(){
		string mac = Cross.Android.UserData.DeviceId;
        	if (string.IsNullOrEmpty(mac)) {
			mac = Cross.Android.UserData.MacAddress ;
		}	
		// リクエスト
		newoperation = JsonManager.Create(GetNewFlgURL, NewFlgSuccess, NewFlgFailed, null, 
			"device_id", mac,  "package_name", Cross.Android.UserData.PackageName);
		// The request is asynchronous; on failure NewFlgFailed does nothing, so the panel stays
		// visible and the logos keep their scene state.
		newoperation.Start();
	}
	
	void NewFlgSuccess(JsonOperation jo) {
	    NewFlg newFlg = newoperation.GetJson<NewFlg>();
        // An empty list hides the panel before the submit request and the logo update run.
        if (newFlg.list_size <= 0) {
            gameObject.SetActive(false);
            return;
        }
        string mac = Cross.Android.UserData.DeviceId;
        if (string.IsNullOrEmpty(mac)) {
			mac = Cross.Android.UserData.MacAddress ;
		}
		//NEWポイントを消すUrl叩く
		submitreward = JsonManager.Create(SubmitRewardAll, RewardSuccess2, RewardFailed2,
            null, "device_id", mac, "package_name", Cross.Android.UserData.PackageName);
		submitreward.Start();
	    // The logos follow status whatever the outcome of the submit request.
	    for(int i = 0 ; i < newLogoList.Count; i++)
	    {
	        if(newLogoList[i] == null)continue;
	        newLogoList[i].SetActive(newFlg.status);
	    }
	}
	void RewardSuccess2(JsonOperation jo) {
        RewardFlg rewardFlg = submitreward.GetJson<RewardFlg>();
        for(int i = 0 ; i < rewardFlg.reward_list.Length ; i++){
            // Every reward goes to the RewardBox on the template rewardBox, not to the cloned
            // boxes.
            rewardBox.GetComponent<RewardBox>().RewordSuccess(rewardFlg.reward_list[i].push_type,rewardFlg.reward_list[i].app_id);
        }
	}
	void RewardFailed2(JsonOperation jo) {
	
	}
	
	void NewFlgFailed(JsonOperation jo) {
	}
	
	// おすすめ再生成
	void InitReward(){
		// アプリ一覧情報を取得する
		string mac = Cross.Android.UserData.DeviceId;
        if (string.IsNullOrEmpty(mac)) {
			mac = Cross.Android.UserData.MacAddress ;
		}	
		
		// リクエスト
		operation = JsonManager.Create(GetRewardListURL, RewardSuccess, RewardFailed, null, 
			"device_id", mac,  "package_name", Cross.Android.UserData.PackageName);
		operation.Start();
	}
	
	public void RewardSuccess(JsonOperation jo) {
		// ここからbox生成するように
		rewardList = operation.GetJson<RewardList>();
		// The template is activated so that its clones come out active, and the old clones are
		// destroyed at once so the list is rebuilt from scratch.
		rewardBox.SetActive(true);
		for(int i = 0 ; i < rewardBoxList.Count ; i ++)
		{
		    DestroyImmediate(rewardBoxList[i].gameObject);
		}
		rewardBoxList.Clear();

        // A null or empty app list shows rewardBoxZero in place of any boxes.
        if (rewardList.app_list == null || rewardList.app_list.Length <= 0) {
            rewardBox.SetActive(false);
            rewardBoxZero.SetActive(true);
        } else {
            // タグの数の分、箱を生成
            for (int ii = 0; ii < rewardList.app_list.Length; ii++) {
                // ワールド上に箱を生成
                GameObject obj = Instantiate(rewardBox) as GameObject;
                obj.transform.parent = rewardBox.transform.parent;
				obj.transform.localScale = rewardBox.transform.localScale;
                // Each clone sits 100 units below the previous one: ii = 2 lands at the template's
                // y minus 200.
                obj.transform.localPosition = new Vector3(0, rewardBox.transform.localPosition.y - (ii* 100), 0);
                RewardBox box = obj.GetComponent<RewardBox>();
                box.name.text = (Global.country=="JP") ? rewardList.app_list[ii].name_jp : rewardList.app_list[ii].name_en;
                box.description.text = (Global.country=="JP") ? rewardList.app_list[ii].desc_jp : rewardList.app_list[ii].desc_en;
                box.install_Data.text = rewardList.app_list[ii].install_date;
                box.package_name = rewardList.app_list[ii].pckg_name;
                box.market_URL = rewardList.app_list[ii].market_url;
                box.app_id = rewardList.app_list[ii].app_id;
                // Larger values are clamped to the array length, so with a length of 3 a push_type
                // of 5 becomes 3 and reads the last entry through push_type - 1.
                if(rewardList.app_list[ii].push_type >= RewardBox.RewardLabel_jp.Length){
                    box.push_type = RewardBox.RewardLabel_jp.Length;
                }else{
                    box.push_type = rewardList.app_list[ii].push_type;
                }
                // An empty install date sends the box's touch to GoMarket and shows the reward
                // title and amount; otherwise the touch goes to GetReword and the button reads
                // "Get".
                if (string.IsNullOrEmpty(box.install_Data.text))
                {
                    box.touchMessage.sendObjects[0].methodName = "GoMarket";
                    box.rewardTitleLabel.text = (Global.country=="JP") ? RewardBox.RewardTitle_jp[box.push_type -1]	: RewardBox.RewardTitle_en[box.push_type -1];
                    box.rewardNumLabel.text = (Global.country=="JP") ? RewardBox.RewardLabel_jp[box.push_type -1]	: RewardBox.RewardLabel_en[box.push_type -1];
                    box.buttonTitle.text = string.Empty;
                }
                else
                {
                    box.touchMessage.sendObjects[0].methodName = "GetReword";
                    box.buttonTitle.text = "Get";
                    box.rewardTitleLabel.text = string.Empty;
                    box.rewardNumLabel.text = string.Empty;
                }
                 
                // 非同期でテクスチャの読み込み
                GetIcon(rewardList.app_list[ii].icon_path, box.renderer);
                rewardBoxList.Add(box);
            }     
            rewardBox.SetActive(false); // テンプレートのため
        }
		// The window opens and the camera turns on after the rebuild, even when the list is empty.
		rewardWindow.Open();
		uiCamera.gameObject.SetActive(true);
	}
	void RewardFailed(JsonOperation jo) {
	}
	
	public void GetIcon(string icon, MeshRenderer SetIcon){
		// The coroutine runs on this component, so deactivating this GameObject stops any icon
		// loads still pending.
		StartCoroutine(GetIconThread(icon, SetIcon));
	}

	public IEnumerator GetIconThread(string icon, MeshRenderer SetIcon)
    {
        // An empty path starts no request and leaves the renderer's material unchanged.
        if (!string.IsNullOrEmpty(icon)) {
            WWW www = new WWW(icon);
            // Polls once per frame until the download finishes; on an error, or when the renderer
            // is null, the texture is not set.
            while (www != null) {
                if (www.isDone) {
                    if (string.IsNullOrEmpty(www.error) && SetIcon != null) {
                        SetIcon.material.mainTexture = www.textureNonReadable;
                    }            
                    break;
                }
                yield return null;
            }
        }
    }
}
