/// <summary>
/// Serializable payload naming a user and a coin amount held as text.
/// </summary>
[System.Serializable]
public class AddRewardData
{
    public string userId;
    public string coins;
}
