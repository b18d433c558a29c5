/// <summary>
/// InGameUiManager uses each value as the index of its prefab in screens and maps each value to a
/// layer.
/// </summary>
public enum InGameScreens
{
    SocketMessage,
    Loading,
    MessageScreen,
    LeavePopUp,
    DiscardPopUp,
    GroupPopUp,
    SendCard,
    MeldCard,
    ResultScreen,
    OpenCardHistory,
    Settings,
    Chat,
    Emoji,
    PLAY_WITH_FRIENDS
}
