/*
 * Runs hints for the first two normal-mode stages through updateFunc, a per-frame delegate that
 * Init resets to a no-op and then points at the stage's handler. Each stage init shows a message
 * in the player's language, moves the bubble stock in z via InitStockPos, and registers its
 * methods by name with BubbleManager and StageModeManager callback lists, calling the setup at
 * once if bubbles already exist. Highlighted sprites go to depth 21 and others to 4. Clearing the
 * stage may post a user action record, and once results show, Update closes the message and
 * restores the stock.
 */
using UnityEngine;
using Cross;
using ObveZa.MonoBehaviour.WWW.Json;

public class Tutorial : MonoBehaviour
{
	public StageModeManager stageModeManager;
	public BubbleManager bubbleManager;
	public MessageWindow messageWindow;
	public GameObject fillter;
	private Vector3 vecTemp;
	private int count;
	JsonOperation operation;
	private System.Action updateFunc;
	private Vector3 stockPos;

	void Start()
	{
		// Set here too so Update has a delegate before Init runs.
		updateFunc = UpdateDummy;
	}

	public void Init()
	{
		updateFunc = UpdateDummy;
		
		messageWindow.openFlag = false;

		// Outside normal mode or in the endless event, updateFunc stays the no-op and no message
		// opens.
		if(WorldManager.worldMode != WorldManager.Mode.Normal)
		{
			return;
		}
		
		if(StageData.EndlessEventFlag)
			return;
		
		if(StageData.stageNumber == 1)
		{
			InitStage001();
		}

		if(StageData.stageNumber == 2)
		{
			InitStage002();
		}
	}
	
	void Update()
	{
		updateFunc();
		
		if(stageModeManager.resultFlag && messageWindow.openFlag)
		{
			messageWindow.Close();
			bubbleManager.stock.transform.localPosition = stockPos;
		}
	}

	private void UpdateDummy()
	{
		
	}

	//================================================
	// ステージ001
	//================================================
	private void InitStage001()
	{
		if(StageData.stageNumber != 1)
			return;
		
		if(WorldManager.worldMode != WorldManager.Mode.Normal)
		{
			return;
		}
		
		// 他の関数で使用する
		updateFunc = UpdateStage001;
		
		messageWindow.openFlag = true;
		
		if(MainManager.instance.GetLanguageIsJapanese())
		{
			messageWindow.text = "バブルを3つ以上つなげましょう";
		}
		else
		{
			messageWindow.text = "Let's connect 3 or more bubbles.";
		}

		// バブルストックの座標を変更
		InitStockPos();

		// These private methods are reached by name through the lists, so renaming them breaks the
		// hooks.
		bubbleManager.initTutorialCallMethodList.Add(new CallMethod(gameObject, "InitTutorial001", string.Empty));
		bubbleManager.collectFinishCallMethodList.Add(new CallMethod(gameObject, "ComboFinishStage001", string.Empty));
		stageModeManager.clearCallMethodList.Add(new CallMethod(gameObject, "FinishStage001", string.Empty));
		
		if(bubbleManager.createSuccess)
		{
			InitTutorial001();
		}
	}

	private void InitStockPos()
	{
		// Saved before moving so it can be put back on results, after stage 1's first combo, or on
		// stage 2's clear.
		stockPos = bubbleManager.stock.transform.localPosition;
		Vector3 vec = bubbleManager.stock.transform.localPosition;
		// For example, filter z -10 and window z -20 put the stock at z -130.
		vec.z = fillter.transform.localPosition.z + messageWindow.transform.localPosition.z - 100;
		bubbleManager.stock.transform.localPosition = vec;
	}
	
	private void InitTutorial001()
	{
		if(messageWindow.openFlag)
		{
			// After the first combo the color highlight is not reapplied.
			if(count == 1)
				return;

			for (int i = 0; i < bubbleManager.rayBubbleTotal; i++) {
				bubbleManager.rayBubbles [i].sprite.depth = 21;
			}

			bubbleManager.nextBubble.sprite.depth = 21;
			for (int y = 0; y < bubbleManager.bubbleTotalY; y++) {
				for (int x = 0; x < bubbleManager.bubbleTotalX; x++) {
					// Grid bubbles matching the next bubble's color are raised; all others are
					// pushed back.
					if (bubbleManager.nextBubble.bubbleColor == bubbleManager.bubbles [y, x].bubbleColor) {
						bubbleManager.bubbles [y, x].sprite.depth = 21;
						bubbleManager.bubbles [y, x].diamondSprite.depth = 21;
					} else {
						bubbleManager.bubbles [y, x].sprite.depth = 4;
						bubbleManager.bubbles [y, x].diamondSprite.depth = 4;
					}
				}
			}
		}
	}
	
	private void UpdateStage001()
	{
		if(stageModeManager.resultFlag)
		{
			return;
		}
		
		// count is raised by ComboFinishStage001, so the second step starts after the first
		// collection, and the handler switch makes it run once.
		if(count >= 1)
		{
			InitUpdateStage001_02();

			updateFunc = UpdateStage001_02;
			
			return;
		}

	}

	private void InitUpdateStage001_02()
	{
		if(stageModeManager.resultFlag)
		{
			return;
		}

		// バブルストックを元に戻す
		bubbleManager.stock.transform.localPosition = stockPos;

		for (int y = 0; y < bubbleManager.bubbleTotalY; y++) {
			for (int x = 0; x < bubbleManager.bubbleTotalX; x++) {
				// Only diamond bubbles stay raised for the second hint.
				if (bubbleManager.bubbles [y, x].diamondFlag) {
					bubbleManager.bubbles [y, x].sprite.depth = 21;
					bubbleManager.bubbles [y, x].diamondSprite.depth = 21;
				} else {
					bubbleManager.bubbles [y, x].sprite.depth = 4;
					bubbleManager.bubbles [y, x].diamondSprite.depth = 4;
				}
			}
		}

		messageWindow.text = MainManager.instance.GetLanguageIsJapanese() ? "魔導書を落としましょう" : "Let's drop the Mage manual.";

	}
		
	private void UpdateStage001_02()
	{
		// A click dismisses the second hint and returns every highlighted sprite to depth 4.
		if(messageWindow.openFlag && Input.GetMouseButtonDown(0))
		{
			messageWindow.openFlag = false;

			for (int i = 0; i < bubbleManager.rayBubbleTotal; i++) {
				bubbleManager.rayBubbles [i].sprite.depth = 4;
			}

			bubbleManager.nextBubble.sprite.depth = 4;
			for (int y = 0; y < bubbleManager.bubbleTotalY; y++) {
				for (int x = 0; x < bubbleManager.bubbleTotalX; x++) {
					bubbleManager.bubbles [y, x].sprite.depth = 4;
					bubbleManager.bubbles [y, x].diamondSprite.depth = 4;
				}
			}
		}
	}

	private void JudgeTimingStage001()
	{
	}

	private void ComboFinishStage001()
	{
		count++;
	}
	
	private void FinishStage001()
	{
		// Posts action category 1 only while the saved star list has at most one entry.
		if(SaveData.instance.data.stageStars.Count <= 1)
		{
			operation = JsonManager.Create("https://game-server.example/bubble4_2web/rest/history/insertUserAction"
			                               , new string[] { "device_id", Global.deviceId, "action_category", "1" });
			operation.Start();
		}
	}
	
	//================================================
	// ステージ002
	//================================================
	private void InitStage002()
	{
		if(StageData.stageNumber != 2)
			return;
		
		if(WorldManager.worldMode != WorldManager.Mode.Normal)
		{
			return;
		}
		
		// 他の関数で使用する
		updateFunc = UpdateStage002;
		
		messageWindow.openFlag = true;
		
		if(MainManager.instance.GetLanguageIsJapanese())
		{
			messageWindow.text = "バブルを交換しましょう";
		}
		else
		{
			messageWindow.text = "Let's replace the bubble.";
		}
		
		// バブルストックの座標を変更
		InitStockPos();
		
		bubbleManager.initTutorialCallMethodList.Add(new CallMethod(gameObject, "InitTutorial002", string.Empty));
		// Registered for both hooks, so the swap check reruns after each collection.
		bubbleManager.collectFinishCallMethodList.Add(new CallMethod(gameObject, "InitTutorial002", string.Empty));
		stageModeManager.clearCallMethodList.Add(new CallMethod(gameObject, "FinishStage002", string.Empty));
		
		if(bubbleManager.createSuccess)
		{
			InitTutorial002();
		}
	}
	
	private void InitTutorial002()
	{
		if(messageWindow.openFlag)
		{
			// Once swapFlag is set the bubbles drop back and openFlag turns false, which ends
			// further checks.
			if(!bubbleManager.swapFlag)
			{
				// 次のバブルと次次のバブルを手前に持ってくる		
				bubbleManager.nextBubble.sprite.depth = 21;
				bubbleManager.nextNextBubble.sprite.depth = 21;
			}
			else
			{
				// 次のバブルと次次のバブルを元に戻す
				bubbleManager.nextBubble.sprite.depth = 4;
				bubbleManager.nextNextBubble.sprite.depth = 4;
				messageWindow.openFlag = false;
			}
		}
	}
	
	private void UpdateStage002()
	{
		if(messageWindow.openFlag && Input.GetMouseButtonDown(0))
		{
		}
	}
	
	private void FinishStage002()
	{
		bubbleManager.stock.transform.localPosition = stockPos;

		// Same report as stage 1, with category 2 and a limit of two entries.
		if(SaveData.instance.data.stageStars.Count <= 2)
		{
			operation = JsonManager.Create("https://game-server.example/bubble4_2web/rest/history/insertUserAction"
			                               , new string[] { "device_id", Global.deviceId, "action_category", "2" });
			operation.Start();
		}
	}
}
