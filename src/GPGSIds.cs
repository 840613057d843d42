/*
 * Holds fixed achievement and leaderboard identifier strings as constants, one per member. Each
 * member name also appears in SteamAchievementIDs, so code can pick a platform's ID by the same
 * member name. Because these are const, their values are copied into calling code at compile time,
 * so a changed ID needs every dependent assembly rebuilt.
 */
using System; using System.Collections; using GooglePlayGames; using GooglePlayGames.BasicApi; using UnityEngine;  
using UnityEngine.SceneManagement;
using GameSparks.Core;

/// <summary>
/// Static and made only of const members, so it is never instantiated and each ID is read as
/// GPGSIds.name.
/// </summary>
public static class GPGSIds {
    /// <summary>
    /// Fifty achievement constants in all, split into two groups by the leaderboard entry below.
    /// The trailing comment on each line repeats the string, so update both together when an ID
    /// changes.
    /// </summary>
    public const string achievement_charged = "CgkIpfbp_fYSEAIQGw"; //CgkIpfbp_fYSEAIQGw
    public const string achievement_golden_boy = "CgkIpfbp_fYSEAIQBA"; //CgkIpfbp_fYSEAIQBA
    public const string achievement_golf_bag = "CgkIpfbp_fYSEAIQJA"; //CgkIpfbp_fYSEAIQJA
    public const string achievement_city_of_lights = "CgkIpfbp_fYSEAIQGQ"; //CgkIpfbp_fYSEAIQGQ
    public const string achievement_bay_gate = "CgkIpfbp_fYSEAIQFw"; //CgkIpfbp_fYSEAIQFw
    public const string achievement_four_horsemen = "CgkIpfbp_fYSEAIQIw"; //CgkIpfbp_fYSEAIQIw
    public const string achievement_devils_area_code = "CgkIpfbp_fYSEAIQKw"; //CgkIpfbp_fYSEAIQKw
    public const string achievement_steel_wheel = "CgkIpfbp_fYSEAIQHw"; //CgkIpfbp_fYSEAIQHw
    public const string achievement_valentines_day = "CgkIpfbp_fYSEAIQJg"; //CgkIpfbp_fYSEAIQJg
    public const string achievement_mercy = "CgkIpfbp_fYSEAIQDQ"; //CgkIpfbp_fYSEAIQDQ
    public const string achievement_quads = "CgkIpfbp_fYSEAIQIA"; //CgkIpfbp_fYSEAIQIA
    public const string achievement_three_down = "CgkIpfbp_fYSEAIQHA"; //CgkIpfbp_fYSEAIQHA
    public const string achievement_business_case = "CgkIpfbp_fYSEAIQEQ"; //CgkIpfbp_fYSEAIQEQ
    public const string achievement_showoff = "CgkIpfbp_fYSEAIQEA"; //CgkIpfbp_fYSEAIQEA
    public const string achievement_roadkill = "CgkIpfbp_fYSEAIQBw"; //CgkIpfbp_fYSEAIQBw
    public const string achievement_red_balloons = "CgkIpfbp_fYSEAIQLQ"; //CgkIpfbp_fYSEAIQLQ
    public const string achievement_loudmouth = "CgkIpfbp_fYSEAIQCA"; //CgkIpfbp_fYSEAIQCA
    public const string achievement_bling_bling = "CgkIpfbp_fYSEAIQBQ"; //CgkIpfbp_fYSEAIQBQ
    public const string achievement_rookie = "CgkIpfbp_fYSEAIQAQ"; //CgkIpfbp_fYSEAIQAQ
    public const string achievement_time_for_a_beer = "CgkIpfbp_fYSEAIQKQ"; //CgkIpfbp_fYSEAIQKQ
    public const string achievement_batteries = "CgkIpfbp_fYSEAIQGg"; //CgkIpfbp_fYSEAIQGg
    public const string achievement_fibbonaci = "CgkIpfbp_fYSEAIQIg"; //CgkIpfbp_fYSEAIQIg
    public const string achievement_down_under = "CgkIpfbp_fYSEAIQGA"; //CgkIpfbp_fYSEAIQGA
    public const string achievement_fido = "CgkIpfbp_fYSEAIQLw"; //CgkIpfbp_fYSEAIQLw
    public const string achievement_binary = "CgkIpfbp_fYSEAIQLg"; //CgkIpfbp_fYSEAIQLg
    public const string achievement_on_a_roll = "CgkIpfbp_fYSEAIQIQ"; //CgkIpfbp_fYSEAIQIQ
    public const string achievement_bluffing = "CgkIpfbp_fYSEAIQHQ"; //CgkIpfbp_fYSEAIQHQ
    public const string achievement_endorsed = "CgkIpfbp_fYSEAIQEg"; //CgkIpfbp_fYSEAIQEg
    public const string achievement_toro_bravo = "CgkIpfbp_fYSEAIQCw"; //CgkIpfbp_fYSEAIQCw
    public const string achievement_girls_best_friend = "CgkIpfbp_fYSEAIQJQ"; //CgkIpfbp_fYSEAIQJQ
    public const string achievement_beggar = "CgkIpfbp_fYSEAIQEw"; //CgkIpfbp_fYSEAIQEw
    public const string achievement_quack_quack = "CgkIpfbp_fYSEAIQMQ"; //CgkIpfbp_fYSEAIQMQ
    public const string achievement_whip = "CgkIpfbp_fYSEAIQKA"; //CgkIpfbp_fYSEAIQKA
    public const string achievement_expert = "CgkIpfbp_fYSEAIQAw"; //CgkIpfbp_fYSEAIQAw
    public const string achievement_lost_hope = "CgkIpfbp_fYSEAIQCQ"; //CgkIpfbp_fYSEAIQCQ
    public const string achievement_royal_family = "CgkIpfbp_fYSEAIQHg"; //CgkIpfbp_fYSEAIQHg
    public const string achievement_terra_da_garoa = "CgkIpfbp_fYSEAIQFQ"; //CgkIpfbp_fYSEAIQFQ
    public const string achievement_new_challenger = "CgkIpfbp_fYSEAIQBg"; //CgkIpfbp_fYSEAIQBg
    public const string achievement_ace_in_the_hole = "CgkIpfbp_fYSEAIQDg"; //CgkIpfbp_fYSEAIQDg
    public const string achievement_the_worlds_famous_playground = "CgkIpfbp_fYSEAIQFA"; //CgkIpfbp_fYSEAIQFA
    public const string achievement_cunning_victory = "CgkIpfbp_fYSEAIQDA"; //CgkIpfbp_fYSEAIQDA
    public const string achievement_ace_magnets = "CgkIpfbp_fYSEAIQMA"; //CgkIpfbp_fYSEAIQMA
    public const string achievement_piano_keys = "CgkIpfbp_fYSEAIQLA"; //CgkIpfbp_fYSEAIQLA

    /// <summary>
    /// A leaderboard ID placed among the achievements; the leaderboard_ prefix is what sets it
    /// apart from the achievement members.
    /// </summary>
    public const string leaderboard_highest_chipstack = "CgkIpfbp_fYSEAIQMw"; //CgkIpfbp_fYSEAIQMw

    /// <summary>
    /// Further achievement IDs after the leaderboard entry; the position in the class has no
    /// effect, since each constant is read by name.
    /// </summary>
    public const string achievement_the_answer = "CgkIpfbp_fYSEAIQKg"; //CgkIpfbp_fYSEAIQKg
    public const string achievement_dethroned = "CgkIpfbp_fYSEAIQCg"; //CgkIpfbp_fYSEAIQCg
    public const string achievement_all_that_and_a_bag_of_chips = "CgkIpfbp_fYSEAIQDw"; //CgkIpfbp_fYSEAIQDw
    public const string achievement_playground_for_the_rich_and_famous = "CgkIpfbp_fYSEAIQFg"; //CgkIpfbp_fYSEAIQFg
    public const string achievement_pro = "CgkIpfbp_fYSEAIQAg"; //CgkIpfbp_fYSEAIQAg
    public const string achievement_the_duck = "CgkIpfbp_fYSEAIQMg"; //CgkIpfbp_fYSEAIQMg
    public const string achievement_digging_deep = "CgkIpfbp_fYSEAIQJw"; //CgkIpfbp_fYSEAIQJw

    /// <summary>
    /// The two remaining leaderboard IDs, whose member names match the leaderboard_ members in
    /// SteamAchievementIDs.
    /// </summary>
    public const string leaderboard_busted_players = "CgkIpfbp_fYSEAIQNA"; //CgkIpfbp_fYSEAIQNA
    public const string leaderboard_tournament_win_streak = "CgkIpfbp_fYSEAIQNQ"; //CgkIpfbp_fYSEAIQNQ
}
