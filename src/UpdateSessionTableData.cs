/// <summary>
/// Serializable pairing of a user id with an array of last game table ids.
/// </summary>
[System.Serializable]
public class UpdateSessionTableData
{
    public string[] lastGameTableId;
    public string userId;
}
