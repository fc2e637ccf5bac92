/*
 * A single persistent loader. Load fades out, FinishFadeOut loads the scene and starts the fade
 * in, and FinishFadeIn hides the overlay. These finish messages travel upward from load, so load
 * must be this object or one of its children.
 */
using UnityEngine;

/// <summary>
/// シーンの読み込み。フェードアウトの後にシーンを読み込み、フェードインします。
/// このオブジェクトは読み込みをまたいで残ります
/// </summary>
public class SceneManager2 : MonoBehaviour
{
	public static SceneManager2 instance;

	public LoadManager load;

	private string nextScene;

	void Awake()
	{
		if (instance != null && instance != this)
		{
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		load.gameObject.SetActive(false);
	}

	public void Load(string sceneName)
	{
		// 読み込み中の再要求は無視します
		if (nextScene != null)
		{
			return;
		}
		nextScene = sceneName;
		load.StartFadeOut();
	}

	void FinishFadeOut()
	{
		Application.LoadLevel(nextScene);
		nextScene = null;
		load.StartFadeIn();
	}

	void FinishFadeIn()
	{
		load.gameObject.SetActive(false);
	}
}
