/*
 * Fades a full-screen sprite in or out over fadeTime seconds of scaled time. When the fade
 * finishes, it tells this object and its ancestors which fade it was.
 */
using UnityEngine;

/// <summary>
/// 画面切り替えのフェード。フェードアウト、フェードインの終わりに親へ FinishFadeOut / FinishFadeIn を送ります
/// </summary>
public class LoadManager : MonoBehaviour
{
	public UISprite fadeSprite;
	public float fadeTime = 0.3f;

	private float timer;
	private bool fadeOut;
	private bool fading;

	public void StartFadeOut()
	{
		Begin(true);
	}

	public void StartFadeIn()
	{
		Begin(false);
	}

	private void Begin(bool outFlag)
	{
		gameObject.SetActive(true);
		fadeOut = outFlag;
		fading = true;
		timer = 0;
		fadeSprite.alpha = outFlag ? 0f : 1f;
	}

	void Update()
	{
		if (!fading)
		{
			return;
		}

		timer += Time.deltaTime;
		// At a fadeTime of 0.3, 0.15 seconds in gives a rate of 0.5, which is alpha 0.5 whether
		// fading out or in.
		float rate = Mathf.Clamp01(timer / fadeTime);
		fadeSprite.alpha = fadeOut ? rate : 1f - rate;
		if (rate < 1f)
		{
			return;
		}

		fading = false;
		SendMessageUpwards(fadeOut ? "FinishFadeOut" : "FinishFadeIn", SendMessageOptions.DontRequireReceiver);
	}
}
