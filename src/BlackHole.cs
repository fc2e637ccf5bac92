/*
 * Only holds public per-object fields; it defines no behavior of its own.
 */
using UnityEngine;

public class BlackHole : MonoBehaviour {
	public UISprite sprite;
	public Vector3 move;
	public float timerX;
	public float timerY;
	public BlockManager.Type changeType;

}
