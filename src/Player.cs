/*
 * Holds one seated player's hand and table widgets. Init binds the UI children, PickCard, PutCard
 * and RemoveCard change the card list, and SetCardGroupPos lays the hand out in groups with a
 * strip under each. A group is a run of adjacent cards that share a group id. A turn moves from
 * OnTurnStarted (PickCard phase) through PickCard (PutCard phase) to OnTurnCompleted, which resets
 * the phase to NULL. In offline mode the two coroutines play the pick and the discard for
 * non-local players. The drop, out, left, wrong-show and UI flags feed both UpdateStatusMessage
 * and the alive and blocked queries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Set by Init; IsMe compares its userId with the global user id to tell the local player apart
    /// from everyone else.
    /// </summary>
    PlayerData playerData;
    /// <summary>
    /// Turn phase: NULL between turns, PickCard after OnTurnStarted, PutCard after PickCard.
    /// OnTurnCompleted reads it to spot a turn that ended with a card still to discard.
    /// </summary>
    PlayerAction playerAction = PlayerAction.NULL;
    /// <summary>
    /// Hand in display order. Grouping, layering and layout all follow this list's order.
    /// </summary>
    List<Card> cards = new List<Card>();
    /// <summary>
    /// Card most recently added by PickCard. It is cleared by PutCard and ValidateCards, and it is
    /// discarded on the player's behalf if the turn ends in the PutCard phase.
    /// </summary>
    Card lastPickedCard;
    CardType lastPickedCardType = CardType.NULL;
    int points, totalTurnsCount;
    /// <summary>
    /// isUIShown starts true, so a freshly seated player counts as alive and shows no Eliminated
    /// label.
    /// </summary>
    bool isFirstDrop, isMiddleDrop, isLeft, isOut, isWrongShow, isUIShown = true;

    Transform cardAnimationTarget, emojiTransform;
    Text timerText, messageText;
    Image timerBar;
    GameObject dealerMark, chairObject;

    /// <summary>
    /// Must run before any method that touches the UI fields, because every one of them is looked
    /// up here from children of playerUI. A missing child makes the Find or GetComponent chain
    /// throw.
    /// </summary>
    public void Init(PlayerData data, Transform playerUI, int playerPoints, bool isDealer, string profileUrl)
    {
        playerData = data;
        points = playerPoints;
        playerUI.gameObject.SetActive(true);
        cardAnimationTarget = playerUI.Find("CardAnimationTarget");
        emojiTransform = playerUI.Find("Emoji");
        timerText = playerUI.Find("Number").GetComponent<Text>();
        timerBar = playerUI.Find("Timer/Bar").GetComponent<Image>();
        messageText = playerUI.Find("Message").GetComponent<Text>();
        dealerMark = playerUI.Find("Dealer").gameObject;

        // The label shows userName and userId joined with nothing between them.
        playerUI.Find("Name").GetComponent<Text>().text = playerData.userName + "" + playerData.userId;
        emojiTransform.gameObject.SetActive(false);
        timerText.text = "";
        timerBar.fillAmount = 0;
        // These two calls come last because they read dealerMark and messageText, which are
        // assigned above.
        ToggleDealerMark(isDealer);
        UpdateStatusMessage();
    }

    public Transform GetCardSpawnTransform()
    {
        return cardAnimationTarget;
    }

    public Vector3 GetCardPos()
    {
        return cardAnimationTarget.position;
    }

    public List<Card> GetCards()
    {
        return cards;
    }

    /// <summary>
    /// Splits the hand into runs of adjacent cards that share a group id, so equal ids that are not
    /// next to each other become separate groups. For example, ids 0,0,1,0 give
    /// [[c0,c1],[c2],[c3]]. An empty hand gives an empty list.
    /// </summary>
    public List<List<Card>> GetAllCardsGroup()
    {
        List<List<Card>> cardGroups = new List<List<Card>>();
        for (int i = 0; i < cards.Count; i++)
        {
            if (i == 0 || cards[i].GetGroupId() != cards[i - 1].GetGroupId())
            {
                cardGroups.Add(new List<Card>());
            }

            cardGroups[cardGroups.Count - 1].Add(cards[i]);
        }

        return cardGroups;
    }

    /// <summary>
    /// AIBrainScript scores the whole hand; WaitAndPutBotCard treats a score of zero or less as a
    /// finished hand.
    /// </summary>
    public int GetBestCardCalculatedPoint()
    {
        return AIBrainScript.GetBestCardsPoint(cards);
    }

    public Transform GetEmojiTransform()
    {
        return emojiTransform;
    }

    /// <summary>
    /// One above the top card under ResetCardLayer's numbering of 1 to Count, so a newly added card
    /// draws over the rest of the hand.
    /// </summary>
    public int GetNextCardLayer()
    {
        return cards.Count + 1;
    }

    public PlayerAction GetPlayerAction()
    {
        return playerAction;
    }

    public PlayerData GetPlayerData()
    {
        return playerData;
    }

    public int GetSelectedCardCount()
    {
        int totalSelectedCards = 0;
        for (int i = 0; i < cards.Count; i++)
        {
            if (cards[i].IsSelected())
            {
                totalSelectedCards++;
            }
        }

        return totalSelectedCards;
    }

    public Image GetTimerBar()
    {
        return timerBar;
    }

    public Text GetTimerText()
    {
        return timerText;
    }

    public int GetTotalTurnsCount()
    {
        return totalTurnsCount;
    }

    public void InsertCard(Card card, int index)
    {
        cards.Insert(index, card);
    }

    /// <summary>
    /// A dropped player is still alive here, though IsUserBlock reports them as blocked.
    /// </summary>
    public bool IsUserAlive()
    {
        return isUIShown && !isOut && !isLeft;
    }

    public bool IsUserBlock()
    {
        return isFirstDrop || isMiddleDrop || isOut || isLeft;
    }

    public bool IsWrongShow()
    {
        return isWrongShow;
    }

    /// <summary>
    /// If isCardPut is false while the phase is still PutCard, the turn ended after a pick but
    /// before a discard. The last picked card is then discarded for the player: the local player
    /// reports it to InGameManager, and any other player discards it through WaitAndPutBotCard.
    /// </summary>
    public void OnTurnCompleted(bool isCardPut, bool isSubmited)
    {
        if (!isCardPut && playerAction == PlayerAction.PutCard)
        {
            if (IsMe())
            {
                InGameManager.instance.OnPlayerActionCompleted(PlayerAction.PutCard, CardType.DiscardedCard, lastPickedCard);
                return;
            }

            // Stops a pending WaitAndPlayBotTurn so it cannot discard a second time after this
            // forced discard.
            StopAllCoroutines();
            StartCoroutine(WaitAndPutBotCard(lastPickedCard));
            return;
        }

        StopAllCoroutines();
        playerAction = PlayerAction.NULL;
        // Offline turns advance locally here, but a submitted hand does not pass the turn on.
        if (GlobalGameManager.instance.GetGameMode() == GameMode.OFFLINE && !isSubmited)
        {
            InGameManager.instance.SwitchTurn(playerData.userId);
        }
    }

    public void OnTurnStarted()
    {
        // Counted at every turn start. WaitAndPlayBotTurn lets a bot take a card from the discard
        // pile while a joker is on it only while this count is at most 1.
        totalTurnsCount++;
        playerAction = PlayerAction.PickCard;
        if (IsMe())
        {
            DragHandller.instance.SetPlayerAction(PlayerAction.PickCard);
            InGameManager.instance.ToggleCardGlowEffect(true);
        }
        else if (GlobalGameManager.instance.GetGameMode() == GameMode.OFFLINE)
        {
            StartCoroutine(WaitAndPlayBotTurn());
        }
    }

    public void PickCard(Card card, CardType cardType)
    {
        // Gives the new card one more than the highest group id in the hand, so it forms its own
        // group after the rest. For example, ids 0,2,3 give 4, and an empty hand gives 0.
        int groupId = 0;
        for (int i = 0; i < cards.Count; i++)
        {
            groupId = Mathf.Max(groupId, cards[i].GetGroupId() + 1);
        }

        card.SetGroupId(groupId);
        cards.Add(card);
        lastPickedCard = card;
        lastPickedCardType = cardType;
        playerAction = PlayerAction.PutCard;
        if (IsMe())
        {
            // Joker icons are refreshed only in the local player's hand.
            UnlockJokerCards();
        }
    }

    public void PutCard(Card card)
    {
        // The card leaves the list before SubmitCard is called on it. Clearing lastPickedCard
        // stops ValidateCards from later removing a card that has already left the hand.
        RemoveCard(card);
        card.SubmitCard();
        lastPickedCard = null;
    }

    /// <summary>
    /// Returns false when the card is not in the hand.
    /// </summary>
    public bool RemoveCard(Card card)
    {
        return cards.Remove(card);
    }

    /// <summary>
    /// Each card's layer is its index plus one, so later cards draw above earlier ones.
    /// </summary>
    public void ResetCardLayer()
    {
        for (int i = 0; i < cards.Count; i++)
        {
            cards[i].SetLayer(i + 1);
        }
    }

    public void ResetTurn()
    {
        playerAction = PlayerAction.NULL;
        timerText.text = "";
        timerBar.fillAmount = 0;
    }

    public void SetCardGroupPos(bool isAnimate)
    {
        // Old strips are destroyed first, because one new strip is spawned per group below.
        CardsManager.DestroyAllCardStrip();
        List<List<Card>> cardGroups = GetAllCardsGroup();
        AIBrainScript.CardsGroupPoint groupPoint = AIBrainScript.CalculateCardPoints(cardGroups);
        // The sum of pure and impure sequences goes to every strip's group message.
        int totalSequenceCount = groupPoint.cardGroupCounts[(int) CardsGroupType.PURE_SEQUENCE] +
                                 groupPoint.cardGroupCounts[(int) CardsGroupType.IMPURE_SEQUENCE];
        float cardDistance = GameConstants.DISTANCE_BETWEEN_CARDS * GameConstants.CARD_GROUP_SCALE_FACTOR;
        float groupDistance = GameConstants.DISTANCE_BETWEEN_CARDS_GROUP * GameConstants.CARD_GROUP_SCALE_FACTOR;
        Vector3 cardPos = GetCardPos();
        // Moves the start left by half the row width so the hand is centred on the anchor. Cards
        // inside a group are cardDistance apart and groups are groupDistance apart. For example,
        // 13 cards in 4 groups span 9 × cardDistance + 3 × groupDistance.
        cardPos.x -= ((cards.Count - cardGroups.Count) * cardDistance + (cardGroups.Count - 1) * groupDistance) / 2;

        for (int i = 0; i < cardGroups.Count; i++)
        {
            float leftCardPos = cardPos.x;
            for (int j = 0; j < cardGroups[i].Count; j++)
            {
                Vector3 targetPos = cardPos;
                if (cardGroups[i][j].IsSelected())
                {
                    // Selected cards are raised by SELECTED_CARD_UPWARD_POS.
                    targetPos.y += GameConstants.SELECTED_CARD_UPWARD_POS;
                }

                cardGroups[i][j].Move(targetPos, isAnimate ? GameConstants.CARD_MOVE_ANIMATION_DURATION : 0f);

                // No card step is added after a group's last card; the gap to the next group is
                // added once the group is done.
                if (j < cardGroups[i].Count - 1)
                {
                    cardPos.x += cardDistance;
                }
            }

            CardStrip cardStrip = CardsManager.SpawnCardStrip(InGameManager.instance.allCardsParent);
            // The strip is centred between the group's first and last card, DISTANCE_BETWEEN_CARDS
            // below them, and is one cardDistance wider than their span, so a single-card group
            // gets a width of cardDistance.
            cardStrip.SetStrip(new Vector3((leftCardPos + cardPos.x) / 2, cardPos.y - GameConstants.DISTANCE_BETWEEN_CARDS, cardPos.z),
                cardPos.x - leftCardPos + cardDistance, leftCardPos, cardPos.x, groupPoint.cardGroupTypes[i]);
            cardStrip.SetGroupMessage(groupPoint.cardGroupCounts, totalSequenceCount);
            cardPos.x += groupDistance;
        }
    }

    /// <summary>
    /// Builds a new list from the non-null cards, so the caller's list is not kept. Cards are
    /// sorted by cardIcon and then by cardNumber, and each card takes its icon value as its group
    /// id, so cards with the same icon end up adjacent in one group.
    /// </summary>
    public void SetCards(List<Card> playerCards)
    {
        cards = new List<Card>();
        for (int i = 0; i < playerCards.Count; i++)
        {
            if (playerCards[i] != null)
            {
                cards.Add(playerCards[i]);
            }
        }

        cards.Sort((a, b) => a.GetCardData().cardIcon != b.GetCardData().cardIcon
            ? a.GetCardData().cardIcon.CompareTo(b.GetCardData().cardIcon)
            : a.GetCardData().cardNumber.CompareTo(b.GetCardData().cardNumber));
        for (int i = 0; i < cards.Count; i++)
        {
            cards[i].SetGroupId((int) cards[i].GetCardData().cardIcon);
        }
    }

    public void SetChairObject(GameObject chair)
    {
        chairObject = chair;
    }

    public void SetEmoji(Sprite emojiSprite)
    {
        emojiTransform.GetComponent<Image>().sprite = emojiSprite;
        emojiTransform.gameObject.SetActive(true);
        // Cancelling first restarts the 2 s hide timer, so each new emoji stays up for its full
        // time.
        CancelInvoke("HideEmoji");
        Invoke("HideEmoji", 2f);
    }

    public void ShowInititalCardTurnAnimation(bool isShowAnimation)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            cards[i].ShowCardPicture(false);
        }

        ResetCardLayer();
        if (isShowAnimation)
        {
            SetCardGroupPos(true);
        }
    }

    public void ToggleDealerMark(bool isShow)
    {
        dealerMark.SetActive(isShow);
    }

    public void ToggleDrop(bool isFirst, bool isMiddle)
    {
        isFirstDrop = isFirst;
        isMiddleDrop = isMiddle;
        UpdateStatusMessage();
    }

    /// <summary>
    /// Every card is unselected and ShowCardPicture receives isFold. Folding removes the strips;
    /// unfolding lays the hand out again with animation.
    /// </summary>
    public void ToggleFoldCard(bool isFold)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            cards[i].UnSelectCard(false, false);
            cards[i].ShowCardPicture(isFold);
        }

        if (isFold)
        {
            CardsManager.DestroyAllCardStrip();
        }
        else
        {
            SetCardGroupPos(true);
        }
    }

    public void TogglePlayerLeft(bool isPlayerLeft)
    {
        isLeft = isPlayerLeft;
        UpdateStatusMessage();
    }

    public void TogglePlayerOut(bool isPlayerOut)
    {
        isOut = isPlayerOut;
        UpdateStatusMessage();
    }

    public void ToggleUI(bool isShow, int playerPoints)
    {
        isUIShown = isShow;
        // Stored for the Eliminated label that UpdateStatusMessage builds.
        points = playerPoints;
        // Hides the timer bar's parent object together with the chair.
        timerBar.transform.parent.gameObject.SetActive(isShow);
        if (chairObject != null)
        {
            chairObject.SetActive(isShow);
        }

        UpdateStatusMessage();
    }

    public void ToggleWrongShow(bool isShow)
    {
        isWrongShow = isShow;
        UpdateStatusMessage();
    }

    public void UnlockJokerCards()
    {
        for (int i = 0; i < cards.Count; i++)
        {
            cards[i].ToggleJokerIcon(CardsManager.IsJokerCard(cards[i].GetCardData()));
        }
    }

    /// <summary>
    /// When a pick has taken the hand above CARDS_COUNT_FOR_PLAYERS, the picked card is removed and
    /// destroyed, drag input is set back to NULL, and the hand is relayered and laid out again.
    /// </summary>
    public void ValidateCards()
    {
        if (cards.Count > GameConstants.CARDS_COUNT_FOR_PLAYERS && lastPickedCard != null)
        {
            RemoveCard(lastPickedCard);
            Destroy(lastPickedCard.gameObject);
            lastPickedCard = null;
            DragHandller.instance.SetPlayerAction(PlayerAction.NULL);
            ResetCardLayer();
            SetCardGroupPos(true);
        }
    }

    void HideEmoji()
    {
        emojiTransform.gameObject.SetActive(false);
    }

    bool IsMe()
    {
        return playerData.userId == GlobalGameManager.USER_ID;
    }

    /// <summary>
    /// The first true state wins, in this order: eliminated, left, out, wrong show, first drop,
    /// middle drop. If none applies, the label is empty.
    /// </summary>
    void UpdateStatusMessage()
    {
        string message = "";
        if (!isUIShown)
        {
            message = "Eliminated (" + points + ")";
        }
        else if (isLeft)
        {
            message = "Left";
        }
        else if (isOut)
        {
            message = "Out";
        }
        else if (isWrongShow)
        {
            message = "Wrong Show";
        }
        else if (isFirstDrop)
        {
            message = "First Drop";
        }
        else if (isMiddleDrop)
        {
            message = "Middle Drop";
        }

        messageText.text = message;
    }

    /// <summary>
    /// Offline bot turn: waits a random 1.5 to 3 s, picks a card, waits 1 s, then discards.
    /// </summary>
    IEnumerator WaitAndPlayBotTurn()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(1.5f, 3f));
        CardData discardedCard = CardsManager.GetDiscardedCardObject();
        CardType cardType = CardType.Stack;
        // The bot takes the discarded card only if one exists, AIBrainScript finds it useful for
        // the hand, and either this is the bot's first turn or no joker is on the discard pile.
        // Otherwise it draws from the stack.
        if (discardedCard != null && (GetTotalTurnsCount() <= 1 || !CardsManager.IsJokerOnDiscardedCard()) &&
            AIBrainScript.IsCardUseful(cards, discardedCard))
        {
            cardType = CardType.DiscardedCard;
        }

        CardData cardData = CardsManager.GetCardFrom(cardType);
        InGameManager.instance.ShowOpponentCardAnimation(playerData.userId, cardType, cardData, discardedCard, true);
        // The drawn card is spawned under allCardsParent and goes through PickCard, which records
        // both the card and its source.
        PickCard(CardsManager.SpawnCard(InGameManager.instance.cardsPrefab, null, cardData, InGameManager.instance.allCardsParent, 0, false, false), cardType);

        yield return new WaitForSeconds(1f);
        // The picked card is passed to the discard choice only when it came from the discard pile;
        // otherwise null is passed.
        StartCoroutine(WaitAndPutBotCard(AIBrainScript.GetCardToDiscard(cards, lastPickedCardType == CardType.DiscardedCard ? lastPickedCard : null)));
    }

    /// <summary>
    /// Removes and destroys the card. If the hand then scores zero or less, it is a finish: the
    /// timer stops, the finish animation plays, and the turn completes as submitted, so no offline
    /// turn switch follows. Otherwise the discard animation plays and the turn completes normally
    /// 0.4 s later.
    /// </summary>
    IEnumerator WaitAndPutBotCard(Card card)
    {
        // The card data is read before the card object is destroyed, because both animations below
        // need it.
        CardData cardData = card.GetCardData();
        PutCard(card);
        Destroy(card.gameObject);
        if (AIBrainScript.GetBestCardsPoint(cards) <= 0)
        {
            Timer.instance.ToggleTimer(false, 0, null, null, null);
            CardData discardedCard = CardsManager.GetDiscardedCardObject();
            InGameManager.instance.ShowOpponentCardAnimation(playerData.userId, CardType.FinishCard, cardData, discardedCard, false, discardedCard);
            OnTurnCompleted(true, true);
            yield break;
        }

        InGameManager.instance.ShowOpponentCardAnimation(playerData.userId, CardType.DiscardedCard, null, cardData, false, cardData);
        yield return new WaitForSeconds(0.4f);
        OnTurnCompleted(true, false);
    }
}
