/*
 * Holds which accessory category is shown, starting on Face. Every frame it writes how many of the
 * four slots are filled against the saved capacity. The buttons and tabs read its category field.
 */
using UnityEngine;
using System.Collections.Generic;


public class AccessoryWindow : MonoBehaviour {
    public enum AccessoryCategory
    {
        Body = 0,
        Face,
        Foot,
        Tail,
    }

    public  List<AccessoryButton>   buttanList;
    public  List<AccessoryTab>      tabList;
    public  AccessoryCategory       category = AccessoryCategory.Face;
    public  UILabel                 capasity;

	void Update ()
    {
        int accessoryNum = 0;
        if ( SaveData.instance.data.a_body > 0 )
            accessoryNum++;
        if ( SaveData.instance.data.a_face > 0 )
            accessoryNum++;
        if ( SaveData.instance.data.a_foot > 0 )
            accessoryNum++;
        if ( SaveData.instance.data.a_tail > 0 )
            accessoryNum++;
        // A slot counts as filled when its saved value is above 0, so three filled slots with
        // capacity 5 show 3/5.
        capasity.text = "" + accessoryNum + "/" + SaveData.instance.data.catCapacityCurrent;
	}
	
    public void TabChange(string categoryStr)
    {
        // Any string other than these four leaves the category unchanged.
        if ( categoryStr == "Body" )
            category = AccessoryCategory.Body;
        else if ( categoryStr == "Face" )
            category = AccessoryCategory.Face;
        else if ( categoryStr == "Foot" )
            category = AccessoryCategory.Foot;
        else if ( categoryStr == "Tail" )
            category = AccessoryCategory.Tail;
    }
}
