/*
 * Serializable per-player discard lists plus id of the last discarder.
 */
using System.Collections.Generic;
using System;
[Serializable]
public class DiscardedCardHistoryData
{
    public List<PlayerDiscardedCardHistory> playerDiscardedCardHistory;
    public int lastPlayerId;
}
