/// <summary>
/// Each member's value equals the number in its name, except Level30 and Level50 (below), so no two
/// members share a value.
/// </summary>
public enum GooglePlayGamesAchievementId
{
    [Cross.EnumLabel("ACHIEVEMENT_ID_STAGE_CLEAR_30")] StageClear30 = 30,
    [Cross.EnumLabel("ACHIEVEMENT_ID_STAGE_CLEAR_50")] StageClear50 = 50,
    [Cross.EnumLabel("ACHIEVEMENT_ID_STAGE_CLEAR_100")] StageClear100 = 100,
    [Cross.EnumLabel("ACHIEVEMENT_ID_STAGE_CLEAR_150")] StageClear150 = 150,
    [Cross.EnumLabel("ACHIEVEMENT_ID_STAGE_CLEAR_200")] StageClear200 = 200,
    [Cross.EnumLabel("ACHIEVEMENT_ID_STAGE_CLEAR_250")] StageClear250 = 250,
    [Cross.EnumLabel("ACHIEVEMENT_ID_STAGE_CLEAR_300")] StageClear300 = 300,
    [Cross.EnumLabel("ACHIEVEMENT_ID_STAGE_CLEAR_400")] StageClear400 = 400,
    [Cross.EnumLabel("ACHIEVEMENT_ID_STAGE_CLEAR_500")] StageClear500 = 500,
    [Cross.EnumLabel("ACHIEVEMENT_ID_STAGE_CLEAR_600")] StageClear600 = 600,
    [Cross.EnumLabel("ACHIEVEMENT_ID_STAGE_CLEAR_700")] StageClear700 = 700,
    [Cross.EnumLabel("ACHIEVEMENT_ID_STAGE_CLEAR_800")] StageClear800 = 800,
    [Cross.EnumLabel("ACHIEVEMENT_ID_STAGE_CLEAR_900")] StageClear900 = 900,
    [Cross.EnumLabel("ACHIEVEMENT_ID_LEVEL_10")] Level10 = 10,
    [Cross.EnumLabel("ACHIEVEMENT_ID_LEVEL_15")] Level15 = 15,
    /// <summary>
    /// Level30 and Level50 take 1000 more than their number, as StageClear30 and StageClear50 hold
    /// 30 and 50; the threshold is the number in the name.
    /// </summary>
    [Cross.EnumLabel("ACHIEVEMENT_ID_LEVEL_30")] Level30 = 1030,
    [Cross.EnumLabel("ACHIEVEMENT_ID_LEVEL_50")] Level50 = 1050,
    [Cross.EnumLabel("ACHIEVEMENT_ID_LEVEL_70")] Level70 = 70,
}
