/// <summary>
/// The mode of a match. The card game uses the first three; Ludo adds its own and spells two modes
/// other ways: OFFLINE, COMPUTER, OFFILINE, OFFLINE_LUDO and LOCAL are one mode (against the computer),
/// and PlAY_WITH_FRIENDS is PLAY_WITH_FRIENDS.
/// </summary>
public enum GameMode
{
    ONLINE,
    OFFLINE,
    PLAY_WITH_FRIENDS,
    LOCAL_PLAYER,
    TOURNAMENT,
    COINS,
    NONE,
    COMPUTER = OFFLINE,
    OFFILINE = OFFLINE,
    OFFLINE_LUDO = OFFLINE,
    LOCAL = OFFLINE,
    PlAY_WITH_FRIENDS = PLAY_WITH_FRIENDS
}
