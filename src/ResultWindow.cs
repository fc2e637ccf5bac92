/*
 * Keeps a result screen hidden until Open is called, then fades the result logo in by frame time
 * and, once it is fully opaque, writes the current score into the label and opens the inner
 * window.
 */
using UnityEngine;

public class ResultWindow : MonoBehaviour
{
	// Variables
	public Score score;				// スコア

	public UILabel scoreLabel;
	public UISprite resultLogo;		// Result画像
	public bool resultLogoFade;		// フェードフラグ
	public bool rankingSendFlag;

	// UIの設定
	public Window window;
	public GameObject Filter;

	public TouchMessage retryButton;
	public UISprite retryLogo;

	// Use this for initialization
	void Awake ()
	{
		InitOpenAnimation();
	}
	
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		UpdateOpenAnimation();
	}

	// オープンアニメーションの初期化
	public void InitOpenAnimation()
	{
		// 表示をfalseにしておかないと、Scoreの更新の影響で、画面がいきなり出ることがある。
		if(gameObject.activeSelf)
		{
			gameObject.SetActive(false);
			Filter.gameObject.SetActive(false);
		}
		resultLogo.alpha = 0.0f;
		resultLogoFade = false;
		window.Init();
	}

	// オープンアニメーションの更新
	private void UpdateOpenAnimation()
	{
		if(resultLogoFade)
		{
			resultLogo.alpha += Time.deltaTime;						// フェードでの出現
			// Alpha grows by deltaTime each frame, so at 60 fps the logo is opaque after about 60
			// frames.
			if(resultLogo.color.a >= 1.0f)
			{
				resultLogoFade = false;
				ResultFadeFinish();
			}
		}
	}

	public void Open()
	{
		if(resultLogoFade)
		{
			return;
		}
		resultLogoFade = true;
		if( !this.gameObject.activeSelf )
		{
			this.gameObject.SetActive( true );
		}
		if( !Filter.gameObject.activeSelf )
		{
			Filter.gameObject.SetActive( true );
		}
		// Restoring timeScale to 1 keeps the deltaTime-driven fade moving if time had been slowed
		// or stopped.
		Time.timeScale = 1.0f;
	}

	private void ResultFadeFinish()
	{
		if( scoreLabel != null )
		{
			scoreLabel.text = score.currentValue.ToString();
		}

		if(rankingSendFlag)
		{
		}
		window.Open();
	}
}
