public enum GameMode
{
    ONLINE,
    OFFLINE,
    PLAY_WITH_FRIENDS
}
