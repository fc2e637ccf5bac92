/*
 * Swings a dangling toy about its z axis with a sine wave whose amplitude shrinks linearly to zero
 * over shakeTime. Shake restarts the timer and sets the direction, and Update advances the swing
 * each frame until the time runs out and the angle is reset.
 */
using UnityEngine;

/// <summary>
/// 吊るしたおもちゃ。Shake で shakeTime の間 shakeNum 回揺れます
/// </summary>
public class DangleToy : MonoBehaviour
{
	public GameObject dangleToyObject;
	public UISprite toySprite;
	public UISprite dangleSprite;
	public float shakeTime = 1.5f;
	public float shakeNum = 3f;
	public float shakeAngle = 15f;

	[HideInInspector] public bool shakeFlag;

	private float timer;
	private float direction = 1f;

	/// <summary>
	/// 揺らし始めます(trueで右から)
	/// </summary>
	public void Shake(bool right)
	{
		shakeFlag = true;
		timer = 0f;
		direction = right ? 1f : -1f;
	}

	void Update()
	{
		if (!shakeFlag)
		{
			return;
		}
		timer += Time.deltaTime;
		if (timer >= shakeTime)
		{
			shakeFlag = false;
			// At the end the angle is set back to exactly zero, so the toy never rests slightly
			// tilted.
			dangleToyObject.transform.localEulerAngles = Vector3.zero;
			return;
		}
		// Example with the defaults (1.5 s, 3 swings, 15°): at 0.125 s the phase is 1/12 of the
		// time, the sine of π/2 is 1, and the angle is 15 × 11/12 = 13.75°. The sign comes from
		// direction.
		float angle = direction * shakeAngle * (1f - timer / shakeTime) * Mathf.Sin(timer / shakeTime * shakeNum * 2f * Mathf.PI);
		dangleToyObject.transform.localEulerAngles = new Vector3(0f, 0f, angle);
	}
}
