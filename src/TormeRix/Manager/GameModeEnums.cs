namespace TormeRix.Manager
{
    /// <summary>
    /// Stage difficulty kept in GameData.Difficult.
    /// </summary>
    public enum StageType
    {
        NORMAL = 0
    }

    /// <summary>
    /// Game modes that get a progress dictionary in GameData; the same order as
    /// StagesManager.GameModeType, with END the number of modes.
    /// </summary>
    public enum GAME_MODE
    {
        NORMAL = 0,
        REPLAY_STORY,
        DUNGEON,
        END
    }
}
