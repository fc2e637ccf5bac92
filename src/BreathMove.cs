/*
 * Scales the object by a sine of ±5% around its starting scale with a 1.5 s period, and resets it
 * when disabled.
 */
using UnityEngine;

/// <summary>
/// 呼吸するようにゆっくり拡大縮小するボタン。止めると元の大きさに戻ります
/// </summary>
public class BreathMove : MonoBehaviour
{
	private const float Cycle = 1.5f;
	private const float Range = 0.05f;

	private Vector3 defaultScale;
	private float time;

	void Awake()
	{
		defaultScale = transform.localScale;
	}

	void Update()
	{
		time += Time.deltaTime;
		transform.localScale = defaultScale * (1f + Mathf.Sin(time / Cycle * Mathf.PI * 2f) * Range);
	}

	void OnDisable()
	{
		time = 0;
		transform.localScale = defaultScale;
	}
}
