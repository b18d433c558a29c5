/// <summary>
/// Phases of a table; NULL is zero, the default value of an unset field.
/// </summary>
public enum InGameState
{
    NULL,
    LOADING_GAME,
    GAME_RUNNING,
    CARD_SUBMISSION
}
