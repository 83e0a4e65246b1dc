/// <summary>
/// Static holder of string constants: seven for mastery achievements at levels 1 to 7, one for the
/// collect-all-balls achievement and one for the world-ranking leaderboard, so callers refer to
/// each entry through a compile-time name.
/// </summary>
public static class SyndraGPGS {

    public const string achievement_mastery_lv1 = "ACHIEVEMENT_MASTERY_LV1_ID";

    public const string achievement_mastery_lv2 = "ACHIEVEMENT_MASTERY_LV2_ID";

    public const string achievement_mastery_lv3 = "ACHIEVEMENT_MASTERY_LV3_ID";

    public const string achievement_mastery_lv4 = "ACHIEVEMENT_MASTERY_LV4_ID";

    public const string achievement_mastery_lv5 = "ACHIEVEMENT_MASTERY_LV5_ID";

    public const string achievement_mastery_lv6 = "ACHIEVEMENT_MASTERY_LV6_ID";

    public const string achievement_mastery_lv7 = "ACHIEVEMENT_MASTERY_LV7_ID";

    public const string achievement_collect_all_balls = "ACHIEVEMENT_COLLECT_ALL_BALLS_ID";

    public const string leaderboard_world_ranking = "LEADERBOARD_WORLD_RANKING_ID";    

}
