namespace Ludo
{
    /// <summary>InGameUiManager's screens: the value is the index of the prefab in screens.</summary>
    public enum InGameScreens
    {
        SocketMessage,
        SearchingScreen,
        WinnerScreen,
        Toast,
        Gift,
        Chat,
        PlayWithFriends,
        Settings,
        pending,
        JoinRequest_msg,
        Message,
        LoadingScreen
    }
}
