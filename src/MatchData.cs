/*
 * Serializable match shape: a player count and the Player entries taking part.
 */
using System.Collections.Generic;

[System.Serializable]
public class MatchData
{
    public int numberOfPlayers;
    public List<Player> players;
}
