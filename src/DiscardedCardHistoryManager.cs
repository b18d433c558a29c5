/*
 * Records what each player discards during a match. Init must run first; it builds one empty list
 * per player from MatchData and sets the last discarder to -1. Each discard adds a copy of the
 * card to the discarder's list and records that player as the last discarder. Taking from the
 * discarded pile sets isDiscarded on the newest entry of the last discarder's list. Awake sets the
 * singleton, and GetDiscardedCardHistoryData returns the live object, not a copy.
 */
using UnityEngine;
public class DiscardedCardHistoryManager : MonoBehaviour
{
    public static DiscardedCardHistoryManager instance;
    [SerializeField]
    private DiscardedCardHistoryData discardedCardHistoryData;

    private void Awake()
    {
        instance = this;
    }

    public DiscardedCardHistoryData GetDiscardedCardHistoryData()
    {
        return discardedCardHistoryData;
    }

    /// <summary>
    /// Searches in order for the first entry with a matching userId. It returns -1 and logs when
    /// none is found.
    /// </summary>
    private int GetPlayerIndex(int playerId)
    {
        for (int i = 0; i < discardedCardHistoryData.playerDiscardedCardHistory.Count; i++)
        {
            if (discardedCardHistoryData.playerDiscardedCardHistory[i].userId == playerId)
            {
                return i;
            }
        }

        Debug.LogError("1 Index out of range exception found.. last player id not found = " + discardedCardHistoryData.lastPlayerId);
        return -1;
    }

    /// <summary>
    /// Reads players[0] to players[numberOfPlayers-1], so players must hold at least that many
    /// entries.
    /// </summary>
    public void Init(MatchData matchData)
    {
        discardedCardHistoryData = new DiscardedCardHistoryData()
        {
            playerDiscardedCardHistory = new System.Collections.Generic.List<PlayerDiscardedCardHistory>()
        };

        for (int i = 0; i < matchData.numberOfPlayers; i++)
        {
            PlayerDiscardedCardHistory playerDiscardedCardHistory = new PlayerDiscardedCardHistory
            {
                userId = matchData.players[i].GetPlayerData().userId,
                cards = new System.Collections.Generic.List<CardData>()
            };
            discardedCardHistoryData.playerDiscardedCardHistory.Add(playerDiscardedCardHistory);
        }
        discardedCardHistoryData.lastPlayerId = -1;
    }

    public void UpdateDiscardedCardHistory(bool isTakeCard, CardType cardType, CardData card, int playerId)
    {
        if (!isTakeCard)
        {
            //Player has discarded this card.
            CardData discardedCardData = new CardData
            {
                cardNumber = card.cardNumber,
                cardIcon = card.cardIcon,
                cardsSprite = card.cardsSprite
            };
            int playerIndex = GetPlayerIndex(playerId);
            if (playerIndex < 0)
            {
                Debug.LogError("2 Index out of range exception found.. last player id not found = " + discardedCardHistoryData.lastPlayerId);
            }
            else
            {
                discardedCardHistoryData.playerDiscardedCardHistory[playerIndex].cards.Add(discardedCardData);
            }
            // The last discarder is recorded even when that player has no list.
            discardedCardHistoryData.lastPlayerId = playerId;
        }
        else
        {
            //Player has taken card from pile.
            if (cardType == CardType.DiscardedCard)
            {
                // A take before any discard has no entry to flag.
                if (discardedCardHistoryData.lastPlayerId < 0)
                {
                    return;
                }

                int lastPlayerIndex = GetPlayerIndex(discardedCardHistoryData.lastPlayerId);
                if (lastPlayerIndex < 0)
                {
                    Debug.LogError("1 Index out of range exception found.. last player id not found = " + discardedCardHistoryData.lastPlayerId);
                    return;
                }

                // For example, player 7 discards K and then Q, and the next player takes from the
                // discarded pile, so Q's entry is flagged. lastPlayerId is not reset, so a second
                // take flags the same entry again.
                if (discardedCardHistoryData.playerDiscardedCardHistory[lastPlayerIndex].cards.Count > 0)
                {
                    discardedCardHistoryData.playerDiscardedCardHistory[lastPlayerIndex].cards[discardedCardHistoryData.playerDiscardedCardHistory[lastPlayerIndex].cards.Count - 1].isDiscarded = true;
                }
            }
        }
    }
}
