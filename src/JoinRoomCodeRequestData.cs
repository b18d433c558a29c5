/// <summary>
/// Serializable table join request; coins travels as a string, like every other field.
/// </summary>
[System.Serializable]
public class JoinRoomCodeRequestData
{
    public string tableId;
    public string userId;
    public string coins;
    public string userName;
}
