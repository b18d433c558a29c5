/// <summary>
/// Serializable payload holding user, table and sender ids and two point values.
/// </summary>
[System.Serializable]
public class BotsCardData
{
    public string userId;
    public string tableId;
    public string senderId;
    public int point;
    public int reservePoint;
}
