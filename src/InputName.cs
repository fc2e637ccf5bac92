using UnityEngine;

/// <summary>
/// Mirrors uiLabel into textMesh every frame; both labels must be assigned.
/// </summary>
public class InputName : MonoBehaviour
{
    public UILabel textMesh;
    public UILabel uiLabel = null;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		UpdateInput();
	}

    void UpdateInput()
    {
        textMesh.text = uiLabel.text;
    }
}
