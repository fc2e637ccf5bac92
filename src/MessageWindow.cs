/*
 * Animates a popup open by growing it from 1% of its saved scale, and closed by shrinking it back
 * down. It uses unscaled time, so it still moves while the game is paused. When a close finishes,
 * it hides the object, restores the scale and calls every non-null entry of closeFinishMethodList.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ポップアップウィンドウ。開くとオブジェクトを表示して拡大し、閉じると縮小して非表示にし、
/// closeFinishMethodList を呼びます
/// </summary>
public class MessageWindow : MonoBehaviour
{
	public UILabel textLabel;

	/// <summary>背景のフィルター</summary>
	public GameObject endMyFillter;

	/// <summary>閉じ終わりに呼ぶメソッド</summary>
	public List<Cross.CallMethod> closeFinishMethodList = new List<Cross.CallMethod>();

	public float animationTime = 0.2f;

	private bool open;
	private bool closing;
	private float timer;
	private Vector3 defaultScale = Vector3.one;
	private bool scaleSaved;

	/// <summary>
	/// trueで開き、falseで閉じます
	/// </summary>
	public bool openFlag
	{
		get { return open; }
		set
		{
			if (value)
			{
				Open();
			}
			else
			{
				Close();
			}
		}
	}

	public string text
	{
		get { return textLabel.text; }
		set { textLabel.text = value; }
	}

	public void Open()
	{
		SaveScale();
		open = true;
		closing = false;
		timer = 0;
		transform.localScale = defaultScale * 0.01f;
		gameObject.SetActive(true);
	}

	public void Close()
	{
		// Closing an inactive window only clears the flag, because Update would never run to
		// finish the shrink.
		if (!gameObject.activeInHierarchy)
		{
			open = false;
			return;
		}
		if (closing)
		{
			return;
		}
		SaveScale();
		open = false;
		closing = true;
		timer = 0;
	}

	public bool GetWindowActiveInHierarchy()
	{
		return gameObject.activeInHierarchy;
	}

	private void SaveScale()
	{
		// Only the first scale is kept, so an open or close started mid-animation never records a
		// shrunken size as the full one.
		if (!scaleSaved)
		{
			defaultScale = transform.localScale;
			scaleSaved = true;
		}
	}

	void Update()
	{
		timer += Time.unscaledDeltaTime;
		float rate = Mathf.Clamp01(timer / animationTime);
		if (closing)
		{
			// With an animationTime of 0.2, 0.05 seconds into a close gives 0.75 of the default
			// scale.
			transform.localScale = defaultScale * Mathf.Max(0.01f, 1f - rate);
			if (rate >= 1f)
			{
				closing = false;
				transform.localScale = defaultScale;
				gameObject.SetActive(false);
				for (int i = 0; i < closeFinishMethodList.Count; i++)
				{
					if (closeFinishMethodList[i] != null)
					{
						closeFinishMethodList[i].Call();
					}
				}
			}
		}
		else if (open)
		{
			transform.localScale = defaultScale * Mathf.Max(0.01f, rate);
		}
	}
}
