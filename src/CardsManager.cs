/*
 * Keeps the deck, discard pile and wild joker as static state shared by the whole match, and
 * spawns card objects and the dealing animation. Offline games build, shuffle and draw from a real
 * deck here. Online games receive the stack card and discards through SetCardStack and
 * SetDiscardedCard, and GetCardFrom returns what was set. The discard pile is the visible top
 * card, the card under it, and a list of older cards, so taking the top card reveals the one
 * beneath. Init resets all of this before a new game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardsManager : MonoBehaviour
{
    public static CardsManager instance;

    public Color secondBoardAnimationColor = new Color(1f, 0.85f, 0.3f);
    public Color[] colors = { new Color(0.2f, 0.6f, 1f), new Color(0.2f, 0.8f, 0.3f), new Color(1f, 0.8f, 0.2f), new Color(0.9f, 0.25f, 0.2f) };
    public GameObject cardStripPrefab;

    /// <summary>
    /// Offline draw pile; the last element is the top card.
    /// </summary>
    static List<CardData> cardsDeck = new List<CardData>();
    /// <summary>
    /// Offline discards older than oldDiscardedCard; they are shuffled back into the deck when it
    /// runs out.
    /// </summary>
    static List<CardData> discardedCards = new List<CardData>();
    static List<CardStrip> cardStrips = new List<CardStrip>();
    /// <summary>
    /// discardedCard is the visible top of the pile and oldDiscardedCard the card under it;
    /// stackCard is used only online.
    /// </summary>
    static CardData stackCard, discardedCard, oldDiscardedCard, wildJokerCard;
    /// <summary>
    /// Cached after the first load; Init clears it, so the next call reloads it with the card back
    /// index then in use.
    /// </summary>
    static Sprite cardBackSideSprite;

    /// <summary>
    /// The static helpers that instantiate prefabs or start coroutines go through instance, so this
    /// must have run first.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }

    public static void Init()
    {
        cardsDeck.Clear();
        discardedCards.Clear();
        stackCard = null;
        discardedCard = null;
        oldDiscardedCard = null;
        wildJokerCard = null;
        cardBackSideSprite = null;
        DestroyAllCardStrip();
    }

    /// <summary>
    /// Offline only: once the draw pile is empty, the older discards are shuffled back in. The top
    /// discard and the one under it are not in discardedCards, so they stay on the table.
    /// </summary>
    public static void CheckAvailableCardsInDeck()
    {
        if (GlobalGameManager.instance.GetGameMode() != GameMode.OFFLINE || cardsDeck.Count > 0)
        {
            return;
        }

        cardsDeck.AddRange(discardedCards);
        discardedCards.Clear();
        ShuffleCards(cardsDeck);
    }

    public static CardStrip SpawnCardStrip(Transform parent)
    {
        CardStrip cardStrip = Instantiate(instance.cardStripPrefab, parent).GetComponent<CardStrip>();
        cardStrips.Add(cardStrip);
        return cardStrip;
    }

    public static void DestroyAllCardStrip()
    {
        for (int i = 0; i < cardStrips.Count; i++)
        {
            // Skips strips already destroyed elsewhere, which Unity's null check reports as null.
            if (cardStrips[i] != null)
            {
                Destroy(cardStrips[i].gameObject);
            }
        }

        cardStrips.Clear();
        CardStrip.totalPureSequenceCount = 0;
        CardStrip.totalImpureSequenceCount = 0;
    }

    public static Sprite GetCardBackSideSprite()
    {
        if (cardBackSideSprite == null)
        {
            cardBackSideSprite = Resources.Load<Sprite>("CardBacks/" + GlobalGameManager.instance.GetCardBackIndex());
        }

        return cardBackSideSprite;
    }

    /// <summary>
    /// The top discard is only read here, not removed; TakeOutDiscardedCard removes it. Offline
    /// stack draws pop the deck's last card and need a non-empty deck, which
    /// CheckAvailableCardsInDeck keeps filled.
    /// </summary>
    public static CardData GetCardFrom(CardType cardType)
    {
        if (cardType == CardType.DiscardedCard)
        {
            return discardedCard;
        }

        if (GlobalGameManager.instance.GetGameMode() != GameMode.OFFLINE)
        {
            return stackCard;
        }

        CardData cardData = cardsDeck[cardsDeck.Count - 1];
        cardsDeck.RemoveAt(cardsDeck.Count - 1);
        return cardData;
    }

    /// <summary>
    /// Accepts server codes or enum names. The digits 1–4 map to CLUB, DIAMOND, HEART and SPADE in
    /// that order; otherwise the first letter decides, e.g. " hearts " gives HEART. Unknown input
    /// is logged and returns JOKER.
    /// </summary>
    public static CardIcon GetCardIcon(string cardType)
    {
        string type = cardType.Trim().ToUpper();
        int number;
        if (int.TryParse(type, out number) && number >= 1 && number <= 4)
        {
            return (CardIcon) (number - 1);
        }

        if (type.Contains("JOKER"))
        {
            return CardIcon.JOKER;
        }

        if (type.StartsWith("C"))
        {
            return CardIcon.CLUB;
        }

        if (type.StartsWith("D"))
        {
            return CardIcon.DIAMOND;
        }

        if (type.StartsWith("H"))
        {
            return CardIcon.HEART;
        }

        if (type.StartsWith("S"))
        {
            return CardIcon.SPADE;
        }

        Debug.LogError("Unknown card type found = " + cardType);
        return CardIcon.JOKER;
    }

    /// <summary>
    /// Accepts digits (1 or 14 = ACE, 2–13 by value, e.g. 10 gives TEN), the letters A, K, Q and J,
    /// any text containing JOKER, or an enum name like those CreateCardData writes. Unknown input
    /// is logged and returns JOKER, which IsJokerCard then treats as a joker.
    /// </summary>
    public static CardNumber GetCardNumber(string cardTitle)
    {
        string title = cardTitle.Trim().ToUpper();
        int number;
        if (int.TryParse(title, out number))
        {
            if (number == 1 || number == 14)
            {
                return CardNumber.ACE;
            }

            if (number >= 2 && number <= 13)
            {
                return (CardNumber) (number - 2);
            }
        }

        switch (title)
        {
            case "A":
                return CardNumber.ACE;
            case "K":
                return CardNumber.KING;
            case "Q":
                return CardNumber.QUEEN;
            case "J":
                return CardNumber.JACK;
        }

        if (title.Contains("JOKER"))
        {
            return CardNumber.JOKER;
        }

        CardNumber cardNumber;
        if (Enum.TryParse(title, out cardNumber))
        {
            return cardNumber;
        }

        Debug.LogError("Unknown card title found = " + cardTitle);
        return CardNumber.JOKER;
    }

    /// <summary>
    /// The sprite path is Cards/&lt;front index&gt;/&lt;SUIT&gt;_&lt;RANK&gt;, e.g. HEART_TEN;
    /// every printed joker shares the JOKER sprite.
    /// </summary>
    public static Sprite GetCardSprite(CardData cardData)
    {
        string spriteName = cardData.cardNumber == CardNumber.JOKER ? "JOKER" : cardData.cardIcon + "_" + cardData.cardNumber;
        return Resources.Load<Sprite>("Cards/" + GlobalGameManager.instance.GetCardFrontIndex() + "/" + spriteName);
    }

    /// <summary>
    /// Shuffling the 13 ranks and taking the first totalCards gives distinct ranks, so the toss
    /// cannot tie; totalCards must not exceed 13. The sprites are ordered highest rank first, and
    /// each gets a random real suit.
    /// </summary>
    public static Sprite[] GetCardSpriteForOfflineTossAnimation(int totalCards)
    {
        List<int> numbers = new List<int>();
        for (int i = 0; i <= (int) CardNumber.ACE; i++)
        {
            numbers.Add(i);
        }

        ShuffleCards(numbers);
        numbers = numbers.GetRange(0, totalCards);
        numbers.Sort();
        numbers.Reverse();

        Sprite[] sprites = new Sprite[totalCards];
        for (int i = 0; i < totalCards; i++)
        {
            sprites[i] = GetCardSprite(new CardData
            {
                cardNumber = (CardNumber) numbers[i],
                cardIcon = (CardIcon) UnityEngine.Random.Range(0, (int) CardIcon.JOKER)
            });
        }

        return sprites;
    }

    public static CardData GetDiscardedCardObject()
    {
        return discardedCard;
    }

    public static CardData GetWildJokerCard()
    {
        return wildJokerCard;
    }

    /// <summary>
    /// Offline setup. It uses one deck of 52 cards plus one printed joker for up to two players,
    /// and two such decks for more. Ids run from 0 in build order, and after the shuffle cardIndex
    /// is set to each card's position. The wild joker is drawn first. Each player in turn then gets
    /// CARDS_COUNT_FOR_PLAYERS face-down cards; player 0 is the local user and the rest are bots.
    /// Relies on Init having emptied the deck.
    /// </summary>
    public static void InitializeOfflineGame(int totalPlayers, Action<List<AllPlayersCard>, int> onCardsDistributed)
    {
        int cardId = 0;
        int totalDecks = totalPlayers > 2 ? 2 : 1;
        for (int deck = 0; deck < totalDecks; deck++)
        {
            for (int icon = 0; icon < (int) CardIcon.JOKER; icon++)
            {
                for (int number = 0; number <= (int) CardNumber.ACE; number++)
                {
                    cardsDeck.Add(CreateCardData(cardId++, (CardNumber) number, (CardIcon) icon));
                }
            }

            cardsDeck.Add(CreateCardData(cardId++, CardNumber.JOKER, CardIcon.JOKER));
        }

        ShuffleCards(cardsDeck);
        for (int i = 0; i < cardsDeck.Count; i++)
        {
            cardsDeck[i].cardIndex = i;
            cardsDeck[i].serverCardObject.cardIndex = i;
        }

        // Drawn from the top of the shuffled deck, so it leaves the draw pile.
        SetWildJokerCard(GetCardFrom(CardType.Stack));

        string[] botsName = InGameManager.instance.GetBotsName(totalPlayers - 1);
        List<AllPlayersCard> playersCard = new List<AllPlayersCard>();
        for (int i = 0; i < totalPlayers; i++)
        {
            AllPlayersCard playerCard = new AllPlayersCard
            {
                cardData = new List<Card>(),
                playerData = new PlayerData
                {
                    userId = GlobalGameManager.USER_ID + i,
                    userName = i == 0 ? GlobalGameManager.instance.GetPlayerPersonalDetails().userName : botsName[i - 1]
                },
                profileUrl = ""
            };

            for (int j = 0; j < GameConstants.CARDS_COUNT_FOR_PLAYERS; j++)
            {
                // Layer j + 1 makes each later card draw over the one before it.
                playerCard.cardData.Add(SpawnCard(InGameManager.instance.cardsPrefab, InGameManager.instance.cardsAnimationStartPos,
                    GetCardFrom(CardType.Stack), InGameManager.instance.allCardsParent, j + 1, false));
            }

            playersCard.Add(playerCard);
        }

        // The starting player is picked at random from the dealt players.
        onCardsDistributed(playersCard, playersCard[UnityEngine.Random.Range(0, totalPlayers)].playerData.userId);
    }

    /// <summary>
    /// A card is a joker if it is printed, or if it has the wild joker's rank in any suit; with 7S
    /// as the wild card, every seven is a joker. A printed joker as the wild card makes aces wild.
    /// Before a wild card is set, only printed jokers count.
    /// </summary>
    public static bool IsJokerCard(CardData cardData)
    {
        if (cardData.cardNumber == CardNumber.JOKER)
        {
            return true;
        }

        if (wildJokerCard == null)
        {
            return false;
        }

        CardNumber jokerNumber = wildJokerCard.cardNumber == CardNumber.JOKER ? CardNumber.ACE : wildJokerCard.cardNumber;
        return cardData.cardNumber == jokerNumber;
    }

    public static bool IsJokerOnDiscardedCard()
    {
        return discardedCard != null && IsJokerCard(discardedCard);
    }

    public static void SetCardStack(CardData cardData)
    {
        stackCard = cardData;
        InGameManager.instance.GetTableCards(CardType.Stack).GetComponent<SpriteRenderer>().sprite = GetCardBackSideSprite();
    }

    /// <summary>
    /// Offline, a new discard shifts the pile down: after A, then B, then C, the top is C, the card
    /// under it is B, and discardedCards holds A. Setting the same card again only refreshes the
    /// sprite. Online, the card beneath comes from SetOldDiscardedCard.
    /// </summary>
    public static void SetDiscardedCard(CardData cardData)
    {
        if (cardData != discardedCard)
        {
            if (GlobalGameManager.instance.GetGameMode() == GameMode.OFFLINE && discardedCard != null)
            {
                if (oldDiscardedCard != null)
                {
                    discardedCards.Add(oldDiscardedCard);
                }

                oldDiscardedCard = discardedCard;
            }

            discardedCard = cardData;
        }

        ShowDiscardedCard();
    }

    public static void SetOldDiscardedCard(CardData cardData)
    {
        oldDiscardedCard = cardData;
    }

    /// <summary>
    /// The wild card is shown on the last table card slot.
    /// </summary>
    public static void SetWildJokerCard(CardData cardData)
    {
        wildJokerCard = cardData;
        GameObject[] tableCards = InGameManager.instance.tableCards;
        tableCards[tableCards.Length - 1].GetComponent<SpriteRenderer>().sprite = cardData.cardsSprite;
    }

    /// <summary>
    /// Runs on the instance, because coroutines need a MonoBehaviour to start them.
    /// </summary>
    public static void ShowCardAnimation(AllPlayersCard[] playersCard, int playerIdWhosTurn, Action<int, bool> onAnimationEnded)
    {
        instance.StartCoroutine(WaitAndShowCardAnimation(playersCard, playerIdWhosTurn, onAnimationEnded));
    }

    /// <summary>
    /// Builds a card from server strings. cardId, cardIndex and cardValue must be integers, or
    /// int.Parse throws; rank and suit are parsed from the title and type strings.
    /// </summary>
    public static Card SpawnCard(string cardId, string cardIndex, string cardTitle, string cardType, string cardValue,
        GameObject cardPrefab, Transform startPos, Transform parent, int layer, bool isShowCard, bool isActive)
    {
        CardData cardData = new CardData
        {
            serverCardObject = new ServerCardObject
            {
                cardId = int.Parse(cardId),
                cardIndex = int.Parse(cardIndex),
                cardTitle = cardTitle,
                cardType = cardType,
                cardValue = int.Parse(cardValue)
            }
        };
        cardData.cardId = cardData.serverCardObject.cardId;
        cardData.cardIndex = cardData.serverCardObject.cardIndex;
        cardData.cardNumber = GetCardNumber(cardTitle);
        cardData.cardIcon = GetCardIcon(cardType);
        cardData.cardsSprite = GetCardSprite(cardData);
        return SpawnCard(cardPrefab, startPos, cardData, parent, layer, isShowCard, isActive);
    }

    /// <summary>
    /// startPos is optional; without it, the card keeps the prefab's position under parent.
    /// </summary>
    public static Card SpawnCard(GameObject cardPrefab, Transform startPos, CardData cardData, Transform parent, int layer,
        bool isShowCard, bool isActive = true)
    {
        Card card = Instantiate(cardPrefab, parent).GetComponent<Card>();
        if (startPos != null)
        {
            card.transform.position = startPos.position;
        }

        // Init must come before SetLayer, because Init caches the SpriteRenderer that SetLayer
        // writes to.
        card.Init(cardData, isShowCard);
        card.SetLayer(layer);
        card.gameObject.SetActive(isActive);
        return card;
    }

    /// <summary>
    /// Undoes the last discard shift: the card beneath becomes the top, and offline the newest
    /// older discard moves up under it. Continuing the SetDiscardedCard example, taking C leaves B
    /// on top with A beneath.
    /// </summary>
    public static void TakeOutDiscardedCard()
    {
        discardedCard = oldDiscardedCard;
        oldDiscardedCard = null;
        if (GlobalGameManager.instance.GetGameMode() == GameMode.OFFLINE && discardedCards.Count > 0)
        {
            oldDiscardedCard = discardedCards[discardedCards.Count - 1];
            discardedCards.RemoveAt(discardedCards.Count - 1);
        }

        ShowDiscardedCard();
    }

    /// <summary>
    /// Offline card whose server fields mirror the enum names and point value, so GetCardNumber and
    /// GetCardIcon can parse them back; cardIndex is set after the shuffle.
    /// </summary>
    static CardData CreateCardData(int cardId, CardNumber cardNumber, CardIcon cardIcon)
    {
        CardData cardData = new CardData
        {
            cardId = cardId,
            cardNumber = cardNumber,
            cardIcon = cardIcon,
            serverCardObject = new ServerCardObject
            {
                cardId = cardId,
                cardTitle = cardNumber.ToString(),
                cardType = cardIcon.ToString(),
                cardValue = AIBrainScript.GetCardPoint(cardNumber)
            }
        };
        cardData.cardsSprite = GetCardSprite(cardData);
        return cardData;
    }

    static void ShowDiscardedCard()
    {
        InGameManager.instance.GetTableCards(CardType.DiscardedCard).GetComponent<SpriteRenderer>().sprite =
            discardedCard == null ? null : discardedCard.cardsSprite;
    }

    /// <summary>
    /// Fisher–Yates shuffle in place; Random.Range's int upper bound is exclusive, so j falls in
    /// 0..i.
    /// </summary>
    static void ShuffleCards<T>(List<T> cards)
    {
        for (int i = cards.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T temp = cards[i];
            cards[i] = cards[j];
            cards[j] = temp;
        }
    }

    /// <summary>
    /// Deals round-robin on screen. For each card slot, every player's card moves to that player's
    /// target over 0.2 s, with 0.05 s between cards. After a 0.3 s pause, all opponents' cards are
    /// hidden, leaving only the local player's, and the callback receives the starting player.
    /// </summary>
    static IEnumerator WaitAndShowCardAnimation(AllPlayersCard[] playersCard, int playerIdWhosTurn, Action<int, bool> onAnimationEnded)
    {
        for (int j = 0; j < GameConstants.CARDS_COUNT_FOR_PLAYERS; j++)
        {
            for (int i = 0; i < playersCard.Length; i++)
            {
                // Skips players who have fewer cards or an empty slot.
                if (j < playersCard[i].cardData.Count && playersCard[i].cardData[j] != null)
                {
                    playersCard[i].cardData[j].Move(playersCard[i].cardTargetPos, 0.2f);
                    yield return new WaitForSeconds(0.05f);
                }
            }
        }

        yield return new WaitForSeconds(0.3f);
        for (int i = 0; i < playersCard.Length; i++)
        {
            if (playersCard[i].playerData.userId != GlobalGameManager.USER_ID)
            {
                for (int j = 0; j < playersCard[i].cardData.Count; j++)
                {
                    if (playersCard[i].cardData[j] != null)
                    {
                        playersCard[i].cardData[j].gameObject.SetActive(false);
                    }
                }
            }
        }

        onAnimationEnded(playerIdWhosTurn, true);
    }
}
