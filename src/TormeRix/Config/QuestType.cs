namespace TormeRix.Config
{
    /// <summary>
    /// Quest category of a QuestInfo row. Every type after ACHIEVEMENT is a daily quest type, and
    /// the daily types run without gaps up to NUM (QuestManager walks them with ++). One daily type
    /// per event the game buffers ("skill", "kill", "damage", "upgrade").
    /// </summary>
    public enum QuestType
    {
        ACHIEVEMENT = 0,
        DAILY_QUEST_SKILL_TYPE,
        DAILY_QUEST_KILL_TYPE,
        DAILY_QUEST_DAMAGE_TYPE,
        DAILY_QUEST_UPGRADE_TYPE,
        NUM
    }

    /// <summary>
    /// The int value is what QuestInfo.difficulty holds.
    /// </summary>
    public enum QuestDifficult
    {
        EASY = 0,
        NORMAL = 1,
        HARD = 2
    }
}
