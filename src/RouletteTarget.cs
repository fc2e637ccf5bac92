/*
 * Each frame resets the item object's world rotation to zero, keeping it upright whatever its
 * parent does.
 */
using UnityEngine;

public class RouletteTarget : MonoBehaviour
{
	public GameObject itemObject;
	public UISprite itemSprite;
	public UILabel itemNum;
	public UISprite frameSprite;
	private Vector3 rot = Vector3.zero;
	
	void Start ()
	{
	}

	void Update ()
	{
		itemObject.gameObject.transform.eulerAngles = Vector3.zero;
	}
}
