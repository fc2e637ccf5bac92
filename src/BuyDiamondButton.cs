/*
 * Backs a shop button that opens a purchase window for one catalogue item and then grants the
 * bought item to the saved game. The static itemList is the catalogue, indexed by the ItemType
 * value, and supplies titles, texts, sprite, price, amount and category. A click runs
 * OpenBuyWindow, which copies the chosen entry and a list of success callbacks into the
 * BuyDiamondWindow, then either opens that window or starts the purchase at once. On success the
 * window calls BuySccessItem by name, which adds the amount through AddItem, reports the counts
 * before and after with SendUserItemsData, and saves. Static helpers give other code the owned
 * count, price text, price and description for an ItemType.
 */
using UnityEngine;
using Cross;
using System.Collections.Generic;

/// <summary>
/// ダイヤ購入ボタン.
/// </summary>
public class BuyDiamondButton : MonoBehaviour {
    //アイテム
    public enum ItemType {
        /// <summary>コンティニュー.</summary>
        ContinueTicket = 0,
        /// <summary>残機上限 +1.</summary>
        LifeUp,
        /// <summary>スタースタンプバブル.</summary>
        StarBubble,
        /// <summary>反射.</summary>
        Reflection,
        /// <summary>残機強化.</summary>
        LifeLimitPlus,
        /// <summary>ボム.</summary>
        BombBubble,
        /// <summary>虹.</summary>
        AllColorBubble,
        /// <summary>色を消せます.</summary>
        SameColorBubble,
        /// <summary>プレイステージを解放.</summary>
        StagePlayUnlock,

        /// <summary>スタースタンプバブル 1.</summary>
        StarBubbleOne,
        /// <summary>反射 1.</summary>
        ReflectionOne,
        /// <summary>ボム 1.</summary>
        BombBubbleOne,
        /// <summary>虹 1.</summary>
        AllColorBubbleOne,
        /// <summary>色を消せます 1.</summary>
        SameColorBubbleOne,


        /// <summary>キャットタワー.</summary>
        CatCapacity2,
        /// <summary>キャットタワー.</summary>
        CatCapacity3,
        /// <summary>キャットタワー.</summary>
        CatCapacity4,

        /// <summary>子猫ちゃん.</summary>
        BabyCapacity,

        /// <summary>交尾短縮.</summary>
        CouplingShortening,

        /// <summary>
        /// The five Bed members and the Bowl, Board, Floor and Wall groups below take values 19 to
        /// 43, matching the itemList entries with those categories in the same order.
        /// </summary>
        Bed1,
        Bed2,
        Bed3,
        Bed4,
        Bed5,

        /// <summary>
        /// Bowl1 to Bowl5 are 24 to 28, so itemList[24] through itemList[28] must stay the Bowl
        /// entries.
        /// </summary>
        Bowl1,
        Bowl2,
        Bowl3,
        Bowl4,
        Bowl5,

        /// <summary>
        /// Board1 to Board5 are 29 to 33 and index the entries whose category is Board.
        /// </summary>
        Board1,
        Board2,
        Board3,
        Board4,
        Board5,

        /// <summary>
        /// Floor1 to Floor5 are 34 to 38 and index the Floor entries.
        /// </summary>
        Floor1,
        Floor2,
        Floor3,
        Floor4,
        Floor5,

        /// <summary>
        /// Wall1 to Wall5 are 39 to 43, the last members that name a catalogue entry.
        /// </summary>
        Wall1,
        Wall2,
        Wall3,
        Wall4,
        Wall5,

        /// <summary>
        /// Max has the value 44, the number of members before it; itemList continues past index 43
        /// with window, mat, stand and toy entries and a final placeholder that no member names.
        /// </summary>
        Max
    }

    /// <summary>
    /// Serializable lets Unity serialize and show the entry fields, while the catalogue itself is
    /// built in code below.
    /// </summary>
    [System.Serializable]
    public class Item {
        /// <summary>
        /// The JP and EN titles are both copied to the window, which receives the two languages
        /// side by side.
        /// </summary>
        public string titleJP;
        public string titleEN;
        /// <summary>
        /// Texts may hold line breaks; GetDescriptionTextNonNewLine strips them for single-line
        /// use.
        /// </summary>
        public string textJP;
        public string textEN;
        /// <summary>
        /// The name is looked up in whichever atlas SetAtlas picks from itemAtlasName.
        /// </summary>
        public string itemSpriteName;
        /// <summary>
        /// Only the exact value "Shop" selects the shop atlas; string.Empty and anything else fall
        /// back to the normal atlas.
        /// </summary>
        public string itemAtlasName;
        /// <summary>
        /// Entries that never set it keep 0, as every furniture entry does; a price of 0 or less
        /// drops an OpenBuySuccessWindow callback in OpenBuyWindow.
        /// </summary>
        public int itemPrice;
        /// <summary>
        /// The amount handed to AddItem; furniture entries use their number within the group, so
        /// Bed3 passes 3. CouplingShortening sets none and keeps 0.
        /// </summary>
        public int addNum;
        /// <summary>
        /// Set only on the Bed, Bowl, Board, Floor and Wall entries; the other entries keep the
        /// default 0.
        /// </summary>
        public int lockLevel;
        /// <summary>
        /// Selects the branch in AddItem and is sent as an int as the first value of every purchase
        /// report.
        /// </summary>
        public BuyDiamondWindow.Category category;
    }

    /// <summary>
    /// Read as itemList[(int)itemType], so the entry order must follow ItemType: 63 entries, where
    /// 0 to 43 line up with ContinueTicket through Wall5.
    /// </summary>
    public static readonly List<Item> itemList = new List<Item> {
        /// <summary>コンティニュー.</summary>
        new Item {
            // Several entries reuse one category, such as the x3 and single bubble packs, so one
            // counter in AddItem serves both, and only addNum and itemPrice differ.
            titleJP = "コンティニューチケット", titleEN = "ContinueTicket", 
            textJP = "+8回動かせる\nチケットです", textEN = "It is the ticket to move 8 more times", 
            itemSpriteName = "continue", itemAtlasName = string.Empty, itemPrice = 5,
            addNum = 1,
            category = BuyDiamondWindow.Category.ContinueTicket
        },
        /// <summary>残機上限 +1.</summary>
        new Item {
            titleJP = "ライフポイントx5", titleEN = "LifePoint x5", 
            textJP = "ステージに挑戦するためのポイントです", textEN = "It is a point of order to challenge the stage", 
            itemSpriteName = "life", itemAtlasName = string.Empty, itemPrice = 5, 
            addNum = 5,
            category = BuyDiamondWindow.Category.LifeUp
        },
        /// <summary>スタースタンプバブル.</summary>
        new Item {
            titleJP = "ブレイクバブルx3", titleEN = "BreakBubble x3",
            textJP = "どんなバブルでも\n破壊できます。", textEN = "Destroy any bubble", 
            itemSpriteName = "block_26_1", itemAtlasName = string.Empty, itemPrice = 9,
            addNum = 3,
            category = BuyDiamondWindow.Category.StarBubble
        },
        /// <summary>反射.</summary>
        new Item {
            titleJP = "反射 x3", titleEN = "Reflection x3",
            textJP = "ターゲットが壁に\n反射するようになります", textEN = "Target will be to reflect on the wall",
            itemSpriteName = "reflect", itemAtlasName = string.Empty, itemPrice = 6,
            addNum = 3,
            category = BuyDiamondWindow.Category.Reflection
        },
        /// <summary>残機強化.</summary>
        new Item {
            titleJP = "ライフ上限+3", titleEN = "LifeLimit+3",
            textJP = "ライフ上限が増えます", textEN = "Life limit increases", 
            itemSpriteName = "add_life", itemAtlasName = string.Empty, itemPrice = 75,
            addNum = 3,
            category = BuyDiamondWindow.Category.LifeLimitPlus
        },
        /// <summary>ボム.</summary>
        new Item {
            titleJP = "ボムバブル x3", titleEN = "BombBubble x3",
            textJP = "周りのバブルを\n破壊します", textEN = "Destroy the bubble around", 
            itemSpriteName = "block_18_1", itemAtlasName = string.Empty, itemPrice = 6,
            addNum = 3,
            category = BuyDiamondWindow.Category.BombBubble
        },
        /// <summary>虹.</summary>
        new Item {
            titleJP = "虹バブル x3", titleEN = "AllColorBubble x3",
            textJP = "全ての色のバブルと\n同じとして扱います", textEN = "The same as the bubble of all colors", 
            itemSpriteName = "block_19_1", itemAtlasName = string.Empty, itemPrice = 6,
            addNum = 3,
            category = BuyDiamondWindow.Category.AllColorBubble
        },
        /// <summary>色を消せます.</summary>
        new Item {
            titleJP = "同色破壊バブル x3", titleEN = "SameColorBreakBubble x3",
            textJP = "同じ色のバブルを\n全て破壊します。", textEN = "Destroy all bubbles of the same color", 
            itemSpriteName = "block_22_1", itemAtlasName = string.Empty, itemPrice = 6,
            addNum = 3,
            category = BuyDiamondWindow.Category.SameColorBubble
        },

        /// <summary>プレイステージを解放.</summary>
        new Item {
            titleJP = "ステージロック解除", titleEN = "StageUnlock",
            textJP = "ステージのロックを解除します", textEN = "I will unlock the stage", 
            itemSpriteName = "lock", itemAtlasName = string.Empty, itemPrice = 5,
            addNum = 1,
            category = BuyDiamondWindow.Category.StageUnlock
        },
        /// <summary>スタースタンプバブル.</summary>
        new Item {
            titleJP = "ブレイクバブル", titleEN = "BreakBubble", 
            textJP = "どんなバブルでも\n破壊できます。", textEN = "Destroy any bubble", 
            itemSpriteName = "block_26_1", itemAtlasName = string.Empty, itemPrice = 3,
            addNum = 1,
            category = BuyDiamondWindow.Category.StarBubble
        },
        /// <summary>反射.</summary>
        new Item {
            titleJP = "反射", titleEN = "Reflection", 
            textJP = "ターゲットが壁に\n反射するようになります", textEN = "Target will be to reflect on the wall", 
            itemSpriteName = "reflect", itemAtlasName = string.Empty, itemPrice = 2,
            addNum = 1,
            category = BuyDiamondWindow.Category.Reflection
        },
        /// <summary>ボム.</summary>
        new Item {
            titleJP = "ボムバブル", titleEN = "BombBubble", 
            textJP = "周りのバブルを\n破壊します", textEN = "Destroy the bubble around", 
            itemSpriteName = "block_18_1", itemAtlasName = string.Empty, itemPrice = 2,
            addNum = 1,
            category = BuyDiamondWindow.Category.BombBubble
        },
        /// <summary>虹.</summary>
        new Item {
            titleJP = "虹バブル", titleEN = "AllColorBubble", 
            textJP = "全ての色のバブルと\n同じとして扱います", textEN = "The same as the bubble of all colors", 
            itemSpriteName = "block_19_1", itemAtlasName = string.Empty, itemPrice = 2,
            addNum = 1,
            category = BuyDiamondWindow.Category.AllColorBubble
        },
        /// <summary>色を消せます.</summary>
        new Item {
            titleJP = "同色破壊バブル", titleEN = "SameColorBreakBubble",
            textJP = "同じ色のバブルを\n全て破壊します。", textEN = "Destroy all bubbles of the same color", 
            itemSpriteName = "block_22_1", itemAtlasName = string.Empty, itemPrice = 2,
            addNum = 1,
            category = BuyDiamondWindow.Category.SameColorBubble
        },

        /// <summary>キャットタワー.</summary>
        new Item {
            titleJP = "アクセサリー +1", titleEN = "Accessory +1",
            textJP = "アクセサリーをつけれる数が増えます", textEN = "The more accessories to be attached is", 
            itemSpriteName = "change_icon", itemAtlasName = string.Empty, itemPrice = 5,
            addNum = 1,
            category = BuyDiamondWindow.Category.CatCapacity
        },
        /// <summary>キャットタワー.</summary>
        new Item {
            titleJP = "アクセサリー +1", titleEN = "Accessory +1",
            textJP = "アクセサリーをつけれる数が増えます", textEN = "The more accessories to be attached is", 
            itemSpriteName = "change_icon", itemAtlasName = string.Empty, itemPrice = 10,
            addNum = 1,
            category = BuyDiamondWindow.Category.CatCapacity
        },
        /// <summary>キャットタワー.</summary>
        new Item {
            titleJP = "アクセサリー +1", titleEN = "Accessory +1",
            textJP = "アクセサリーをつけれる数が増えます", textEN = "The more accessories to be attached is", 
            itemSpriteName = "change_icon", itemAtlasName = string.Empty, itemPrice = 20,
            addNum = 1,
            category = BuyDiamondWindow.Category.CatCapacity
        },

        /// <summary>子猫ちゃん.</summary>
        new Item {
            titleJP = "子猫ちゃん +5", titleEN = "Kitten Plus +5", 
            textJP = "子猫ちゃんの上限数が増えます。", textEN = "Kitten will increase 5.",
            itemSpriteName = "block_8_1", itemAtlasName = string.Empty, itemPrice = 5, 
            addNum = 5,
            category = BuyDiamondWindow.Category.BabyCatCapacity
        },

        /// <summary>時間短縮.</summary>
        new Item {
            titleJP = "時間短縮", titleEN = "Time crunch",
            textJP = "子猫ちゃんがすぐ生まれます。", textEN = "Kitten is born immediately.", 
            itemSpriteName = "block_8_1", itemAtlasName = string.Empty, itemPrice = 5, 
            category = BuyDiamondWindow.Category.CouplingShortening
        },

        /// <summary>ベッド1.</summary>
        new Item {
            titleJP = "ベッド1", titleEN = "Bed1", 
            textJP = "一般的な使いやすいベッド。\n寝心地はまぁそれなり。", textEN = "一般的な使いやすいベッド。\n寝心地はまぁそれなり。",
            itemSpriteName = "shop_icon_bed_1", itemAtlasName = "Shop", 
            addNum = 1, 
            lockLevel = 2,
            category = BuyDiamondWindow.Category.Bed
        },
        /// <summary>ベッド2.</summary>
        new Item {
            titleJP = "ベッド2", titleEN = "Bed2", 
            textJP = "初心者にもオススメ！\n周りがもふもふ素材で\nねこちゃんも大喜び！", textEN = "初心者にもオススメ！\n周りがもふもふ素材で\nねこちゃんも大喜び！",
            itemSpriteName = "shop_icon_bed_2", itemAtlasName = "Shop", 
            addNum = 2, 
            lockLevel = 17,
            category = BuyDiamondWindow.Category.Bed
        },
        /// <summary>ベッド3.</summary>
        new Item {
            titleJP = "ベッド3", titleEN = "Bed3", 
            textJP = "猫耳を付けたシックなベッド。\nあっという間にセレブ気分。", textEN = "猫耳を付けたシックなベッド。\nあっという間にセレブ気分。",
            itemSpriteName = "shop_icon_bed_3", itemAtlasName = "Shop", 
            addNum = 3, 
            lockLevel = 32,
            category = BuyDiamondWindow.Category.Bed
        },
        /// <summary>ベッド4.</summary>
        new Item {
            titleJP = "ベッド4", titleEN = "Bed4", 
            textJP = "猫耳を付けたシックなベッド。\nあっという間にセレブ気分。", textEN = "猫耳を付けたシックなベッド。\nあっという間にセレブ気分。",
            itemSpriteName = "shop_icon_bed_4", itemAtlasName = "Shop", 
            addNum = 4, 
            lockLevel = 38,
            category = BuyDiamondWindow.Category.Bed
        },
        /// <summary>ベッド5.</summary>
        new Item {
            titleJP = "ベッド5", titleEN = "Bed5", 
            textJP = "猫耳を付けたシックなベッド。\nあっという間にセレブ気分。", textEN = "猫耳を付けたシックなベッド。\nあっという間にセレブ気分。",
            itemSpriteName = "shop_icon_bed_5", itemAtlasName = "Shop", 
            addNum = 5, 
            lockLevel = 53,
            category = BuyDiamondWindow.Category.Bed
        },

        /// <summary>ボウル1.</summary>
        new Item {
            titleJP = "エサ入れ1", titleEN = "Bowl1", 
            textJP = "一般的な\n使いやすいエサ入れ。", textEN = "一般的な\n使いやすいエサ入れ。",
            itemSpriteName = "shop_icon_bowl_1", itemAtlasName = "Shop", 
            addNum = 1, 
            lockLevel = 1,
            category = BuyDiamondWindow.Category.Bowl
        },
        /// <summary>ボウル2.</summary>
        new Item {
            titleJP = "エサ入れ2", titleEN = "Bowl2", 
            textJP = "ガラスの器になり、\nおしゃれ感UP！", textEN = "ガラスの器になり、\nおしゃれ感UP！",
            itemSpriteName = "shop_icon_bowl_2", itemAtlasName = "Shop", 
            addNum = 2, 
            lockLevel = 8,
            category = BuyDiamondWindow.Category.Bowl
        },
        /// <summary>ボウル3.</summary>
        new Item {
            titleJP = "エサ入れ3", titleEN = "Bowl3", 
            textJP = "猫耳の付いたエサ入れ。\nお顔もついてとてもキュート！", textEN = "猫耳の付いたエサ入れ。\nお顔もついてとてもキュート！",
            itemSpriteName = "shop_icon_bowl_3", itemAtlasName = "Shop", 
            addNum = 3, 
            lockLevel = 23,
            category = BuyDiamondWindow.Category.Bowl
        },
        /// <summary>ボウル4.</summary>
        new Item {
            titleJP = "エサ入れ4", titleEN = "Bowl4", 
            textJP = "猫耳の付いたエサ入れ。\nお顔もついてとてもキュート！", textEN = "猫耳の付いたエサ入れ。\nお顔もついてとてもキュート！",
            itemSpriteName = "shop_icon_bowl_4", itemAtlasName = "Shop", 
            addNum = 4, 
            lockLevel = 44,
            category = BuyDiamondWindow.Category.Bowl
        },
        /// <summary>ボウル5.</summary>
        new Item {
            titleJP = "エサ入れ5", titleEN = "Bowl5", 
            textJP = "猫耳の付いたエサ入れ。\nお顔もついてとてもキュート！", textEN = "猫耳の付いたエサ入れ。\nお顔もついてとてもキュート！",
            itemSpriteName = "shop_icon_bowl_5", itemAtlasName = "Shop", 
            addNum = 5, 
            lockLevel = 59,
            category = BuyDiamondWindow.Category.Bowl
        },

        /// <summary>爪とぎ1.</summary>
        new Item {
            titleJP = "キャットタワー1", titleEN = "tower1", 
            textJP = "一般的な爪とぎ。\n使い心地はそこそこ。", textEN = "一般的な爪とぎ。\n使い心地はそこそこ。",
            itemSpriteName = "shop_icon_tower_1", itemAtlasName = "Shop", 
            addNum = 1, 
            lockLevel = 11,
            category = BuyDiamondWindow.Category.Board
        },
        /// <summary>爪とぎ2.</summary>
        new Item {
            titleJP = "キャットタワー2", titleEN = "tower2", 
            textJP = "まるくなって、\n可愛くなった爪とぎ。\nインテリアとしても。", textEN = "まるくなって、\n可愛くなった爪とぎ。\nインテリアとしても。",
            itemSpriteName = "shop_icon_tower_2", itemAtlasName = "Shop", 
            addNum = 2, 
            lockLevel = 26,
            category = BuyDiamondWindow.Category.Board
        },
        /// <summary>爪とぎ3.</summary>
        new Item {
            titleJP = "キャットタワー3", titleEN = "tower3", 
            textJP = "猫耳がついた爪とぎ。\n耳までしっかり爪がとげます！", textEN = "猫耳がついた爪とぎ。\n耳までしっかり爪がとげます！",
            itemSpriteName = "shop_icon_tower_3", itemAtlasName = "Shop", 
            addNum = 3, 
            lockLevel = 35,
            category = BuyDiamondWindow.Category.Board
        },
        /// <summary>爪とぎ4.</summary>
        new Item {
            titleJP = "キャットタワー4", titleEN = "tower4", 
            textJP = "猫耳がついた爪とぎ。\n耳までしっかり爪がとげます！", textEN = "猫耳がついた爪とぎ。\n耳までしっかり爪がとげます！",
            itemSpriteName = "shop_icon_tower_4", itemAtlasName = "Shop", 
            addNum = 4, 
            lockLevel = 47,
            category = BuyDiamondWindow.Category.Board
        },
        /// <summary>爪とぎ5.</summary>
        new Item {
            titleJP = "キャットタワー5", titleEN = "tower5", 
            textJP = "猫耳がついた爪とぎ。\n耳までしっかり爪がとげます！", textEN = "猫耳がついた爪とぎ。\n耳までしっかり爪がとげます！",
            itemSpriteName = "shop_icon_tower_5", itemAtlasName = "Shop", 
            addNum = 5, 
            lockLevel = 62,
            category = BuyDiamondWindow.Category.Board
        },

        /// <summary>床1.</summary>
        new Item {
            titleJP = "床1", titleEN = "Floor1", 
            textJP = "一般的なフローリング\n多少キズが目立つ", textEN = "一般的なフローリング\n多少キズが目立つ",
            itemSpriteName = "shop_icon_floor_1", itemAtlasName = "Shop", 
            addNum = 1, 
            lockLevel = 1,
            category = BuyDiamondWindow.Category.Floor
        },
        /// <summary>床2.</summary>
        new Item {
            titleJP = "床2", titleEN = "Floor2", 
            textJP = "ダークブラウンの床。\n落ち着いた大人の\n雰囲気を演出してくれる。", textEN = "ダークブラウンの床。\n落ち着いた大人の\n雰囲気を演出してくれる。",
            itemSpriteName = "shop_icon_floor_2", itemAtlasName = "Shop", 
            addNum = 2, 
            lockLevel = 5,
            category = BuyDiamondWindow.Category.Floor
        },
        /// <summary>床3.</summary>
        new Item {
            titleJP = "床3", titleEN = "Floor3", 
            textJP = "ふわふわのカーペット。\nふわふわなのでねこちゃんも\n思わず床で寝ちゃうかも！？", textEN = "ふわふわのカーペット。\nふわふわなのでねこちゃんも\n思わず床で寝ちゃうかも！？",
            itemSpriteName = "shop_icon_floor_3", itemAtlasName = "Shop", 
            addNum = 3, 
            lockLevel = 20,
            category = BuyDiamondWindow.Category.Floor
        },
        /// <summary>床4.</summary>
        new Item {
            titleJP = "床4", titleEN = "Floor4", 
            textJP = "ふわふわのカーペット。\nふわふわなのでねこちゃんも\n思わず床で寝ちゃうかも！？", textEN = "ふわふわのカーペット。\nふわふわなのでねこちゃんも\n思わず床で寝ちゃうかも！？",
            itemSpriteName = "shop_icon_floor_4", itemAtlasName = "Shop", 
            addNum = 4, 
            lockLevel = 41,
            category = BuyDiamondWindow.Category.Floor
        },
        /// <summary>床5.</summary>
        new Item {
            titleJP = "床5", titleEN = "Floor5", 
            textJP = "ふわふわのカーペット。\nふわふわなのでねこちゃんも\n思わず床で寝ちゃうかも！？", textEN = "ふわふわのカーペット。\nふわふわなのでねこちゃんも\n思わず床で寝ちゃうかも！？",
            itemSpriteName = "shop_icon_floor_5", itemAtlasName = "Shop", 
            addNum = 5, 
            lockLevel = 56,
            category = BuyDiamondWindow.Category.Floor
        },

        /// <summary>壁1.</summary>
        new Item {
            titleJP = "壁紙1", titleEN = "Wall1", 
            textJP = "標準の壁。\n特徴らしい特徴はない。", textEN = "標準の壁。\n特徴らしい特徴はない。",
            itemSpriteName = "shop_icon_wall_1", itemAtlasName = "Shop", 
            addNum = 1, 
            lockLevel = 1,
            category = BuyDiamondWindow.Category.Wall
        },
        /// <summary>壁2.</summary>
        new Item {
            titleJP = "壁紙2", titleEN = "Wall2", 
            textJP = "ほんのりと黄色っぽい壁。\n明るい気分になれそう。", textEN = "ほんのりと黄色っぽい壁。\n明るい気分になれそう。",
            itemSpriteName = "shop_icon_wall_2", itemAtlasName = "Shop", 
            addNum = 2, 
            lockLevel = 14,
            category = BuyDiamondWindow.Category.Wall
        },
        /// <summary>壁3.</summary>
        new Item {
            titleJP = "壁紙3", titleEN = "Wall3", 
            textJP = "壁一面に水玉を。\n意外とどんな家具にもマッチ！\nかわいさ重視！", textEN = "壁一面に水玉を。\n意外とどんな家具にもマッチ！\nかわいさ重視！",
            itemSpriteName = "shop_icon_wall_3", itemAtlasName = "Shop", 
            addNum = 3, 
            lockLevel = 29,
            category = BuyDiamondWindow.Category.Wall
        },
        /// <summary>壁4.</summary>
        new Item {
            titleJP = "壁紙4", titleEN = "Wall4", 
            textJP = "壁一面に水玉を。\n意外とどんな家具にもマッチ！\nかわいさ重視！", textEN = "壁一面に水玉を。\n意外とどんな家具にもマッチ！\nかわいさ重視！",
            itemSpriteName = "shop_icon_wall_4", itemAtlasName = "Shop", 
            addNum = 4, 
            lockLevel = 50,
            category = BuyDiamondWindow.Category.Wall
        },
        /// <summary>壁5.</summary>
        new Item {
            titleJP = "壁紙5", titleEN = "Wall5", 
            textJP = "壁一面に水玉を。\n意外とどんな家具にもマッチ！\nかわいさ重視！", textEN = "壁一面に水玉を。\n意外とどんな家具にもマッチ！\nかわいさ重視！",
            itemSpriteName = "shop_icon_wall_5", itemAtlasName = "Shop", 
            addNum = 5, 
            lockLevel = 65,
            category = BuyDiamondWindow.Category.Wall
        },

        /// <summary>窓1.</summary>
        new Item {
            titleJP = "窓1", titleEN = "Window1", 
            textJP = "ちょうど良い大きさの窓。\n窓があるだけで部屋が明るい。", textEN = "ちょうど良い大きさの窓。\n窓があるだけで部屋が明るい。",
            itemSpriteName = "shop_icon_window_1", itemAtlasName = "Shop", 
            addNum = 1, 
            category = BuyDiamondWindow.Category.Window
        },
        /// <summary>窓2.</summary>
        new Item {
            titleJP = "窓2", titleEN = "Window2", 
            textJP = "夜空に星。お部屋にねこちゃん。\nムーディーな雰囲気になるかも", textEN = "夜空に星。お部屋にねこちゃん。\nムーディーな雰囲気になるかも",
            itemSpriteName = "shop_icon_window_2", itemAtlasName = "Shop", 
            addNum = 2, 
            category = BuyDiamondWindow.Category.Window
        },
        /// <summary>窓3.</summary>
        new Item {
            titleJP = "窓3", titleEN = "Window3", 
            textJP = "ながめが良くなる大きな窓。\n開放感バッチリ！", textEN = "ながめが良くなる大きな窓。\n開放感バッチリ！",
            itemSpriteName = "shop_icon_window_3", itemAtlasName = "Shop", 
            addNum = 3, 
            category = BuyDiamondWindow.Category.Window
        },
        /// <summary>窓4.</summary>
        new Item {
            titleJP = "窓4", titleEN = "Window4", 
            textJP = "和室といえば障子。\n飾りのついた障子。\n破られないよう細心の注意を。", textEN = "和室といえば障子。\n飾りのついた障子。\n破られないよう細心の注意を。",
            itemSpriteName = "shop_icon_window_4", itemAtlasName = "Shop", 
            addNum = 4, 
            category = BuyDiamondWindow.Category.Window
        },
        /// <summary>窓5.</summary>
        new Item {
            titleJP = "窓5", titleEN = "Window5", 
            textJP = "流行りのおしゃれな出窓。\nいろんなアレンジが楽しめる。\nけど、たぶんねこの寝床。", textEN = "流行りのおしゃれな出窓。\nいろんなアレンジが楽しめる。\nけど、たぶんねこの寝床。",
            itemSpriteName = "shop_icon_window_5", itemAtlasName = "Shop", 
            addNum = 5, 
            category = BuyDiamondWindow.Category.Window
        },

        /// <summary>マット1.</summary>
        new Item {
            titleJP = "マット1", titleEN = "Mat1", 
            textJP = "ストライプがおしゃれな\nグリーンのマット。\nボウルの下に引きましょう。", textEN = "ストライプがおしゃれな\nグリーンのマット。\nボウルの下に引きましょう。",
            itemSpriteName = "shop_icon_mat_1", itemAtlasName = "Shop", 
            addNum = 1, 
            category = BuyDiamondWindow.Category.Mat
        },
        /// <summary>マット2.</summary>
        new Item {
            titleJP = "マット2", titleEN = "Mat2", 
            textJP = "足もとふかふかマット。\nご飯を食べながら寝ちゃうかも", textEN = "足もとふかふかマット。\nご飯を食べながら寝ちゃうかも",
            itemSpriteName = "shop_icon_mat_2", itemAtlasName = "Shop", 
            addNum = 2, 
            category = BuyDiamondWindow.Category.Mat
        },
        /// <summary>マット3.</summary>
        new Item {
            titleJP = "マット3", titleEN = "Mat3", 
            textJP = "ハートのデザインがかわいい♪\n愛らしいお部屋になります。", textEN = "ハートのデザインがかわいい♪\n愛らしいお部屋になります。",
            itemSpriteName = "shop_icon_mat_3", itemAtlasName = "Shop", 
            addNum = 3, 
            category = BuyDiamondWindow.Category.Mat
        },
        /// <summary>マット4.</summary>
        new Item {
            titleJP = "マット4", titleEN = "Mat4", 
            textJP = "桜をあしらった高級マット。\n床に引くにはもったいない!?", textEN = "桜をあしらった高級マット。\n床に引くにはもったいない!?",
            itemSpriteName = "shop_icon_mat_4", itemAtlasName = "Shop", 
            addNum = 4, 
            category = BuyDiamondWindow.Category.Mat
        },
        /// <summary>マット5.</summary>
        new Item {
            titleJP = "マット5", titleEN = "Mat5", 
            textJP = "これでもかというくらい肉球を\nふんだんに使いました。\nねこらしさではダントツ。", textEN = "これでもかというくらい肉球を\nふんだんに使いました。\nねこらしさではダントツ。",
            itemSpriteName = "shop_icon_mat_5", itemAtlasName = "Shop", 
            addNum = 5, 
            category = BuyDiamondWindow.Category.Mat
        },

         /// <summary>スタンド1.</summary>
        new Item {
            titleJP = "スタンド1", titleEN = "Stand1", 
            textJP = "一般的なおもちゃの\nスタンド。オモチャと\nセットで使用できる。", textEN = "一般的なおもちゃの\nスタンド。オモチャと\nセットで使用できる。",
            itemSpriteName = "shop_icon_dangle_1", itemAtlasName = "Shop", 
            addNum = 1, 
            category = BuyDiamondWindow.Category.Dangle
        },
        /// <summary>スタンド2.</summary>
        new Item {
            titleJP = "スタンド2", titleEN = "Stand2", 
            textJP = "青色になったスタンド。\nプラスチック製で、\n他の家具にも合わせやすい！", textEN = "青色になったスタンド。\nプラスチック製で、\n他の家具にも合わせやすい！",
            itemSpriteName = "shop_icon_dangle_2", itemAtlasName = "Shop", 
            addNum = 2, 
            category = BuyDiamondWindow.Category.Dangle
        },
        /// <summary>スタンド3.</summary>
        new Item {
            titleJP = "スタンド3", titleEN = "Stand3", 
            textJP = "爪とぎ機能がつき、\n機能性にも特化した\nスタンド。", textEN = "爪とぎ機能がつき、\n機能性にも特化した\nスタンド。",
            itemSpriteName = "shop_icon_dangle_3", itemAtlasName = "Shop", 
            addNum = 3, 
            category = BuyDiamondWindow.Category.Dangle
        },
        /// <summary>スタンド4.</summary>
        new Item {
            titleJP = "スタンド4", titleEN = "Stand4", 
            textJP = "竹製のスタンド。\n中に重りが入っており、\n倒れにくい。", textEN = "竹製のスタンド。\n中に重りが入っており、\n倒れにくい。",
            itemSpriteName = "shop_icon_dangle_4", itemAtlasName = "Shop", 
            addNum = 4, 
            category = BuyDiamondWindow.Category.Dangle
        },

        /// <summary>オモチャ1.</summary>
        new Item {
            titleJP = "オモチャ1", titleEN = "Toy1", 
            textJP = "一般的なオモチャ。\nスタンドとセットで\n使用できる。", textEN = "一般的なオモチャ。\nスタンドとセットで\n使用できる。",
            itemSpriteName = "shop_icon_toy_1", itemAtlasName = "Shop", 
            addNum = 1, 
            category = BuyDiamondWindow.Category.Toy
        },
        /// <summary>オモチャ2.</summary>
        new Item {
            titleJP = "オモチャ2", titleEN = "Toy2", 
            textJP = "やわらかい布で出来た\nオモチャ。\nつかみやすい。", textEN = "やわらかい布で出来た\nオモチャ。\nつかみやすい。",
            itemSpriteName = "shop_icon_toy_2", itemAtlasName = "Shop", 
            addNum = 2, 
            category = BuyDiamondWindow.Category.Toy
        },
        /// <summary>オモチャ3.</summary>
        new Item {
            titleJP = "オモチャ3", titleEN = "Toy3", 
            textJP = "あの憎きネズミ型の\nオモチャ。\nネコちゃんも夢中！", textEN = "あの憎きネズミ型の\nオモチャ。\nネコちゃんも夢中！",
            itemSpriteName = "shop_icon_toy_3", itemAtlasName = "Shop", 
            addNum = 3, 
            category = BuyDiamondWindow.Category.Toy
        },
        /// <summary>オモチャ4.</summary>
        new Item {
            titleJP = "オモチャ4", titleEN = "Toy4", 
            textJP = "鮮やかな毬のオモチャ。\n思わずけりけり\nしたくなる逸品！", textEN = "鮮やかな毬のオモチャ。\n思わずけりけり\nしたくなる逸品！",
            itemSpriteName = "shop_icon_toy_4", itemAtlasName = "Shop", 
            addNum = 4, 
            category = BuyDiamondWindow.Category.Toy
        },

        //ダミー
        new Item {
            titleJP = "MAX", titleEN = "MAX", 
            textJP = "ダミー", textEN = "ダミー",
            itemSpriteName = "diamond", itemAtlasName = string.Empty, itemPrice = 100,
            addNum = 1,
            category = BuyDiamondWindow.Category.None
        },
    };

    //現金購入 値段表記
    private const string PriceJP2 = "個と交換";

    /// <summary>アイテムタイプ.</summary>
    public ItemType itemType;

    /// <summary>購入完了したときのメソッドリスト.</summary>
    public List<CallMethod> buySccessMethodList = new List<CallMethod>();

    /// <summary>購入画面.</summary>
    public BuyDiamondWindow buyDiamondWindow;

    /// <summary>直接購入フラグ.</summary>
    public bool directFlag = false;
    /// <summary>確認なしでそのまま購入フラグ.</summary>
    public bool immediateFlag = false;
    /// <summary>Facebookボタン不要フラグ.</summary>
    public bool faceBookFlag = false;

    /// <summary>クリック可能フラグ.</summary>
    public bool onClickFlag = true;

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start() {

    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update() {

    }

    /// <summary>
    /// Raises the click event.
    /// </summary>
    void OnClick() {
        // When onClickFlag is false the click does nothing, though other code can still call
        // OpenBuyWindow directly.
        if (onClickFlag) {
            OpenBuyWindow();
        }
    }

    /// <summary>
    /// 購入画面を開く.
    /// </summary>
    public void OpenBuyWindow() {
        // The enum value is also the catalogue index, so an ItemType beyond the list size would
        // throw when itemList is indexed.
        int itemTypeIndex = (int)itemType;

        // The window gets the same index as itemNo alongside the copied fields below.
        buyDiamondWindow.itemNo = itemTypeIndex;
        // Clearing first drops callbacks left by an earlier OpenBuyWindow call on the same window,
        // so a purchase runs only the list built here.
        buyDiamondWindow.buySccessMethodList.Clear();
        // Registers this component's parameterless BuySccessItem by name as the first entry, ahead
        // of the inspector-set callbacks, so the item is granted and saved on success.
        buyDiamondWindow.buySccessMethodList.Add(new CallMethod(gameObject, "BuySccessItem", string.Empty));
        // Copies the callbacks set on this button, skipping null slots, after the grant callback.
        for (int i = 0, length = buySccessMethodList.Count; i < length; i++) {
            if (buySccessMethodList[i] == null) {
                continue;
            }

            //値段がない場合は、購入完了はいらない
            if (GetPriceButton(itemType) <= 0 && buySccessMethodList[i].methodName == "OpenBuySuccessWindow") {
                // Example: Bed1 sets no itemPrice, so GetPriceButton gives 0 and an
                // OpenBuySuccessWindow callback is skipped while other callbacks still go through.
                continue;
            }

            // Adds the same CallMethod object, not a copy, so the window and this button share
            // each entry.
            buyDiamondWindow.buySccessMethodList.Add(buySccessMethodList[i]);
        }

        //アトラスの差し替え
        SetAtlas(itemList[itemTypeIndex], buyDiamondWindow.itemSprite);

        // Both languages are passed; the window holds the JP and EN titles and texts together.
        buyDiamondWindow.titleJp = itemList[itemTypeIndex].titleJP;
        buyDiamondWindow.titleEn = itemList[itemTypeIndex].titleEN;
        // The sprite name is set after SetAtlas so it is looked up in the atlas just chosen;
        // setting it first would search the previous atlas.
        buyDiamondWindow.itemSprite.spriteName = itemList[itemTypeIndex].itemSpriteName;
        buyDiamondWindow.textJp = itemList[itemTypeIndex].textJP;
        buyDiamondWindow.textEn = itemList[itemTypeIndex].textEN;
        // For furniture entries this is 0, since they set no itemPrice.
        buyDiamondWindow.itemPrise = itemList[itemTypeIndex].itemPrice;

        // Both flags are passed through unchanged for the window to read.
        buyDiamondWindow.directFlag = directFlag;
        buyDiamondWindow.faceBookFlag = faceBookFlag;

        // Both branches run only after every window field above has been set. With immediateFlag
        // the window's BuyStart runs without Open being called.
        if (immediateFlag) {
            //即時購入
            buyDiamondWindow.BuyStart();
        } else {
            buyDiamondWindow.Open();
        }
    }

    /// <summary>
    /// アイテムアトラスセット.
    /// </summary>
    /// <param name="item"></param>
    public static void SetAtlas(Item item, UISprite sprite) {
        // Only the exact name "Shop" selects the shop atlas. Any other value, including an empty
        // name, selects the normal sprite atlas.
        if (item.itemAtlasName == "Shop") {
            // Needs MainManager.instance and its catAtlasList to exist when this runs, and sprite
            // must not be null.
            sprite.atlas = MainManager.instance.catAtlasList.shopAtlas;
        } else {
            sprite.atlas = MainManager.instance.catAtlasList.normalSprite.atlas;
        }
    }

    /// <summary>
    /// アイテム購入完了.
    /// </summary>
    public void BuySccessItem() {
        // Uses the itemType field set on this component, since the window calls this overload by
        // name with no arguments.
        BuySccessItem(itemType);
        // Saving happens here and not in the typed overload, so code that calls
        // BuySccessItem(ItemType) directly must save afterwards itself.
        SaveData.instance.Save();
    }

    /// <summary>
    /// アイテム購入完了.
    /// </summary>
    /// <param name="itemType"></param>
    public void BuySccessItem(ItemType itemType) {
        
        // The parameter hides the itemType field, yet AddItem still reads the field for the stage
        // unlock and coupling cases.
        int itemTypeIndex = (int)itemType;
        // nowItemNum is the count after the add, or -1 for categories that report on their own or
        // have no counter.
        int nowItemNum = AddItem(itemList[itemTypeIndex].category, itemList[itemTypeIndex].addNum);

        // The switch is on the ItemType, while AddItem switches on the entry's category.
        switch (itemType) {
            // StagePlayUnlock and CouplingShortening already send their own reports inside AddItem
            // and return -1, so a second report here is skipped.
            case ItemType.StagePlayUnlock:
                break;
            case ItemType.CouplingShortening:
                break;
            default:
                // The before count is rebuilt as nowItemNum minus addNum, and the earlier balance
                // as diamondPoint plus price. Example: ContinueTicket with continuePoint going 2
                // to 3 and diamondPoint 40 sends addNum 1, before 2, after 3, price 5, balances 45
                // and 40.
                BuyDiamondWindow.SendUserItemsData((int)itemList[itemTypeIndex].category, 0, 0, 
                    itemList[itemTypeIndex].addNum, 
                    nowItemNum - itemList[itemTypeIndex].addNum, 
                    nowItemNum, 
                    itemList[itemTypeIndex].itemPrice, 
                    SaveData.instance.data.diamondPoint + itemList[itemTypeIndex].itemPrice, SaveData.instance.data.diamondPoint);
                break;
        }
        
    }

    /// <summary>
    /// Called by AddItem for the CouplingShortening category, with itemNo taken from the itemType
    /// field as the catalogue index.
    /// </summary>
    private void BuySuccessCoupling(int itemNo) {
        //残りの値を話すときに使う
        int firstCatNo = -1;
        // Both stay -1 when the coupling list is null or holds fewer than two cats.
        int secondCatNo = -1;

        // The null check comes first, so a missing list never reaches Count.
        if (SaveData.instance.couplingCatList != null && SaveData.instance.couplingCatList.Count >= 2) {
            // The two cats' catNo values fill the before and after slots of the report.
            firstCatNo = SaveData.instance.couplingCatList[0].catNo;
            secondCatNo = SaveData.instance.couplingCatList[1].catNo;
        }

        // The report uses the entry's addNum, which is 0 for the CouplingShortening entry because
        // it sets none, and the balance before is again diamondPoint plus price.
        BuyDiamondWindow.SendUserItemsData((int)itemList[itemNo].category, 0, 0,
                    itemList[itemNo].addNum,
                    firstCatNo,
                    secondCatNo,
                    itemList[itemNo].itemPrice,
                    SaveData.instance.data.diamondPoint + itemList[itemNo].itemPrice, SaveData.instance.data.diamondPoint);

        // Runs after the report, so the report reads the cat numbers before the coupling state is
        // reset with SaveData.CouplingTime.
        SaveData.instance.InitCouplingCat(SaveData.CouplingTime);
    }

    /// <summary>
    /// アイテム追加.
    /// </summary>
    /// <param name="category">カテゴリ</param>
    /// <param name="addNum">追加数</param>
    /// <returns>両方保持数</returns>
    private int AddItem(BuyDiamondWindow.Category category, int addNum) {

        // Assigned only in the furniture branch, where it is passed on to SaveData.
        ORMAccess.CategoryType catCategory;

        // Like openStage, it is used only in the StageUnlock branch.
        int itemTypeIndex;
        int openStage;

        // Each counter branch adds addNum to a SaveData field and returns the new total; branches
        // that only break fall through to -1 at the end.
        switch (category) {
            case BuyDiamondWindow.Category.StageUnlock:
                // Reads the itemType field rather than anything derived from the category, so the
                // report uses this button's catalogue entry.
                itemTypeIndex = (int)itemType;
                // openStage is 15, or 25 when playLockStage is exactly 35 before AddPlayLockStage
                // runs; the check must come before that call, which can change playLockStage.
                openStage = 15;
                if (SaveData.instance.data.playLockStage == 35) {
                    openStage = 25;
                }
                // The report treats openStage as the amount unlocked: addNum is openStage and the
                // before value is the new playLockStage minus openStage. Example: at 35, openStage
                // is 25, so a new value of 60 reports before 35 and after 60.
                SaveData.instance.AddPlayLockStage(SaveData.PlayUnlockType.Diamond);
                BuyDiamondWindow.SendUserItemsData((int)itemList[itemTypeIndex].category, 0, 0,
                    openStage,
                    SaveData.instance.data.playLockStage - openStage,
                    SaveData.instance.data.playLockStage,
                    itemList[itemTypeIndex].itemPrice,
                    SaveData.instance.data.diamondPoint + itemList[itemTypeIndex].itemPrice, 
					SaveData.instance.data.diamondPoint);
                // Returns -1 since the report has already been sent; BuySccessItem skips its own
                // report for StagePlayUnlock.
                return -1;
            // These three categories change nothing here and end at the final return of -1.
            case BuyDiamondWindow.Category.DifficultStageUnlock:
                break;
            case BuyDiamondWindow.Category.EventContinueTicket:
                break;
            case BuyDiamondWindow.Category.AdsContinueTicket:
                break;
            case BuyDiamondWindow.Category.ContinueTicket:
                // Example: continuePoint 2 with addNum 1 becomes 3, and 3 is returned.
                SaveData.instance.data.continuePoint += addNum;
                return SaveData.instance.data.continuePoint;
            case BuyDiamondWindow.Category.LifeUp:
                // LifeUp adds to chancePoint directly; the LifeUp entry adds 5.
                SaveData.instance.data.chancePoint += addNum;
                return SaveData.instance.data.chancePoint;
            case BuyDiamondWindow.Category.StarBubble:
                SaveData.instance.data.starBubblePoint += addNum;
                return SaveData.instance.data.starBubblePoint;
            case BuyDiamondWindow.Category.Reflection:
                SaveData.instance.data.reflectionPoint += addNum;
                return SaveData.instance.data.reflectionPoint;
            case BuyDiamondWindow.Category.LifeLimitPlus:
                // Raises the limit and, in the next step, the current chancePoint by the same
                // amount. Example: addNum 3 takes addChance 0 to 3 and chancePoint 4 to 7, and 3
                // is returned, so the report covers the limit rather than the points.
                SaveData.instance.data.addChance += addNum;
                //購入後はホントに追加した分も回復するようにした
                SaveData.instance.data.chancePoint += addNum;
                return SaveData.instance.data.addChance;
            case BuyDiamondWindow.Category.BombBubble:
                SaveData.instance.data.bombBubblePoint += addNum;
                return SaveData.instance.data.bombBubblePoint;
            case BuyDiamondWindow.Category.AllColorBubble:
                SaveData.instance.data.allColorBubblePoint += addNum;
                return SaveData.instance.data.allColorBubblePoint;
            case BuyDiamondWindow.Category.SameColorBubble:
                SaveData.instance.data.sameColorBubblePoint += addNum;
                return SaveData.instance.data.sameColorBubblePoint;
            // The three CatCapacity entries each add 1 and differ only in price, 5, 10 and 20.
            case BuyDiamondWindow.Category.CatCapacity:
                SaveData.instance.data.catCapacityCurrent += addNum;
                return SaveData.instance.data.catCapacityCurrent;
            case BuyDiamondWindow.Category.BabyCatCapacity:
                // The BabyCapacity entry adds 5 per purchase.
                SaveData.instance.data.babyCatCapacityCurrent += addNum;
                return SaveData.instance.data.babyCatCapacityCurrent;
            case BuyDiamondWindow.Category.CouplingShortening:
                // Passes the itemType field as the catalogue index; this branch returns -1, and
                // BuySccessItem does not report CouplingShortening a second time.
                BuySuccessCoupling((int)itemType);
                return -1;
            case BuyDiamondWindow.Category.Cat:
            case BuyDiamondWindow.Category.Bed:
            case BuyDiamondWindow.Category.Bowl:
            case BuyDiamondWindow.Category.Board:
            case BuyDiamondWindow.Category.Floor:
            case BuyDiamondWindow.Category.Curtain:
            case BuyDiamondWindow.Category.Food:
            case BuyDiamondWindow.Category.Wall:
            case BuyDiamondWindow.Category.Window:
            case BuyDiamondWindow.Category.Mat:
            case BuyDiamondWindow.Category.Dangle:
            case BuyDiamondWindow.Category.Toy:
                // Maps by offset from Cat, so Cat becomes 1 and each later category becomes its
                // distance from Cat plus 1; this only holds while these categories keep the same
                // relative order in both enums.
                catCategory = (ORMAccess.CategoryType)(category - BuyDiamondWindow.Category.Cat + 1);
                // SendGetCatData runs before the insert, both with addNum as the item number, such
                // as 4 for Bowl4.
                SaveData.instance.SendGetCatData(addNum, 0, 0, catCategory);
                // The insert's result becomes nowItemNum in BuySccessItem, whose report then uses
                // that value minus addNum as the before value.
                return SaveData.instance.oRMAccess.InsertDataItem(catCategory, addNum, 0, 0, 0, 0, 0, ORMAccess.UseFlagType.Waiting);
        }

        // Reached by categories that only break, such as DifficultStageUnlock, and by any category
        // not listed.
        return -1;
    }

    #region 所持数取得

    /// <summary>
    /// Covers only eight types; the single-pack types such as StarBubbleOne are not listed and get
    /// -1 even though their purchases add to the same counters.
    /// </summary>
    public static int GetItemPossession(BuyDiamondButton.ItemType itemType) {
        switch (itemType) {
            case ItemType.AllColorBubble:
                return SaveData.instance.data.allColorBubblePoint;
            case ItemType.ContinueTicket:
                return SaveData.instance.data.continuePoint;
            case ItemType.SameColorBubble:
                return SaveData.instance.data.sameColorBubblePoint;
            case ItemType.StarBubble:
                return SaveData.instance.data.starBubblePoint;

            // Returns the whole limit, unlike AddItem, which returns addChance alone for this
            // category.
            case BuyDiamondButton.ItemType.LifeLimitPlus:
                //実質増えたライフ分 + ライフ基本値(5)
                return SaveData.instance.data.addChance + SaveData.chanceMax;
            case BuyDiamondButton.ItemType.LifeUp:
                // LifeUp reports the current points, not the limit.
                return SaveData.instance.data.chancePoint;
            case BuyDiamondButton.ItemType.Reflection:
                return SaveData.instance.data.reflectionPoint;
            case BuyDiamondButton.ItemType.BombBubble:
                return SaveData.instance.data.bombBubblePoint;
        }

        // -1 marks a type with no owned count, such as furniture or StagePlayUnlock.
        return -1;
    }

    #endregion

    #region 説明文を取得

    /// <summary>
    /// Builds the label from itemPrice alone, so an entry without a price shows 0.
    /// </summary>
    public static string GetPriceButtonText(BuyDiamondButton.ItemType itemType) {
        if (MainManager.instance.GetLanguageIsJapanese(true)) {
            // Japanese text puts the currency word first and PriceJP2 after the number.
            return "オーブ" + itemList[(int)itemType].itemPrice + PriceJP2;
        }

        // Example: the ContinueTicket price of 5 gives "5 Orb".
        return itemList[(int)itemType].itemPrice + " Orb";
    }

    /// <summary>
    /// This call and the price text call pass different arguments to GetLanguageIsJapanese, so the
    /// two can pick different languages.
    /// </summary>
    public static string GetDescriptionText(BuyDiamondButton.ItemType itemType) {
        if (MainManager.instance.GetLanguageIsJapanese(false)) {
            // Furniture entries carry Japanese text in both fields, so they show it in either
            // language.
            return itemList[(int)itemType].textJP;
        }

        return itemList[(int)itemType].textEN;
    }

    public static string GetDescriptionTextNonNewLine(BuyDiamondButton.ItemType itemType) {
        if (MainManager.instance.GetLanguageIsJapanese(false)) {
            // Example: a text with two line breaks comes back as one line with the breaks removed
            // and no spaces put in their place.
            return itemList[(int)itemType].textJP.Replace("\n", string.Empty);
        }

        return itemList[(int)itemType].textEN.Replace("\n", string.Empty);
    }

    /// <summary>
    /// Returns the raw itemPrice, 0 when an entry sets none; OpenBuyWindow uses a value of 0 or
    /// less to drop an OpenBuySuccessWindow callback.
    /// </summary>
    public static int GetPriceButton(BuyDiamondButton.ItemType itemType) {
        // Any ItemType whose value is past the list end throws here, as it does in the other
        // lookups.
        return itemList[(int)itemType].itemPrice;
    }

    #endregion
}
