/*
 * Serializable room settings; the join request reads them, and SetTableId saves them as previous
 * match details.
 */
using System;

[Serializable]
public class RoomData
{
    public string roomId;
    public GameMode gameMode;
    public GameType gameType;
    public int gameOrPoint;
    public string playersCount;
    public bool isDropAvailable;
    public string values;
    public int currentRound;
    public string tournamentRemainingTime;
}
