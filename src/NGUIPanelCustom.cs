/*
 * On its first LateUpdate, removes any Rigidbody from its own object; later frames do nothing.
 */
using UnityEngine;

public class NGUIPanelCustom : MonoBehaviour {
    private bool    init = true;

	void LateUpdate ()
    {
        if ( init )
        {
            init = false;
            Rigidbody   rigid = gameObject.GetComponent<Rigidbody>();
            if ( rigid != null )
            {
                GameObject.Destroy(rigid);
            }
        }
	}
}
