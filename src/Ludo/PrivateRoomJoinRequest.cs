/*
 * Serializable request for joining a private room; every field, including flags such as isFree,
 * goes out as a JSON string.
 */
namespace Ludo
{
    /// <summary>Payload of joinPrivateRoom.</summary>
    [System.Serializable]
    public class PrivateRoomJoinRequest
    {
        public string userId;
        public string roomId;
        public string players;
        public string tableId;
        public string playerType;
        public string gameMode;
        public string isFree;
        public string color;
        public string type;
        public string value;
    }
}
