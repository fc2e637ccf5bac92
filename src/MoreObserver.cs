/*
 * Component holding an inspector-assigned GameObject and an ID string; no behaviour.
 */
using UnityEngine;

public class MoreObserver : MonoBehaviour {

	public GameObject touchIcon = null;
	public string gamefeatID = string.Empty;
}
