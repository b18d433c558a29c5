/// <summary>
/// Serializable pair of user id and table id for joining a private table.
/// </summary>
[System.Serializable]
public class JoinPrivateTableData
{
    public string userId;
    public string tableId;
}
