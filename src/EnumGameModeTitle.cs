/// <summary>
/// Leaderboard pages, one per mode, in the order of GameSave.addRankData's tables: the arcade
/// difficulties are pages 0 (practice) to 4, and war normal and war hard are 5 and 6. WARMODE is
/// the first war page, where the header switches to the war title.
/// </summary>
public enum EnumGameModeTitle
{
    ARCADE_EASY = 1,
    ARCADE_NORMAL = 2,
    ARCADE_HARD = 3,
    ARCADE_VERYHARD = 4,
    WARMODE = 5,
    WAR_NORMAL = 5,
    WAR_HARD = 6
}
