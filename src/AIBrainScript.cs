/*
 * Scores and groups rummy hands for the bot and for points shown to players. Card lists are first
 * turned into CardData. GetBestCardsGroup then splits them greedily: same-suit runs first, then
 * one set per rank, then pairs filled out with jokers. CalculateCardPoints labels each group and
 * adds up the points that count. GetHandScore uses the same grouping but adds penalties for
 * missing sequences. GetCardToDiscard and IsCardUseful compare hand scores with one card taken
 * out. Which cards are wild depends on CardsManager's current wild joker, so results change once
 * that card is set.
 */
using System.Collections.Generic;

public static class AIBrainScript
{
    /// <summary>
    /// Result of scoring a grouped hand: the total after the MAX_CARDS_POINT cap, each group's type
    /// in input order, and a count per CardsGroupType indexed by the enum's int value.
    /// </summary>
    public class CardsGroupPoint
    {
        public int totalCardGroupPoint;
        public CardsGroupType[] cardGroupTypes;
        public int[] cardGroupCounts;
    }

    /// <summary>
    /// Entry point for a hand the player has already arranged: the groups are scored as given, and
    /// null cards are dropped.
    /// </summary>
    public static CardsGroupPoint CalculateCardPoints(List<List<Card>> cardGroups)
    {
        return CalculateCardPoints(GetCardsData(cardGroups));
    }

    /// <summary>
    /// Scores a loose hand by letting GetBestCardsGroup arrange it first; the result is the capped
    /// total from CalculateCardPoints.
    /// </summary>
    public static int GetBestCardsPoint(List<Card> cards)
    {
        return CalculateCardPoints(GetBestCardsGroup(GetCardsData(cards))).totalCardGroupPoint;
    }

    /// <summary>
    /// Runs the CardData grouping, then maps each CardData back to the Card it came from by
    /// reference, so the groups hold the caller's own Card objects.
    /// </summary>
    public static List<List<Card>> GetBestCardsGroup(List<Card> cards)
    {
        List<List<CardData>> bestGroups = GetBestCardsGroup(GetCardsData(cards));
        List<List<Card>> cardGroups = new List<List<Card>>();
        for (int i = 0; i < bestGroups.Count; i++)
        {
            List<Card> cardGroup = new List<Card>();
            for (int j = 0; j < bestGroups[i].Count; j++)
            {
                // Find runs at once, so capturing i and j in the lambda is harmless. Each CardData
                // was read from one of these cards, so a match exists.
                cardGroup.Add(cards.Find(card => card.GetCardData() == bestGroups[i][j]));
            }

            cardGroups.Add(cardGroup);
        }

        return cardGroups;
    }

    /// <summary>
    /// Penalty value of one card: printed joker 0, JACK through ACE 10, and other cards their face
    /// value, because TWO is enum 0 (SEVEN = 5 gives 7).
    /// </summary>
    public static int GetCardPoint(CardNumber cardNumber)
    {
        if (cardNumber == CardNumber.JOKER)
        {
            return 0;
        }

        return cardNumber >= CardNumber.JACK ? 10 : (int) cardNumber + 2;
    }

    /// <summary>
    /// Picks the card whose removal leaves the lowest GetHandScore, skipping cardToKeep and every
    /// printed or wild joker. On a tie the card with more face points is dropped: if both choices
    /// leave a score of 20, a KING (10) goes before a FOUR (4).
    /// </summary>
    public static Card GetCardToDiscard(List<Card> cards, Card cardToKeep)
    {
        // The indexes of cardsData match those of cards only when cards has no null entries,
        // because GetCardsData skips nulls.
        List<CardData> cardsData = GetCardsData(cards);
        Card cardToDiscard = null;
        int minPoint = int.MaxValue;
        for (int i = 0; i < cards.Count; i++)
        {
            if (cards[i] == cardToKeep || CardsManager.IsJokerCard(cardsData[i]))
            {
                continue;
            }

            List<CardData> remainingCards = new List<CardData>(cardsData);
            remainingCards.RemoveAt(i);
            int point = GetHandScore(remainingCards);
            // The tie branch reads cardToDiscard, which is already set, because the first eligible
            // card always passes point < int.MaxValue.
            if (point < minPoint || (point == minPoint && GetCardPoint(cardsData[i].cardNumber) > GetCardPoint(cardToDiscard.GetCardData().cardNumber)))
            {
                minPoint = point;
                cardToDiscard = cards[i];
            }
        }

        // If every card was skipped (all jokers, or only the kept card), the last card is
        // returned.
        return cardToDiscard ?? cards[cards.Count - 1];
    }

    /// <summary>
    /// Reports whether taking cardData would improve the hand. It adds the card, tries dropping
    /// each original non-joker card, and returns true as soon as one resulting hand scores below
    /// the current hand.
    /// </summary>
    public static bool IsCardUseful(List<Card> cards, CardData cardData)
    {
        List<CardData> cardsData = GetCardsData(cards);
        int currentPoint = GetHandScore(cardsData);
        cardsData.Add(cardData);
        // The bound Count - 1 keeps the added card, which is last in the list, out of the removal
        // loop, so every trial hand contains it.
        for (int i = 0; i < cardsData.Count - 1; i++)
        {
            if (CardsManager.IsJokerCard(cardsData[i]))
            {
                continue;
            }

            List<CardData> remainingCards = new List<CardData>(cardsData);
            remainingCards.RemoveAt(i);
            if (GetHandScore(remainingCards) < currentPoint)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Classifies one group. Fewer than three cards is always NORMAL. The pure test runs first, so
    /// a run without jokers is never labelled impure.
    /// </summary>
    static CardsGroupType GetCardsGroupType(List<CardData> cards)
    {
        if (cards.Count < 3)
        {
            return CardsGroupType.NORMAL;
        }

        // With jokers not allowed, a wild-joker card still counts by its own rank and suit; only a
        // printed joker makes this test fail.
        if (IsSequence(cards, false))
        {
            return CardsGroupType.PURE_SEQUENCE;
        }

        if (IsSequence(cards, true))
        {
            return CardsGroupType.IMPURE_SEQUENCE;
        }

        // Reached only when both sequence tests failed, so a group made only of jokers is an
        // impure sequence, never a set.
        if (IsSet(cards))
        {
            return CardsGroupType.SET;
        }

        return CardsGroupType.NORMAL;
    }

    /// <summary>
    /// Scores grouped cards by sequence rules. With no pure sequence, every group's points count.
    /// With a pure sequence but fewer than two sequences in all, everything except pure sequences
    /// counts. With at least two sequences, one of them pure, only NORMAL groups count. Jokers add
    /// nothing. Example: a pure run 5H 6H 7H, a set of three 8s, and loose K, 2, 4 make one
    /// sequence, so the set (24) and the loose cards (16) count, giving 40 before the cap.
    /// </summary>
    static CardsGroupPoint CalculateCardPoints(List<List<CardData>> cardGroups)
    {
        // One counter slot per CardsGroupType name, so the array follows the enum's size and is
        // indexed by its int value.
        CardsGroupPoint groupPoint = new CardsGroupPoint
        {
            cardGroupTypes = new CardsGroupType[cardGroups.Count],
            cardGroupCounts = new int[System.Enum.GetNames(typeof(CardsGroupType)).Length]
        };

        for (int i = 0; i < cardGroups.Count; i++)
        {
            groupPoint.cardGroupTypes[i] = GetCardsGroupType(cardGroups[i]);
            groupPoint.cardGroupCounts[(int) groupPoint.cardGroupTypes[i]]++;
        }

        int pureSequenceCount = groupPoint.cardGroupCounts[(int) CardsGroupType.PURE_SEQUENCE];
        int sequenceCount = pureSequenceCount + groupPoint.cardGroupCounts[(int) CardsGroupType.IMPURE_SEQUENCE];
        for (int i = 0; i < cardGroups.Count; i++)
        {
            bool isCountPoints;
            if (pureSequenceCount <= 0)
            {
                isCountPoints = true;
            }
            else if (sequenceCount < 2)
            {
                isCountPoints = groupPoint.cardGroupTypes[i] != CardsGroupType.PURE_SEQUENCE;
            }
            else
            {
                isCountPoints = groupPoint.cardGroupTypes[i] == CardsGroupType.NORMAL;
            }

            if (isCountPoints)
            {
                groupPoint.totalCardGroupPoint += GetCardsPoint(cardGroups[i]);
            }
        }

        if (groupPoint.totalCardGroupPoint > GameConstants.MAX_CARDS_POINT)
        {
            groupPoint.totalCardGroupPoint = GameConstants.MAX_CARDS_POINT;
        }

        return groupPoint;
    }

    /// <summary>
    /// Greedy grouping in a fixed order, not a search of all arrangements. Runs are taken per suit
    /// while wild jokers still count as natural cards. Wild jokers are then pulled out, one set per
    /// rank is taken, and jokers are spent completing the best pairs. Whatever is left, plus unused
    /// jokers, becomes one final group.
    /// </summary>
    static List<List<CardData>> GetBestCardsGroup(List<CardData> cards)
    {
        List<List<CardData>> cardGroups = new List<List<CardData>>();
        List<CardData> remainingCards = new List<CardData>();
        List<CardData> jokers = new List<CardData>();
        for (int i = 0; i < cards.Count; i++)
        {
            // Only printed jokers are split off here; wild jokers stay so they can still take
            // their natural place in a run.
            if (cards[i].cardNumber == CardNumber.JOKER)
            {
                jokers.Add(cards[i]);
            }
            else
            {
                remainingCards.Add(cards[i]);
            }
        }

        for (int icon = 0; icon < (int) CardIcon.JOKER; icon++)
        {
            List<CardData> sequence = GetLongestSequence(remainingCards, (CardIcon) icon);
            // Repeats per suit because one suit can hold two separate runs, e.g. 2H3H4H and
            // 9H10HJH. Each run found is removed before searching again.
            while (sequence.Count >= 3)
            {
                cardGroups.Add(sequence);
                remainingCards.RemoveAll(sequence.Contains);
                sequence = GetLongestSequence(remainingCards, (CardIcon) icon);
            }
        }

        // Walks backwards so RemoveAt does not shift items not yet visited.
        for (int i = remainingCards.Count - 1; i >= 0; i--)
        {
            if (CardsManager.IsJokerCard(remainingCards[i]))
            {
                jokers.Add(remainingCards[i]);
                remainingCards.RemoveAt(i);
            }
        }

        // At most one set per rank: GetSet keeps one card per suit, so a second copy of a card
        // from a two-deck game stays in remainingCards.
        for (int number = 0; number <= (int) CardNumber.ACE; number++)
        {
            List<CardData> set = GetSet(remainingCards, (CardNumber) number);
            if (set.Count >= 3)
            {
                cardGroups.Add(set);
                remainingCards.RemoveAll(set.Contains);
            }
        }

        // Each pass uses at least one joker, because a pair has at most two cards and is filled to
        // three, so the loop ends. It stops early when the best candidate plus all remaining
        // jokers cannot reach three cards.
        while (jokers.Count > 0)
        {
            List<CardData> pair = GetBestPairForJoker(remainingCards, cardGroups);
            if (pair.Count + jokers.Count < 3)
            {
                break;
            }

            remainingCards.RemoveAll(pair.Contains);
            while (pair.Count < 3)
            {
                pair.Add(jokers[0]);
                jokers.RemoveAt(0);
            }

            cardGroups.Add(pair);
        }

        remainingCards.AddRange(jokers);
        // The leftover group is added only when it is non-empty, so a fully melded hand has no
        // NORMAL group.
        if (remainingCards.Count > 0)
        {
            cardGroups.Add(remainingCards);
        }

        return cardGroups;
    }

    /// <summary>
    /// Chooses which loose cards the jokers should complete. A run pair has the same suit and ranks
    /// at most one apart (ace high or low); a set pair has the same rank and different suits. A
    /// pair scores its face points, plus a MAX_CARDS_POINT bonus for run pairs while fewer than two
    /// sequences exist. 9H and JH (ranks 9 and 11) score 19 plus any bonus. With no pair, the
    /// highest-point single card is returned; with no cards, an empty list.
    /// </summary>
    static List<CardData> GetBestPairForJoker(List<CardData> cards, List<List<CardData>> cardGroups)
    {
        int[] cardGroupCounts = CalculateCardPoints(cardGroups).cardGroupCounts;
        bool isSequenceNeeded = cardGroupCounts[(int) CardsGroupType.PURE_SEQUENCE] + cardGroupCounts[(int) CardsGroupType.IMPURE_SEQUENCE] < 2;
        List<CardData> bestPair = new List<CardData>();
        // Starting below any real score means the first qualifying pair, or in the fallback the
        // first card, always replaces it.
        int bestPoint = -1;
        for (int i = 0; i < cards.Count; i++)
        {
            for (int j = i + 1; j < cards.Count; j++)
            {
                List<CardData> pair = new List<CardData> {cards[i], cards[j]};
                // Passing one joker lets IsSequenceRanks accept a single missing rank; two copies
                // of the same card fail both this check and the set check.
                bool isSequencePair = cards[i].cardIcon == cards[j].cardIcon && (IsSequenceRanks(pair, 1, false) || IsSequenceRanks(pair, 1, true));
                bool isSetPair = cards[i].cardNumber == cards[j].cardNumber && cards[i].cardIcon != cards[j].cardIcon;
                if (!isSequencePair && !isSetPair)
                {
                    continue;
                }

                int point = GetCardsPoint(pair) + (isSequencePair && isSequenceNeeded ? GameConstants.MAX_CARDS_POINT : 0);
                if (point > bestPoint)
                {
                    bestPoint = point;
                    bestPair = pair;
                }
            }
        }

        if (bestPair.Count == 0)
        {
            for (int i = 0; i < cards.Count; i++)
            {
                if (GetCardPoint(cards[i].cardNumber) > bestPoint)
                {
                    bestPoint = GetCardPoint(cards[i].cardNumber);
                    bestPair = new List<CardData> {cards[i]};
                }
            }
        }

        return bestPair;
    }

    /// <summary>
    /// Drops null entries, so the result can be shorter than the input.
    /// </summary>
    static List<CardData> GetCardsData(List<Card> cards)
    {
        List<CardData> cardsData = new List<CardData>();
        for (int i = 0; i < cards.Count; i++)
        {
            if (cards[i] != null)
            {
                cardsData.Add(cards[i].GetCardData());
            }
        }

        return cardsData;
    }

    static List<List<CardData>> GetCardsData(List<List<Card>> cardGroups)
    {
        List<List<CardData>> cardsData = new List<List<CardData>>();
        for (int i = 0; i < cardGroups.Count; i++)
        {
            cardsData.Add(GetCardsData(cardGroups[i]));
        }

        return cardsData;
    }

    /// <summary>
    /// Sum of face points, skipping both printed and wild jokers.
    /// </summary>
    static int GetCardsPoint(List<CardData> cards)
    {
        int point = 0;
        for (int i = 0; i < cards.Count; i++)
        {
            if (!CardsManager.IsJokerCard(cards[i]))
            {
                point += GetCardPoint(cards[i].cardNumber);
            }
        }

        return point;
    }

    /// <summary>
    /// Hand value for the bot, where lower is better. It counts only the points of NORMAL groups.
    /// It adds a full MAX_CARDS_POINT when there is no pure sequence and half of it when there are
    /// fewer than two sequences, so a hand with no runs gets both. The result is not capped, so two
    /// hands above the cap still compare by their points.
    /// </summary>
    static int GetHandScore(List<CardData> cards)
    {
        List<List<CardData>> cardGroups = GetBestCardsGroup(cards);
        CardsGroupPoint groupPoint = CalculateCardPoints(cardGroups);
        int score = 0;
        for (int i = 0; i < cardGroups.Count; i++)
        {
            if (groupPoint.cardGroupTypes[i] == CardsGroupType.NORMAL)
            {
                score += GetCardsPoint(cardGroups[i]);
            }
        }

        if (groupPoint.cardGroupCounts[(int) CardsGroupType.PURE_SEQUENCE] <= 0)
        {
            score += GameConstants.MAX_CARDS_POINT;
        }

        if (groupPoint.cardGroupCounts[(int) CardsGroupType.PURE_SEQUENCE] + groupPoint.cardGroupCounts[(int) CardsGroupType.IMPURE_SEQUENCE] < 2)
        {
            score += GameConstants.MAX_CARDS_POINT / 2;
        }

        return score;
    }

    /// <summary>
    /// Finds the longest run in one suit. Cards are placed in slots by rank (TWO = 2 up to ACE =
    /// 14), with the ace also in slot 1 so A-2-3 works. The slots are scanned upward, and a run
    /// restarts at each empty slot. Of two copies of the same card only the later one is kept, and
    /// ties go to the earliest run.
    /// </summary>
    static List<CardData> GetLongestSequence(List<CardData> cards, CardIcon cardIcon)
    {
        CardData[] cardsByRank = new CardData[15];
        for (int i = 0; i < cards.Count; i++)
        {
            if (cards[i].cardIcon == cardIcon)
            {
                // The only caller has already removed printed jokers, so the JOKER rank of 15, one
                // past the array's end, never reaches this line.
                int rank = (int) cards[i].cardNumber + 2;
                cardsByRank[rank] = cards[i];
                if (cards[i].cardNumber == CardNumber.ACE)
                {
                    cardsByRank[1] = cards[i];
                }
            }
        }

        List<CardData> longestSequence = new List<CardData>();
        List<CardData> sequence = new List<CardData>();
        for (int rank = 1; rank < cardsByRank.Length; rank++)
        {
            // The Contains check stops the ace from being used twice: after a full A-2-…-K run,
            // the ace in slot 14 starts a new run instead of extending it.
            if (cardsByRank[rank] == null || sequence.Contains(cardsByRank[rank]))
            {
                sequence = new List<CardData>();
            }

            if (cardsByRank[rank] != null)
            {
                sequence.Add(cardsByRank[rank]);
            }

            if (sequence.Count > longestSequence.Count)
            {
                // Keeps a reference, so later additions to the current run keep longestSequence up
                // to date until a new run starts.
                longestSequence = sequence;
            }
        }

        return longestSequence;
    }

    /// <summary>
    /// Collects cards of the given rank, only the first card of each suit, so at most four.
    /// </summary>
    static List<CardData> GetSet(List<CardData> cards, CardNumber cardNumber)
    {
        List<CardData> set = new List<CardData>();
        for (int i = 0; i < cards.Count; i++)
        {
            if (cards[i].cardNumber == cardNumber && !set.Exists(card => card.cardIcon == cards[i].cardIcon))
            {
                set.Add(cards[i]);
            }
        }

        return set;
    }

    /// <summary>
    /// True when the natural cards share one suit and the jokers can fill the gaps, trying the ace
    /// both high and low.
    /// </summary>
    static bool IsSequence(List<CardData> cards, bool isJokerAllowed)
    {
        List<CardData> naturalCards = new List<CardData>();
        int totalJokers = 0;
        for (int i = 0; i < cards.Count; i++)
        {
            if (isJokerAllowed && CardsManager.IsJokerCard(cards[i]))
            {
                totalJokers++;
            }
            else if (cards[i].cardNumber == CardNumber.JOKER)
            {
                return false;
            }
            else
            {
                naturalCards.Add(cards[i]);
            }
        }

        // An empty or all-joker group passes here, which also keeps IsSequenceRanks from reading
        // the ends of an empty list.
        if (naturalCards.Count == 0)
        {
            return true;
        }

        for (int i = 1; i < naturalCards.Count; i++)
        {
            if (naturalCards[i].cardIcon != naturalCards[0].cardIcon)
            {
                return false;
            }
        }

        return IsSequenceRanks(naturalCards, totalJokers, false) || IsSequenceRanks(naturalCards, totalJokers, true);
    }

    /// <summary>
    /// Requires distinct ranks and enough jokers to fill the gaps, where missing = highest - lowest
    /// + 1 - count. With 5, 6, 8 and one joker, 8 - 5 + 1 - 3 = 1, which passes. Ace-low maps A to
    /// 1, so A, 2, 3 has 0 missing.
    /// </summary>
    static bool IsSequenceRanks(List<CardData> cards, int totalJokers, bool isAceLow)
    {
        List<int> ranks = new List<int>();
        for (int i = 0; i < cards.Count; i++)
        {
            int rank = isAceLow && cards[i].cardNumber == CardNumber.ACE ? 1 : (int) cards[i].cardNumber + 2;
            if (ranks.Contains(rank))
            {
                return false;
            }

            ranks.Add(rank);
        }

        ranks.Sort();
        int missingCards = ranks[ranks.Count - 1] - ranks[0] + 1 - ranks.Count;
        return missingCards <= totalJokers;
    }

    /// <summary>
    /// The natural cards must share a rank and differ pairwise in suit; jokers are ignored and the
    /// group size is not checked here.
    /// </summary>
    static bool IsSet(List<CardData> cards)
    {
        List<CardData> naturalCards = new List<CardData>();
        for (int i = 0; i < cards.Count; i++)
        {
            if (!CardsManager.IsJokerCard(cards[i]))
            {
                naturalCards.Add(cards[i]);
            }
        }

        for (int i = 0; i < naturalCards.Count; i++)
        {
            for (int j = i + 1; j < naturalCards.Count; j++)
            {
                if (naturalCards[i].cardNumber != naturalCards[j].cardNumber || naturalCards[i].cardIcon == naturalCards[j].cardIcon)
                {
                    return false;
                }
            }
        }

        return true;
    }
}
