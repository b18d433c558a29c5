/*
 * Serializable request for a new private room: player count, seat type, mode, free flag, bet and
 * room id.
 */
namespace Ludo
{
    /// <summary>Payload of createPrivateRoom.</summary>
    [System.Serializable]
    public class RoomCreateRequestData
    {
        public string players;
        public string playerType;
        public string gameMode;
        public string isFree;
        public string betValue;
        public string roomId;
    }
}
