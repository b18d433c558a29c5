/*
 * Serializable payload naming the player, table and seat type to rejoin.
 */
namespace Ludo
{
    /// <summary>Payload of userReconnect.</summary>
    [System.Serializable]
    public class ReconnectData
    {
        public string userId;
        public string tableId;
        public string playerType;
    }
}
