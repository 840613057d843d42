/*
 * Holds Steam achievement API names and Steam leaderboard names as string constants.
 * SteamAchievementIDs uses the same member names as GPGSIds, so platform code can pick an ID by
 * member name, while SteamLeaderboardNames keeps the leaderboard names in a separate class. As
 * const strings, the values are inlined into callers at compile time, so changing one means
 * rebuilding the code that uses it.
 */
using System; using System.Collections; using UnityEngine;  
using UnityEngine.SceneManagement;

/// <summary>
/// Fifty achievement constants, each mapping a member name shared with GPGSIds to an ACH_ string,
/// in the same order as that class.
/// </summary>
public static class SteamAchievementIDs
{
    /// <summary>
    /// Steam looks achievements up by API name, so each string must match the name configured for
    /// the game, case included.
    /// </summary>
    public const string achievement_charged = "ACH_CHARGED";
    public const string achievement_golden_boy = "ACH_GOLDEN_BOY";
    public const string achievement_golf_bag = "ACH_GOLF_BAG";
    public const string achievement_city_of_lights = "ACH_CITY_OF_LIGHTS";
    public const string achievement_bay_gate = "ACH_BAY_GATE";
    public const string achievement_four_horsemen = "ACH_FOUR_HORSEMEN";
    public const string achievement_devils_area_code = "ACH_DEVILS_AREA_CODE";
    public const string achievement_steel_wheel = "ACH_STEEL_WHEEL";
    public const string achievement_valentines_day = "ACH_VALENTINES_DAY";
    public const string achievement_mercy = "ACH_MERCY";
    public const string achievement_quads = "ACH_QUADS";
    public const string achievement_three_down = "ACH_THREE_DOWN";
    public const string achievement_business_case = "ACH_BUSINESS_CASE";
    public const string achievement_showoff = "ACH_SHOWOFF";
    public const string achievement_roadkill = "ACH_ROADKILL";
    public const string achievement_red_balloons = "ACH_RED_BALLOONS";
    public const string achievement_loudmouth = "ACH_LOUDMOUTH";
    public const string achievement_bling_bling = "ACH_BLING_BLING";
    public const string achievement_rookie = "ACH_ROOKIE";
    public const string achievement_time_for_a_beer = "ACH_TIME_FOR_A_BEER";
    public const string achievement_batteries = "ACH_BATTERIES";
    public const string achievement_fibbonaci = "ACH_FIBONACCI";
    public const string achievement_down_under = "ACH_DOWN_UNDER";
    public const string achievement_fido = "ACH_FIDO";
    public const string achievement_binary = "ACH_BINARY";
    public const string achievement_on_a_roll = "ACH_ON_A_ROLL";
    public const string achievement_bluffing = "ACH_BLUFFING";
    public const string achievement_endorsed = "ACH_ENDORSED";
    public const string achievement_toro_bravo = "ACH_TORO_BRAVO";
    public const string achievement_girls_best_friend = "ACH_GIRLS_BEST_FRIEND";
    public const string achievement_beggar = "ACH_BEGGAR";
    public const string achievement_quack_quack = "ACH_QUACK_QUACK";
    public const string achievement_whip = "ACH_WHIP";
    public const string achievement_expert = "ACH_EXPERT";
    public const string achievement_lost_hope = "ACH_LOST_HOPE";
    public const string achievement_royal_family = "ACH_ROYAL_FAMILY";
    public const string achievement_terra_da_garoa = "ACH_TERRA_DA_GAROA";
    public const string achievement_new_challenger = "ACH_NEW_CHALLENGER";
    public const string achievement_ace_in_the_hole = "ACH_ACE_IN_THE_HOLE";
    public const string achievement_the_worlds_famous_playground = "ACH_THE_WORLDS_FAMOUS_PLAYGROUND";
    public const string achievement_cunning_victory = "ACH_CUNNING_VICTORY";
    public const string achievement_ace_magnets = "ACH_ACE_MAGNETS";
    public const string achievement_piano_keys = "ACH_PIANO_KEYS";

    /// <summary>
    /// The leaderboard_ members mirror GPGSIds, so both classes have the same member set; the Steam
    /// leaderboard names are held in SteamLeaderboardNames below.
    /// </summary>
    public const string leaderboard_highest_chipstack = "";

    /// <summary>
    /// The remaining seven achievements, in the same order and with the same names as the second
    /// group in GPGSIds.
    /// </summary>
    public const string achievement_the_answer = "ACH_THE_ANSWER";
    public const string achievement_dethroned = "ACH_DETHRONED";
    public const string achievement_all_that_and_a_bag_of_chips = "ACH_ALL_THAT_AND_A_BAG_OF_CHIPS";
    public const string achievement_playground_for_the_rich_and_famous = "ACH_PLAYGROUND_FOR_THE_RICH_AND_FAMOUS";
    public const string achievement_pro = "ACH_PRO";
    public const string achievement_the_duck = "ACH_THE_DUCK";
    public const string achievement_digging_deep = "ACH_DIGGING_DEEP";

    public const string leaderboard_busted_players = "";
    public const string leaderboard_tournament_win_streak = "";
}


/// <summary>
/// Steam leaderboard names, one for each LeaderboardType member in Enums.cs: chip stack, busted
/// players and win streak.
/// </summary>
public static class SteamLeaderboardNames {
    public const string bustedPlayers = "LB_BUSTED_PLAYERS";
    public const string highestChipstack = "LB_HIGHEST_CHIPSTACK";
    public const string tournamentWinStreak = "LB_TOURNAMENT_WIN_STREAK";
}
