/// <summary>
/// A serializable record of a user, a table and points, each kept as a string.
/// </summary>
[System.Serializable]
public class RejoinData
{
    public string userId;
    public string tableId;
    public string points;
}
