/// <summary>
/// Serializable room join request; every field is a string except the integer gameOrpoint.
/// </summary>
[System.Serializable]
public class JoiningRequestData
{
    public string userId;
    public string userName;
    public string roomId;
    public string players;
    public string value;
    public string gameType;
    public int gameOrpoint;
}
