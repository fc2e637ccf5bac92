/*
 * Backs one achievement row. Every frame it asks the manager to fill in the row and, for play-time
 * achievements, shows the elapsed hours. GetItem grants the reward once: it sets the reward
 * sprite, swaps the get button for the cleared label, stores the next achievement id for that
 * type, hands the row back to the manager's frame list and flags the get-item window to open.
 */
using UnityEngine;

public class AchieveBase : MonoBehaviour
{
    public  AchieveManager.Achieve  achieve;
    public  AchieveManager          achieveManager;
    public  UISprite                frameSprite;
    public  UISprite                itemSprite;
    public  UILabel                 itemLabel;
    public  UILabel                 clearLabel;
    public  UILabel                 conditionLabel;
    public  UILabel                 conditionNumLabel;
    public  UILabel                 getButtonLabel;
    public  GameObject              getButton;
    public  bool                    lockFlag = false;
    public  bool                    clearFlag = false;
    public  bool                    getFlag = false;
    public  bool                    getItem = false;

    void GetItem()
    {
        // The getItem flag stops repeated calls from granting the reward a second time.
        if ( getItem )
            return;
        getItem = true;
        BuyDiamondWindow.GetItem(achieve.itemCategory, achieve.itemId, achieve.itemNum, 0, true);
        BuyDiamondWindow.SetSpriteName(achieveManager.getItemSprite, achieve.itemCategory, achieve.itemId);
        clearLabel.gameObject.SetActive(true);
        getButton.SetActive(false);
        AchieveManager.SetAchieveSaveId(achieve.achieveType, achieve.id+1);
        achieveManager.InsertAchieveFrameList(this);
        achieveManager.getItemWindow.openFlag = true;
    }

    void Update()
    {
        if ( achieve == null )
            return;
        achieveManager.SetAchieveFrameContents(this, achieve);
        if ( achieve.achieveType == AchieveManager.AchieveType.PlayTime )
        {
            if ( clearFlag )
            {
                conditionNumLabel.text = achieve.conditionNum + "時間";
            }
            else
            {
                System.TimeSpan ts = new System.TimeSpan(0, 0, 0, 0, 0);
                ts = System.TimeSpan.FromSeconds((int)SaveData.instance.data.playTime);
                // Hours only runs from 0 to 23, so whole days are added back. For example, 93784
                // seconds is 1 day and 2 hours, which shows as 26.
                float   time = ts.Hours;
                if ( ts.Days > 0 )
                    time += ts.Days * 24;
                conditionNumLabel.text = time + "/" + achieve.conditionNum + "時間";
            }
        }
    }
}
