using UnityEngine;

/// <summary>
/// Counts the blocks placed in a run and the perfect streak, and reports an achievement to the
/// games service when a count reaches its milestone.
/// </summary>
public class AchievementManager : MonoBehaviour
{
    public static AchievementManager instance;

    static readonly int[] blockMilestones = { 10, 25, 50, 75, 100, 200 };
    static readonly string[] blockAchievements = { GPGValues.achievement_trainee, GPGValues.achievement_rookie, GPGValues.achievement_skilled,
        GPGValues.achievement_advanced, GPGValues.achievement_expert, GPGValues.achievement_master_architect };
    static readonly int[] streakMilestones = { 5, 10 };
    static readonly string[] streakAchievements = { GPGValues.achievement_combo_crack, GPGValues.achievement_combo_ace };

    private int placedBlocks;
    private int perfectStreak;

    void Awake()
    {
        instance = this;
    }

    public void OnReset()
    {
        placedBlocks = 0;
        perfectStreak = 0;
    }

    public void OnBlockPlaced()
    {
        placedBlocks++;
        Report(placedBlocks, blockMilestones, blockAchievements);
    }

    public void OnPerfect()
    {
        perfectStreak++;
        Report(perfectStreak, streakMilestones, streakAchievements);
    }

    public void OnNotPerfect()
    {
        perfectStreak = 0;
    }

    /// <summary>
    /// Reports only on the exact milestone, so each achievement goes out once per run.
    /// </summary>
    void Report(int count, int[] milestones, string[] achievements)
    {
        int index = System.Array.IndexOf(milestones, count);
        if (index < 0)
        {
            return;
        }
        string id = achievements[index];
        Social.ReportProgress(id, 100, success => Debug.Log("Achievement " + id + (success ? " reported" : " not reported")));
    }
}
