/*
 * On a tap, does nothing while onClickFlag is false; otherwise calls each non-null entry of
 * callMethodList in list order, then asks SceneManager2 to reload the current level when
 * nextSceneSame is set, or else to load nextSceneName if it is not empty.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ボタン。タップでメソッドを送り、続いて nextSceneSame なら同じシーン、nextSceneName があればそのシーンを読み込みます
/// </summary>
public class TouchMessage : MonoBehaviour
{
	public List<Cross.CallMethod> callMethodList = new List<Cross.CallMethod>();
	/// <summary>
	/// Returns the same list object, not a copy.
	/// </summary>
	public List<Cross.CallMethod> sendObjects { get { return callMethodList; } }
	public string nextSceneName = "";
	public bool nextSceneSame;

	/// <summary>falseの間はタップを受け付けません</summary>
	public bool onClickFlag = true;

	void OnClick()
	{
		if (!onClickFlag)
		{
			return;
		}

		for (int i = 0; i < callMethodList.Count; i++)
		{
			if (callMethodList[i] != null)
			{
				callMethodList[i].Call();
			}
		}

		if (nextSceneSame)
		{
			SceneManager2.instance.Load(Application.loadedLevelName);
		}
		else if (!string.IsNullOrEmpty(nextSceneName))
		{
			SceneManager2.instance.Load(nextSceneName);
		}
	}
}
