/*
 * Shares its name with the top-level JoiningRequestData but has different fields; every field
 * here, including players and isFree, is a string.
 */
namespace Ludo
{
    /// <summary>Payload of joinRoom and joinTournament.</summary>
    [System.Serializable]
    public class JoiningRequestData
    {
        public string userId;
        public string roomId;
        public string players;
        public string playerType;
        public string tournamentId;
        public string currentRound;
        public string remainingTable;
        public string gameMode;
        public string isFree;
        public string color;
        public string type;
        public string value;
    }
}
