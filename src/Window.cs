/*
 * Open records the first localScale it sees as the full size, shrinks to 1% and activates the
 * object; Update then grows the scale linearly over animationTime seconds and calls openFinish
 * once. Init cancels the growth and hides the object.
 */
using UnityEngine;

/// <summary>
/// 開くときに拡大するウィンドウ。開き終わると openFinish を呼びます
/// </summary>
public class Window : MonoBehaviour
{
	public float animationTime = 0.2f;
	public System.Action openFinish;

	private bool opening;
	private float timer;
	private Vector3 defaultScale = Vector3.one;
	private bool scaleSaved;

	public void Init()
	{
		opening = false;
		gameObject.SetActive(false);
	}

	public void Open()
	{
		if (!scaleSaved)
		{
			defaultScale = transform.localScale;
			scaleSaved = true;
		}
		transform.localScale = defaultScale * 0.01f;
		timer = 0;
		opening = true;
		gameObject.SetActive(true);
	}

	void Update()
	{
		if (!opening)
		{
			return;
		}
		timer += Time.deltaTime;
		// At 0.1 s of 0.2 the scale is half; the 0.01 floor matches the size Open starts from.
		transform.localScale = defaultScale * Mathf.Clamp(timer / animationTime, 0.01f, 1.0f);
		if (timer >= animationTime)
		{
			opening = false;
			if (openFinish != null)
			{
				openFinish();
			}
		}
	}
}
