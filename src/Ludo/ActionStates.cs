namespace Ludo
{
    /// <summary>The computer player's kinds of move: the value indexes AIManager's buckets and weights; Move, the fallback, is last.</summary>
    public enum ActionStates
    {
        OpenToken,
        Goal,
        KillToken,
        SafeCounterKill,
        SafeGoalMove,
        KillMove,
        UnSafeMove,
        UnSafeCounterKillMove,
        Move
    }
}
