/*
 * Shows an integer on numberLabel that eases toward currentValue, closing half the gap each frame
 * and snapping once within one below.
 */
using UnityEngine;

public class Score : MonoBehaviour {
	public UILabel numberLabel = null;

	public int currentValue = 0;

	private float workValue = 0f;

	private void Start () {	
	}
	
	private void Update () {
		workValue += ( currentValue - workValue ) * 0.5f;
		if (currentValue - 1 <= workValue) {
			workValue = currentValue;
		}
		
		numberLabel.text = ((int)workValue).ToString ();
	}
}
