using UnityEngine;

/// <summary>
/// Holds a boss enemy's portrait and gauge sprites.
/// </summary>
public class BossGauge : MonoBehaviour 
{
	/// <summary>
	/// Public so both can be assigned in the Unity inspector.
	/// </summary>
	public UISprite   face;
	public UISprite   gauge;

	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
