/// <summary>
/// Holds a user id and table id; sent with the reconnect, leave, show and discard-details requests.
/// </summary>
[System.Serializable]
public class ReconnectData
{
    public string userId;
    public string tableId;
}
