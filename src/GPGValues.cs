/*
 * String constants holding the leaderboard and achievement identifiers for Google Play Games, with
 * one leaderboard for each game mode and one achievement for each milestone. Callers pass these
 * names instead of literals. Because they are const, each value is copied into the calling code at
 * compile time, so changing one requires recompiling every assembly that reads it.
 */
using UnityEngine;

public static class GPGValues 
{
    /// <summary>
    /// The leaderboards cover four modes: flip, rush, classic and pro.
    /// </summary>
    public const string leaderboard_score__flip_mode = "LEADERBOARD_FLIP_MODE_ID";
    public const string achievement_collector = "ACHIEVEMENT_COLLECTOR_ID";
    public const string achievement_pro_builder = "ACHIEVEMENT_PRO_BUILDER_ID";
    public const string leaderboard_score__rush_mode = "LEADERBOARD_RUSH_MODE_ID";
    public const string achievement_combo_ace = "ACHIEVEMENT_COMBO_ACE_ID";
    public const string achievement_flip_builder = "ACHIEVEMENT_FLIP_BUILDER_ID";
    public const string achievement_spinner = "ACHIEVEMENT_SPINNER_ID";
    public const string achievement_master_architect = "ACHIEVEMENT_MASTER_ARCHITECT_ID";
    public const string achievement_expert = "ACHIEVEMENT_EXPERT_ID";
    public const string achievement_advanced = "ACHIEVEMENT_ADVANCED_ID";
    public const string achievement_skilled = "ACHIEVEMENT_SKILLED_ID";
    public const string achievement_combo_crack = "ACHIEVEMENT_COMBO_CRACK_ID";
    public const string achievement_trainee = "ACHIEVEMENT_TRAINEE_ID";
    public const string leaderboard_score__classic_mode = "LEADERBOARD_CLASSIC_MODE_ID";
    public const string leaderboard_score__pro_mode = "LEADERBOARD_PRO_MODE_ID";
    public const string achievement_rookie = "ACHIEVEMENT_ROOKIE_ID";
    public const string achievement_rush_builder = "ACHIEVEMENT_RUSH_BUILDER_ID";
}
