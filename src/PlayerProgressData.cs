/*
 * Serializable per-player win and match counts, profile picture, social id and LudoMatchCounts.
 */
using System;

[Serializable]
public class PlayerProgressData
{
    public int[] winMatches;
    public int[] totalMatches;
    public string profilePicture = "";
    public string socialId;
    public LudoMatchCounts ludoWinMatches;
}
