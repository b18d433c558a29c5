/*
 * Serializable pairing of a player id with the current socket id.
 */
namespace Ludo
{
    /// <summary>Payload of connnectsenduserid.</summary>
    [System.Serializable]
    public class connect_userdata
    {
        public string userId;
        public string socketId;
    }
}
