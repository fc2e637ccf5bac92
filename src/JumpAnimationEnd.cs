/*
 * Turns the animetionEnd flag, set from outside, into one EndJump message to catManager.
 */
using UnityEngine;
using Cross;

public class JumpAnimationEnd : MonoBehaviour
{
	
	public bool animetionEnd;
	public GameObject catManager;
	
	void Update()
	{
		if (animetionEnd)
		{
			animetionEnd = false;
			this.catManager.SendMessage("EndJump");
		}
	}
}
