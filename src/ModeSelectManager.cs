/*
 * Hides the message window at start, then counts down 0.2 seconds of frame time before setting its
 * open flag; the other methods load the StageSelect000 scene or clear the ranking flag.
 */
using UnityEngine;

public class ModeSelectManager : MonoBehaviour {

	// UIの設定
	public TouchMessage stageButton;

	public GameObject defaultButtons;
	public GameObject loginButtons;

	public MessageWindow window;

	private float openTimer = 0.2f;

	// Use this for initialization
	void Start ()
	{
		InitStageButton();
		window.gameObject.SetActive(false);
	}
	
	private void InitStageButton()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!window.openFlag)
		{
			// openTimer is never reset, so if openFlag later turns false it is set true again on
			// the next frame.
			openTimer -= Time.deltaTime;
			if(openTimer <= 0.0f)
			{
				window.openFlag = true;
			}
		}
	}

	private void FacebookLoginFinish()
	{
		SceneManager2.instance.Load("StageSelect000");
	}

	private void SetRankingToTitle()
	{
		RankingManager.stageSelectToRankingFlag = false;
	}
}
