/// <summary>
/// Hand submission payload; SendAllCards fills in tableId, userId and isCard before queueing it.
/// </summary>
[System.Serializable]
public class SendCardData
{
    public string tableId;
    public string userId;
    public ServerCardObject[] cards;
    public ResultStatus cardGroup;
    public int point;
    public bool isCard;
}
