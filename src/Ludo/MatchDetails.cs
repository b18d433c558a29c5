using System.Collections.Generic;

namespace Ludo
{
    /// <summary>
    /// The match being chosen or played: the menu fills it, the board reads it. GlobalGameManager keeps
    /// one and hands out the live object.
    /// </summary>
    [System.Serializable]
    public class MatchDetails
    {
        public GameMode gameMode = GameMode.NONE;
        public bool isQuickMode;
        public bool isRoomCreator;
        public string roomId;
        public string tableId;
        public BoardColors userChoosenColor;
        public int numberOfPlayers;
        public string entryAmount;
        public string winnigAmount;
        public int currentTournamentRound;
        public string remainingTime;
        public PlayerDetails[] playerDetails;
        public List<string> winnersList;
    }
}
