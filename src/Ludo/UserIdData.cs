namespace Ludo
{
    /// <summary>Body of the requests that name only the player.</summary>
    [System.Serializable]
    public class UserIdData
    {
        public string userId;
    }
}
