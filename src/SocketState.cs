/// <summary>
/// Names the stages from connecting, through waiting and card setup, to a running game.
/// </summary>
public enum SocketState
{
    NULL,
    Connecting,
    ReConnecting,
    WaitingForOpponent,
    InitializingCards,
    Game_Running
}
