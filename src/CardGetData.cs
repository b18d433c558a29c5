/// <summary>
/// Serializable payload for a drawn card, with user and table ids and a cardThrow string.
/// </summary>
[System.Serializable]
public class CardGetData
{
    public ServerCardObject getcard;
    public string userId;
    public string tableId;
    public string cardThrow;
}
