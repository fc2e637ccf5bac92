/*
 * Grabs furniture after 0.5 seconds of accumulated stationary touch, then moves it to the first
 * touch's world position at its own depth. Releasing the touch resets everything.
 */
using UnityEngine;

/// <summary>
/// 家具を長押しでつかみ、指に合わせて動かします(つかんでいる間 catchFlag)
/// </summary>
public class StationaryMove : MonoBehaviour
{
	private const float CatchLimit = 0.5f;

	public Camera camera;

	[HideInInspector] public bool catchFlag;

	private float count;
	private bool touchFlag;

	void TouchEventDown()
	{
		touchFlag = true;
		count = 0f;
	}

	void TouchEventStationary()
	{
		// Counting stops once the object is caught, and never starts without a preceding down
		// event.
		if (!touchFlag || catchFlag)
		{
			return;
		}
		count += Time.deltaTime;
		if (count >= CatchLimit)
		{
			catchFlag = true;
		}
	}

	void TouchEventMove()
	{
		if (!catchFlag || Input.touchCount == 0)
		{
			return;
		}
		Vector3 pos = camera.ScreenToWorldPoint(Input.GetTouch(0).position);
		pos.z = transform.position.z;
		transform.position = pos;
	}

	void TouchEventUp()
	{
		touchFlag = false;
		catchFlag = false;
		count = 0f;
	}
}
