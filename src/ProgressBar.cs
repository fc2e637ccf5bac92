using UnityEngine;

/// <summary>
/// Spins the attached object around Z while running; SPEED -1 gives one full clockwise turn per
/// second (deltaTime * 360 * -1 degrees).
/// </summary>
public class ProgressBar : MonoBehaviour {
    /// <summary>
    /// プログレスバーのスピード
    /// </summary>
    public const float SPEED = -1f;

	private bool start;
	
	// Use this for initialization
    void Awake() {
    }
	
    void Start() {
		start = true;
	}
	// Update is called once per frame
    void Update() {
		
		if(start) {
			// Rotation is driven by frame time, so spin rate stays the same at any frame rate.
			gameObject.transform.eulerAngles = new Vector3(0f ,0f, gameObject.transform.eulerAngles.z + Time.deltaTime * 360f * SPEED);
		}
	}
	
	
    void OnEnable() {
		
	}
	
    public void Stop() {
		start = false;
	}
    public void ReStart() {
		start = true;
	}
	
    public void InitStart() {
		start = true;
	}


    public void Finish() {
		start = false;
	}
	
}
