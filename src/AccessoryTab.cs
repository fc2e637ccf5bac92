/*
 * Keeps one category tab's sprite in step with the accessory window. Every frame it rebuilds the
 * sprite name from its own category and adds the _on suffix when that category is the window's
 * current one.
 */
using UnityEngine;

public class AccessoryTab : MonoBehaviour {
    public  UISprite                    sprite;
    public  AccessoryWindow.AccessoryCategory  category;
    public  AccessoryWindow             accessoryWindow;

	// Update is called once per frame
	void Update ()
    {
        switch ( category )
        {
        case AccessoryWindow.AccessoryCategory.Body:
            sprite.spriteName = "tab_body";
            break;
        case AccessoryWindow.AccessoryCategory.Face:
            sprite.spriteName = "tab_face";
            break;
        case AccessoryWindow.AccessoryCategory.Foot:
            sprite.spriteName = "tab_foot";
            break;
        case AccessoryWindow.AccessoryCategory.Tail:
            sprite.spriteName = "tab_tail";
            break;
        }
        // For example, a Face tab shows tab_face_on while Face is the open category.
        if ( category == accessoryWindow.category )
            sprite.spriteName += "_on";
	}
}
