/*
 * Shows one accessory slot in the accessory window and equips or unequips it when clicked. Every
 * frame, Update reads the window's current category and the save data to choose the icon, the
 * equipped mark and a level lock. OnClick relies on the lockFlag left by the last Update. It
 * checks the equip capacity, toggles the saved slot value for that category, and then calls
 * cageManager.InitAccessory.
 */
using UnityEngine;

public class AccessoryButton : MonoBehaviour {
    public  AccessoryWindow accessorywindow;
    public  CageManager     cageManager;
    public  UISprite        accessory;
    public  UISprite        mark;
    public  UILabel         label;
    /// <summary>
    /// This is a 1-based index into the level tables and sprite names. Only 1 to 10 fit the
    /// ten-entry tables; any other value throws in Update.
    /// </summary>
    public  int             buttonNum;
    public  GameObject      lockobj;
    private bool            lockFlag = false;
    private bool            equipFlag = false;
    /// <summary>
    /// Unlock levels per button, with the categories offset by 3 inside each 12-level step. For
    /// example, Body button 3 needs level 24 and Face button 3 needs level 27.
    /// </summary>
    private int[]   bodylevelList = {1, 12, 24, 36, 48, 60, 72, 84, 96, 108};
    private int[]   facelevelList = {3, 15, 27, 39, 51, 63, 75, 87, 99, 111};
    private int[]   footlevelList = {6, 18, 30, 42, 54, 66, 78, 90, 102, 114};
    private int[]   taillevelList = {9, 21, 33, 45, 57, 69, 81, 93, 105, 117};

	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Cleared every frame, so a level-up unlocks the button on the next frame.
        lockFlag = false;
        switch ( accessorywindow.category )
        {
        case AccessoryWindow.AccessoryCategory.Body:
            accessory.spriteName = "a_icon_body_" + buttonNum;
            equipFlag = SaveData.instance.data.a_body == buttonNum;
            // The button locks when the required level is above the player level. At level 20,
            // Body button 3 (needs 24) locks and shows Lv.24; at level 24 it is unlocked. The
            // label is only written while the button is locked.
            if ( bodylevelList[buttonNum-1] > SaveData.instance.data.level )
            {
                lockFlag = true;
                label.text = "Lv."+bodylevelList[buttonNum-1];
            }
            break;
        case AccessoryWindow.AccessoryCategory.Face:
            accessory.spriteName = "a_icon_face_" + buttonNum;
            equipFlag = SaveData.instance.data.a_face == buttonNum;
            if ( facelevelList[buttonNum-1] > SaveData.instance.data.level )
            {
                lockFlag = true;
                label.text = "Lv."+facelevelList[buttonNum-1];
            }
            break;
        case AccessoryWindow.AccessoryCategory.Foot:
            accessory.spriteName = "a_icon_foot_" + buttonNum;
            equipFlag = SaveData.instance.data.a_foot == buttonNum;
            if ( footlevelList[buttonNum-1] > SaveData.instance.data.level )
            {
                lockFlag = true;
                label.text = "Lv."+footlevelList[buttonNum-1];
            }
            break;
        case AccessoryWindow.AccessoryCategory.Tail:
            accessory.spriteName = "a_icon_tail_" + buttonNum;
            equipFlag = SaveData.instance.data.a_tail == buttonNum;
            if ( taillevelList[buttonNum-1] > SaveData.instance.data.level )
            {
                lockFlag = true;
                label.text = "Lv."+taillevelList[buttonNum-1];
            }
            break;
        }
        // The equipped mark is set before the icon is swapped for the present box, so it follows
        // the save data even on a locked button.
        mark.gameObject.SetActive(equipFlag);
        if ( lockFlag )
        {
            accessory.spriteName = "present_box";
        }
        lockobj.SetActive(lockFlag);
	}

    void OnClick()
    {
        if ( lockFlag )
            return;
        int     acccessoryNum = 0;
        // Only equipped slots in the other three categories are counted, so replacing this
        // category's item never counts itself.
        if ( SaveData.instance.data.a_body > 0 && accessorywindow.category != AccessoryWindow.AccessoryCategory.Body )
            acccessoryNum++;
        if ( SaveData.instance.data.a_face > 0 && accessorywindow.category != AccessoryWindow.AccessoryCategory.Face )
            acccessoryNum++;
        if ( SaveData.instance.data.a_foot > 0 && accessorywindow.category != AccessoryWindow.AccessoryCategory.Foot )
            acccessoryNum++;
        if ( SaveData.instance.data.a_tail > 0 && accessorywindow.category != AccessoryWindow.AccessoryCategory.Tail )
            acccessoryNum++;
        // This check runs before any toggle. With capacity 2 and body and face equipped, a click
        // on the Tail tab counts 2 and opens OpenCatMaxUp, while a click on the Body tab counts 1
        // and goes ahead.
        if ( acccessoryNum >= SaveData.instance.data.catCapacityCurrent )
        {
            cageManager.OpenCatMaxUp();
            return;
        }

        switch ( accessorywindow.category )
        {
        case AccessoryWindow.AccessoryCategory.Body:
            // Clicking the item that is already equipped stores 0, which unequips it; any other
            // button replaces the current item.
            if ( SaveData.instance.data.a_body != buttonNum )
                SaveData.instance.data.a_body = buttonNum;
            else
                SaveData.instance.data.a_body = 0;
            break;
        case AccessoryWindow.AccessoryCategory.Face:
            if ( SaveData.instance.data.a_face != buttonNum )
                SaveData.instance.data.a_face = buttonNum;
            else
                SaveData.instance.data.a_face = 0;
            break;
        case AccessoryWindow.AccessoryCategory.Foot:
            if ( SaveData.instance.data.a_foot != buttonNum )
                SaveData.instance.data.a_foot = buttonNum;
            else
                SaveData.instance.data.a_foot = 0;
            break;
        case AccessoryWindow.AccessoryCategory.Tail:
            if ( SaveData.instance.data.a_tail != buttonNum )
                SaveData.instance.data.a_tail = buttonNum;
            else
                SaveData.instance.data.a_tail = 0;
            break;
        }
        cageManager.InitAccessory();
    }
}
