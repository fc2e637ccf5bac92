using UnityEngine;

/// <summary>
/// Pairs a title label with a value label; it has no logic of its own.
/// </summary>
public class RecordIndex : MonoBehaviour
{
    public UILabel titleText;
    public UILabel valueText;
    
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
