namespace Ludo
{
    /// <summary>PlayWithFriendsModeManager's panels: the value is the index in screens.</summary>
    public enum PlayWithFriendsScreens
    {
        RoomCode,
        JoinRoom,
        RoomDetails
    }
}
