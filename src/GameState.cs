/// <summary>
/// The battle state kept in Globals.onState. A battle opens in GAME_START; GAME_PAUSE is set by the
/// pause button and GAME_UNPAUSE by the pause popup, after which the battle controller puts back
/// the state it held before the pause.
/// </summary>
public enum GameState
{
    IDLE,
    GAME_START,
    GAME_PAUSE,
    GAME_UNPAUSE,
    PAUSE_BUILD_TANK,
    PAUSE_SET_FORMATION,
    GAME_WIN,
    GAME_LOSE
}
