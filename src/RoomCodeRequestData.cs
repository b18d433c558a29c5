/// <summary>
/// Serializable room request payload with user, room, player count, value, game type, coins and
/// commission fields; all are strings except gameOrpoint.
/// </summary>
[System.Serializable]
public class RoomCodeRequestData
{
    public string userId;
    public string players;
    public string roomId;
    public string value;
    public string pointvalue;
    public string valueType;
    public string gameType;
    public string valueSubType;
    public int gameOrpoint;
    public string coins;
    public string ispractice;
    public string adminCommission;
    public string userName;
}
