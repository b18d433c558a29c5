/// <summary>
/// Serializable sign-in payload; LoginType here is a string field, not the LoginType enum.
/// </summary>
[System.Serializable]
public class LoginData
{
    public string email;
    public string password;
    public string LoginType;
    public string deviceId;
}
