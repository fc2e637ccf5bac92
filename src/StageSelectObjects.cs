/*
 * Sets the two cloud sprites at Start from WorldManager.worldMode: Normal and Difficult each get
 * their own pair, and any other mode gets a third pair.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageSelectObjects : MonoBehaviour {

	public UISprite cloud1;
	public UISprite cloud2;
	public List<UISprite> birds = new List<UISprite>();
	public List<Vector3> birdMoves = new List<Vector3>();
	
	private bool lateInitFinish = false;

	void Start() {
		switch (WorldManager.worldMode) {
			case WorldManager.Mode.Normal:
				cloud1.spriteName = "object_1";
				cloud2.spriteName = "object_2";
				break;
			case WorldManager.Mode.Difficult:
				cloud1.spriteName = "object_1_2";
				cloud2.spriteName = "object_2_2";
				break;
			default:
				cloud1.spriteName = "object_1_3";
				cloud2.spriteName = "object_2_3";
				break;
		}

	}

	// Update is called once per frame
	void Update () {
		// Runs once, on the first Update; afterwards the flag stays true and each later frame does
		// nothing.
		if( lateInitFinish == false )
		{
			lateInitFinish = true;
		}
	}

	private void InitFriendIcons()
	{
	}
}
