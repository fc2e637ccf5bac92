using UnityEngine;

/// <summary>
/// 商品リスト
/// </summary>
public class ProductList
{
    /// <summary>
    /// ゲーム解放
    /// </summary>
    public const string UNLOCK = "com.obveza.ios.bubblecat2.unlock";
    /// <summary>
    /// コンティニューチケット
    /// </summary>
    public const string CONTINUE_TICKET = "com.obveza.ios.bubblecat2.continueticket";
    /// <summary>
    /// ダイヤ5個
    /// </summary>
    public const string DIAMOND_5 = "com.obveza.ios.bubblecat2.crystal5";
    /// <summary>
    /// ダイヤ30個
    /// </summary>
    public const string DIAMOND_30 = "com.obveza.ios.bubblecat2.crystal30";
    /// <summary>
    /// ダイヤ60個
    /// </summary>
    public const string DIAMOND_60 = "com.obveza.ios.bubblecat2.crystal60";
    /// <summary>
    /// ダイヤ150個
    /// </summary>
    public const string DIAMOND_150 = "com.obveza.ios.bubblecat2.crystal150";
    /// <summary>
    /// ダイヤ300個
    /// </summary>
    public const string DIAMOND_300 = "com.obveza.ios.bubblecat2.crystal300";
    /// <summary>
    /// ダイヤ420個
    /// </summary>
    public const string DIAMOND_420 = "com.obveza.ios.bubblecat2.crystal420";
    /// <summary>
    /// ボス戦セットパック
    /// </summary>
    public const string ITEM_PACK = "com.obveza.ios.bubblecat2.itempack";

    /// <summary>
    /// ゲーム解放
    /// </summary>
    public const int COST_UNLOCK = 100;
    /// <summary>
    /// ダイヤ5個
    /// </summary>
    public const int COST_DIAMOND_5 = 100;
    /// <summary>
    /// ダイヤ30個
    /// </summary>
    public const int COST_DIAMOND_30 = 500;
    /// <summary>
    /// ダイヤ60個
    /// </summary>
    public const int COST_DIAMOND_60 = 900;
    /// <summary>
    /// ダイヤ150個
    /// </summary>
    public const int COST_DIAMOND_150 = 2100;
    /// <summary>
    /// ダイヤ300個
    /// </summary>
    public const int COST_DIAMOND_300 = 3900;
    /// <summary>
    /// ダイヤ420個
    /// </summary>
    public const int COST_DIAMOND_420 = 5000;
    /// <summary>
    /// ボス戦セットパック
    /// </summary>
    public const int COST_ITEM_PACK = 100;
    /// <summary>
    /// コンティニューチケット
    /// </summary>
    public const int COST_CONTINUE_TICKET = 100;

	
}
