/*
 * Runs a single bubble-shooting stage from scene start to the result screen, on top of the
 * GameManager base class. Start initialises the touch counter, gauges, ads, social, mute and
 * accessory displays, and Update polls timers, shop labels and the record counter each frame. A
 * stage ends in one of three ways: a clear when the diamond count reaches zero, a game over when
 * touches or time run out, or a stalemate. Each ending plays a chain of iTween scale animations
 * whose oncomplete callbacks call the next step. Those chains lead to the result window, then an
 * optional interstitial ad, and finally AllEnd. Shared flags such as resultFlag, eventContinueFlag
 * and endFlag gate which steps may run and in what order, and progress, tickets and lives are
 * written to SaveData.instance.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Cross;
using ObveZa;
using ObveZa.MonoBehaviour.WWW;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// Scene controller for one stage. It is driven both by Unity callbacks and by method names passed
/// as strings to iTween and the message windows, so renaming a private method can silently break a
/// chain.
/// </summary>
public class StageModeManager : GameManager
{
	#region const
	/// <summary>
	/// Stage tuning constants. PlusPoint is the score added for each touch left over at a clear,
	/// and STAR_3_NUM and STAR_2_NUM are the minimum touches left at a clear for three and two
	/// stars.
	/// </summary>
	private const int SpecialCreateNum = 2;
	private const int PlusPoint = 3000;
	/// <summary>
	/// Used in SetRecord as an upward offset for the result logo, not as a duration.
	/// </summary>
	private const float RecordTime = 60.0f;
	private const float NewRecordDispDelay = 1.0f;
	private const string message1Jp = "バブルがなくなりました！！";
	private const string message1En = "Bubble is no longer";
	private const string message2Jp = "本当に終わりますか？";
	private const string message2En = "Do you really over?";
	private const string continueValueJp = " - ￥99";
	private const string continueValueEn = " - ＄0.99";
	private const string continueValueEnTime = "\n＄0.99";
	/// <summary>
	/// Touch count the stage is reset to after a ticket continue; continueAddAdsTurn is the count
	/// after an ad continue. The count is assigned, not added to what remains.
	/// </summary>
	private const int continueAddTurn = 8;
	private const int continueAddAdsTurn = 3;
	/// <summary>
	/// Number of stage-star entries needed before the ad icon and the result interstitial appear.
	/// GetFurnitureBonusPoint also uses it as its rounding step.
	/// </summary>
	private const int adDispStage = 10;
	public const int STAR_3_NUM = 8;
	public const int STAR_2_NUM = 5;
	private const string message4Jp = "ブレイクバブルを使用しますか？";
	private const string message4En = "Use the break bubble?";
	#endregion

	public List<GameObject> resultEndButtonList = new List<GameObject>();
	public List<CallMethod> clearCallMethodList = new List<CallMethod>();

	private Vector3 vecTemp;

	/// <summary>
	/// Selects which cat motion chain SetExplosionAnime installs; with 3, the run and walk motions
	/// lead into Eat.
	/// </summary>
	private int explosionNum = 3;
	private List<Block> targetBlock = new List<Block>();
	private List<Block> blockList = new List<Block>();
	
	public Tutorial tutorial;
	public UnlockManager unlockManager;
	public LevelUpManager levelUpManager;
	public LevelMeter levelMeter;
	/// <summary>
	/// Static, so it is shared across instances and outlives this scene object. SaveStarData sets
	/// it when a stage is cleared for the first time and more stages follow; Retry and StageBack
	/// consume it to play the next-stage motion on the map.
	/// </summary>
	private static bool firstClearFlag;

	//dispStageNumber
	private int stageNo;
	
	/// <summary>
	/// Amount the displayed record moves per frame; SetRecordChangeSpeed derives it from the score.
	/// </summary>
	private float recordChangeSpeed = 1.0f;

	/// <summary>
	/// Set by the first successful Continue. In an endless event, any later end of play then goes
	/// straight to the time-up banner and OpenClear instead of offering another continue.
	/// </summary>
	private bool eventContinueFlag;
	
	/// <summary>
	/// イベントステージで当たった宝箱のデータ
	/// </summary>
	public static StageTreasureItem stageTreasureItem;
	
	public UILabel restTouchLabel;
	public int restTouchTotal;
	public int restTouchValue;
	public int restTouchClear;
	/// <summary>
	/// Once set at clear, the star gauges read the frozen restTouchClear instead of restTouch,
	/// which the bonus animation drains to zero.
	/// </summary>
	private bool restTouchChangeFlag;
	
	private float playTime;
	
	private bool timeSwapStart;
	
	private int starTotal;
	private int prevStarTotal;
	
	private bool clearAnimeFlag;
	public GameObject catObject;
	public UISprite catClearLogo;
	public CatManager catIcon;
	/// <summary>
	/// Setting the value also refreshes the label. Stages without a touch limit (restTouchTotal of
	/// 0) always show "0", whatever the stored value.
	/// </summary>
	public int restTouch
	{
		set
		{
			restTouchValue = value;
			if (restTouchTotal > 0) {
				restTouchLabel.text = restTouchValue.ToString();
			}
			else{
				restTouchLabel.text = "0";
			}
		}
		get
		{
			return restTouchValue;
		}
	}
	private bool clearLogoFlag = false;
	
	private bool catEat;
	
	public UILabel plusScoreLabel;
	private Vector3 defaultScale;
	public ParticleSystem scoreParticle;
	/// <summary>
	/// Number of remaining touches PlusScoreAnimation still awards one at a time before paying out
	/// the rest in one step.
	/// </summary>
	private int plusNum;
	
	public MessageWindow lastStageClearWindow;
	public MessageWindow newRecordWindow;
	public UISprite newRecordSprite;
	
	public UILabel newRecordLabel;
	
	public UILabel recordLabel;
	public UILabel bestRecordLabel;
	
	/// <summary>
	/// Float counter shown in recordLabel as it moves toward score.currentValue; it is truncated to
	/// int for display.
	/// </summary>
	private float dispRecord;
	private bool recordAnimeFlag;
	private float newRecordDispTimer;
	
	public UILabel bonusScoreLabel;
	private Vector3 bonusDefaultScale;
	public ParticleSystem bonusScoreParticle;
	private bool bonusScoreAnime;
	
	private bool newCat;
	
	/// <summary>
	/// A stage number of zero or less is replaced before Start reads it, so the Init methods and
	/// stage data lookups always see a positive stage number.
	/// </summary>
	private void Awake()
	{
		InitAnalytics();

		//言語の初期値
		MainManager.instance.AllSpriteTranslationInit();
		
		if (WorldManager.GetStageNumber() <= 0)
		{
			WorldManager.SetStageNumber(19);
		}
	}
	
	// Use this for initialization
	private void Start ()
	{
		// The order matters: InitRestTouch must set restTouchTotal before InitStageGauge sizes the
		// third gauge, and stageNo must be read before MissionFinish tests it. Each stage start
		// also spends one life (chancePoint); OpenClear returns it when the stage is cleared.
		Init ();
		InitRestTouch ();
		InitBackButton ();
		InitStageNumber ();
		InitResult ();
		InitStageGauge ();
		InitAd();
		
		stageNo = WorldManager.GetStageNumber();
		
		InitEventStage();
		
		//チュートリアルここから
		tutorial.Init();
		//チュートリアルここまで
		
		#region ミュート
		InitMute ();
		#endregion

		#region 通知
		InitNotification();
		#endregion

		//残りタッチ回数を減らす
			SaveData.instance.data.chancePoint--;

		#region ソーシャル
		InitSocial ();
		#endregion
		
		#region アクセサリ			
		InitAccessory ();
		#endregion
		
		adResultInterstitial.Load();

		MissionFinish();
	}
	
	// Update is called once per frame
	private void Update ()
	{
		// Runs the base update first, then each per-frame poller; the bubble-manager stop is
		// re-applied after the shop update in every frame.
		base.Update ();
		UpdateTimer();
		UpdateContinue();
		UpdateLife();
		UpdateClearBubble();
		
		UpdateStageGauge();
		UpdateShop();
		UpdateBubbleManager();
		UpdateDiamond();
		
		UpdateRestTouch();
		UpdateClear();
		UpdateRecord();
	}
	
	//残りタッチの初期化
	private void InitRestTouch()
	{
		// Stage data rows are zero-based, so stage N reads row N-1. The touch total is parsed from
		// text, so a non-numeric entry throws here.
		if (WorldManager.GetStageNumber() <= 0)
		{
			restTouchTotal = 0;
			restTouch = 0;
			return;
		}
		restTouchTotal = int.Parse(WorldManager.GetStageData(WorldManager.GetStageNumber() - 1, StageData.DataOffset.TouchTotal));
		restTouch = restTouchTotal;
		
		//砲台が打てるまでの時間
		timeGauge.speed = 1.0f;
		// The shot timer is reset to zero and then initialised. The timer gauge becomes visible
		// only if Init leaves maxTime above zero.
		timeGauge.maxTime = 0.0f;
		timeGauge.Init();
		
		if (timeGauge.maxTime > 0.0f)
		{
			timeGauge.gameObject.SetActive(true);
		}
		
		// Default scales are captured once here, before any tween runs. The animations later
		// shrink the sprites from twice these scales back to them.
		defaultScale = plusScoreLabel.transform.localScale;
		turnEndSpriteDefaultScale = turnEndSprite.transform.localScale;
		gameOverSpriteDefaultScale = gameOverSprite.transform.localScale;
		
		turnEndSprite.spriteName = MainManager.instance.GetLanguageIsJapanese(false) ? "efect_14" : "efect_13";
		gameOverSprite.spriteName = MainManager.instance.GetLanguageIsJapanese(false) ? "efect_16" : "efect_15";
	}
	
	//タッチ回数ゲージ　Update
	private void UpdateRestTouch()
	{
	}
	
	//残りタッチ回数をデクリメントする処理
	private void RestTouchDecrement()
	{
		// A touch is only counted while the game runs at close to normal speed, so shots fired
		// during a slowed or paused time scale do not use up a touch.
		if (Time.timeScale > 0.9f)
		{
			restTouch--;
			// The five-left notice fires only when the count lands exactly on 5.
			if (restTouch == 5)
			{
				bubbleManager.SetBubble5Left();
			}
		}
		timeSwapStart = true;

		//ライフの減少
		UseLife();
	}
	
	/// <summary>
	/// Subtracts a damage value given as text and clamps the result at zero. A hit that jumps over
	/// 5 (say, from 7 down to 3) never triggers SetBubble5Left.
	/// </summary>
	private void RestTouchDamage(string damage)
	{
		restTouch -= int.Parse(damage);
		if (restTouch == 5)
		{
			bubbleManager.SetBubble5Left();
		}
		if (restTouch < 0)
		{
			restTouch = 0;
		}
	}
	
	//タイムアップを閉じて、メニューを開く
	private void OpenMenuWindow() {
		// Ignored once the clear animation or any result flow has begun, so the menu cannot pause
		// a stage that has already ended.
		if (clearAnimeFlag || resultFlag)
		{
			return;
		}
		menuWindow.Open();
		Stop ();
	}
	
	/// <summary>
	/// Accumulates real play seconds; the analytics reports send it truncated to whole seconds.
	/// </summary>
	private void UpdateTimer()
	{
		playTime+= Time.deltaTime;
	}
	
	//リザルトの初期化
	private void InitResult()
	{
		// When catFlag is on, the cat is put in its cage, mirrored to the other side of the screen
		// half the time, and hidden until CatAnimation shows it at clear.
		continueWindow.openFlag = false;
		continueWindow.text = MainManager.instance.GetLanguageIsJapanese(false) ? message1Jp : message1En;
		
		if (MainManager.instance.catFlag)
		{
			catIcon.ChangeCatCage();						
			
			if (UnityEngine.Random.Range(0, 2) == 1)
			{
				Vector3 temp = catIcon.transform.localPosition;
				temp.x = -temp.x;
				catIcon.transform.localPosition = temp;
			}
			
			catObject.SetActive(false);
			catIcon.nonWall = true;
			catIcon.SetDefaultScale();
			SetExplosionAnime();
			catIcon.CatMotion[(int)CatManager.MotionType.TouchRun].motionTime = 0.8f;
			catIcon.CatMotion[(int)CatManager.MotionType.TouchWalk].motionTime = 0.8f;
		}
	}
	
	//爆発のモーションセット
	private void SetExplosionAnime()
	{
		// Chooses which motion follows the cat's touch-run and touch-walk motions, and sets how
		// long that motion lasts. Values other than 1 to 3 leave the motions unchanged.
		switch(explosionNum)
		{
		case 1:
			catIcon.CatMotion[(int)CatManager.MotionType.TouchRun].nextMotionType = CatManager.MotionType.Sleep;
			catIcon.CatMotion[(int)CatManager.MotionType.TouchWalk].nextMotionType = CatManager.MotionType.Sleep;
			catIcon.CatMotion[(int)CatManager.MotionType.Sleep].motionTime = 0.75f;
			break;
		case 2:
			catIcon.CatMotion[(int)CatManager.MotionType.TouchRun].nextMotionType = CatManager.MotionType.Stroke;
			catIcon.CatMotion[(int)CatManager.MotionType.TouchWalk].nextMotionType = CatManager.MotionType.Stroke;
			catIcon.CatMotion[(int)CatManager.MotionType.Stroke].motionTime = 0.75f;
			break;
		case 3:
			catIcon.CatMotion[(int)CatManager.MotionType.TouchRun].nextMotionType = CatManager.MotionType.Eat;
			catIcon.CatMotion[(int)CatManager.MotionType.TouchWalk].nextMotionType = CatManager.MotionType.Eat;
			catIcon.CatMotion[(int)CatManager.MotionType.Eat].motionTime = 0.75f;
			break;
		
		}
	}
	
	//クリアチェック
	private bool CheckClear()
	{
		// A clear happens when no diamonds are left, and only once: an active result window or
		// resultFlag blocks repeats.
		if (bubbleManager.diamondNum <= 0 && !resultWindow.gameObject.activeSelf && !resultFlag)
		{
			resultWindow.rankingSendFlag = false;
			resultWindow.resultLogo.spriteName = "efect_6";
			bubbleManager.stopFlag = true;
			timeGauge.stop = true;
			
			//タイムアップ
			restTouchChangeFlag = true;
			// Freezes the touches left at this moment; star rating and the clear report use this
			// value, because PlusScoreAnimation then counts restTouch down to zero.
			restTouchClear = restTouch;
			// With the cat enabled outside endless events, the bonus payout waits for the cat
			// animation and clear logo (see UpdateClear); otherwise it starts at once, awarding
			// the first five touches one by one.
			if (MainManager.instance.catFlag && !StageData.EndlessEventFlag)
			{
				CatAnimation();
			}
			else
			{
				plusNum = 5;
				PlusScoreAnimation();
			}
			resultFlag = true;
			
			return true;
		}
		return false;
	}
	
	private bool CheckClearTouchAndScore()
	{
		return true;
	}
	
	//クリアアニメーションアップデート
	private void UpdateClear()
	{		
		// Each frame after a clear with the cat shown, it waits until the cat has left its
		// touch-run, touch-walk and eat motions, then shows the clear logo.
		if (!resultFlag)
		{
			return;
		}
		
		if (clearAnimeFlag)
		{
			CheckSpecialBlock();
			if (CheckCatEatEnd()) SetClearLogo();
		}
	}
	
	private void CheckSpecialBlock()
	{
	}
	
	/// <summary>
	/// The eating sequence counts as finished as soon as the cat is in any motion other than those
	/// three.
	/// </summary>
	private bool CheckCatEatEnd()
	{
		if (catIcon.motionType == CatManager.MotionType.TouchRun || catIcon.motionType == CatManager.MotionType.TouchWalk || catIcon.motionType == CatManager.MotionType.Eat)
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Shows the cat and zeroes its touch velocity so it starts its motion from rest.
	/// </summary>
	private void CatAnimation()
	{				
		clearAnimeFlag = true;
		
		catObject.SetActive (true);
		catIcon.SetTouchVelocity(Vector3.zero);
	}
	
	/// <summary>
	/// Guarded by clearLogoFlag, because UpdateClear calls this every frame once the cat is done.
	/// The logo is halved and then tweened to 2.5 times that size, which is 1.25 times its original
	/// scale.
	/// </summary>
	private void SetClearLogo()
	{
		if (!clearLogoFlag)
		{
			clearLogoFlag = true;
			catClearLogo.gameObject.SetActive(true);
			catClearLogo.transform.localScale = catClearLogo.transform.localScale * 0.5f;
			iTween.ScaleTo(catClearLogo.gameObject,
           				   iTween.Hash("x", catClearLogo.transform.localScale.x * 2.5f,
						               "y", catClearLogo.transform.localScale.y * 2.5f,
						               "islocal",true,
				               		   "time", 0.8f,
				               		   "easetype", iTween.EaseType.easeOutBounce,
				               		   "oncompletetarget",gameObject,
	               		   			   "oncomplete","ClearLogoTweenEnd"));
		}
	}
	
	/// <summary>
	/// Hides the logo and starts the touch bonus, granting up to five touches one by one.
	/// </summary>
	private void ClearLogoTweenEnd()
	{
		catClearLogo.gameObject.SetActive(false);
		plusNum = 5;
		PlusScoreAnimation();
	}
	
	/// <summary>
	/// Calls itself through the iTween oncomplete callback until no touches remain. With 9 touches
	/// left and plusNum at 5, five steps add 3000 each, one more step adds 4 × 3000 = 12000, and
	/// the next call finds zero and ends the chain.
	/// </summary>
	private void PlusScoreAnimation()
	{
		if (restTouch > 0)
		{
			if (plusNum > 0)
			{
				plusNum--;
				score.currentValue += PlusPoint;
				
				restTouch--;
				plusScoreLabel.text = "+" + PlusPoint;
				//ここで減らさないと実態とあわなくなる
			}
			else
			{
				int value = restTouch * PlusPoint;
				score.currentValue += value;
				restTouch = 0;
				plusScoreLabel.text = "+" + value;

			}
			plusScoreLabel.transform.localScale = defaultScale * 2.0f;
			plusScoreLabel.gameObject.SetActive(true);
			scoreParticle.gameObject.SetActive(true);
			scoreParticle.Play ();
			
			MainManager.instance.PlaySound(MainManager.SoundType.RestTouchBonus);
			
			iTween.ScaleTo(plusScoreLabel.gameObject,
           				   iTween.Hash("x", defaultScale.x,
						               "y", defaultScale.y,
						               "islocal",true,
				               		   "time", 0.5f,
				               		   "easetype", iTween.EaseType.easeOutBounce,
				               		   "oncompletetarget",gameObject,
	               		   			   "oncomplete","PlusScoreAnimation"));
		}
		else
		{
			// Chain end. In an endless event a first run offers a continue; after a continue it
			// shows the time-up banner and then clears. Regular stages open the clear screen
			// directly.
			scoreParticle.gameObject.SetActive(false);
			plusScoreLabel.gameObject.SetActive(false);
			//クリアした時にコンティニューを表示しないようにしてほしいというリクエストが来たため、修正
			if (StageData.EndlessEventFlag)
			{
				if (eventContinueFlag)
				{
					SetTimeUp("OpenClear");
				}
				else
				{
					ContinueAnimation();
				}
			}
			else
			{
				OpenClear();
			}
		}
	}
	
	//ステージクリア処理開始
	private void OpenClear()
	{			
		// Runs once at the end of a clear. It gives back the life spent at Start, rates stars,
		// saves progress, reports the result, advances the stage number and opens the result
		// window.
		MainManager.instance.PlaySound(MainManager.SoundType.StageClear);
		catClearLogo.gameObject.SetActive(false);
		
		HideTimeUp ();
		
		// The stage number is read before it is advanced further down, so star saving and the
		// clear report refer to the stage just played.
		int stageStarsCount = WorldManager.GetStageStarsCount();
		int stageNumber = WorldManager.GetStageNumber();
		int stageTotal = WorldManager.GetStageTotal();
		int worldNumber = WorldManager.GetWorldNumber();
		
		if (!StageData.NotUpdateFlag)
		{
			SaveData.instance.data.chancePoint++;
			SaveData.instance.data.stageClearTotal++;
		}
		
		if (StageData.OldMapEventFlag)
		{
			SaveData.instance.data.chancePoint++;
		}
		
		starTotal = 0;
		
		// Stars come from the touches left at clear: 8 or more gives 3, 5 to 7 gives 2, and
		// anything lower gives 1.
		if (restTouchClear >= STAR_3_NUM)
		{
			starTotal = 3;
		}
		else if (restTouchClear >= STAR_2_NUM)
		{
			starTotal = 2;
		}
		else
		{
			starTotal = 1;
		}
		
		levelMeter.transform.localPosition = new Vector3(levelMeter.transform.localPosition.x, 270.0f, levelMeter.transform.localPosition.z);
		levelMeter.notStart = true;
		levelMeter.Init();
		levelMeter.gameObject.SetActive(true);
		
		prevStarTotal = starTotal;
		
		if (stageNumber >= 0)
		{
			if (!StageData.NotUpdateFlag)
			{
				prevStarTotal = GetPrevStartTotal(stageNumber, stageStarsCount);
				// The left-hand test short-circuits, so the saved star list is only indexed for
				// stages already on record. Stars are saved, and a level-up is checked, only for a
				// new stage or a better result.
				if (stageNumber > stageStarsCount || starTotal > WorldManager.GetStageStars()[stageNumber-1])
				{
					SaveStarData(stageNumber, starTotal);
					levelUpManager.LevelUp();
				}
			}
			else if (StageData.OldMapEventFlag)
			{
				if (stageNumber > stageStarsCount || starTotal > WorldManager.GetStageStars()[stageNumber-1])
				{
					SaveStarData(stageNumber, starTotal);
				}
			}
		}
		
		if (StageData.EndlessEventFlag)
		{
			SetRecord ();
			starManager.gameObject.SetActive(false);
		}
		else
		{
			starManager.InitStar(starTotal, prevStarTotal);
		}
		
		// Reports the clear with the stage, stars, whole seconds played, touches left at clear,
		// touch total, score and continue count. The category value tells endless events apart
		// from regular stages.
		JsonOperation json = JsonManager.Create("https://game-api.example/bubble4_2web/rest/history/insertUserAction",
			new string[] 
			{
				"device_id", Global.deviceId,
				"action_state01", WorldManager.GetStageNumberAsServer().ToString(),
				"action_state02", starTotal.ToString(),
				"action_state03", ((int)playTime).ToString(),
				"user_state01", restTouchClear.ToString(),
				"user_state02", restTouchTotal.ToString(),
				"user_state03", score.currentValue.ToString(),
				"user_state04", continueCount.ToString(),
				"action_category", !StageData.EndlessEventFlag ? "4" : "10",
				"app_ver", "1"
			});
		json.Start();
		
		//クリアコールバック
		for (int i = 0; i < clearCallMethodList.Count; i++)
		{
			clearCallMethodList[i].Send();
		}
		
		//ゲーム用共有処理
		if (stageNumber != stageTotal)
		{
			#region クリア演出
			
			if (!StageData.NotUpdateFlag)
			{
				resultWindow.retryButton.nextSceneSame = true;
			}
			#endregion
			
			//ステージ番号の加算
			if (!StageData.NotUpdateFlag || StageData.OldMapEventFlag)
			{
				if (MainManager.instance.GetLanguageIsJapanese(true))
				{
					resultWindow.retryLogo.spriteName = "logo_20_jp";
				}
				else
				{
					resultWindow.retryLogo.spriteName = "logo_20";
				}
				
				// Every 200th stage moves to the next world. For example, clearing stage 200
				// raises the world number and sets the stage to 201.
				if ((stageNumber % 200) == 0)
				{
					worldNumber++;
					WorldManager.SetWorldNumber(worldNumber);
				}
				stageNumber++;
				
				WorldManager.SetStageNumber(stageNumber);
			}
		}
		
		
		if (!resultWindow.gameObject.activeSelf)
		{
			resultWindow.gameObject.SetActive(true);
		}
		resultWindow.Open();
		
		//アイテムゲット
		if (stageTreasureItem != null)
		{
			getItem = true;
		}
		
		
		//ゲーム用共有処理
		if (!StageData.EndlessEventFlag)
		{
			InitRecord();
		}
		
		OpenResult();

		#region 実績獲得関連
		Cross.GooglePlayGamesInitialize.CheckAchieveStageClear();
		#endregion
	}
	
	/// <summary>
	/// Shows or hides every result end button together; OpenResult hides them and AllEnd shows them
	/// again.
	/// </summary>
	private void SetResultEndButton(bool dispFlag)
	{
		if (resultEndButtonList != null)
		{
			for (int i = 0, max = resultEndButtonList.Count; i < max; i++)
			{
				resultEndButtonList[i].SetActive(dispFlag);
			}
		}
	}
	
	//レコードを設定
	private void SetRecord()
	{
		// Endless-event result: the saved score includes the furniture bonus in advance. In
		// accumulation events it is added to a running total that is stored and then shown as
		// "Total"; otherwise the label shows the higher of this score and the stored best.
		int furniturePoint = GetFurnitureBonusPoint();
		int value = score.currentValue + furniturePoint;
		//イベント用処理
		if (EventRankingManager.AccumulationEventFlag)
		{
			SaveData.instance.data.eventScore += value;
			value = SaveData.instance.data.eventScore;
			SaveData.instance.Save();
			
		}
		
		EventRankingManager.SaveUserEventData(value);
		
		InitRecord();
		
		resultWindow.resultLogo.transform.localPosition += Vector3.up * (RecordTime);
		resultWindow.resultLogo.SetDimensions((int)(resultWindow.resultLogo.width * 2.5f), (int)(resultWindow.resultLogo.height * 2.5f));
		if (EventRankingManager.AccumulationEventFlag)
		{
			bestRecordLabel.text = "Total ";
			bestRecordLabel.text += value;
		}else{
			bestRecordLabel.text = "Best ";
			bestRecordLabel.text += (value > EventRankingManager.CurrentScore) ? value : EventRankingManager.CurrentScore;
		}
		
		bestRecordLabel.gameObject.SetActive(true);
		
		Header.EventWindowStartOpen = true;
		
		if (MainManager.instance.GetLanguageIsJapanese(true))
		{
			resultWindow.retryLogo.spriteName = "logo_28_jp";
		}
		else
		{
			resultWindow.retryLogo.spriteName = "logo_28";
		}
		resultWindow.resultLogo.spriteName = MainManager.instance.GetLanguageIsJapanese(false) ? "efect_18" : "efect_17";
	}
	
	/// <summary>
	/// Resets the displayed record to 0 and restarts the counting animation in UpdateRecord.
	/// </summary>
	private void InitRecord()
	{
		recordLabel.text = "0";
		recordLabel.gameObject.SetActive(true);
		SetRecordChangeSpeed();
		newRecordDispTimer = 0.0f;
		recordAnimeFlag = true;
	}
	
	//加算スピードを設定
	public void SetRecordChangeSpeed()
	{
		// Sets the step so the counter reaches the score in about 60 frames. A score of 6000 gives
		// 100 per frame; scores of 60 or less use the minimum step of 1.
		recordChangeSpeed = score.currentValue / 60.0f;
		if (recordChangeSpeed <= 1.0f)
		{
			recordChangeSpeed = 1.0f;
		}
	}
	
	//リザルトのレコードアニメーション
	private void UpdateRecord()
	{
		// Moves dispRecord toward the score by one step per frame without overshooting. When it
		// matches, a pending furniture bonus is added first, which makes the counter climb again.
		// After that a one-second pause ends the animation, and in endless events the end sequence
		// starts.
		if (recordLabel.gameObject.activeSelf && recordAnimeFlag)
		{
			if (dispRecord < score.currentValue)
			{
				dispRecord += recordChangeSpeed;
				if (dispRecord > score.currentValue)
				{
					dispRecord = score.currentValue;
				}
			}
			else if (dispRecord > score.currentValue)
			{
				dispRecord -= recordChangeSpeed;
				if (dispRecord < score.currentValue)
				{
					dispRecord = score.currentValue;
				}
			}
			else
			{
				if (furnitureFlag)
				{
					BonusScoreAnimation();
				}
				else if (newRecordDispTimer < NewRecordDispDelay)
				{
					newRecordDispTimer += Time.deltaTime;
					if (newRecordDispTimer >= NewRecordDispDelay)
					{
						if (StageData.EndlessEventFlag)
						{
							CloseLevelUpAnime();
						}
						recordAnimeFlag = false;
					}
				}
			}
			recordLabel.text = ((int) dispRecord).ToString();
		}
	}
	
	/// <summary>
	/// Returns score times furnitureBonus, at least 10, rounded down to a multiple of 10. A score
	/// of 12345 with a bonus of 0.03 gives 370; a score of 100 with a bonus of 0.05 gives 5, which
	/// is raised to 10.
	/// </summary>
	private int GetFurnitureBonusPoint()
	{
		if (StageData.EndlessEventFlag && furnitureFlag)
		{
			int furniturePoint = (int)(score.currentValue * furnitureBonus);
			if (furniturePoint < adDispStage)
			{
				furniturePoint = adDispStage;
			}
			furniturePoint /= adDispStage;
			furniturePoint *= adDispStage;
			return furniturePoint;
		}
		return 0;
	}
	
	//ボーナス演出
	private void BonusScoreAnimation()
	{
		// bonusScoreAnime makes this run once, although UpdateRecord calls it every frame while
		// the counter equals the score. Adding the bonus to score.currentValue is what restarts
		// the counter.
		if (bonusScoreAnime)
		{
			return;
		}
		bonusScoreAnime = true;
		int furniturePoint = GetFurnitureBonusPoint();
		score.currentValue += furniturePoint;
		
		bonusScoreLabel.text = MainManager.instance.GetLanguageIsJapanese(false) ? "グッズボーナス！\n+" : "Furniture Bonus!\n";
		bonusScoreLabel.text += furniturePoint;
		bonusScoreLabel.transform.localScale = bonusDefaultScale * 2.0f;
		bonusScoreLabel.gameObject.SetActive(true);
		bonusScoreParticle.gameObject.SetActive(true);
		bonusScoreParticle.Play ();

		MainManager.instance.PlaySound(MainManager.SoundType.RestTouchBonus);
		
		iTween.ScaleTo(bonusScoreLabel.gameObject,
		               iTween.Hash("x", bonusDefaultScale.x,
		            		       "y", bonusDefaultScale.y,
		            		       "islocal",true,
		            		       "time", 1.5f,
		            		       "easetype", iTween.EaseType.easeOutBounce,
		            		       "oncompletetarget",gameObject,
		            		       "oncomplete","BonusScoreAnimeFinish"));
	}
	
	/// <summary>
	/// Clearing furnitureFlag lets UpdateRecord go on to the one-second delay before the end
	/// sequence.
	/// </summary>
	private void BonusScoreAnimeFinish()
	{
		bonusScoreParticle.gameObject.SetActive(false);
		bonusScoreLabel.gameObject.SetActive(false);
		furnitureFlag = false;
	}
	
	//レベルアップアニメーション
	private void StartLevelUpAnime()
	{
		// Points the level meter's completion callback at the level-up window when a level was
		// gained, or straight at CloseLevelUpAnime otherwise. The new-star tween runs only when a
		// star was earned; if not, the sequence closes at once.
		if (levelUpManager.levelUp)
		{
			levelMeter.callMethod.target = levelUpManager.gameObject;
			levelMeter.callMethod.methodName = "Open";
		}
		else
		{
			levelMeter.callMethod.target = gameObject;
			levelMeter.callMethod.methodName = "CloseLevelUpAnime";
		}
		if (starManager.newStarFlag)
		{
			starManager.StartNewStarTween();
		}
		else
		{
			CloseLevelUpAnime();
		}
	}
	
	//終わったときの演出
	private void EndLevelUpAnime()
	{
		//レベルアップゲージを動かす
		levelMeter.AddHaveStar(starTotal - prevStarTotal);
		
	}
	
	/// <summary>
	/// Set only in CloseLevelUpAnime; LastStageCheck and CheckEventNewRecord do nothing until it is
	/// true.
	/// </summary>
	private bool endFlag;
	
	//レベルアップアニメ終了
	private void CloseLevelUpAnime()
	{
		// Marks the result sequence as finished and moves on to the ad step, which ends in AllEnd.
		endFlag = true;
		levelUpManager.Finish();
		ShowAd();
	}
	
	/// <summary>
	/// Plays the new-cat sound at most once, since the flag is cleared.
	/// </summary>
	private void GetCat()
	{
		if (newCat)
		{
			newCat = false;
			MainManager.instance.PlaySound(MainManager.SoundType.GetNewCat);
		}
	}
	
	public MessageWindow itemGetWindow;
	public UISprite getItemSprite;
	public UILabel getItemName;
	public UILabel getItemNum;
	public UILabel getPowerLabel;
	private bool getItem;
	
	/// <summary>
	/// Grants the treasure flagged in OpenClear, shows the reward window, and clears the static
	/// item so it is not granted again in a later scene.
	/// </summary>
	private void GetTreasure()
	{		
		if (!getItem)
		{
			return;
		}
		
		getItem = false;
		if (stageTreasureItem != null)
		{
			string getItemItemName = MainManager.instance.GetLanguageIsJapanese(false) ? "イベント報酬" : "Event reward";
			string getPowerText = MainManager.instance.GetLanguageIsJapanese(false) ? "アイテムゲット！" : "Get Item!";
			MainManager.instance.PlaySound(MainManager.SoundType.GetDiamond);
			OpenItemGetWindow(string.Empty, getItemItemName, getPowerText, stageTreasureItem.itemNum);
			BuyDiamondWindow.SetSpriteName(getItemSprite, stageTreasureItem.category, stageTreasureItem.itemId);
			BuyDiamondWindow.GetItem(stageTreasureItem.category, stageTreasureItem.itemId, stageTreasureItem.itemNum, 0, true);
			stageTreasureItem = null;
		}
	}
	
	/// <summary>
	/// Uses stageNo, read at Start, because the stage number in WorldManager has already been
	/// advanced by the time this runs.
	/// </summary>
	private void LastStageCheck()
	{
		if (!endFlag)
		{
			return;
		}
		if (stageNo == StageData.stageTotal)
		{
			lastStageClearWindow.text = MainManager.instance.GetLanguageIsJapanese(false) ? "最終ステージをクリアしました。\nステージ追加のアップデートまで\nもうしばらくお待ちください。" : "Last stage is cleared!\nPlease wait until \naddition of more stages.";
			lastStageClearWindow.openFlag = true;
		}
	}
	
	/// <summary>
	/// For endless, non-accumulating events, a score above the stored best replaces the best and
	/// opens the new-record window.
	/// </summary>
	private void CheckEventNewRecord()
	{
		if (!endFlag)
		{
			return;
		}
		if (StageData.EndlessEventFlag && !EventRankingManager.AccumulationEventFlag && score.currentValue > EventRankingManager.CurrentScore)
		{
			EventRankingManager.CurrentScore = score.currentValue;
			newRecordSprite.spriteName = MainManager.instance.GetLanguageIsJapanese(false) ? "new_record_tx_jp" : "new_record_tx";
			newRecordLabel.text = score.currentValue + string.Empty;
			newRecordWindow.openFlag = true;
		}
	}
	
	//前のステージのスター
	private int GetPrevStartTotal(int stageNumber, int stageStarsCount)
	{
		// Stars previously earned on the stage; a stage beyond the recorded list counts as 0.
		if (stageNumber > stageStarsCount)
		{
			return 0;
		}
		else{
			return WorldManager.GetStageStars()[stageNumber - 1];
		}
	}
	
	/// <summary>
	/// True when the current stage is the first one with no star entry yet, for example stage 4
	/// when three stages hold stars.
	/// </summary>
	private static bool CheckFirstClear(int stageStarsCount)
	{
		return (WorldManager.GetStageNumber() - 1 == stageStarsCount);
	}
	
	//家具のボーナス
	public float furnitureBonus;
	/// <summary>
	/// True when equipped furniture adds any bonus in an endless event. It is cleared once the
	/// bonus animation has shown it.
	/// </summary>
	private bool furnitureFlag;
	
	//イベント用処理
	private void InitEventStage()
	{
		// Adds the bonus of each furniture category, starting from zero, in endless events only.
		if (StageData.EndlessEventFlag)
		{
			furnitureBonus = 0.0f;
			CheckFurnitureBonus(ORMAccess.CategoryType.Bed, ref furnitureBonus);
			CheckFurnitureBonus(ORMAccess.CategoryType.Bowl, ref furnitureBonus);
			CheckFurnitureBonus(ORMAccess.CategoryType.Board, ref furnitureBonus);
			CheckFurnitureBonus(ORMAccess.CategoryType.Floor, ref furnitureBonus);
			CheckFurnitureBonus(ORMAccess.CategoryType.Curtain, ref furnitureBonus);
			CheckFurnitureBonus(ORMAccess.CategoryType.Food, ref furnitureBonus);
			CheckFurnitureBonus(ORMAccess.CategoryType.Wall, ref furnitureBonus);
			CheckFurnitureBonus(ORMAccess.CategoryType.Window, ref furnitureBonus);
			CheckFurnitureBonus(ORMAccess.CategoryType.Mat, ref furnitureBonus);
			CheckFurnitureBonus(ORMAccess.CategoryType.Dangle, ref furnitureBonus);
			CheckFurnitureBonus(ORMAccess.CategoryType.Toy, ref furnitureBonus);
			if (furnitureBonus > 0.0f)
			{
				furnitureFlag = true;
			}
		}
	}
	
	/// <summary>
	/// Takes the item id of the first entry whose use_flag is 0. Bed, Bowl, Floor, Curtain, Food,
	/// Wall and Window lower the id by one, so their id 1 adds nothing, while Dangle and Toy keep
	/// the id as it is.
	/// </summary>
	private void CheckFurnitureBonus(ORMAccess.CategoryType categoryType, ref float furnitureBonus)
	{
		List<Tbl_User_Item> infos = SaveData.instance.oRMAccess.GetDataItemList(categoryType);
		if (infos != null)
		{
			int id = 0;
			for (int i = 0, max = infos.Count; i < max; i++)
			{
				if (infos[i] != null && infos[i].use_flag == 0)
				{
					id = infos[i].item_id;
					break;
				}
			}
			
			switch(categoryType)
			{
			case ORMAccess.CategoryType.Board:
			case ORMAccess.CategoryType.Mat:
				//ボード、マットは無し
				break;
			default:
				if (categoryType != ORMAccess.CategoryType.Dangle && categoryType != ORMAccess.CategoryType.Toy)
				{
					id--;
				}
				break;
			}
			
			// Each remaining id point adds 0.005. For example, a Bed id of 3 becomes 2 and adds
			// 0.01, while a Toy id of 3 adds 0.015.
			if (id > 0)
			{
				furnitureBonus += id * 0.005f;
			}
		}
	}
	
	//コンティニュー用処理
	public UISprite turnEndSprite;
	public UISprite continueFillter;
	private Vector3 turnEndSpriteDefaultScale;
	
	/// <summary>
	/// Marks which half of ContinueAnimation runs next; the first half plays the banner, and its
	/// tween calls back into the second half.
	/// </summary>
	private bool continueAnimationFlag;

	public UISprite gameOverSprite;
	public UISprite yesBackground;
	private Vector3 gameOverSpriteDefaultScale;
	private bool gameOverAnimationFlag;
	/// <summary>
	/// Gate for GameOverAnimation: it does nothing unless this was set by Stalemate or
	/// OpenGameOver, and the second half of the animation clears it.
	/// </summary>
	private bool gameOverStartFalg;

	/// <summary>
	/// Makes sure the ad-continue offer appears at most once per stage; it also stops the ad prompt
	/// on the game-over screen after that offer.
	/// </summary>
	private bool unityAdsContinueFlag;

	public MessageWindow unityAdsContinueWindow;
	
	public GameObject appButton;
	private bool appButtonFlag;
	
	private bool gameOverItemGet;
	
	public bool gameOver;
	
	private void CheckGameOver()
	{
		CheckGameOverCommon();
	}
	
	/// <summary>
	/// ゲームオーバーの共通処理
	/// </summary>
	private void CheckGameOverCommon()
	{
		// Play ends when time or touches run out or the ball limit is reached, and the result
		// guard lets this run only once. A stalemate goes straight to game over; an endless event
		// that already used a continue clears; anything else offers a continue.
		if (CheckGameOverTouchAndTime() || bubbleManager.ballUnderMaxFlag)
		{
			if(!resultWindow.gameObject.activeSelf && !resultFlag)
			{
				bubbleManager.stopFlag = true;
				resultFlag = true;
				timeGauge.stop = true;
				
				if (bubbleManager.ballUnderMaxFlag)
				{
					Stalemate();
				}else if (StageData.EndlessEventFlag && eventContinueFlag){
					SetTimeUp("OpenClear");
				}else{
					ContinueAnimation();
				}
			}
		}
	}
	
	/// <summary>
	/// ゲームオーバーかどうかをチェック
	/// </summary>
	/// <returns></returns>
	private bool CheckGameOverTouchAndTime()
	{
		// A limit counts only if it is in use: time only when maxTime is positive, and touches
		// only when restTouchTotal is positive.
		if (timeGauge.maxTime > 0 && timeGauge.restTime <= 0)
		{
			return true;
		}
		
		if (restTouchTotal > 0 && restTouch <= 0)
		{
			return true;
		}
		return false;
	}
	
	//コンティニューするか聞くウィンドウを出す
	private void ContinueAnimation()
	{	
		// Runs twice per continue offer. The first call plays the banner, whose oncomplete calls
		// this method again; the second call sets up the continue window's texts (plus a one-use
		// note in events) and opens it.
		if (!continueAnimationFlag)
		{
			continueAnimationFlag = true;
			//ゲームオーバー or ステージクリア　のサイズ
			
			SetTimeUp("ContinueAnimation");
		}
		else
		{
			continueAnimationFlag = false;
			//ゲームオーバー or ステージクリア
			turnEndSprite.gameObject.SetActive(false);
			
			//コンテイニュー時のウィンドウの表示
			continueWindow.text = MainManager.instance.GetLanguageIsJapanese(false) ? message1Jp : message1En; 
			continueNoLabel.text = !MainManager.instance.GetLanguageIsJapanese(true) ? "Give up" : "あきらめる";
			
			if (StageData.EndlessEventFlag)
			{
				onceLabel.gameObject.SetActive(true);
				onceLabel.text = MainManager.instance.GetLanguageIsJapanese(false) ? "一度だけ使用できます！" : "It can be used only once!";
				restContinueSprite.spriteName = "continue_event";
			}
			
			continueWindow.openFlag = true;
		}
	}
	
	/// <summary>
	/// ターン終了表示
	/// </summary>
	/// <param name="methodName">Method name.</param>
	private void SetTimeUp(string methodName)
	{
		// Shows the banner at twice its default scale and bounces it back over 1.5 seconds, then
		// calls the named method. Stages with a time limit switch to a different banner sprite.
		turnEndSprite.transform.localScale = turnEndSpriteDefaultScale * 2.0f;
		turnEndSprite.gameObject.SetActive(true);
		continueFillter.gameObject.SetActive(true);
		if (timeGauge.maxTime > 0.0f)
		{
			turnEndSprite.spriteName = "efect_12";
		}
		iTween.ScaleTo(turnEndSprite.gameObject,
		               iTween.Hash("x", turnEndSpriteDefaultScale.x,
		            		       "y", turnEndSpriteDefaultScale.y,
		            		       "islocal",true,
		            		       "time", 1.5f,
		            		       "easetype", iTween.EaseType.easeOutBounce,
		            		       "oncompletetarget",gameObject,
		            		       "oncomplete",methodName));
	}
	
	/// <summary>
	/// ターン終了表示を隠す
	/// </summary>
	private void HideTimeUp()
	{
		turnEndSprite.gameObject.SetActive(false);
		continueFillter.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// ゲームオーバーWindowの表示
	/// </summary>
	public MessageWindow unityAdsGameOverWindow;
	
	/// <summary>
	/// Two-phase like ContinueAnimation: the first call bounces the game-over sprite in, and its
	/// oncomplete call hides it and opens the game-over result.
	/// </summary>
	private void GameOverAnimation()
	{
		if (!gameOverStartFalg)
		{
			return;
		}
		
		if (!gameOverAnimationFlag)
		{
			gameOverAnimationFlag = true;
			
			gameOverSprite.transform.localScale = gameOverSpriteDefaultScale * 2.0f;
			gameOverSprite.gameObject.SetActive(true);
			continueFillter.gameObject.SetActive(true);
			iTween.ScaleTo(gameOverSprite.gameObject,
			               iTween.Hash("x", gameOverSpriteDefaultScale.x,
			            		       "y", gameOverSpriteDefaultScale.y,
			            		       "islocal",true,
			            		       "time", 1.5f,
			            		       "easetype", iTween.EaseType.easeOutBounce,
			            		       "oncompletetarget",gameObject,
			            		       "oncomplete","GameOverAnimation"));
		}
		else
		{
			gameOverAnimationFlag = false;
			gameOverStartFalg = false;
			gameOverSprite.gameObject.SetActive(false);
			OpenGameOverWindow();
		}
	}
	
	/// <summary>
	/// 動かなくなったとき
	/// </summary>
	private void Stalemate()
	{
		// Sets the gate and starts the game-over animation at once, without offering a continue.
		gameOverStartFalg = true;
		GameOverAnimation();
	}
	
	/// <summary>
	/// Runs when a continue is declined. Endless events go to the clear screen with the score so
	/// far. Regular stages may offer a single ad continue at random; otherwise they only arm the
	/// game-over animation, which this method does not start.
	/// </summary>
	private void OpenGameOver()
	{
		continueWindow.openFlag = false;
		
		if (StageData.EndlessEventFlag)
		{
			OpenClear();
		}
		else
		{
			// The roll compares against a range scaled by the magnification. For example, a
			// magnification of 10 and a percent of 50 means 50 out of 1000, which is 5%.
			if (UnityEngine.Random.Range(0, 100 * DiamondShop.UnityAdsContinueParcentMagnification) < DiamondShop.UnityAdsContinueParcent && !unityAdsContinueFlag)
			{
				unityAdsContinueWindow.Open();
				unityAdsContinueFlag = true;
			}
			else
			{
				gameOverStartFalg = true;
			}
		}
	}
	
	/// <summary>
	/// Game-over counterpart of OpenClear: it shows the result window with zero stars, reports the
	/// loss, and may arm a rare item reward.
	/// </summary>
	private void OpenGameOverWindow()
	{
		//タイムアップ
		resultFlag = true;
		
		MainManager.instance.PlaySound(MainManager.SoundType.GameOver);
		
		HideTimeUp ();
		appButtonFlag = true;

		resultWindow.rankingSendFlag = false;
		
		resultWindow.resultLogo.spriteName = "efect_5";
		if (!resultWindow.gameObject.activeSelf)
		{
			resultWindow.gameObject.SetActive(true);
		}
		
		starManager.InitStar(0, 0);
		
		resultWindow.Open();
		
		if (!StageData.NotUpdateFlag)
		{
			SaveData.instance.data.stageGameOverTotal++;
		}
		
		JsonOperation json = JsonManager.Create("https://game-api.example/bubble4_2web/rest/history/insertUserAction",
			new string[] 
			{
				"device_id", Global.deviceId,
				"action_state01", WorldManager.GetStageNumberAsServer().ToString(),
				"action_state02", "0",
				"action_state03", ((int)playTime).ToString(),
				"user_state01", restTouch.ToString(),
				"user_state02", restTouchTotal.ToString(),
				"user_state03", score.currentValue.ToString(),
				"user_state04", continueCount.ToString(),
				"action_category", "5",
				"app_ver", "1"
			});
		json.Start();
		
		// Only a game over from running out of touches, outside no-update stages, can grant the
		// item, with a 1 in 100 chance; AllEnd hands it out.
		if (restTouch <= 0 && !StageData.NotUpdateFlag)
		{
			//ゲームオーバー時にアイテムゲット
			if (UnityEngine.Random.Range(0, 100) < 1)
			{
				gameOverItemGet = true;
			}
		}

		if (!StageData.EndlessEventFlag)
		{
			StageSelectManager.ReadyWindowStartOpen = true;
			gameOver = true;
		}
		
		//ゲーム用共有処理
		if (!StageData.EndlessEventFlag)
		{
			InitRecord();
		}
		OpenResult();
		
		// Chooses what runs when the result window finishes opening: either the ad-life prompt,
		// picked at random and never after an ad continue was offered, or the normal ad step.
		if (UnityEngine.Random.Range(0, 100 * DiamondShop.UnityAdsGameOverParcentMagnification) < DiamondShop.UnityAdsGameOverParcent  && !unityAdsContinueFlag)
		{
			resultWindow.window.openFinish = () => 
			{
				unityAdsGameOverWindow.Open();
			};
		}else{
			resultWindow.window.openFinish = () => 
			{
				ShowAd();
			};
		}
	}
	
	/// <summary>
	/// Closing the ad-continue offer moves on to the normal ad step.
	/// </summary>
	private void CloseUnityAdsContinue()
	{
		ShowAd();
	}
	
	/// <summary>
	/// Records the stage's stars through WorldManager and sets firstClearFlag when this is the
	/// first clear and it is not the final stage.
	/// </summary>
	public static void SaveStarData(int stageNumber, int starTotal)
	{
		firstClearFlag = false;			
		
		//星無しで始めたときの処理
		int stageStarsCount = WorldManager.GetStageStarsCount();
		List<int> stageStars = WorldManager.GetStageStars();
		if (CheckFirstClear(stageStarsCount))
		{
			if (stageStarsCount + 1 < WorldManager.GetStageTotal())
			{
				firstClearFlag = true;
			}
		}
		
		//星のデータを登録している
		List<int> newStageStars = new List<int>();
		// Builds a new star list by copying the saved entries and putting starTotal at index
		// stageNumber-1. It stops at the first index past the built list, so with three saved
		// entries stage 4 is appended, while stage 6 would leave the list unchanged. For example,
		// with entries [3,2,1] and stage 2 earning 3 stars, the result is [3,3,1].
		for (int i = 0; ; i++)
		{
			if (i == stageNumber - 1)
			{
				newStageStars.Add (starTotal);
			}
			else if (i < stageStarsCount)
			{
				newStageStars.Add (stageStars[i]);
			}
			if (i >= newStageStars.Count)
			{
				break;
			}
		}

		WorldManager.SaveStarData(newStageStars, stageNumber, starTotal);
	}
	
	/// <summary>
	/// アナリティクス初期化
	/// </summary>
	private void InitAnalytics()
	{
		// Sends one screen view per stage start, named after the stage or grouped as the event
		// stage.
		if (StageData.EndlessEventFlag)
		{
			AnalyticsManager.SendScreenView("EventStage");
		}
		else
		{
			AnalyticsManager.SendScreenView(WorldManager.GetStageName());
		}
	}
	
	//戻るボタンの処理を変更
	public List<TouchMessage> backButtons;
	/// <summary>
	/// Every back button leads to the stage select scene; a stage number of -1 is replaced with 1
	/// first.
	/// </summary>
	private void InitBackButton()
	{
		if(WorldManager.GetStageNumber() == -1)
		{
			WorldManager.SetStageNumber(1);
		}
		
		for (int i = 0; i < backButtons.Count; i++)
		{
		backButtons[i].nextSceneName = "StageSelect000";
		}
	}
	
	//リトライ
	private bool retryFlag;
	public BuyDiamondButton lifeBuyButton;
	/// <summary>
	/// retryFlag makes only the first press load a scene. Events and game overs always return to
	/// stage select. A cleared regular stage needs at least one life, and it either plays the
	/// next-stage map motion or reopens the ready window.
	/// </summary>
	private void Retry()
	{
		if (retryFlag)
		{
			return;
		}
		if (StageData.EndlessEventFlag || StageData.OldMapEventFlag || gameOver)
		{
			retryFlag = true;
			if (StageData.OldMapEventFlag)
			{
				if (firstClearFlag)
				{
					firstClearFlag = false;
					StageMapManager.SetNextStageMotion();
				}
			}
			AnalyticsManager.SendEvent("Stage", "Click", "Stage_StageSelect");
			SceneManager2.instance.Load("StageSelect000");
		}
		else
		{
			if (SaveData.instance.data.chancePoint > 0)
			{
				retryFlag = true;
				if (firstClearFlag)
				{
					firstClearFlag = false;
					StageMapManager.SetNextStageMotion();
					AnalyticsManager.SendEvent("Stage", "Click", "Stage_StageSelect");
					SceneManager2.instance.Load("StageSelect000");
				}
				else
				{
					AnalyticsManager.SendEvent("Stage", "Click", "Stage_StageSelect");
					StageSelectManager.ReadyWindowStartOpen = true;
					SceneManager2.instance.Load("StageSelect000");
				}
			}
		}
	}
	
	/// <summary>
	/// Reloads the same stage using stageNo from Start, because OpenClear may have moved the global
	/// stage number on. Without lives, it opens the life purchase window instead.
	/// </summary>
	private void RetrySameStage()
	{
		if (retryFlag)
		{
			return;
		}
		if (SaveData.instance.data.chancePoint > 0)
		{
			retryFlag = true;
			AnalyticsManager.SendEvent("Stage", "Click", "Stage_Stage");
			WorldManager.SetStageNumber(stageNo);
			SceneManager2.instance.Load("Stage");
		}
		else
		{
			lifeBuyButton.OpenBuyWindow();
		}
	}
	
	/// <summary>
	/// ストップフィニッシュウィンドウの閉じる
	/// </summary>
	private void StopFinishWindowClose()
	{
		// Closing this window resumes play only if the stage has not already ended.
		if (!resultFlag)
		{
			StopFinish ();
		}
	}
	
	private void StageBack()
	{
		if (firstClearFlag)
		{
			firstClearFlag = false;
			StageMapManager.SetNextStageMotion();
		}
		
		StageSelectManager.ReadyWindowStartOpen = false;
		SceneManager2.instance.Load("StageSelect000");
		
	}
	
	//ステージ番号を反映させる
	public UILabel stageNumberText;
	private void InitStageNumber()
	{
		stageNumberText.text = WorldManager.GetStageNumber().ToString();
	}
	
	//コンティニュー処理
	private int continueCount;
	public MessageWindow continueWindow;
	public UISprite restContinueSprite;
	public UILabel restContinueLabel;
	public UILabel onceLabel;
	public UILabel continueYesLabel;
	public UILabel continueNoLabel;
	public UILabel continueLabel;
	public Cross.Android.BillingControllerCustom continueTicketBillingControllerCustom;
	private bool adsContinueFlag;
	//チケット表示
	private void UpdateContinue()
	{
			// Runs every frame. It shows event tickets or regular continue points, and while the
			// continue window is open it rewrites its texts according to whether the stage is
			// timed and whether a ticket is owned.
			int continueTicket = 0;
			
			if (StageData.EndlessEventFlag)
			{
				continueTicket =  SaveData.instance.data.eventContinueTicket;
			}
			else
			{
				continueTicket =  SaveData.instance.data.continuePoint;
			}
			
			restContinueLabel.text  ="x"  + continueTicket;
			
			if (continueWindow.openFlag)
			{
				if (timeGauge.maxTime > 0.0f)
				{
					//文言を変更
					if (MainManager.instance.GetLanguageIsJapanese(true))
					{
						continueYesLabel.text = "あと15秒追加";
					}
					else
					{
						continueYesLabel.text = "+15 seconds is possible";
					}
				}
				else
				{
					//文言を変更
					if (MainManager.instance.GetLanguageIsJapanese(true))
					{
						continueYesLabel.text = "バブルを" + continueAddTurn + "個追加しますか？";
					}
					else
					{
						continueYesLabel.text = "Are you sure you want to add " + continueAddTurn + " bubbles ?";
					}
				}
				
				// The yes button's highlight colour is reversed between events and regular stages
				// for the same ticket state.
				if (continueTicket > 0)
				{
					if (StageData.EndlessEventFlag)
					{
						yesBackground.color = Color.white;
					}
					else
					{
						yesBackground.color = Color.yellow;
					}
					
					if (MainManager.instance.GetLanguageIsJapanese(true))
					{
						continueLabel.text = "チケットを使用する";
					}
					else
					{
						continueLabel.text = "I use the ticket";
					}
				}
				else
				{
					if (StageData.EndlessEventFlag)
					{
						yesBackground.color = Color.yellow;
					}
					else
					{
						yesBackground.color = Color.white;
					}
					
					if (MainManager.instance.GetLanguageIsJapanese(true))
					{
						continueLabel.text = "プレイ再開";
						continueLabel.text += continueValueJp;
					}
					else
					{
						continueLabel.text = "Play resumes";
						if (timeGauge.maxTime > 0.0f)
						{
							continueLabel.text += continueValueEnTime;
						}
						else
						{
							continueLabel.text += continueValueEn;
						}
					}
				}
			}
		
	}
	
	//購入成功時に呼ばれる
	private void BuySccessContinueTicket()
	{
			// Purchase callback: adds one regular continue point and saves at once.
			SaveData.instance.data.continuePoint++;			
			SaveData.instance.Save();
	}
	
	/// <summary>
	/// Closes the prompt and grants the item set on lifeupads through BuyDiamondWindow.
	/// </summary>
	private void AdsLife()
	{
		unityAdsGameOverWindow.Close ();
		BuyDiamondWindow.GetItem(lifeupads.category, 0, lifeupads.itemNum, 0, true);
	}
	
	/// <summary>
	/// Setting adsContinueFlag before Continue lets the continue go ahead without any ticket and
	/// without spending one.
	/// </summary>
	private void AdsContinue()
	{
		unityAdsContinueWindow.Close();
		adsContinueFlag = true;
		Continue();
	}
	
	//コンティニューチケットを使ってコンティニューする処理
	private void Continue()
	{
		// Ignored unless a result is pending. With a ticket (or an ad), play resumes: tickets are
		// spent, timed stages get 15 more seconds, and touch-limited stages are reset to 8
		// touches, or 3 after an ad. Without either, the purchase flow starts.
		if (!resultFlag)
		{
			return;
		}
			// Regular stages check continuePoint and endless events check eventContinueTicket; an
			// ad continue needs neither.
			if ((!StageData.EndlessEventFlag && SaveData.instance.data.continuePoint > 0) || 
				(StageData.EndlessEventFlag && SaveData.instance.data.eventContinueTicket > 0) || 
				adsContinueFlag)
			{
				HideTimeUp();
				if (!adsContinueFlag)
				{
					if (StageData.EndlessEventFlag)
					{
						SaveData.instance.data.eventContinueTicket--;
					}
					else
					{
						SaveData.instance.data.continuePoint--;
					}
				}
				resultWindow.InitOpenAnimation();
				BuyStop();
				resultFlag = false;
				continueCount++;
				continueWindow.openFlag = false;
				
				eventContinueFlag = true;
				
				if (timeGauge.maxTime > 0.0f)
				{
					timeGauge.AddTime(15.0f, true);
				}
				
				//残りタッチを増やす
				if (restTouchTotal > 0)
				{
					// This replaces the touch count rather than adding to it, which is fine
					// because a continue only happens once touches run out.
					restTouch = adsContinueFlag ? continueAddAdsTurn : continueAddTurn;
				}
				UpdateStageGauge();
				
				// Read after any spending, so the report's before value adds the spent ticket
				// back, and ad continues report the same count twice.
				int continuePoint = StageData.EndlessEventFlag ? SaveData.instance.data.eventContinueTicket : SaveData.instance.data.continuePoint;
				int itemTotal = 0;

				JsonOperation json = JsonManager.Create("https://game-api.example/bubble4_2web/rest/history/insertUserItems",
					new string[] 
					{
						"device_id", Global.deviceId,
						"item_category", !adsContinueFlag ? ((int)BuyDiamondWindow.Category.Continues).ToString() : ((int)BuyDiamondWindow.Category.AdsContinues).ToString(),
						"item_id", "1",
						"coin_type", WorldManager.GetStageNumberAsServer().ToString(),
						"coin_usage", itemTotal.ToString(),
						"coin_before", "0",
						"coin_after", "0",
						"user_state01", restTouch.ToString(),
						"user_state02", !adsContinueFlag ? (continuePoint + 1).ToString() : continuePoint.ToString(),
						"user_state03", continuePoint.ToString(),
						"app_ver", "1"
					});
				json.Start();
			}
			else
			{
				continueTicketBillingControllerCustom.OnClickExecuteOnCode();
			}
	}
	
	//ライフ関連の処理
	public UnityAdsButtonSend lifeupads;
	/// <summary>
	/// Set by the first touch of the stage and never cleared here; UseLife does nothing else.
	/// </summary>
	private bool useLifeFlag;
	private void InitLife()
	{
	}
	
	/// <summary>
	/// Shows the lives left each frame; the life spent at Start is already subtracted.
	/// </summary>
	private void UpdateLife()
	{
		restLifeLabel.text = "x" + SaveData.instance.data.chancePoint;
	}
	
	private void UseLife()
	{
			if (!useLifeFlag)
			{
				useLifeFlag = true;
			}
	}
	
	//残りライフ
	public UILabel restLifeLabel;
	
	//ライフ購入の後
	private void BuySuccessLifePoint()
	{
			// Purchase callback: adds five lives and saves at once.
			SaveData.instance.data.chancePoint += 5;
			SaveData.instance.Save();
	}
	
	#region スター管理
	
	public StarManager starManager;
	#endregion
	
	#region ダイヤ
	public List<UILabel> shopDiamondList;
	
	#endregion
	
	//ダイヤモンドショップ
	public MessageWindow diamondShopWindow;
	private void OpenDiamondShopWindow()
	{
		diamondShopWindow.openFlag = true;
	}
	
	/// <summary>
	/// Every shop diamond label shows the saved diamond count, refreshed each frame.
	/// </summary>
	private void UpdateDiamond()
	{
		for (int i = 0; i < shopDiamondList.Count; i++)
		{
			shopDiamondList[i].text = SaveData.instance.data.diamondPoint.ToString();
		}
	}
	
	//アイテムゲットウィンドウを開く
	public void OpenItemGetWindow(string getItemSpriteName, string getItemItemName, string getPowerText, int getNum)
	{
		// Fills the item window's sprite, name, power text and "x"-prefixed count, then opens it.
		getItemSprite.spriteName = getItemSpriteName;
		getItemName.text = getItemItemName;
		getPowerLabel.text = getPowerText;
		getItemNum.text = "x" + getNum;
		
		itemGetWindow.Open();
	}
	
	//ダイヤをゲットする処理
	public void CheckItemGet()
	{
		// Shows a one-diamond find in the current language and grants it.
		string itemName = string.Empty;
		string getPowerText = string.Empty;
		if (MainManager.instance.GetLanguageIsJapanese(true))
		{
			itemName = "アイテム発見";
    		getPowerText = "[2255FF]オーブ";
		}
		else
		{
			itemName = "Items found";
    		getPowerText = "[2255FF]Orb";
		}
		MainManager.instance.PlaySound(MainManager.SoundType.GetDiamond);
		OpenItemGetWindow("diamond", itemName, getPowerText, 1);
		GetDiamond();
	}
	
	/// <summary>
	/// Saves after adding one diamond, then reports it with before and after values one apart.
	/// </summary>
	private void GetDiamond()
	{
		SaveData.instance.data.diamondPoint ++;
		SaveData.instance.Save();
		
		BuyDiamondWindow.SendUserItemsData((int)Param1Type.Item, (int)DiamondShop.Category.Diamond, WorldManager.GetStageNumberAsServer(), 1, SaveData.instance.data.diamondPoint - 1, SaveData.instance.data.diamondPoint, 0, 0, 0);
	}
	
	//ミュート
	public UISprite soundSprite;
	
	private void InitMute()
	{
		MuteButtonSpriteUpdate ();
	}
	
	//ミュートボタンの処理
	private void ToggleMute()
	{
		// A single toggle mutes or unmutes both music and sound effects; muting also stops sounds
		// already playing.
		SaveData.instance.data.muteFlag = !SaveData.instance.data.muteFlag;
		SaveData.instance.data.muteSEFlag = SaveData.instance.data.muteFlag;
		
		MuteButtonSpriteUpdate ();
		
		if (!SaveData.instance.data.muteFlag)
		{
			MainManager.instance.bgm.Play();
		}
		else
		{
			MainManager.instance.bgm.Stop();
			MainManager.instance.StopSoundAll();
		}
	}
	
	//ミュートスプライト更新
	private void MuteButtonSpriteUpdate()
	{
		// The sprite is chosen from the mute state and the language, giving four possible names.
		if (!SaveData.instance.data.muteFlag)
		{
			if (MainManager.instance.GetLanguageIsJapanese(true))
			{
				soundSprite.spriteName = "menu_sound_on_jp";
			}
			else
			{
				soundSprite.spriteName = "menu_sound_on";
			}
		}
		else
		{
			if (MainManager.instance.GetLanguageIsJapanese(true))
			{
				soundSprite.spriteName = "menu_sound_off_jp";
			}
			else
			{
				soundSprite.spriteName = "menu_sound_off";
			}
		}
	}
	
	#region 通知
	
	public UISprite notificationSprite;
	
	private void InitNotification ()
	{
		NotificationSpriteUpdate ();
	}
	
	private void ToggleNotification ()
	{
		SaveData.instance.data.notificationFlag = !SaveData.instance.data.notificationFlag;
		NotificationSpriteUpdate ();
		
	}
	
	/// <summary>
	/// Four sprite names, chosen by the notification flag and the language, like the mute button.
	/// </summary>
	private void NotificationSpriteUpdate ()
	{
		if (!SaveData.instance.data.notificationFlag)
		{
			if (MainManager.instance.GetLanguageIsJapanese(true))
			{
				notificationSprite.spriteName = "menu_life_on_jp";
			}
			else
			{
				notificationSprite.spriteName = "menu_life_on";
			}
		}
		else
		{
			if (MainManager.instance.GetLanguageIsJapanese(true))
			{
				notificationSprite.spriteName = "menu_life_off_jp";
			}
			else
			{
				notificationSprite.spriteName = "menu_life_off";
			}
		}
	}
	
	#endregion
	
	//ステージクリア後の広告表示
	public GameObject adIcon;
	
	[SerializeField] Cross.Android.Ad.AdController adResultInterstitial;
	
	/// <summary>
	/// The ad icon appears only once the saved star list has at least 10 entries; ShowAd uses the
	/// same test.
	/// </summary>
	private void InitAd()
	{
		if (SaveData.instance.data.stageStars.Count >= adDispStage)
		{
			adIcon.SetActive(true);
		}
	}
	
	/// <summary>
	/// Hides the end buttons while the result sequence plays; AllEnd shows them again.
	/// </summary>
	private void OpenResult()
	{
		SetResultEndButton(false);
	}
	
	/// <summary>
	/// With 10 or more star entries, the interstitial is shown and calls AllEnd when done;
	/// otherwise AllEnd runs at once. Every ending passes through here.
	/// </summary>
	private void ShowAd()
	{
		if (SaveData.instance.data.stageStars.Count >= adDispStage)
		{
			adResultInterstitial.Show( AllEnd);
		}
		else
		{
			AllEnd(false);
		}
	}
	
	/// <summary>
	/// Last step of every ending. It hands out rewards, the last-stage note and the new-record
	/// window, shows the end buttons and any game-over item, and shows the share panel only on
	/// clears in normal or difficult mode.
	/// </summary>
	private void AllEnd(bool dummy)
	{
		GetCat();
		GetTreasure();
		
		LastStageCheck();
		CheckEventNewRecord();
		
		SetResultEndButton(true);
		
		if (gameOverItemGet)
		{
			CheckItemGet();
		}
		
		MainManager.instance.OpenInformationDialog(2);
		appButton.SetActive(appButtonFlag);
		social.SetActive(!gameOver && (WorldManager.worldMode == WorldManager.Mode.Normal || WorldManager.worldMode == WorldManager.Mode.Difficult));
	}
	
	public GameObject clearBubbleA;
	public UILabel clearBubbleARestLabel;
	/// <summary>
	/// Shows the remaining diamonds as "x" plus the count, or "0" when none are left. It turns the
	/// marker on once any are present and never turns it off.
	/// </summary>
	private void UpdateClearBubble()
	{
		clearBubbleARestLabel.text = (bubbleManager.diamondNum <= 0) ? "0" : ("x" + bubbleManager.diamondNum);
		
		if (bubbleManager.diamondNum > 0)
		{
			if (!clearBubbleA.activeSelf)
			{
				clearBubbleA.SetActive(true);
			}
		}
	}
	
	public StarGauge starGauge1;
	public StarGauge starGauge2;
	public StarGauge starGauge3;
	/// <summary>
	/// The gauge segments are sized as 5, 3, and the total minus 8. A stage with 20 touches gives
	/// segments of 5, 3 and 12.
	/// </summary>
	private void InitStageGauge()
	{
		starGauge1.setBubble(STAR_3_NUM - 3);
		starGauge2.setBubble(STAR_3_NUM - STAR_2_NUM);
		starGauge3.setBubble(restTouchTotal - STAR_3_NUM);
	}
	
	/// <summary>
	/// Before a clear this returns the live touch count, and afterwards the count frozen at clear.
	/// </summary>
	private int GetRestTouch()
	{
		int restTouch = 0;
		if (restTouchChangeFlag)
		{
			restTouch = restTouchClear;
		}
		else
		{
			restTouch = this.restTouch;
		}
		
		return restTouch;
	}
	
	private void UpdateStageGauge()
	{
		int restTouch = GetRestTouch();
		// Each segment gets the shots above its threshold. With
		// 10 shots left, the segments get 2, 5 and 10.
		starGauge3.updateBubble(restTouch - STAR_3_NUM);
		starGauge2.updateBubble(restTouch - STAR_2_NUM);
		starGauge1.updateBubble(restTouch);
	}
	
	public GearSetting gearSetting;
	
	//ギアウィンドウを開く
	private void OpenGearSetting()
	{
		// While the gear window opens, the bubble manager is held by its gear stop flag; otherwise
		// play is released to continue.
		if (gearSetting.Open ())
		{
			bubbleManager.stopGearFlag = true;
		}else{
			bubbleManager.stopGearFlag = false;
			bubbleManager.continueFlag = true;
		}
	}
	
	#region 星泡処理
	
	public BuyDiamondButton starBubbleBuyButton;
	public MessageWindow starBubbleWindow;
	public GameObject price;
	public UILabel priceLabel;
	public UISprite checkSprite;
	public bool useStarBubbleFlag;
	
	public bool buyStopUse;
	
	public List<UILabel> shopStarBubbleList;
	
	/// <summary>
	/// Ignored while a shot is in flight or after the stage has ended. Otherwise it toggles the
	/// star bubble and syncs the check mark.
	/// </summary>
	private void OnClickStarBubbleButton()
	{
		if (bubbleManager.bShoot)
		{
			return;
		}
		if (resultFlag)
		{
			return;
		}
		if (!useStarBubbleFlag)
		{
			UseStarBubble ();
		}
		else
		{
			ChancelStarBubble();
		}
		
		checkSprite.gameObject.SetActive(useStarBubbleFlag);
	}
	
	/// <summary>
	/// The star bubble can be armed with either a star bubble in stock or enough diamonds to buy
	/// one. Otherwise the diamond shop opens, and buyStopUse records that its pause must be
	/// released.
	/// </summary>
	private void UseStarBubble()
	{
		//ダイアモンドがあるなら黄金泡を撃てるようにする。
		if (SaveData.instance.data.starBubblePoint > 0 || SaveData.instance.data.diamondPoint >= BuyDiamondButton.GetPriceButton(starBubbleBuyButton.itemType))
		{
			bubbleManager.SetStarBubble();
			BuyStop();
			useStarBubbleFlag = true;
		}
		else
		{
			buyStopUse = true;
			diamondShopWindow.openFlag = true;
		}
	}
	
	public void ChancelStarBubble()
	{
		// Disarms the star bubble and clears the check mark; this is public, so other code can
		// cancel it.
		bubbleManager.UnSetStarBubble();
		useStarBubbleFlag = false;
		checkSprite.gameObject.SetActive(false);
	}
	
	private void CloseStarBubbleWindow()
	{
		BuyStop();
		starBubbleWindow.openFlag = false;
	}
	
	//購入成功時に呼ばれる
	private void BuySuccessStarBubble()
	{
		// Purchase callback: adds three star bubbles and saves at once.
		SaveData.instance.data.starBubblePoint += 3;
		SaveData.instance.Save();
	}
	
	//おかねがたりないときに呼ばれる
	private void OpenStarBubbleBuyWindow()
	{
		starBubbleBuyButton.OpenBuyWindow();
	}
	
	/// <summary>
	/// Releases the pause only when this class paused play to open the shop, and clears the mark so
	/// it happens once.
	/// </summary>
	public void BuyStopUse()
	{
		if (buyStopUse)
		{
			BuyStop();
			buyStopUse = false;
		}
	}
	
	/// <summary>
	/// Lifts the bubble manager's stop; UpdateBubbleManager stops it again in the next frame if a
	/// blocking window is still open.
	/// </summary>
	public void BuyStop()
	{
		bubbleManager.stopFlag = false;
		bubbleManager.continueFlag = true;
	}
	
	/// <summary>
	/// With no star bubbles in stock it shows the diamond price and hides the stock labels;
	/// otherwise it shows the stock count on every label.
	/// </summary>
	private void UpdateShop()
	{
		if (SaveData.instance != null &&
		    SaveData.instance.data.starBubblePoint <= 0)
		{
			priceLabel.text =  "x" + BuyDiamondButton.GetPriceButton(starBubbleBuyButton.itemType);
			price.SetActive(true);
			for (int i = 0; i < shopStarBubbleList.Count; i++)
			{
				shopStarBubbleList[i].gameObject.SetActive(false);
			}
		}
		else
		{
			price.SetActive(false);
			for (int i = 0; i < shopStarBubbleList.Count; i++)
			{
				shopStarBubbleList[i].gameObject.SetActive(true);
				shopStarBubbleList [i].text = "x" + SaveData.instance.data.starBubblePoint;
			}
		}
	}
	#endregion
	
	//停止処理を止めるのは、バブルマネージャだけ
	private void UpdateBubbleManager()
	{
		// While the continue, star-bubble or diamond shop window is open, the bubble manager is
		// stopped again every frame.
		if (continueWindow.openFlag || starBubbleWindow.openFlag || diamondShopWindow.openFlag)
		{
			bubbleManager.stopFlag = true;
		}
	}
	
	public NormalTweetButton snsButton;
	
	/// <summary>
	/// Hides the share panel until AllEnd. The shuffle runs first because both the button's
	/// visibility and its icon depend on the flags it sets.
	/// </summary>
	private void InitSocial()
	{
		social.SetActive(false);
		DiamondShop.ResultSocialLineFlagRnadomShuffle();
		snsButton.gameObject.SetActive(DiamondShop.ResultSocialFlag);
		snsButton.text = MainManager.instance.GetLanguageIsJapanese(false) ? (WorldManager.worldMode == WorldManager.Mode.Difficult ? "裏" : string.Empty) + "ステージ" + WorldManager.GetStageNumber() + "をクリアしたよ！！\n\nいっしょにあそぼう！！\n" + DiamondShop.ResultSocialURL + "\n#bubblecat_game" : (WorldManager.worldMode == WorldManager.Mode.Difficult ? "Difficult " : string.Empty) + "Stage " + WorldManager.GetStageNumber() + " I was clear.\nLet's play together.\n" + DiamondShop.ResultSocialURL + "\n\n#bubblecat_game";
		
		for (int i = 0, max = snsButton.socialIconList.Count; i < max; i++)
		{
			if (snsButton.socialIconList[i] == null)
			{
				continue;
			}
			if (DiamondShop.ResultSocialLineFlag)
			{
				snsButton.socialIconList[i].spriteName = "LINE_icon02";
			}else{
				snsButton.socialIconList[i].spriteName = "twitter_logo";
			}
		}
		
		
	}
	
	public GameObject social;
	
	#region アクセサリ	
	public UISprite a_Body;
	public UISprite a_Face;
	public UISprite a_Face2;
	public List<UISprite> a_Foot;
	public UISprite a_Tail;
	
	/// <summary>
	/// Each saved accessory id above 0 builds its sprite name from that id and makes it visible; an
	/// id of 0 falls back to the default sprite.
	/// </summary>
	private void InitAccessory()
	{		
		if (SaveData.instance.data.a_body > 0)
		{
			a_Body.alpha = 1.0f;
			a_Body.spriteName = "a_body_" + SaveData.instance.data.a_body + "_" + 5;
		}else{
			a_Body.spriteName = "a_all";
		}
		
		if (SaveData.instance.data.a_face > 0)
		{
			a_Face.alpha = 1.0f;
			a_Face.spriteName = "a_face_" + SaveData.instance.data.a_face + "_2";
			
			a_Face2.alpha = 1.0f;
			a_Face2.spriteName = "a_face_" + SaveData.instance.data.a_face + "_5";
		}else{
			a_Face.spriteName = "a_all";
			a_Face2.spriteName = "a_all";
		}
		
		if(SaveData.instance.data.a_foot > 0)
		{
			//足アニメの停止は1なので1にする。
			for (int i = 0; i < a_Foot.Count; i++)
			{
				a_Foot[i].alpha = 1.0f;
				a_Foot[i].spriteName = "a_foot_" + SaveData.instance.data.a_foot + "_1";
			}
		}else{
			for (int i = 0; i < a_Foot.Count; i++)
			{
				a_Foot[i].spriteName = "cat_foot_1";
			}
		}
		if (SaveData.instance.data.a_tail > 0)
		{
			a_Tail.alpha = 1.0f;
			a_Tail.spriteName = "a_tail_" + SaveData.instance.data.a_tail;
		}else{
			a_Tail.spriteName = "cat_tail";
		}
	}
	#endregion
	
	/// <summary>
	/// From the configured stage onward, a random percent roll opens the reward window and stops
	/// play at stage start.
	/// </summary>
	public void MissionFinish()
	{
		if (stageNo >= DiamondShop.StageRewardStart && UnityEngine.Random.Range(0, 100) < DiamondShop.StageRewardParcent)
		{
			rewardWindow.Open();
			Stop();
		}
	}
	
	
	public MessageWindow rewardWindow;
	public UnityAdsButtonStage rewardButton;
	
	private bool movePlusFlug = false;
	
	/// <summary>
	/// Reopens the reward window once per set of the flag.
	/// </summary>
	public void CheckReward()
	{
		if(movePlusFlug)
		{
			movePlusFlug = false;
			rewardWindow.Open();
		}
	}

	public GameObject plusOneLabel;
	
	/// <summary>
	/// Moves the label to a local y of 50 over 0.8 seconds, then hides it in the callback.
	/// </summary>
	public void PlayPlusOneAnimation()
	{
		plusOneLabel.SetActive(true);
		iTween.MoveTo(plusOneLabel,
		              iTween.Hash("y", 50.0f,
		  			   "islocal",true ,
		              "time", 0.8f,
		              "easetype", iTween.EaseType.linear,
		              "oncompletetarget", gameObject,
		              "oncomplete", "PlayPlusOneAnimationEnd"));	
	}
	
	public void PlayPlusOneAnimationEnd()
	{
		plusOneLabel.SetActive(false);
	}
	
	/// <summary>
	/// StageTreasureItemクラス
	/// </summary>
	[System.Serializable]
	public class StageTreasureItem
	{
		/// <summary>
		/// Category, id and amount of a treasure reward, passed to BuyDiamondWindow when
		/// GetTreasure grants it.
		/// </summary>
		public BuyDiamondWindow.Category category;
		public int itemId;
		public int itemNum;
		
		public StageTreasureItem(BuyDiamondWindow.Category category, int itemId, int itemNum)
		{
			this.category = category;
			this.itemId = itemId;
			this.itemNum = itemNum;
		}
	}
	
	
}
