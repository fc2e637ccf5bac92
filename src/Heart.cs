/*
 * Flies this heart to a button's position with iTween. When the tween's oncomplete calls
 * AnimationEnd, it sends the stored method name to the stored target.
 */
using UnityEngine;

/// <summary>
/// ライフのハート。ボタンまで飛んでから、呼び出し元にメッセージを送ります
/// </summary>
public class Heart : MonoBehaviour
{
	public float moveTime = 0.6f;

	private GameObject target;
	private string method;

	public void PlayAnimation(GameObject target, string method, GameObject button)
	{
		this.target = target;
		this.method = method;
		gameObject.SetActive(true);
		iTween.MoveTo(gameObject, iTween.Hash("position", button.transform.position, "time", moveTime, "easetype", iTween.EaseType.easeInOutCubic, "oncomplete", "AnimationEnd"));
	}

	void AnimationEnd()
	{
		target.SendMessage(method);
	}
}
