/*
 * Runs one card table on the client as a scene-wide singleton. It turns JSON payloads into player
 * objects, seat UI, deal and toss animations, turn changes and pile updates, and it turns the
 * local player's pick, discard, drop and show actions into animations plus socket requests. An
 * online round flows OnPlayerDataFound → ParsePlayerData → Init → SpawnPlayers → SetPlayerCards →
 * OnCardAnimationEnded → WaitForCardTurnAnimation, after which OnNextTurnDataFound drives each
 * turn through SwitchTurn; offline, Start asks CardsManager to build the game and Init plays a
 * local toss before spawning, while turns advance on a local timer. Shared state is matchData
 * (players in seat order, local player first), onlinePlayersTurnOrder (user ids in server order),
 * CurrentTurn, myPlayerObject and a set of round flags. FlushGameData tears a round down, and
 * Start must run before any highlight or glow toggle because it caches those objects from
 * tableCards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = System.Object;

/// <summary>
/// Most On...Found handlers take a raw JSON string and read fields by fixed keys with
/// JsonMapper.ToObject and int.Parse, so a missing key or a non-numeric value throws instead of
/// being skipped.
/// </summary>
public class InGameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake with no check, so if a second copy of this component wakes it replaces the
    /// first as the instance other scripts reach.
    /// </summary>
    public static InGameManager instance;

    /// <summary>
    /// Indexed by player count minus two, so the layout for two players is element 0; for example a
    /// room of 4 players instantiates UiTablePrefab[2].
    /// </summary>
    public GameObject[] UiTablePrefab;
    public GameObject[] secondTableUiPrefabs;
    GameObject[] chairPrefabs;
    public GameObject playerPrefab;
    public GameObject cardsPrefab;
    public GameObject userBlockPopUp;
    public GameObject tossCardPrefab;
    public GameObject cardsDeck;
    public GameObject TestGameObject;
    public Transform boardParent;
    public Transform tableCardsParent;
    public Transform cardsAnimationStartPos;
    public Transform allCardsParent;
    /// <summary>
    /// Indexed by (int)CardType through GetTableCards and the card animations; Start takes the
    /// stack glow from element 0, the discard highlight and glow from element 1 and the finish
    /// highlight from element 2, and WaitForCardTurnAnimation uses the last element as the wild
    /// joker slot.
    /// </summary>
    public GameObject[] tableCards;
    public Transform AllCardsTransformInGame;

    /// <summary>
    /// Created fresh in Init and set to null in FlushGameData; SpawnPlayers fills its players list.
    /// GetActivePlayers, SwitchTurn, UpdateDealerMark, GetNextPlayersId and OnClickOnPlayer
    /// dereference it directly, so they may only run after Init has created it.
    /// </summary>
    [SerializeField] MatchData matchData;

    public Transform NewBoard;
    public GameObject Plauyer;
    public Transform[] AllPlayersTransform;

    /// <summary>
    /// User ids in the order the server lists them, rebuilt on every OnPlayerDataFound; the
    /// server's currentTurnIndex is a position in this list, and GetPreviousPlayerId walks it
    /// backwards.
    /// </summary>
    [SerializeField] List<int> onlinePlayersTurnOrder = new List<int>();

    /// <summary>
    /// User id of the player whose turn it is, written by SwitchTurn and WaitForCardTurnAnimation
    /// and read by OnTurnTimeEnded and CalculateCardPointsForSubmission.
    /// </summary>
    [SerializeField]int CurrentTurn;
   /// <summary>
   /// Moves to LOADING_GAME in Init, to GAME_RUNNING in WaitForCardTurnAnimation or on a mid-game
   /// OnPlayerDataFound, and to CARD_SUBMISSION when the local player confirms a show.
   /// </summary>
   [SerializeField] InGameState inGameState = InGameState.NULL;
    Player myPlayerObject;
     /// <summary>
     /// Both set together by OnCardSubmited and only handed back through their getters.
     /// </summary>
     Sprite[] submitedCardsSprite;
     int submitedCardsPoint;
     GameObject discardedCardHighLight, finishCardHighLight, discardedCardGlow, stackCardGlow;
   /// <summary>
   /// isCardDataSubmited stops OnCardSubmitCountDownFound from reopening the send-card screen once
   /// cards are sent; isUserOut is mirrored by Init into ToggleUserBlock; isMeSubmitedFirstCard
   /// marks that the local player confirmed a show; isTossAnimationShowed lets OnTossDataFound run
   /// the toss once per round and is cleared by Init and FlushGameData.
   /// </summary>
   [SerializeField] bool isCardDataSubmited, isUserOut, isMeSubmitedFirstCard, isTossAnimationShowed;
    /// <summary>
    /// Keeps the last toss payload passed to WaitAndShowTossAnimation.
    /// </summary>
    JsonData playerDealerOrder;

    /// <summary>
    /// Read from PlayerPrefsData in Start; the value 1 recolours the pile glows with CardsManager's
    /// second board colour.
    /// </summary>
    int selectedTableIndex;
    /// <summary>
    /// OnNextMatchCountDownFound resets the table for another match at game end only when this and
    /// isRestartMatch are both true; otherwise it returns to the main menu.
    /// </summary>
    public bool isClickedOnRematched;

    /// <summary>
    /// Set by OnRematchDetailsFound from the number of entries in the rematch payload.
    /// </summary>
    public bool isRestartMatch;

    private void Awake()
    {
        instance = this;
    }

    public SpriteRenderer dealerImage;
    public Sprite[] dealerSprites;
    /// <summary>
    /// Set by OnClickOnPlayer just before the Emoji screen opens, so that screen can learn which
    /// player is the receiver.
    /// </summary>
    public int emojiRecieverID;
    public GameObject emojiObject;
    public Transform emojiLayer;
    /// <summary>
    /// Replaced in Start by every sprite under Resources/Emojis; GetEmojiFromName matches against
    /// these sprite names.
    /// </summary>
    public Sprite[] emojiSprites;
    /// <summary>
    /// Flattens the local player's card groups into one server card list and one sprite array in
    /// group order, records each group's size, scores the groups, adjusts the point by whose turn
    /// it is and whether a show was made, and tags the result. With isSendToServer true it records
    /// the submission and sends all cards; with false it only returns the data, which is how
    /// WaitAndShowCardAnimations attaches the current score to a discard request.
    /// </summary>
    public SendCardData CalculateCardPointsForSubmission(bool isSendDropEvent, bool isSendToServer = true)
    {
        // Default result: an empty tag and MAX_CARDS_POINT, returned untouched if any group is
        // null, so a broken group never reaches the server.
        SendCardData submitedData = new SendCardData {cardGroup = new ResultStatus {result = ""}, point = GameConstants.MAX_CARDS_POINT};
        List<ServerCardObject> submitedCards = new List<ServerCardObject>();
        // Sized by the player's total card count; the nested loop below fills one slot per card,
        // walking groups in order.
        Sprite[] spriteArray = new Sprite[GetMyPlayerObject().GetCards().Count];
        int index = 0;
        List<List<Card>> cards = GetMyPlayerObject().GetAllCardsGroup();

        // One entry per group holding its size, for example groups of 3, 4, 3 and 3 cards give
        // [3,4,3,3], which lets the receiver cut the flat cards array back into groups.
        int[] cardsGroupCounts = new int[cards.Count];

        for (var i = 0; i < cards.Count; i++)
        {
            if (cards[i] == null)
            {
                Debug.LogError("Null Reference Exeption cannot submit card one of group is null index = " + i);
                return submitedData;
            }
            cardsGroupCounts[i] = cards[i].Count;
            for (int j = 0; j < cards[i].Count; j++)
            {
                submitedCards.Add(cards[i][j].GetCardData().serverCardObject);

                spriteArray[index] = cards[i][j].GetCardData().cardsSprite;
                index++;
            }
        }

        // The total group point that AIBrainScript.CalculateCardPoints returns for these groups
        // becomes the starting score.
        submitedData.point = AIBrainScript.CalculateCardPoints(cards).totalCardGroupPoint;
        // When it is the local player's turn, any positive total is raised to MAX_CARDS_POINT and
        // zero stays zero; on someone else's turn a total of zero or less becomes 2 outside
        // offline mode, e.g. a total of 0 while an opponent is showing is sent as 2.
        if (GetCurrentTurn() == GlobalGameManager.USER_ID)
        {
            if (submitedData.point > 0)
            {
                submitedData.point = GameConstants.MAX_CARDS_POINT;
            }
        }
        else
        {
            if (submitedData.point <= 0)
            {
                if (GlobalGameManager.instance.GetGameMode() != GameMode.OFFLINE)
                {
                    submitedData.point = 2;
                }
            }
        }
       

        // After the local player confirmed a show, a positive score tags the result "wrongShow";
        // the "drop" tag is only applied when no show was made.
        if (IsMeShowedFirstCard())
        {
            if (submitedData.point > 0)
            {
                submitedData.cardGroup.result = "wrongShow";
            }
        }
        else
        {
            if (isSendDropEvent)
            {
                submitedData.cardGroup.result = "drop";
            }
        }

        submitedData.cards = submitedCards.ToArray();
        submitedData.cardGroup.groups = cardsGroupCounts;
       
        // Not sending clears the tag so the caller gets just cards, group sizes and point, and
        // nothing is recorded locally; sending first stores sprites and point through
        // OnCardSubmited, which also sets isCardDataSubmited, then sends everything to the socket.
        if (!isSendToServer)
        {
            submitedData.cardGroup.result = "";
        }
        else
        {
            OnCardSubmited(spriteArray, submitedData.point);
            SocketController.instance.SendAllCards(submitedData, isSendDropEvent);
        }
        
        return submitedData;
    }

    /// <summary>
    /// True only online, with the block pop-up hidden and the local player's action still PickCard;
    /// WaitAndShowCardAnimations switches that action to PutCard as soon as a card is picked, so
    /// drop is refused after picking. Offline it always returns false.
    /// </summary>
    public bool CanUseDropHere()
    {
        if (IsUserBlockPopUpActive())
        {
            Debug.LogError("Block PopUp active cannot use drop button here..");
            return false;
        }
        if (GlobalGameManager.instance.GetGameMode() != GameMode.OFFLINE)
        {
            // GetPlayerObject logs its own error when no player matches, so this branch only adds
            // a second log.
            Player myPlayer = GetPlayerObject(GlobalGameManager.USER_ID);
            if (myPlayer != null)
            {
                if (myPlayer.GetPlayerAction() == PlayerAction.PickCard)
                {
                    return true;
                }

                return false;
            }
            else
            {
                Debug.LogError("Null reference exception found plyer is null..");
            }
        }

        return false;
    }

    /// <summary>
    /// With isResetData true the socket stays open in WaitingForOpponent, overlay screens are
    /// destroyed and dragging is re-enabled, which is the path used when the next match starts at
    /// the same table; with false the connection is reset, the path used before leaving the table.
    /// Both paths destroy every player and spawned card and null matchData.
    /// </summary>
    public void FlushGameData(bool isResetData = false)
    {
        cardsDeck.SetActive(false);
        InGameUiManager.instance.ShowTableMessage("");
        isTossAnimationShowed = false;
        if (isResetData)
        {
            SocketController.instance.SetSocketState(SocketState.WaitingForOpponent);
        }
        else
        {
            if (SocketController.instance == null)
            {
                Debug.LogError(
                    "Null Reference Exception found SocketController.instance is null in InGameManager.FlushGameData ");
            }
            else
            {
                SocketController.instance.ResetConnection(false);
            }
        }
        
        if (matchData == null)
        {
            Debug.LogError("Null Reference Exception in FlushGameData GameData is null ");
        }
        else
        {
            if (matchData.players == null)
            {
                Debug.LogError("Null Reference Exception in FlushGameData players list in GameData is null ");
            }
            else
            {
                for (int i = 0; i < matchData.players.Count; i++)
                {
                    // Each player's GameObject is destroyed before matchData is nulled, so until
                    // the next Init every GetPlayerObject call returns null.
                    Destroy(matchData.players[i].gameObject);
                }
            }

            matchData = null;
        }

        // Starts at child 1, so the first child of allCardsParent survives every flush while every
        // other spawned card is destroyed.
        for (int i = 1; i < allCardsParent.childCount; i++)
        {
            Destroy(allCardsParent.GetChild(i).gameObject);
        }

        cardsAnimationStartPos.gameObject.SetActive(false);
        tableCardsParent.gameObject.SetActive(false);
        ToggleCardSubmissionBool(false);
        // Card strips are cleared through CardsManager alongside the card objects.
        CardsManager.DestroyAllCardStrip();
        for (int i = 0; i < tableCards.Length; i++)
        {
            tableCards[i].SetActive(false);
        }

        allCardsParent.gameObject.SetActive(true);
        if (isResetData)
        {
            SocketController.instance.SetSocketState(SocketState.WaitingForOpponent);
            InGameUiManager.instance.DestroyOldScreen(UIScreenLayers.LAYER_2, false);
            InGameUiManager.instance.DestroyOldScreen(UIScreenLayers.LAYER_3, false);
            InGameUiManager.instance.DestroyOldScreen(InGameScreens.OpenCardHistory, false);
            // These calls touch no destroyed player: isHideAll true makes ToggleCardHighLight skip
            // the player lookup, and ToggleUserBlock(false) only reads the player when showing.
            ToggleCardGlowEffect(false);
            ToggleCardHighLight(false, CardType.DiscardedCard, true);
            ToggleUserBlock(false);
            DragHandller.instance.ToggleDragging(true);
        }

        // Cleared last so the next round's submit countdown can open the send-card screen again.
        isCardDataSubmited = false;
    }


    /// <summary>
    /// Counts players who are neither marked wrong-show nor blocked; it reads matchData.players
    /// directly, so it needs a spawned round.
    /// </summary>
    public int GetActivePlayers()
    {
        int totalActivePlayers = 0;
        for (int i = 0; i < matchData.players.Count; i++)
        {
            if (matchData.players[i].IsWrongShow() == false && matchData.players[i].IsUserBlock() == false)
            {
                totalActivePlayers++;
            }
        }

        return totalActivePlayers;
    }

    /// <summary>
    /// Collects only direct children of the transform, not deeper descendants.
    /// </summary>
    public List<GameObject> GetAllChildren(Transform go)
    {
        List<GameObject> list = new List<GameObject>();
	
        foreach (Transform child in go.transform)
        {
            list.Add(child.gameObject);
        }
        return list;
    }

    /// <summary>
    /// Loads a JSON array of names from Resources/Files/BotsName, picks a random start and takes
    /// consecutive names, wrapping to the front. Example: 5 names, start 3, 4 names needed gives
    /// indices 3, 4, 0, 1; asking for more names than the file holds repeats names.
    /// </summary>
    public string[] GetBotsName(int totalNamesRequire)
    {
        string[] arrName = new string[totalNamesRequire];
        JsonData jsonBotNames = JsonMapper.ToObject((Resources.Load("Files/BotsName") as TextAsset).text);
        int totalIndex = jsonBotNames.Count;
        int randomNumber = UnityEngine.Random.Range(0, totalIndex);

        for (int i = 0; i < totalNamesRequire; i++)
        {
            arrName[i] = jsonBotNames[randomNumber].ToString();
            randomNumber++;
            if (randomNumber >= totalIndex)
            {
                randomNumber = 0;
            }
        }

        return arrName;
    }

    public InGameState GetCurrentInGameState()
    {
        return inGameState;
    }

    public int GetCurrentTurn()
    {
        return CurrentTurn;
    }

    /// <summary>
    /// Linear search by sprite name; returns null when nothing matches, and SendEmojiObject then
    /// assigns that null sprite to the flying image.
    /// </summary>
    Sprite GetEmojiFromName(string name)
    {
        for (int i = 0; i < emojiSprites.Length; i++)
        {
            if (emojiSprites[i].name == name)
            {
                return emojiSprites[i];
            }
        }

        return null;
    }

    public MatchData GetMatchDetals()
    {
        return matchData;
    }

    public Player GetMyPlayerObject()
    {
        return myPlayerObject;
    }

    /// <summary>
    /// Finds the seat index of the given id in matchData.players and returns the id in the next
    /// seat, wrapping to seat 0. Example: seats [A,B,C] with C passed gives index 2 → 3 → 0 → A. An
    /// unknown id leaves index 0, so seat 1 is returned. Only offline SwitchTurn calls it.
    /// </summary>
    int GetNextPlayersId(int playerIdWhosTurn)
    {
       int index = 0;
       for (int i = 0; i < matchData.players.Count; i++)
        {
            if (matchData.players[i].GetPlayerData().userId == playerIdWhosTurn)
            {
                index = i;
                break;
            }
        }

        index++;
        if (index >= matchData.players.Count)
        {
            index = 0;
        }

        return matchData.players[index].GetPlayerData().userId;
    }

    /// <summary>
    /// Returns onlinePlayersTurnOrder[index] for a position inside the list and -1 with a log for
    /// any other index, including negatives.
    /// </summary>
    int GetPlayerIdFromPlayerOrder(int index)
    {
        for (int i = 0; i < onlinePlayersTurnOrder.Count; i++)
        {
            if (index == i)
            {
                return onlinePlayersTurnOrder[i];
            }
        }

        Debug.LogError("Player Turn Id Not Found from index = " + index);
        return -1;
    }
    /// <summary>
    /// Linear lookup by userId; returns null and logs when matchData or its players list is missing
    /// or no player matches.
    /// </summary>
    public Player GetPlayerObject(int id)
    {
        if (matchData != null)
        {
            if (matchData.players != null)
            {
                for (int i = 0; i < matchData.players.Count; i++)
                {
                    if (matchData.players[i].GetPlayerData().userId == id)
                    {
                        return matchData.players[i];
                    }
                }
            }
        }

       Debug.LogError("Null Reference Exception in GetPlayerObject InGAmeuiManager ");
        return null;
    }

    /// <summary>
    /// Same lookup as the userId overload but matched on the player's socket id.
    /// </summary>
    public Player GetPlayerObject(string socketId)
    {
        if (matchData != null)
        {
            if (matchData.players != null)
            {
                for (int i = 0; i < matchData.players.Count; i++)
                {
                    if (matchData.players[i].GetPlayerData().socketId == socketId)
                    {
                        return matchData.players[i];
                    }
                }
            }
        }

        Debug.LogError("Null Reference Exception in GetPlayerObject player object is null ");
        return null;
    }

    /// <summary>
    /// Takes a user id (despite the parameter name) and returns the id listed before it in
    /// onlinePlayersTurnOrder, wrapping to the last entry. Example: order [10,20,30] with 10 passed
    /// gives position 0 → -1 → 2 → 30. Returns -1 when the id is not in the list.
    /// OnNextTurnDataFound uses it to find who made a discard.
    /// </summary>
    int GetPreviousPlayerId(int index)
    {
        if (!onlinePlayersTurnOrder.Contains(index))
        {
            return -1;
        }
        for (int i = 0; i < onlinePlayersTurnOrder.Count; i++)
        {
            if (index == onlinePlayersTurnOrder[i])
            {
                index = i;
                break;
            }
        }

        index--;
        if (index < 0)
        {
            index = onlinePlayersTurnOrder.Count - 1;
        }

        return GetPlayerIdFromPlayerOrder(index);
    }

    /// <summary>
    /// Reads myPlayerObject directly, so it requires SpawnPlayers to have set the local player.
    /// </summary>
    public float GetSelectedCardPosY()
    {
        return GetMyPlayerObject().GetCardPos().y;
    }

    public int GetSubmitedCardsPoint()
    {
        return submitedCardsPoint;
    }

    public Sprite[] GetSubmitedCardsSprite()
    {
        return submitedCardsSprite;
    }

    /// <summary>
    /// Maps a CardType straight to its tableCards slot; CardType.NULL is rejected with a log and
    /// null.
    /// </summary>
    public GameObject GetTableCards(CardType cardType)
    {
        if (cardType != CardType.NULL)
        {
            return tableCards[(int) cardType];
        }
        else
        {
            Debug.LogError("Index Out of range exception table card not found = " + cardType);
        }

        return null;
     }

    public void HideCardActionPopUps()
    {
        InGameUiManager.instance.DestroyOldScreen(UIScreenLayers.LAYER_2, false);
    }

    /// <summary>
    /// Only deactivates board children; ShowPlayerData and SpawnPlayers destroy and rebuild them.
    /// </summary>
    public void HidePlayerUI()
    {
        for (int i = 0; i < boardParent.childCount; i++)
        { 
            boardParent.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Starts a round from per-player card data and the id whose turn comes first. Online,
    /// ParsePlayerData calls it; offline, it is the callback Start hands to
    /// CardsManager.InitializeOfflineGame. It resets table UI, requests a coin refresh, creates a
    /// fresh MatchData, then online spawns players at once while offline runs the toss coroutine,
    /// which spawns afterwards.
    /// </summary>
    public void Init(List<AllPlayersCard> playersInGame, int playerIdWhosTurn)
    {
        cardsDeck.SetActive(false);
        isTossAnimationShowed = false;
        InGameUiManager.instance.ShowTableMessage("");
        DragHandller.instance.SetPlayerAction(PlayerAction.NULL);
        // UpdateCoins re-sends the login request; its reply arrives in the Login branch of
        // OnServerResponseFound, which refreshes wallet values.
        UpdateCoins();
        InGameUiManager.instance.ToggleDropButton(GlobalGameManager.instance.GetRoomDetails().isDropAvailable);
        if (GlobalGameManager.instance.GetGameMode() == GameMode.OFFLINE)
        {
            InGameUiManager.instance.ToggleScreen(InGameScreens.SocketMessage, false);
        }

        tableCardsParent.gameObject.SetActive(true);
        allCardsParent.gameObject.SetActive(true);
        ToggleCardSubmissionBool(false);

        matchData = new MatchData();
        matchData.numberOfPlayers = playersInGame.Count;

        if (GlobalGameManager.instance.GetGameMode() == GameMode.OFFLINE)
        {
            // Offline only: the discarded pile starts from a card taken from the stack.
            CardsManager.SetDiscardedCard(CardsManager.GetCardFrom(CardType.Stack));
        }

        if (GlobalGameManager.instance.GetGameMode() != GameMode.OFFLINE)
        {
            // ReArangeOnlinePlayersList rotates the list so the local player is first, and
            // SpawnPlayers sets myPlayerObject, which the next line reads; the call must stay
            // before that check.
            SpawnPlayers(ReArangeOnlinePlayersList(playersInGame), playerIdWhosTurn);
            // For a living local player the block pop-up is shown or hidden to match isUserOut,
            // which OnPlayerDataFound set before this round was parsed.
            if (GetMyPlayerObject().IsUserAlive())
            {
                if (isUserOut == false)
                {
                    ToggleUserBlock(false);
                }
                else
                {
                    ToggleUserBlock(true);
                }
            }
        }
        else
        {
            // Offline uses the same rotation, but spawning waits for the toss animation to finish
            // inside the coroutine.
            StartCoroutine(WaitAndShowOfflineTossAnimation(ReArangeOnlinePlayersList(playersInGame), playerIdWhosTurn));
        }
        InGameUiManager.instance.DestroyOldScreen(InGameScreens.SocketMessage, false);
        ToggleCardHighLight(false, CardType.DiscardedCard, true);
        SetInGameState(InGameState.LOADING_GAME);
        // Dragging stays off here; WaitForCardTurnAnimation turns it back on after its final wait
        // unless the block pop-up is active.
        DragHandller.instance.ToggleDragging(false);
        InGameUiManager.instance.ShowTableId(Utility.GetRoomId(SocketController.instance.GetTableId(),true),false);

        // Reports the current table id for this user; the reply only reaches the logging branch of
        // OnServerResponseFound.
        UpdateSessionTableData sessionTableData = new UpdateSessionTableData()
        {
            lastGameTableId = new string[]{SocketController.instance.GetTableId()},
            userId = GlobalGameManager.USER_ID.ToString()
        };

        WebServices.instance.SendRequest(RequestType.UpdateSessionTables,JsonMapper.ToJson(sessionTableData),true,true,OnServerResponseFound);
    }

    public bool IsMeShowedFirstCard()
    {
        return isMeSubmitedFirstCard;
    }

    public bool IsUserBlock()
    {
        return isUserOut;
    }

    /// <summary>
    /// Uses activeInHierarchy, so an active pop-up under a hidden parent still counts as not shown;
    /// a missing pop-up reference returns false with a log.
    /// </summary>
    public bool IsUserBlockPopUpActive()
    {
        if (userBlockPopUp != null)
        {
            return (userBlockPopUp.activeInHierarchy);
        }

        Debug.LogError("Null Reference Exception found userBlockPopUp is null in IsUserBlockPopUpActive.InGameManager");
        return false;
    }

    /// <summary>
    /// Called by name through Invoke from WaitAndLeaveTable after its delay.
    /// </summary>
    void LeaveTable()
    {
        InGameUiManager.instance.ToggleScreen(InGameScreens.Loading);
        GlobalGameManager.instance.LoadScene(GameScenes.MainMenu);
    }

    /// <summary>
    /// Same nearest-card search as OnCardDragComplete, but it returns the nearest card and leaves
    /// the hand untouched when that card equals previousNearestCard, so calling it again with its
    /// last result only reorders cards when the nearest card changes.
    /// </summary>
    public Card MakeSpaceForCard(Card card, Vector2 cardInitialPos, int cardInitialLayer,Card previousNearestCard)
    {
        if (card == null)
        {
            Debug.LogError("Null Reference exception found card is null");
            return null;
        }

        int index = -1;

        List<Card> cardsList = GetMyPlayerObject().GetCards();

        // The threshold is the dragged card's distance from where it started; only cards closer
        // than that count. Example: dragged 2 units from its start, a card 1.5 units away
        // qualifies while one 3 units away does not.
        float minDistance = Vector2.Distance(card.gameObject.transform.position, cardInitialPos);

        Card nearestCard = null;
        // Saved so the group id can be restored if the nearest card turns out to be unchanged.
        int currentCardGroup = card.GetGroupId();

        for (int i = 0; i < cardsList.Count; i++)
        {
            // Clears the spacing flag on every card, the dragged one included, before searching.
            cardsList[i].ToggleCardSpace(false);
            if (card != cardsList[i])
            {
                float distance = Vector2.Distance(card.gameObject.transform.position, cardsList[i].gameObject.transform.position);
                if (distance < minDistance)
                {
                    index = i;
                    minDistance = distance;
                    // The group id is overwritten for each closer candidate, so after the loop it
                    // holds the nearest card's group.
                    card.SetGroupId(cardsList[i].GetGroupId());
                    nearestCard = cardsList[i];
                    
                }
            }
        }

        // Unchanged nearest card: the group id changed during the scan is put back and the hand is
        // not reordered.
        if (previousNearestCard != null && nearestCard != null)
        {
            if(previousNearestCard == nearestCard)
            {
                card.SetGroupId(currentCardGroup);
                return nearestCard;
            }
        }

        // No card was closer than the start point, so the card animates back and its layer is
        // restored.
        if (index < 0 || index >= cardsList.Count)
        {
            card.Move(cardInitialPos, GameConstants.CARD_MOVE_ANIMATION_DURATION);
            card.SetLayer(cardInitialLayer);
        }
        else
        {
            // Removal happens before insertion at the index found in the full list. Example: hand
            // [a,b,c,d], a dragged next to c (index 2) gives [b,c,a,d], after c; d dragged next to
            // b (index 1) gives [a,d,b,c], before b.
            if (!GetMyPlayerObject().RemoveCard(card))
            {
                Debug.LogError("Unable to remove card in InGameManager.OnCardDragComplete ");
            }

            GetMyPlayerObject().InsertCard(card, index);
            GetMyPlayerObject().ResetCardLayer();
            GetMyPlayerObject().SetCardGroupPos(true);
        }

        return nearestCard;
    }

    /// <summary>
    /// Scoring is deferred to a coroutine because it waits for the wild joker to be known.
    /// </summary>
    public void OnBotDataFound(string serverResponse)
    {
        StartCoroutine(WaitAndCalculateBotPoints(serverResponse));
    }

    /// <summary>
    /// Passed as the completion callback to CardsManager.ShowCardAnimation, and called directly by
    /// SetPlayerCards when the deal animation is skipped.
    /// </summary>
    public void OnCardAnimationEnded(int playerIdWhosTurn, bool isShowCardAnimation)
    {
        StartCoroutine(WaitForCardTurnAnimation(playerIdWhosTurn, isShowCardAnimation));
    }

    /// <summary>
    /// On release, finds the nearest other card closer than the start point and moves the dropped
    /// card to that card's position in the hand, or sends it back to its start when none qualifies;
    /// there is no previous-nearest check here.
    /// </summary>
    public void OnCardDragComplete(Card card, Vector2 cardInitialPos, int cardInitialLayer)
    {
        if (card == null)
        {
            Debug.LogError("Null Reference exception found card is null");
            return;
        }

        int index = -1;

        List<Card> cardsList = GetMyPlayerObject().GetCards();

        float minDistance = Vector2.Distance(card.gameObject.transform.position, cardInitialPos);

        for (int i = 0; i < cardsList.Count; i++)
        {
            cardsList[i].ToggleCardSpace(false);
            if (card != cardsList[i])
            {
                float distance = Vector2.Distance(card.gameObject.transform.position,
                    cardsList[i].gameObject.transform.position);
                if (distance < minDistance)
                {
                    index = i;
                    minDistance = distance;
                    card.SetGroupId(cardsList[i].GetGroupId());

                }
            }
        }

        if (index < 0 || index >= cardsList.Count)
        {
            card.Move(cardInitialPos, GameConstants.CARD_MOVE_ANIMATION_DURATION);
            card.SetLayer(cardInitialLayer);
        }
        else
        {

            if (!GetMyPlayerObject().RemoveCard(card))
            {
                Debug.LogError("Unable to remove card in InGameManager.OnCardDragComplete ");
            }

            GetMyPlayerObject().InsertCard(card, index);
            GetMyPlayerObject().ResetCardLayer();
            GetMyPlayerObject().SetCardGroupPos(false);
        }
    }

    /// <summary>
    /// The first array element is the remaining seconds. If the send-card screen is already open
    /// and its manager exists, only its timer updates; otherwise the screen opens, hiding the table
    /// cards, unless this player's cards were already submitted.
    /// </summary>
    public void OnCardSubmitCountDownFound(string serverResponse)
    {
        JsonData dataArray = JsonMapper.ToObject(serverResponse);
        if (InGameUiManager.instance.IsScreenActive(InGameScreens.SendCard) && CardSubmissionManager.instance != null)
        {
            CardSubmissionManager.instance.ShowRemainingTime(int.Parse(dataArray[0].ToString()));
        }
        else
        {
            if (isCardDataSubmited == false)
            {
                tableCardsParent.gameObject.SetActive(false);
                InGameUiManager.instance.ToggleScreen(InGameScreens.SendCard);
            }
        }
    }

    /// <summary>
    /// Records what the local player submitted and sets isCardDataSubmited, which keeps the
    /// countdown from reopening the send-card screen.
    /// </summary>
    public void OnCardSubmited(Sprite[] sprites,int calculatedPoint)
    {
        submitedCardsSprite = sprites;
        submitedCardsPoint = calculatedPoint;
        isCardDataSubmited = true;
    }

    /// <summary>
    /// Passes discarded-card history straight to the history screen, dropping it with a log when
    /// that screen is not loaded.
    /// </summary>
    public void OnDiscardedCardDataFound(string serverResponse)
    {
        if (OpenCardHistoryUIManager.instance == null)
        {
            Debug.LogError("Null reference exception found OpenCardHistoryUiManager is null..");
            return;
        }
        OpenCardHistoryUIManager.instance.OnServerResponseFound(serverResponse);
    }

    /// <summary>
    /// playerIndex indexes matchData.players, where seat 0 is always the local player after
    /// rotation.
    /// </summary>
    public void OnClickOnPlayer(int playerIndex)
    {
        emojiRecieverID = matchData.players[playerIndex].GetPlayerData().userId;
        InGameUiManager.instance.ToggleScreen(InGameScreens.Emoji);
    }

    /// <summary>
    /// Blocks the local player, folds their cards and announces "drop" through the chat channel;
    /// online it also submits the hand with the drop tag, which sends all cards to the server.
    /// </summary>
    public void OnDrop()
    {
        ToggleUserBlock(true);
        InGameUiManager.instance.ToggleDropButton(false);
        DragHandller.instance.ToggleDragging(false);
        GetMyPlayerObject().ToggleFoldCard(true);
        SocketController.instance.SendChatMessage(GlobalGameManager.USER_ID, "drop", "");
        if (GlobalGameManager.instance.GetGameMode() != GameMode.OFFLINE)
        {
            CalculateCardPointsForSubmission(true);
        }
    }

    /// <summary>
    /// Closes the connection and shows the message; its confirm action quits the application.
    /// </summary>
    public void OnFoceLeftResponseFound()
    {
        SocketController.instance.ResetConnection(false);
        InGameUiManager.instance.ShowMessage("Another session is running with same account", () =>
        {
            Application.Quit();
        });
    }

    /// <summary>
    /// Shows the first array element as the seconds left while waiting for opponents.
    /// </summary>
    public void OnMatchCountDownChanged(string serverResponse)
    {
        JsonData dataArray = JsonMapper.ToObject(serverResponse);
        InGameUiManager.instance.ShowTableMessage("Waiting For Opponent: " + dataArray[0].ToString());
    }

    /// <summary>
    /// Between matches (game not over and player not out of the pool) the time is shown and at zero
    /// the table is reset in place. At game end the time is shown and at zero the table resets only
    /// when both rematch flags are true; otherwise the table id is cleared, the round flushed with
    /// a connection reset and the main menu loaded. Example: time 0, isRestartMatch true,
    /// isClickedOnRematched false → main menu.
    /// </summary>
    public void OnNextMatchCountDownFound(string serverResponse, bool isGameOver = false)
    {
        JsonData dataArray = JsonMapper.ToObject(serverResponse);
        int time = int.Parse(dataArray[0].ToString());
        if (!isGameOver && !GlobalGameManager.instance.isplayerOut_pool)
        {
            if (ResultScreenManager.SharedInstance != null)
            {
                ResultScreenManager.SharedInstance.ShowTime("Next match will start in " + time, false, time);
            }
            
            if (time <= 0)
            {
                FlushGameData(true);

            }
        }
        else
        {
            if (ResultScreenManager.SharedInstance != null)
            {
                ResultScreenManager.SharedInstance.ShowTime("Game Ends in " + time, true, time);
            }

            if (time <= 0)
            {
                if (isRestartMatch == true && isClickedOnRematched==true )
                {
                    FlushGameData(true);
                }
                else
                {
                    SocketController.instance.SetTableId("", 0);
                    FlushGameData();
                    GlobalGameManager.instance.LoadScene(GameScenes.MainMenu);
                }
                
            }
        }
    }

    /// <summary>
    /// Reads dataArray[0].turnAndCard: nextcard is the new stack card, openCard the new discard,
    /// oldOpenCard either an object or false, currentTurnIndex a position in
    /// onlinePlayersTurnOrder, cardEvent false or a string holding "get" or "drop", and whichCard
    /// which pile a get used.
    /// </summary>
    public void OnNextTurnDataFound(string serverResponse)
    {
        JsonData dataArray = JsonMapper.ToObject(serverResponse);
        CardData Stack = new CardData()
        {
            serverCardObject = new ServerCardObject
            {
                cardId = int.Parse(dataArray[0]["turnAndCard"]["nextcard"]["cardId"].ToString()),
                cardIndex = int.Parse(dataArray[0]["turnAndCard"]["nextcard"]["cardIndex"].ToString()),
                cardTitle = dataArray[0]["turnAndCard"]["nextcard"]["cardTitle"].ToString(),
                cardType = dataArray[0]["turnAndCard"]["nextcard"]["cardType"].ToString(),
                cardValue = int.Parse(dataArray[0]["turnAndCard"]["nextcard"]["cardValue"].ToString())
            }
        };
        // Server ids are copied onto the CardData and number, icon and sprite are resolved through
        // CardsManager so the card can be drawn.
        Stack.cardId = Stack.serverCardObject.cardId;
        Stack.cardIndex = Stack.serverCardObject.cardIndex;
        Stack.cardNumber = CardsManager.GetCardNumber(Stack.serverCardObject.cardTitle);
        Stack.cardIcon = CardsManager.GetCardIcon(Stack.serverCardObject.cardType);
        Stack.cardsSprite = CardsManager.GetCardSprite(Stack);
        
        CardData discards = new CardData()
        {
            serverCardObject = new ServerCardObject()
            {
                cardId = int.Parse(dataArray[0]["turnAndCard"]["openCard"]["cardId"].ToString()),
                cardIndex = int.Parse(dataArray[0]["turnAndCard"]["openCard"]["cardIndex"].ToString()),
                cardTitle = dataArray[0]["turnAndCard"]["openCard"]["cardTitle"].ToString(),
                cardType = dataArray[0]["turnAndCard"]["openCard"]["cardType"].ToString(),
                cardValue = int.Parse(dataArray[0]["turnAndCard"]["openCard"]["cardValue"].ToString())
            }
        };
        discards.cardId = discards.serverCardObject.cardId;
        discards.cardIndex = discards.serverCardObject.cardIndex;
        discards.cardNumber = CardsManager.GetCardNumber(discards.serverCardObject.cardTitle);
        discards.cardIcon = CardsManager.GetCardIcon(discards.serverCardObject.cardType);
        discards.cardsSprite = CardsManager.GetCardSprite(discards);

        // Converts the server's turn position to a user id; a position outside the list gives -1.
        int playerId = GetPlayerIdFromPlayerOrder(int.Parse(dataArray[0]["turnAndCard"]["currentTurnIndex"].ToString()));
        CardData oldDiscards = null;

        // When the server sends false instead of an object, the stored old discarded card is
        // cleared; otherwise it is built like the others and stored.
        if (dataArray[0]["turnAndCard"]["oldOpenCard"].Equals(false))
        {
            CardsManager.SetOldDiscardedCard(null);
        }
        else
        {
            oldDiscards = new CardData()
            {
                serverCardObject = new ServerCardObject()
                {
                    cardId = int.Parse(dataArray[0]["turnAndCard"]["oldOpenCard"]["cardId"].ToString()),
                    cardIndex = int.Parse(dataArray[0]["turnAndCard"]["oldOpenCard"]["cardIndex"].ToString()),
                    cardTitle = dataArray[0]["turnAndCard"]["oldOpenCard"]["cardTitle"].ToString(),
                    cardType = dataArray[0]["turnAndCard"]["oldOpenCard"]["cardType"].ToString(),
                    cardValue = int.Parse(dataArray[0]["turnAndCard"]["oldOpenCard"]["cardValue"].ToString())
                }
            };
            oldDiscards.cardId = oldDiscards.serverCardObject.cardId;
            oldDiscards.cardIndex = oldDiscards.serverCardObject.cardIndex;
            oldDiscards.cardNumber = CardsManager.GetCardNumber(oldDiscards.serverCardObject.cardTitle);
            oldDiscards.cardIcon = CardsManager.GetCardIcon(oldDiscards.serverCardObject.cardType);
            oldDiscards.cardsSprite = CardsManager.GetCardSprite(oldDiscards);
            CardsManager.SetOldDiscardedCard(oldDiscards);
        }
        // No card event means a plain turn change: the turn switches only while the socket is
        // Game_Running (otherwise just a log), and both piles update either way.
        if (dataArray[0]["turnAndCard"]["cardEvent"].Equals(false))
        {
            if (SocketController.instance.GetSocketState() == SocketState.Game_Running)
            {
                SwitchTurn(playerId);
            }
            else
            {
                Debug.LogError("Avoiding player timer because socket state is not ready = " + SocketController.instance.GetSocketState());
            }

            CardsManager.SetCardStack(Stack);
            CardsManager.SetDiscardedCard(discards);
        }
        else
        {
            // A "get" takes from the discard pile when whichCard contains "openCard", otherwise
            // from the stack.
            if (dataArray[0]["turnAndCard"]["cardEvent"].ToString().Contains("get"))
            {
                CardType cardTookFrom = CardType.NULL;

                cardTookFrom = dataArray[0]["turnAndCard"]["whichCard"].ToString()
                    .Contains("openCard")
                    ? CardType.DiscardedCard
                    : CardType.Stack;
                // For the local player no animation is played here; the discard pile shows the new
                // open card after a stack pick, or oldDiscards after a discard pick.
                if (playerId == GlobalGameManager.USER_ID)
                {
                    if (cardTookFrom != CardType.DiscardedCard)
                    {
                        CardsManager.SetDiscardedCard(discards);
                    }
                    else
                    {
                        // oldDiscards is null when the server sent false for oldOpenCard, so the
                        // discard pile is then set to null.
                        CardsManager.SetDiscardedCard(oldDiscards);
                    }
                    CardsManager.SetCardStack(Stack);

                }
                else
                {
                    if (cardTookFrom == CardType.DiscardedCard)
                    {
                        // oldDiscards is passed so the animation coroutine can set the discard
                        // pile to it once the opponent's card leaves.
                        ShowOpponentCardAnimation(playerId, cardTookFrom, Stack, discards, true, oldDiscards);
                    }
                    else
                    {
                        ShowOpponentCardAnimation(playerId, cardTookFrom, Stack, discards, true);
                    }
                }
            }
            else if (dataArray[0]["turnAndCard"]["cardEvent"].ToString().Contains("drop"))
            {
                CardType cardTookFrom = CardType.DiscardedCard;
                int prevPlayerId = GetPreviousPlayerId(playerId);
                if (prevPlayerId == GlobalGameManager.USER_ID)
                {
                    CardsManager.SetCardStack(Stack);
                    CardsManager.SetDiscardedCard(discards);
                }
                else
                {
                    ShowOpponentCardAnimation(prevPlayerId, cardTookFrom, Stack, discards, false);
                }

                if (SocketController.instance.GetSocketState() == SocketState.Game_Running)
                {
                    SwitchTurn(playerId);
                }
                else
                {
                    Debug.LogError("Avoiding player timer because socket state is not ready = " + SocketController.instance.GetSocketState());
                }
            }
            else
            {
                // Unknown events are logged and then handled like a plain turn change.
                Debug.LogError("Unhandled Card Event found in OnNextTurnDataFound data is = " +
                               dataArray[0]["turnAndCard"]["cardEvent"]);
                if (SocketController.instance.GetSocketState() == SocketState.Game_Running)
                {
                    SwitchTurn(playerId);
                }
                else
                {
                    Debug.LogError("Avoiding player timer because socket state is not ready = " + SocketController.instance.GetSocketState());
                }

                CardsManager.SetCardStack(Stack);
                CardsManager.SetDiscardedCard(discards);
            }
        }
    }

    /// <summary>
    /// After the local player's first turn a pick from the discard pile is refused while a joker is
    /// on it. Glows are cleared next, before the check that refuses any action while the send-card
    /// screen is open; otherwise the action's animation and requests run in a coroutine.
    /// </summary>
    public void OnPlayerActionCompleted(PlayerAction playerAction, CardType tableCardType, Card cardToPut = null)
    {
        if (GetMyPlayerObject().GetTotalTurnsCount() > 1)
        {
            if (playerAction == PlayerAction.PickCard && tableCardType == CardType.DiscardedCard)
            {
                if (CardsManager.IsJokerOnDiscardedCard())
                {
                    Debug.LogError("Cannot take joker card");
                    return;
                }
            }           
        }
        ToggleCardGlowEffect(false);

        if (InGameUiManager.instance.IsScreenActive(InGameScreens.SendCard))
        {
            Debug.LogError("Send Card Screen IsActive Hence cannot drop card");
            return;
        }
       	StartCoroutine(WaitAndShowCardAnimations(playerAction, tableCardType, cardToPut));
    }

    /// <summary>
    /// Ignored unless the socket is Game_Running; shows the first array element as the turn timer,
    /// and when the result or send-card screen is active destroys whatever screen sits on LAYER_2.
    /// </summary>
    public void OnPlayerCountDownFound(string serverResponse)
    {
        if (SocketController.instance.GetSocketState() == SocketState.Game_Running)
        {
            JsonData dataArray = JsonMapper.ToObject(serverResponse);
            Timer.instance.ShowTimer(int.Parse(dataArray[0].ToString()));
            if (InGameUiManager.instance.IsScreenActive(InGameScreens.ResultScreen) == true ||
                InGameUiManager.instance.IsScreenActive(InGameScreens.SendCard) == true)
            {
                InGameUiManager.instance.DestroyOldScreen(UIScreenLayers.LAYER_2, false);
            }
        }

    }

    /// <summary>
    /// Handled by socket state. While waiting for opponents an empty payload leaves the table after
    /// 2 seconds; otherwise the table id and round are stored, and if the first entry has isStart
    /// true the seats are drawn, the socket moves to InitializingCards, players are parsed and the
    /// turn order rebuilt; without isStart only the seats are drawn. In any other state the game is
    /// marked running and existing players' flags are refreshed.
    /// </summary>
    public void OnPlayerDataFound(string serverResponse)
    {
        SocketState socketState = SocketController.instance.GetSocketState();
        JsonData data = JsonMapper.ToObject(serverResponse);
        if (socketState == SocketState.WaitingForOpponent)
        {
            if (data.Count <= 0 || data[0].Count <= 0)
            {
                WaitAndLeaveTable("Opponent waiting time out", 2f);
                return;
            }

            if (data.Count > 0)
            {
                SocketController.instance.SetTableId(data[0][0]["tableId"].ToString(), int.Parse(data[0][0]["matchRound"].ToString()));
            }
            if (data.Count > 0 && data[0][0]["isStart"].Equals(true))
            {
                ShowPlayerData(data);
                SocketController.instance.SetTableId(data[0][0]["tableId"].ToString(), int.Parse(data[0][0]["matchRound"].ToString()));
                SocketController.instance.SetSocketState(SocketState.InitializingCards);

                // ParsePlayerData yields once per player and calls Init only at its end, so the
                // turn order and block flags set below are in place before Init reads them.
                StartCoroutine(ParsePlayerData(data));
                onlinePlayersTurnOrder.Clear();
                for (int i = 0; i < data[0].Count; i++)
                {
                    int userId = int.Parse(data[0][i]["userId"].ToString());
                    onlinePlayersTurnOrder.Add(userId);
                    if (userId == GlobalGameManager.USER_ID)
                    {
                        // isBlocked on the local player's entry blocks input and marks them out;
                        // otherwise both are cleared.
                        if (data[0][i]["isBlocked"].Equals(true))
                        {
                            ToggleUserBlock(true);
                            ToggleUserOut(true);
                        }
                        else
                        {
                            ToggleUserOut(false);
                            ToggleUserBlock(false);
                        }
                    }
                }
            }
            else
            {
                ShowPlayerData(data);
            }
        }
        else
        {
            SetInGameState(InGameState.GAME_RUNNING);
            onlinePlayersTurnOrder.Clear();
            SocketController.instance.SetTableId(data[0][0]["tableId"].ToString(), int.Parse(data[0][0]["matchRound"].ToString()));
            for (int i = 0; i < data[0].Count; i++)
            {
                int userId = int.Parse(data[0][i]["userId"].ToString());
                onlinePlayersTurnOrder.Add(userId);
                // isGameBlock drives each player's out flag, while isLeft stays false, so every
                // listed player is shown as present.
                bool isOut = data[0][i]["isGameBlock"].Equals(true);
                bool isLeft = false;
                if (userId == GlobalGameManager.USER_ID)
                {
                    if (data[0][i]["isBlocked"].Equals(true))
                    {
                        ToggleUserBlock(true);
                        ToggleUserOut(true);
                    }
                    else
                    {
                        ToggleUserOut(false);
                        ToggleUserBlock(false);
                    }
                }

                Player playerOb = GetPlayerObject(userId);
                if (playerOb == null)
                {
                    Debug.LogError("Null Reference exception found player object is null in OnPlayerDataFound id = " +
                                   userId);
                }
                else
                {
                    playerOb.TogglePlayerLeft(isLeft);
                    playerOb.TogglePlayerOut(isOut);
                    // Both drop marks are cleared for every listed player.
                    playerOb.ToggleDrop(false, false);
                }
            }
        }
    }

    public void OnRematchDetailsFound(string serverResponse)
    {
        JsonData rematchData = JsonMapper.ToObject(serverResponse);

        // More than one entry in the first array sets the flag; one entry or none clears it.
        if (rematchData[0].Count > 1) // means some one want rematch
        {
            isRestartMatch = true;
        }
        else
        {
            isRestartMatch = false;
        }
    }

    /// <summary>
    /// With the result screen loaded, winners are filled in and the last round's result is
    /// requested; without it, the screen is only opened and this payload is not applied.
    /// </summary>
    public void OnResultFound(string serverResponse)
    {
        if (ResultScreenManager.SharedInstance != null)
        {
            ResultScreenManager.SharedInstance.ShowWinnersDetails(serverResponse);
            SocketController.instance.RequestForLastRoundResult();
        }
        else
        {
            InGameUiManager.instance.ToggleScreen(InGameScreens.ResultScreen);
        }
    }

    public void OnScoreboardDetailsFound(string serverResponse)
    {
        if (ScoreboardManager.instance != null)
        {
            ScoreboardManager.instance.Init(serverResponse);
        }
    }

    /// <summary>
    /// Toggles the card's selection unless it is already submitted, then picks the pop-up by
    /// selected count: none clears LAYER_3, one opens the discard pop-up only during PutCard, two
    /// or more open the group pop-up. Passing a null card just refreshes the pop-up.
    /// </summary>
    public void OnSelectCard(Card card, PlayerAction playerAction)
    {
        SoundManager.instance.PlayClickSound();
        if (card != null)
        {
            if (card.ISSubmited())
            {
                Debug.LogError("This card is submited cannot ToggleCardSelection.");
                return;
            }
            card.ToggleCardSelection();
        }

        int totalSelectedCards = GetMyPlayerObject().GetSelectedCardCount();
        if (totalSelectedCards <= 0)
        {
            InGameUiManager.instance.DestroyOldScreen(UIScreenLayers.LAYER_3, false);
        }
        else if (totalSelectedCards == 1)
        {
            if (playerAction == PlayerAction.PutCard)
            {
                InGameUiManager.instance.ToggleScreen(InGameScreens.DiscardPopUp);
            }
            else
            {
                InGameUiManager.instance.DestroyOldScreen(UIScreenLayers.LAYER_3, false);
            }
        }
        else
        {
            InGameUiManager.instance.ToggleScreen(InGameScreens.GroupPopUp);
        }
    }

    /// <summary>
    /// Reply handler for the WebServices requests this class sends: the Login request from
    /// UpdateCoins and the session table update from Init.
    /// </summary>
    public void OnServerResponseFound(RequestType requestType, string serverResponse, bool isShowErrorMessage, string errorMessage)
    {
        if (requestType == RequestType.Login)
        {
            // An error message or empty reply only logs; stored details keep their old values.
            if (errorMessage.Length > 0 || serverResponse.Length <= 0)
            {
                Debug.LogError("Coin Updatation failed.");
            }
            else
            {
                JsonData login = JsonMapper.ToObject(serverResponse);
                if (login["status"].Equals(true))
                {
                    PlayerPersonalDetails playerDetails = GlobalGameManager.instance.GetPlayerPersonalDetails();
                    playerDetails.userName = login["result"]["userName"].ToString();
                    playerDetails.emailId = login["result"]["emailId"].ToString();
                    playerDetails.mobileNo = login["result"]["mobile"].ToString();
                    playerDetails.countryName = login["result"]["countryName"].ToString();

                    
                    // A non-empty userProfile becomes the image URL; failing that, a social id is
                    // turned into a Facebook image URL by GlobalGameManager.
                    if (login["result"]["userProfile"]!=null && login["result"]["userProfile"].ToString().Length > 0)
                    {
                        playerDetails.userProfileImageUrl = login["result"]["userProfile"].ToString();
                    }
                    else if (login["result"]["socialId"] != null && login["result"]["socialId"].ToString().Length > 0)
                    {
                        playerDetails.userProfileImageUrl = GlobalGameManager.instance.GetFacebookImageURL(login["result"]["socialId"].ToString());
                    }

                    if (login["result"]["referalCode"] != null && login["result"]["referalCode"].ToString().Length>0)
                    {
                        playerDetails.referralCode = login["result"]["referalCode"].ToString();
                    } 

                    // gamePoints[1], gamePoints[0] and mainWallet are all filled from mainWallet
                    // with decimals stripped, and winWallet from winWallet; missing values fall
                    // back to "000" or "0".
                    if (login["result"]["mainWallet"] != null && login["result"]["mainWallet"].ToString().Length>0)
                    {
                        playerDetails.gamePoints[1] = Utility.DeleteDecimals(login["result"]["mainWallet"].ToString());
                    }
                    else
                    {
                        playerDetails.gamePoints[1] = "000";
                    }

                    if (login["result"]["mainWallet"] != null && login["result"]["mainWallet"].ToString().Length > 0)
                    {
                        playerDetails.gamePoints[0] = Utility.DeleteDecimals(login["result"]["mainWallet"].ToString());
                    }
                    else
                    {
                        playerDetails.gamePoints[0] = "000";
                    }

                    if (login["result"]["mainWallet"] != null && login["result"]["mainWallet"].ToString().Length > 0)
                    {
                        playerDetails.mainWallet = Utility.DeleteDecimals(login["result"]["mainWallet"].ToString());
                    }                     
                    else
                    {
                        playerDetails.mainWallet = "0";
                    }

                    if (login["result"]["winWallet"] != null && login["result"]["winWallet"].ToString().Length > 0)
                    {
                        playerDetails.winWallet = Utility.DeleteDecimals(login["result"]["winWallet"].ToString());
                    }
                    else
                    {
                        playerDetails.winWallet = "0";
                    }
                    // gamePoints[0] is then replaced by the sum of both wallets, e.g. stripped
                    // wallets "120" and "30" give "150".
                    playerDetails.gamePoints[0] = (float.Parse(playerDetails.mainWallet) + float.Parse(playerDetails.winWallet)).ToString();

                    // Online in non-pool games, when the stored and new gamePoints[0] have the
                    // same integer part the new value is written with two decimals, e.g. 150
                    // becomes "150.00".
                    if (GlobalGameManager.instance.GetGameMode() != GameMode.OFFLINE)
                    {
                        if (GlobalGameManager.instance.GetRoomDetails().gameType != GameType.POOL)
                        {
                            if ((int)float.Parse(GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0]) ==
                                (int)float.Parse(playerDetails.gamePoints[0]))
                            {
                                playerDetails.gamePoints[0] = float.Parse(playerDetails.gamePoints[0]).ToString("0.00");
                            }
                        }
                    }

                    GlobalGameManager.instance.SetPlayerPersonalDetails(playerDetails);
                    InGameUiManager.instance.UpdateAvailableCoinsText();
                }
            }
        }
        else if (requestType == RequestType.UpdateSessionTables)
        {
            Debug.Log("Update session table response found = " + serverResponse);
        }
        else
        {
            Debug.LogError("Unexpected Request type found = " + requestType);
        }
    }

    /// <summary>
    /// Runs the toss once per round; later toss payloads are ignored until Init or FlushGameData
    /// clears the flag.
    /// </summary>
    public void OnTossDataFound(string serverResponse)
    {
        if (isTossAnimationShowed == false)
        {
            InGameUiManager.instance.ShowTableMessage("");
            ShowTossAnimation(JsonMapper.ToObject(serverResponse));
            isTossAnimationShowed = true;
        }
    }

    /// <summary>
    /// Offline timer callback: ends the current player's turn without a card and hides the pile
    /// glows.
    /// </summary>
    public void OnTurnTimeEnded()
    {
        Player playerObject = GetPlayerObject(CurrentTurn);
        if (playerObject != null)
        {
            playerObject.OnTurnCompleted(false, false);
        }

        ToggleCardGlowEffect(false);
    }

    /// <summary>
    /// Builds one AllPlayersCard per entry in data[0] with id, socket id, name, points and flags,
    /// spawns its cards, pads the list with nulls up to CARDS_COUNT_FOR_PLAYERS, yields between
    /// players, then calls Init with the player whose isturn is true.
    /// </summary>
    IEnumerator ParsePlayerData(JsonData data)
    {
        if (data.Count > 0 && data[0][0]["isStart"].Equals(true))
        {
            List<AllPlayersCard> playersNewRoundData = new List<AllPlayersCard>();
            List<int> activePlayerIds = new List<int>();
            int finalPlayerTurnId = 0;
            // Starts at 5 and increments for every spawned card across all players, so each card
            // gets its own layer.
            int cardLayer = 5;
            if (data[0].Count > 0)
            {
                int roundCount = int.Parse(data[0][0]["matchRound"].ToString());
            }

            for (int i = 0; i < data[0].Count; i++)
            {
                AllPlayersCard cardData = new AllPlayersCard()
                {
                    cardData = new List<Card>(),
                    playerData = new PlayerData
                    {
                        userId = int.Parse(data[0][i]["userId"].ToString()),
                        socketId = data[0][i]["socketId"].ToString(),
                        userName = data[0][i]["userName"].ToString(),
                    }
                };

                // Friend-game names and avatar indexes replace the defaults only in
                // PLAY_WITH_FRIENDS mode and only when non-empty; whether the keys exist is judged
                // by searching the whole payload text.
                if (data.ToJson().Contains("privateName"))
                {
                    if (data[0][i]["privateName"].ToString() != "" &&
                        GlobalGameManager.instance.GetGameMode() == GameMode.PLAY_WITH_FRIENDS)
                    {
                        cardData.playerData.userName = data[0][i]["privateName"].ToString();
                    }
                   
                }
                if (data.ToJson().Contains("privateAvatarIndex"))
                {
                   
                    if (data[0][i]["privateAvatarIndex"].ToString() != "" &&
                        GlobalGameManager.instance.GetGameMode() == GameMode.PLAY_WITH_FRIENDS)
                    {
                        cardData.playerData.privateAvtarIndex = int.Parse(data[0][i]["privateAvatarIndex"].ToString());
                    }
                   
                }

                cardData.points = int.Parse(data[0][i]["totalPoints"].ToString());
                cardData.isBlock = data[0][i]["isBlocked"].Equals(true);
                cardData.isOut = data[0][i]["isGameBlock"].Equals(true);
                if (cardData.isLeft == false && cardData.isOut == false)
                {
                    activePlayerIds.Add(cardData.playerData.userId);
                }

                // The entry flagged isturn supplies the first turn; if none is flagged, 0 goes to
                // Init.
                if (data[0][i]["isturn"].Equals(true))
                {
                    finalPlayerTurnId = cardData.playerData.userId;
                }

                // In pool games a player at or over the room's point limit is marked lost, e.g.
                // limit 101 and 105 points; SpawnPlayers then hides that player's UI.
                if (GlobalGameManager.instance.GetRoomDetails().gameType == GameType.POOL)
                {
                    if (int.Parse(data[0][i]["totalPoints"].ToString()) >=
                        GlobalGameManager.instance.GetRoomDetails().gameOrPoint)
                    {
                        cardData.isLost = true;
                    }
                }

                // Cards are spawned for every player when no previous table is available,
                // otherwise only for the local player, whose opponents' hands become null
                // placeholders.
                if (GlobalGameManager.instance.IsPreviousTableAvailable() == false ||
                    cardData.playerData.userId == GlobalGameManager.USER_ID)
                {
                    for (int j = 0; j < data[0][i]["cards"].Count; j++)
                    {
                        Card card = CardsManager.SpawnCard(
                            data[0][i]["cards"][j]["cardId"].ToString(),
                            data[0][i]["cards"][j]["cardIndex"].ToString(),
                            data[0][i]["cards"][j]["cardTitle"].ToString(),
                            data[0][i]["cards"][j]["cardType"].ToString(),
                            data[0][i]["cards"][j]["cardValue"].ToString(), cardsPrefab, cardsAnimationStartPos,
                            allCardsParent, cardLayer ++,false,true);
                        if (card == null)
                        {
                            Debug.LogError(
                                "Null Reference Exception card is null while spawning it issue occure in ParsePlayerData.");
                        }
                        else
                        {
                            cardData.cardData.Add(card);
                        }
                    }
                }

                // Pads every hand to the fixed count with nulls, so a player with no spawned cards
                // gets a list of nothing but nulls.
                if (cardData.cardData.Count < GameConstants.CARDS_COUNT_FOR_PLAYERS)
                {
                    for (int j = cardData.cardData.Count; j < GameConstants.CARDS_COUNT_FOR_PLAYERS; j++)
                    {
                        cardData.cardData.Add(null);
                    }
                }

                playersNewRoundData.Add(cardData);
                // A tiny wait per player spreads the spawning over several frames.
                yield return new WaitForSeconds(0.001f);
            }

            Init(playersNewRoundData, finalPlayerTurnId);

            playersNewRoundData = null;
            activePlayerIds = null;
        }

        yield return new WaitForSeconds(0.1f);

    }

    /// <summary>
    /// Rotates the list so the local player comes first while keeping the others in order, e.g.
    /// [A,B,Me,C] becomes [Me,C,A,B]. If the local player is absent the result is empty.
    /// </summary>
    List<AllPlayersCard> ReArangeOnlinePlayersList(List<AllPlayersCard> playersInGame)
    {
        List<AllPlayersCard> newPlayersInGame = new List<AllPlayersCard>();

        bool myIndexReached = false;
        int myIndex = 0;
        for (int i = 0; i < playersInGame.Count; i++)
        {
            if (myIndexReached == false && playersInGame[i].playerData.userId == GlobalGameManager.USER_ID)
            {
                myIndexReached = true;
                myIndex = i;
                    Debug.LogError("playerIndex" + myIndex);
            }

            if (myIndexReached)
            {
                newPlayersInGame.Add(playersInGame[i]);
            }
        }

        for (int i = 0; i < myIndex; i++)
        {
            newPlayersInGame.Add(playersInGame[i]);
        }

        return newPlayersInGame;
    }

    /// <summary>
    /// Snaps the card parent back to its in-game anchor.
    /// </summary>
    void ResetPosAllCardsPos()
    {
        Debug.LogError("reset pos called");
        allCardsParent.position = AllCardsTransformInGame.position;

    }

    /// <summary>
    /// Looks up both players by id and starts the flight coroutine; isAll is not read.
    /// </summary>
    public void SendEmoji(int from, int to, string emojiName, bool isAll = false)
    {
        StartCoroutine(SendEmojiObject(GetPlayerObject(@from), GetPlayerObject(to), emojiName));
    }

    /// <summary>
    /// Flies a new emoji image from the sender's emoji anchor to the receiver's over 1 second, sets
    /// the emoji on the receiver, then destroys the flying copy half a second later.
    /// </summary>
    IEnumerator SendEmojiObject(Player from, Player to, string emojiName)
    {
        Sprite emojiSprite = GetEmojiFromName(emojiName);
        Transform emojiObj = Instantiate(emojiObject, emojiLayer).transform;
        emojiObj.position = from.GetEmojiTransform().position;
        emojiObj.GetComponent<Image>().sprite = emojiSprite;

        emojiObj.DOMove(to.GetEmojiTransform().position, 1f);
        yield return new WaitForSeconds(1f);

        to.SetEmoji(emojiSprite);
        yield return new WaitForSeconds(0.5f);
        Destroy(emojiObj.gameObject);
    }

    /// <summary>
    /// Builds a chat message from the local user and wraps its JSON in array brackets so
    /// ChatManager parses it like a server payload.
    /// </summary>
    public void SendOfflineChat(int receiverId, string title, string desc, string emojiIndex="")
    {
        SendMessageData serverData = new SendMessageData
        {
            from = GlobalGameManager.USER_ID.ToString(),
            to = receiverId.ToString(),
            title = title,
            desc = desc,
            emojiIndex = emojiIndex
        };

        string dataStr = JsonMapper.ToJson(serverData);
        ChatManager.OnChatDataFound("[" + dataStr + "]");
    }

    public void SetInGameState(InGameState currentInGameState)
    {
        inGameState = currentInGameState;
    }

    /// <summary>
    /// Shows the deck at the animation start point; when a previous table exists the deal animation
    /// is skipped and the end callback runs at once with no card animation, otherwise CardsManager
    /// animates the deal and calls OnCardAnimationEnded.
    /// </summary>
    void SetPlayerCards(List<AllPlayersCard> playersInGame, int playerIdWhosTurn)
    {
        cardsDeck.SetActive(true);
        cardsDeck.transform.position = cardsAnimationStartPos.position;
        if (GlobalGameManager.instance.IsPreviousTableAvailable())
        {
            OnCardAnimationEnded(playerIdWhosTurn, false);
        }
        else
        {
            CardsManager.ShowCardAnimation(playersInGame.ToArray(), playerIdWhosTurn, OnCardAnimationEnded);
        }
    }

    /// <summary>
    /// Only works when the board's first child is tagged PlayerForPos; its children are moved onto
    /// AllPlayersTransform positions by index, so that array needs at least as many entries.
    /// </summary>
    void SetPlayersInPos(Transform Boards)
    {
        GameObject playerGameObject = null;
        if (Boards.GetChild(0).gameObject.tag == "PlayerForPos")
        {
            playerGameObject = Boards.GetChild(0).gameObject;
        }
        if (playerGameObject == null)
        {
            Debug.LogError("no player found under boards");
            return;
        }

        List<GameObject> childsObjectList = new List<GameObject>();
        childsObjectList = GetAllChildren(playerGameObject.transform);
        for (int i = 0; i < childsObjectList.Count; i++)
        {
            childsObjectList[i].transform.position = AllPlayersTransform[i].position;
            childsObjectList[i].transform.SetParent(playerGameObject.transform);
        }
        Debug.LogError("Players found under board " + childsObjectList.Count);
    }

    public Sprite[] rummyGameLogos;
    public SpriteRenderer tableLogo;

    /// <summary>
    /// Uses GlobalGameManager.gamePackage cast to int as the index into rummyGameLogos.
    /// </summary>
    void SetTableLogo()
    {
        tableLogo.sprite = rummyGameLogos[(int) GlobalGameManager.instance.gamePackage];
    }

    public void ShowOpponentCardAnimation(int playerId, CardType cardType, CardData stackCardData, CardData discardedCardData, bool isShowCardGetAnimation,CardData oldOpenCard = null)
    {
        StartCoroutine(WaitAndShowOpponentCardAnimation(playerId, cardType, stackCardData, discardedCardData, isShowCardGetAnimation,oldOpenCard));
    }

    /// <summary>
    /// Destroys the old board and instantiates the table layout for the room's player count. The
    /// local player's entry fills child 0 and the others fill children 1, 2 and so on in payload
    /// order; children at or beyond the entry count are hidden. Each name label shows the user name
    /// followed directly by the user id.
    /// </summary>
    public void ShowPlayerData(JsonData data)
    {
        InGameUiManager.instance.DestroyOldScreen(InGameScreens.SocketMessage, false);
        for (int i = 0; i < boardParent.childCount; i++)
        {
            Destroy(boardParent.GetChild(i).gameObject);
        }
        Debug.Log("player Count  =" + GlobalGameManager.instance.GetRoomDetails().playersCount);
        // playersCount is a string here, e.g. "4" selects UiTablePrefab[2].
        Transform tableTransform = Instantiate(UiTablePrefab[int.Parse(GlobalGameManager.instance.GetRoomDetails().playersCount)-2], boardParent).transform;

        Transform chairsParent = null;
        int chairIndex = 1;
        for (int i = 0; i < tableTransform.childCount; i++)
        {
            if (i >= data[0].Count)
            {
                tableTransform.GetChild(i).gameObject.SetActive(false);
                continue;
            }

            if (int.Parse(data[0][i]["userId"].ToString()) != GlobalGameManager.USER_ID)
            {
                tableTransform.GetChild(chairIndex).gameObject.SetActive(true);
                if (chairsParent != null)
                {
                    tableTransform.GetChild(chairIndex).position =
                        chairsParent.Find(chairIndex + "/UiPos").position;
                    tableTransform.GetChild(chairIndex).rotation =
                        chairsParent.Find(chairIndex + "/UiPos").rotation;
                }

                tableTransform.GetChild(chairIndex).Find("Timer/Bar").GetComponent<Image>().fillAmount = 0;
                tableTransform.GetChild(chairIndex).Find("Message").GetComponent<Text>().text = "";
                tableTransform.GetChild(chairIndex).Find("Number").GetComponent<Text>().text = "";
                tableTransform.GetChild(chairIndex).Find("Name").GetComponent<Text>().text =
                    data[0][i]["userName"] + "" + data[0][i]["userId"];
                chairIndex++;
            }
            else
            {
                tableTransform.GetChild(0).gameObject.SetActive(true);
                tableTransform.GetChild(0).Find("Timer/Bar").GetComponent<Image>().fillAmount = 0;
                tableTransform.GetChild(0).Find("Message").GetComponent<Text>().text = "";
                tableTransform.GetChild(0).Find("Number").GetComponent<Text>().text = "";
                tableTransform.GetChild(0).Find("Name").GetComponent<Text>().text =
                    data[0][i]["userName"] + "" + data[0][i]["userId"];

            }
        }
    }

    /// <summary>
    /// Set when WaitAndShowTossAnimation starts and cleared about 10 seconds later (2 s delay, 5 s
    /// cards, 3 s pause), so a second toss cannot overlap.
    /// </summary>
    bool isTossAnimationRunning;

    /// <summary>
    /// Refuses to start while a toss is already running.
    /// </summary>
    void ShowTossAnimation(JsonData data)
    {
        if (isTossAnimationRunning == true)
        {
            Debug.LogError("Cannot run double coroutine because its already running coroutine = WaitAndShowTossAnimation");
            return;
        }
        StartCoroutine(WaitAndShowTossAnimation(data));
    }

    /// <summary>
    /// Rebuilds the board, creates one Player per entry bound to table child i (the list is
    /// rotated, so the local player sits at child 0), hands over cards and drop flags, makes the
    /// local entry myPlayerObject and offers an eliminated local player a return to the lobby, then
    /// starts the deal and initialises the discard history with the new matchData.
    /// </summary>
    void SpawnPlayers(List<AllPlayersCard> playersInGame, int playerIdWhosTurn)
    {
        for (int i = 0; i < boardParent.childCount; i++)
        {
            Destroy(boardParent.GetChild(i).gameObject);
        }

        Transform tableTransform = null;
        // A layout exists only for 2 to UiTablePrefab.Length + 1 players, e.g. 4 prefabs cover
        // 2–5; outside that range no players are created and matchData.players stays null.
        if (matchData.numberOfPlayers > 1 && matchData.numberOfPlayers <= UiTablePrefab.Length + 1)
        {
            tableTransform = Instantiate(UiTablePrefab[matchData.numberOfPlayers - 2],
                boardParent).transform;
        }

        if (tableTransform == null)
        {
            Debug.LogError("Null Reference Exception Found tableTransform is null in InGameManager.SpawnPlayer.");
        }
        else
        {
            tableTransform.gameObject.SetActive(true);
            matchData.players = new List<Player>();
            Transform chairsParent = null;

            int chairIndex = 1;
            for (int i = 0; i < playersInGame.Count; i++)
            {
                Player playerObject = Instantiate(playerPrefab, Vector3.zero, Quaternion.identity).GetComponent<Player>();
                
                playerObject.Init(playersInGame[i].playerData, tableTransform.GetChild(i),
                    playersInGame[i].points, playersInGame[i].isDealer, playersInGame[i].profileUrl);
                playerObject.SetCards(playersInGame[i].cardData);
                playerObject.ToggleDrop(playersInGame[i].isFirstDrop, playersInGame[i].isMiddleDrop);
                if (playersInGame[i].playerData.userId == GlobalGameManager.USER_ID)
                {
                    myPlayerObject = playerObject;
                    if (playersInGame[i].isOut == false)
                    {
                        InGameUiManager.instance.UpdatePointsText("", true, true);
                    }
                    else
                    {
                        InGameUiManager.instance.UpdatePointsText("", true, false);
                        InGameUiManager.instance.ShowMessage("You are elimintaed do you want to go to lobby?",()=>
                        {
                            InGameUiManager.instance.GoToMainMenu(true);
                        }, () =>
                        {
                            
                        },"Yes", "No");
                    }
                }
                else if (chairsParent != null)
                {
                    Transform chair = chairsParent.Find(chairIndex + "");
                    playerObject.SetChairObject(chair.gameObject);

                    tableTransform.GetChild(i).position = chair.Find("UiPos").position;
                    tableTransform.GetChild(i).rotation = chair.Find("UiPos").rotation;

                    chairIndex++;
                }

                matchData.players.Add(playerObject);
                // Each entry keeps its player's card target position so the deal animation knows
                // where to send that player's cards.
                playersInGame[i].cardTargetPos = playerObject.GetCardPos();
                if (playersInGame[i].isLost)
                {
                    playerObject.ToggleUI(false, playersInGame[i].points);
                }

                playerObject.TogglePlayerLeft(playersInGame[i].isLeft);
                playerObject.TogglePlayerOut(playersInGame[i].isOut);
            }

            if (myPlayerObject == null)
            {
                Debug.LogError("Null Reference Exception My PlayerObject is null my id = " + GlobalGameManager.USER_ID);
            }


            SetPlayerCards(playersInGame, playerIdWhosTurn);
        }

        if (DiscardedCardHistoryManager.instance == null)
        {
            Debug.LogError("Null reference exception found = Discarded cardhitsory manager is null");
        }
        else
        {
            DiscardedCardHistoryManager.instance.Init(matchData);
        }
    }

    /// <summary>
    /// Loads emojis, sets the table logo, caches the pile highlight and glow objects by fixed
    /// tableCards indexes (the toggles rely on them), recolours glows for table index 1,
    /// initialises CardsManager, hides the table, and offline asks CardsManager to build the game
    /// with Init as callback.
    /// </summary>
    void Start()
    {
        emojiSprites = Resources.LoadAll<Sprite>("Emojis");
        SetTableLogo();
        selectedTableIndex = PlayerPrefsData.GetInt(PrefsKey.SelectedTableIndex, 0);
        cardsDeck.SetActive(false);
        discardedCardHighLight = tableCards[1].transform.Find("HighLight").gameObject;
        finishCardHighLight = tableCards[2].transform.Find("HighLight").gameObject;
        discardedCardGlow = tableCards[1].transform.Find("Glow").gameObject;
        stackCardGlow = tableCards[0].transform.Find("Glow").gameObject;

        if (selectedTableIndex == 1)
        {
            discardedCardGlow.GetComponent<SpriteRenderer>().color = CardsManager.instance.secondBoardAnimationColor;
            stackCardGlow.GetComponent<SpriteRenderer>().color = CardsManager.instance.secondBoardAnimationColor;
            discardedCardGlow.transform.Find("Rays").GetComponent<SpriteRenderer>().color =
                CardsManager.instance.secondBoardAnimationColor;
            stackCardGlow.transform.Find("Rays").GetComponent<SpriteRenderer>().color =
                CardsManager.instance.secondBoardAnimationColor;
        }

        if (GlobalGameManager.instance.IsPreviousTableAvailable() == false &&
            GlobalGameManager.instance.GetGameMode() == GameMode.OFFLINE)
        {
            InGameUiManager.instance.ShowSocketMessage("Loading...");
        }

        CardsManager.Init();
        cardsAnimationStartPos.gameObject.SetActive(false);
        tableCardsParent.gameObject.SetActive(false);
        allCardsParent.gameObject.SetActive(true);
        ToggleUserBlock(false);
        ToggleCardGlowEffect(false);

        CardsManager.GetCardBackSideSprite();
        for (int i = 0; i < tableCards.Length; i++)
        {
            tableCards[i].SetActive(false);
        }

        if (GlobalGameManager.instance.GetGameMode() == GameMode.OFFLINE)
        {
            CardsManager.InitializeOfflineGame(
                int.Parse(GlobalGameManager.instance.GetRoomDetails().playersCount), Init);
            Debug.LogError("getRoomsDetails" + GlobalGameManager.instance.GetRoomDetails().playersCount);
        }
    }

    /// <summary>
    /// Online, playerIdWhosTurn is the player whose turn starts; offline it is the player who just
    /// finished and is advanced with GetNextPlayersId. It closes local overlays when the turn
    /// becomes the local player's, clears highlights and glows, resets every player's turn state,
    /// attaches the timer to the new player and calls OnTurnStarted.
    /// </summary>
    public void SwitchTurn(int playerIdWhosTurn)
    {
        if (playerIdWhosTurn == GlobalGameManager.USER_ID)
        {
            InGameUiManager.instance.DestroyOldScreen(InGameScreens.OpenCardHistory, false);
            InGameUiManager.instance.DestroyOldScreen(InGameScreens.Settings, false);
            InGameUiManager.instance.DestroyOldScreen(InGameScreens.Chat,false);
        }
        InGameUiManager.instance.DestroyOldScreen(InGameScreens.MessageScreen, false);
        ToggleCardHighLight(false, CardType.DiscardedCard, true);
        ToggleCardGlowEffect(false);
        if (GlobalGameManager.instance.GetGameMode() != GameMode.OFFLINE)
        {
            // Online, the local hand is validated on every turn change.
            GetMyPlayerObject().ValidateCards();
        }
        else
        {
            playerIdWhosTurn = GetNextPlayersId(playerIdWhosTurn);
        }

        foreach (Player player in matchData.players)
        {
            player.ResetTurn();
        }


        CurrentTurn = playerIdWhosTurn;
        Player playerObject = GetPlayerObject(CurrentTurn);
        if (playerObject == null)
        {
            Debug.LogError("Null reference exception found plyer is null..");
        }
        else
        {
            if (GlobalGameManager.instance.GetGameMode() != GameMode.OFFLINE)
            {
                // Online the timer only receives this player's text and bar; offline it is also
                // started with OnTurnTimeEnded as its expiry callback.
                Timer.instance.SetTimerText(playerObject.GetTimerText(), playerObject.GetTimerBar(), GameConstants.TURN_TIMER);
            }
            else
            {
                Timer.instance.ToggleTimer(true, GameConstants.TURN_TIMER, playerObject.GetTimerText(), playerObject.GetTimerBar(),
                    OnTurnTimeEnded);
            }

            playerObject.OnTurnStarted();
        }

        CardsManager.CheckAvailableCardsInDeck();
    }

    /// <summary>
    /// Hiding takes effect at once; showing only happens while the local player must pick, and then
    /// after a 0.4 s delay through WaitAndToggleCardGlowEffect, called by name.
    /// </summary>
    public void ToggleCardGlowEffect(bool isShow)
    {
        if (isShow == false)
        {
            discardedCardGlow.SetActive(false);
            stackCardGlow.SetActive(false);
        }
        else
        {
            if(myPlayerObject.GetPlayerAction() == PlayerAction.PickCard)
            {
                Invoke("WaitAndToggleCardGlowEffect", 0.4f);
            }
            else
            {
                discardedCardGlow.SetActive(false);
                stackCardGlow.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Both highlights stay hidden when isHideAll is set or the local player is not in PutCard;
    /// otherwise showing one pile's highlight hides the other, hiding touches only the named pile,
    /// and other card types are logged.
    /// </summary>
    public void ToggleCardHighLight(bool isShow, CardType cardType, bool isHideAll = false)
    {
        if (isHideAll || GetMyPlayerObject().GetPlayerAction() != PlayerAction.PutCard)
        {
            discardedCardHighLight.SetActive(false);
            finishCardHighLight.SetActive(false);
        }
        else
        {
            if (cardType == CardType.DiscardedCard)
            {
                if (isShow)
                {
                    discardedCardHighLight.SetActive(true);
                    finishCardHighLight.SetActive(false);
                }
                else
                {
                    discardedCardHighLight.SetActive(false);
                }
            }
            else if (cardType == CardType.FinishCard)
            {
                if (isShow)
                {
                    finishCardHighLight.SetActive(true);
                    discardedCardHighLight.SetActive(false);
                }
                else
                {
                    finishCardHighLight.SetActive(false);
                }
            }
            else
            {
                Debug.LogError("Unexpected cardType found while toggling card highlight cardType = " +
                               cardType);
            }
        }
    }

    public void ToggleCardSubmissionBool(bool isShow)
    {
        isMeSubmitedFirstCard = isShow;
    }

    public void ToggleTableCards(bool isShow)
    {
        tableCardsParent.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// The sort button is always the opposite of isShow and dragging follows !isShow. Offline or in
    /// BEST_OF games the drop button is always hidden; otherwise it follows !isShow. Showing opens
    /// the block pop-up only for a living local player; hiding always closes it.
    /// </summary>
    public void ToggleUserBlock(bool isShow)
    {
        InGameUiManager.instance.ToggleSortButton(!isShow);
        if(GlobalGameManager.instance.GetRoomDetails().gameMode ==GameMode.OFFLINE || GlobalGameManager.instance.GetRoomDetails().gameType == GameType.BEST_OF)
        {
            InGameUiManager.instance.ToggleDropButton(false);
            DragHandller.instance.ToggleDragging(!isShow);
            if (isShow && GetMyPlayerObject() != null && GetMyPlayerObject().IsUserAlive())
            {
                if (userBlockPopUp == null)
                {
                    Debug.LogError("Null Reference Exception found userBlockPopUp is null.. ");
                    return;
                }

                userBlockPopUp.SetActive(isShow);
                InGameUiManager.instance.UpdatePointsText("", true, (!isShow));
                return;
            }

            if (!isShow)
            {
                if (userBlockPopUp == null)
                {
                    Debug.LogError("Null Reference Exception found userBlockPopUp is null.. ");
                    return;
                }

                userBlockPopUp.SetActive(isShow);
                InGameUiManager.instance.UpdatePointsText("", true, (!isShow));
            }
        }
        else
        {
            InGameUiManager.instance.ToggleDropButton(!isShow);
            DragHandller.instance.ToggleDragging(!isShow);
            if (isShow && GetMyPlayerObject() != null && GetMyPlayerObject().IsUserAlive())
            {
                if (userBlockPopUp == null)
                {
                    Debug.LogError("Null Reference Exception found userBlockPopUp is null.. ");
                    return;
                }

                userBlockPopUp.SetActive(isShow);
                InGameUiManager.instance.UpdatePointsText("", true, (!isShow));
                return;
            }

            if (!isShow)
            {
                if (userBlockPopUp != null)
                {
                    userBlockPopUp.SetActive(isShow);
                    InGameUiManager.instance.UpdatePointsText("", true, (!isShow));
                }
                else
                {
                    Debug.LogError("Null Reference Exception found userBlockPopUp is null.. ");
                }
            }
        }
        
    }

    /// <summary>
    /// Only stores the flag; Init later reads it to decide whether to show the block pop-up.
    /// </summary>
    public void ToggleUserOut(bool isOut)
    {
        isUserOut = isOut;
    }

    /// <summary>
    /// Pressing S re-runs SetPlayersInPos on NewBoard.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            SetPlayersInPos(NewBoard);
        }
    }

    /// <summary>
    /// Re-sends the stored credentials as a login request: mobile number, password and "phone" for
    /// normal logins, social id for both fields and "Facebook" otherwise; the reply updates wallets
    /// in OnServerResponseFound.
    /// </summary>
    public void UpdateCoins()
    {
        PlayerPersonalDetails pPersonalDetails = GlobalGameManager.instance.GetPlayerPersonalDetails();

       LoginData login = new LoginData();
       LoginType playerLoginType =  GlobalGameManager.instance.GetLoginType();
       login.email = playerLoginType == LoginType.NORMAL ? pPersonalDetails.mobileNo : pPersonalDetails.socialId;
       login.password = playerLoginType == LoginType.NORMAL ? pPersonalDetails.password : pPersonalDetails.socialId;
       login.LoginType = playerLoginType == LoginType.NORMAL ? "phone" : "Facebook";
       login.deviceId = GlobalGameManager.instance.GetDeviceId();

       string jsonData = JsonMapper.ToJson(login);

       WebServices.instance.SendRequest(RequestType.Login,jsonData,true,true,OnServerResponseFound);
    }

    /// <summary>
    /// Turns on the dealer mark for the player whose id matches and off for every other player.
    /// </summary>
    void UpdateDealerMark(int dealerId)
    {
        for (int i = 0; i < matchData.players.Count; i++)
        {
            if (matchData.players[i].GetPlayerData().userId != dealerId)
            {
                matchData.players[i].ToggleDealerMark(false);
            }
            else
            {
                matchData.players[i].ToggleDealerMark(true);
            }
        }
    }

    /// <summary>
    /// Waits 1 second, then checks once per second for the wild joker, up to 10 checks (about 2 to
    /// 11 seconds in). Once it exists, the bot's cards are spawned into four groups, scored and
    /// destroyed; a winner bot's reserve cards are scored the same way. Scores of zero or less
    /// become 2 before sending. If the joker never appears, nothing is sent.
    /// </summary>
    IEnumerator WaitAndCalculateBotPoints(string serverResponse)
    {
        yield return new WaitForSeconds(1f);

        bool isValueFound = false;
        int requestCounts = 0;
        int maxRequest = 10;
        while (isValueFound == false)
        {
            yield return new WaitForSeconds(1f);
            if (CardsManager.GetWildJokerCard() != null)
            {
                BotsCardData botsCard = new BotsCardData();
                isValueFound = true;

                JsonData root = JsonMapper.ToObject(serverResponse);
                botsCard.userId = root[0]["userId"].ToString();
                botsCard.reservePoint = 0;

                List<List<Card>> cardGroups = new List<List<Card>>
                {
                    new List<Card>(),
                    new List<Card>(),
                    new List<Card>(),
                    new List<Card>()
                };

                for (int i = 0; i < root[0]["cards"].Count; i++)
                {
                    Card card = CardsManager.SpawnCard(root[0]["cards"][i]["cardId"].ToString(),
                        root[0]["cards"][i]["cardIndex"].ToString(), root[0]["cards"][i]["cardTitle"].ToString(),
                        root[0]["cards"][i]["cardType"].ToString(), root[0]["cards"][i]["cardValue"].ToString(), cardsPrefab, null,
                        allCardsParent,0,false,false);
                    // Groups are cut by card position: 0–2, 3–6, 7–9, and 10 onward; 13 cards give
                    // groups of 3, 4, 3 and 3.
                    if (i <= 2)
                    {
                        cardGroups[0].Add(card);
                    }
                    else if (i <= 6)
                    {
                        cardGroups[1].Add(card);
                    }
                    else if (i > 9)
                    {
                        cardGroups[3].Add(card);
                    }
                    else
                    {
                        cardGroups[2].Add(card);
                    }

                    // One card is spawned per frame to spread the work.
                    yield return new WaitForEndOfFrame();
                }


                botsCard.point = AIBrainScript.CalculateCardPoints(cardGroups).totalCardGroupPoint;

                for (int i = 0; i < cardGroups.Count; i++)
                {
                    for (int j = 0; j < cardGroups[i].Count; j++)
                    {
                       // The scoring cards are temporary and destroyed right after the point is
                       // calculated.
                       Destroy(cardGroups[i][j].gameObject);
                    }
                }

                cardGroups = null;

                if (root[0]["isWinnerBot"].Equals(true))
                {
                    cardGroups = new List<List<Card>>
                    {
                        new List<Card>(),
                        new List<Card>(),
                        new List<Card>(),
                        new List<Card>()
                    };

                    for (int i = 0; i < root[0]["reserverBotWrongCards"].Count; i++)
                    {
                        Card card = CardsManager.SpawnCard(root[0]["reserverBotWrongCards"][i]["cardId"].ToString(),
                            root[0]["reserverBotWrongCards"][i]["cardIndex"].ToString(),
                            root[0]["reserverBotWrongCards"][i]["cardTitle"].ToString(),
                            root[0]["reserverBotWrongCards"][i]["cardType"].ToString(),
                            root[0]["reserverBotWrongCards"][i]["cardValue"].ToString(), cardsPrefab, null,
                            allCardsParent,0,false,false);

                        if (i <= 2)
                        {
                            cardGroups[0].Add(card);
                        }
                        else if (i <= 6)
                        {
                            cardGroups[1].Add(card);
                        }
                        else if (i > 9)
                        {
                            cardGroups[3].Add(card);
                        }
                        else
                        {
                            cardGroups[2].Add(card);
                        }

                        yield return new WaitForEndOfFrame();
                    }

                    botsCard.reservePoint = AIBrainScript.CalculateCardPoints(cardGroups).totalCardGroupPoint;

                    for (int i = 0; i < cardGroups.Count; i++)
                    {
                        for (int j = 0; j < cardGroups[i].Count; j++)
                        {
                            Destroy(cardGroups[i][j].gameObject);
                        }
                    }

                    cardGroups = null;
                }

                // Both scores are raised to 2 when zero or below, e.g. a fully valid hand scoring
                // 0 is reported as 2.
                if (botsCard.point <= 0)
                {
                    botsCard.point = 2;
                }

                if (botsCard.reservePoint <= 0)
                {
                    botsCard.reservePoint = 2;
                }

                SocketController.instance.SendBotCardPoints(botsCard);
            }

            // The counter also runs on the successful pass, but isValueFound is already true
            // there, so the loop ends either way.
            requestCounts++;
            if (requestCounts >= maxRequest)
            {
                isValueFound = true;
            }
        }
    }

    /// <summary>
    /// Flushes the round with a connection reset, shows the message and schedules LeaveTable once;
    /// IsInvoking stops a second schedule while one is pending. The table id is then cleared.
    /// </summary>
    public void WaitAndLeaveTable(string messageToShow, float waitingTime)
    {
        FlushGameData();
        InGameUiManager.instance.ShowSocketMessage(messageToShow);
        if (IsInvoking("LeaveTable") == false)
        {
            Invoke("LeaveTable", waitingTime);
        }
        SocketController.instance.SetTableId("", 0);
    }

    /// <summary>
    /// Plays the local player's action. A pick spawns the pile card, sends the get request online,
    /// removes a discard-pile card, switches to PutCard and adds the card to the hand. A put either
    /// discards (sending the current score online) or, after a confirm dialog, shows; then it
    /// updates the piles or opens the send-card screen, destroys the moved card and ends the turn.
    /// </summary>
    IEnumerator WaitAndShowCardAnimations(PlayerAction playerAction, CardType tableCardType, Card cardToPut = null)
    {
        if (playerAction == PlayerAction.PickCard)
        {
            Card newCard = null;
            if (tableCardType == CardType.Stack || tableCardType == CardType.DiscardedCard)
            {
                // The new card spawns at the chosen pile and takes the next layer in the local
                // hand.
                newCard = CardsManager.SpawnCard(cardsPrefab, tableCards[(int) tableCardType].transform,
                    CardsManager.GetCardFrom(tableCardType), allCardsParent, GetMyPlayerObject().GetNextCardLayer(),
                    true);
                if (GlobalGameManager.instance.GetGameMode() != GameMode.OFFLINE)
                {
                    SocketController.instance.SendCardGetRequest(newCard.GetCardData().serverCardObject, tableCardType);
                }

                if (tableCardType == CardType.DiscardedCard)
                {
                    CardsManager.TakeOutDiscardedCard();
                }

                newCard.ResetScale();
                DragHandller.instance.SetPlayerAction(PlayerAction.PutCard);
                GetMyPlayerObject().PickCard(newCard, tableCardType);
                GetMyPlayerObject().ResetCardLayer();
                GetMyPlayerObject().SetCardGroupPos(true);

                if (GetMyPlayerObject().GetSelectedCardCount() == 1)
                {
                    if (playerAction == PlayerAction.PutCard)
                    {
                        InGameUiManager.instance.ToggleScreen(InGameScreens.DiscardPopUp);
                    }
                }

                // A null card refreshes the pop-ups for the new PutCard action without toggling
                // any selection.
                OnSelectCard(null, GetMyPlayerObject().GetPlayerAction());
                DiscardedCardHistoryManager.instance.UpdateDiscardedCardHistory(true, tableCardType,newCard.GetCardData(), GetMyPlayerObject().GetPlayerData().userId);
            }
            else
            {
                Debug.LogError("Null Reference Exception Found Card is null in InGameManager.WaitAndShowCardAnimations tableCardType = " + tableCardType);
            }
        }
        else if (playerAction == PlayerAction.PutCard)
        {
            if (cardToPut == null)
            {
                Debug.LogError("Null Reference Exception picked card is null in WaitAndShowCardAnimations");
            }
            else
            {
                bool isSubmited = false;

                if (tableCardType == CardType.DiscardedCard)
                {
                    GetMyPlayerObject().PutCard(cardToPut);
                    if (GlobalGameManager.instance.GetGameMode() != GameMode.OFFLINE)
                    {
                        SocketController.instance.SendCardDropRequest(cardToPut.GetCardData().serverCardObject,
                            CalculateCardPointsForSubmission(false, false));
                    }

                    cardToPut.Move(tableCards[(int) CardType.DiscardedCard].transform.position, 0.3f);
                    cardToPut.Scale(tableCards[(int)CardType.DiscardedCard].transform.localScale.x, 0.3f);
                }
                else if (tableCardType == CardType.FinishCard)
                {
                    bool isClickedSubmit = false;
                    cardToPut.UnSelectCard(false, true);
                    GetMyPlayerObject().SetCardGroupPos(true);
                    // Confirming marks the show, removes the card, sends the show request online
                    // or stops the timer offline, and animates the card to the finish pile;
                    // cancelling leaves the card in the hand.
                    InGameUiManager.instance.ShowMessage("Are you sure you wanted to show cards?",()=>
                    {
                        ToggleCardSubmissionBool(true);
                        GetMyPlayerObject().PutCard(cardToPut);
                        if (GlobalGameManager.instance.GetGameMode() != GameMode.OFFLINE)
                        {
                            SocketController.instance.SendShowCardRequest();
                        }

                        cardToPut.Move(tableCards[(int) CardType.FinishCard].transform.position,
                            0.3f);
                        cardToPut.Scale(tableCards[(int)CardType.FinishCard].transform.localScale.x, 0.3f);

                        if (GlobalGameManager.instance.GetGameMode() == GameMode.OFFLINE)
                        {
                            Timer.instance.ToggleTimer(false, 0, null, null, null);
                        }

                        isSubmited = true;

                        isClickedSubmit = true;
                        InGameUiManager.instance.DestroyOldScreen(UIScreenLayers.LAYER_3,false);
                    }, () =>
                    {
                        isSubmited = false;
                        isClickedSubmit = true;
                        InGameUiManager.instance.DestroyOldScreen(UIScreenLayers.LAYER_3,false);
                    });

                    // Both dialog buttons set isClickedSubmit, so the coroutine resumes only after
                    // the player answers.
                    yield return new WaitUntil(() => isClickedSubmit == true);

                    // A cancelled show hides the highlights and ends the coroutine without
                    // finishing the turn.
                    if (isSubmited == false)
                    {
                        ToggleCardHighLight(false, CardType.DiscardedCard, true);
                        yield break;

                    }
                }
                else
                {
                    Debug.LogError("Unahandled Card Put Destination Found.. destination = " + tableCardType +
                                   "   in InGameManager.WaitAndShowCardAnimations ");
                }

                // Gives the 0.3 s move and scale tweens time to finish before the card is
                // destroyed and the piles change.
                yield return new WaitForSeconds(0.4f);

                if (tableCardType == CardType.DiscardedCard)
                {
                    CardsManager.SetDiscardedCard(cardToPut.GetCardData());
                    DiscardedCardHistoryManager.instance.UpdateDiscardedCardHistory(false, tableCardType,cardToPut.GetCardData(), GetMyPlayerObject().GetPlayerData().userId);
                }
                else if (tableCardType == CardType.FinishCard)
                {
                    // A confirmed show moves the game to card submission and replaces the table
                    // with the send-card screen.
                    SetInGameState(InGameState.CARD_SUBMISSION);
                    tableCardsParent.gameObject.SetActive(false);
                    InGameUiManager.instance.ToggleScreen(InGameScreens.SendCard);
                }

                Destroy(cardToPut.gameObject);
                DragHandller.instance.SetPlayerAction(PlayerAction.NULL);
                // The turn ends with isSubmited telling the player whether it ended in a show.
                GetMyPlayerObject().OnTurnCompleted(true, isSubmited);
                GetMyPlayerObject().SetCardGroupPos(true);
                OnSelectCard(null, PlayerAction.NULL);
            }
        }

        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Offline toss. CardsManager supplies one sprite per player; the turn player receives sprite 0
    /// by swapping with entry 0, the player before them becomes dealer, seats are shown in a random
    /// order, toss cards fly to the seats, and after 8 seconds the real players are spawned in the
    /// original list order.
    /// </summary>
    IEnumerator WaitAndShowOfflineTossAnimation(List<AllPlayersCard> playersInGame, int playerIdWhosTurn)
    {
        allCardsParent.gameObject.SetActive(false);
        List<AllPlayersCard> newList = new List<AllPlayersCard>();
        Sprite[] cardsSprites = CardsManager.GetCardSpriteForOfflineTossAnimation(playersInGame.Count);
        // A copy, so removals while shuffling leave playersInGame alone; the entries are shared
        // objects, so sprites set through the copy are visible through both lists.
        List<AllPlayersCard> allTempPlayersCardsData = new List<AllPlayersCard>(playersInGame);
        int playerIndexWhosTurn = -1;
        for (int i = 0; i < allTempPlayersCardsData.Count; i++)
        {
            allTempPlayersCardsData[i].cardSpriteForTossAnimation = cardsSprites[i];
            // The index stays -1 when the turn belongs to the local player, since that case is
            // excluded here.
            if (allTempPlayersCardsData[i].playerData.userId == playerIdWhosTurn &&
                playerIdWhosTurn != GlobalGameManager.USER_ID)
            {
                playerIndexWhosTurn = i;
            }
        }

        string winnerName = "";
        // Index -1 or 0 names entry 0, which is the local player after rotation. Example: [Me,B,C]
        // with C to start gives index 2, so C gets sprite 0, Me gets sprite 2, and C is named
        // winner.
        if (playerIndexWhosTurn <= 0)
        {
            winnerName = playersInGame[0].playerData.userName + "" + playersInGame[0].playerData.userId;
        }
        else
        {
            allTempPlayersCardsData[playerIndexWhosTurn].cardSpriteForTossAnimation = cardsSprites[0];
            allTempPlayersCardsData[0].cardSpriteForTossAnimation = cardsSprites[playerIndexWhosTurn];
            winnerName = playersInGame[playerIndexWhosTurn].playerData.userName + "" + playersInGame[playerIndexWhosTurn].playerData.userId;
        }

        // The dealer sits just before the turn player, wrapping to the last entry: [Me,B,C] with C
        // to start makes B dealer, and with Me to start makes C dealer.
        if (playerIndexWhosTurn > 0)
        {
            playersInGame[playerIndexWhosTurn - 1].isDealer = true;
        }
        else
        {
            playersInGame[playersInGame.Count - 1].isDealer = true;
        }


        // Shuffles by repeatedly removing a random entry until the copy is empty.
        while (allTempPlayersCardsData.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, allTempPlayersCardsData.Count);
            newList.Add(allTempPlayersCardsData[index]);
            allTempPlayersCardsData.RemoveAt(index);
        }


        for (int i = 0; i < boardParent.childCount; i++)
        {
            Destroy(boardParent.GetChild(i).gameObject);
        }

        Debug.LogError(" index : " + (int.Parse(GlobalGameManager.instance.GetRoomDetails().playersCount)-2));
        Transform tableTransform = Instantiate(UiTablePrefab[int.Parse(GlobalGameManager.instance.GetRoomDetails().playersCount)-2],
            boardParent).transform;

        Transform chairsParent = null;
        int chairIndex = 1;
        // Seat UI is filled like ShowPlayerData, using the shuffled list: the local player at
        // child 0, the others at children 1, 2 and so on.
        for (int i = 0; i < tableTransform.childCount; i++)
        {
            if (i >= newList.Count)
            {
                tableTransform.GetChild(i).gameObject.SetActive(false);
                continue;
            }

            if (newList[i].playerData.userId != GlobalGameManager.USER_ID)
            {
                tableTransform.GetChild(chairIndex).gameObject.SetActive(true);
                if (chairsParent != null)
                {
                    tableTransform.GetChild(chairIndex).position =
                        chairsParent.Find(chairIndex + "/UiPos").position;
                    tableTransform.GetChild(chairIndex).rotation =
                        chairsParent.Find(chairIndex + "/UiPos").rotation;
                }

                tableTransform.GetChild(chairIndex).Find("Timer/Bar").GetComponent<Image>().fillAmount = 0;
                tableTransform.GetChild(chairIndex).Find("Message").GetComponent<Text>().text = "";
                tableTransform.GetChild(chairIndex).Find("Number").GetComponent<Text>().text = "";
                tableTransform.GetChild(chairIndex).Find("Name").GetComponent<Text>().text =
                    newList[i].playerData.userName + "" + newList[i].playerData.userId;
                chairIndex++;
            }
            else
            {
                tableTransform.GetChild(0).gameObject.SetActive(true);

                tableTransform.GetChild(0).Find("Timer/Bar").GetComponent<Image>().fillAmount = 0;
                tableTransform.GetChild(0).Find("Message").GetComponent<Text>().text = "";
                tableTransform.GetChild(0).Find("Number").GetComponent<Text>().text = "";
                tableTransform.GetChild(0).Find("Name").GetComponent<Text>().text =
                    newList[i].playerData.userName + "" + newList[i].playerData.userId;
            }
        }

        float tossAnimationTime = 5f;

        if (boardParent.childCount <= 0)
        {
            Debug.LogError("Null reference exception found boardParent doesn't have any child to show toss animation");
        }
        else
        {
            Transform boardObject = boardParent.GetChild(0);
            // Toss cards are shown only when the board has at least one child per player.
            if (boardObject.childCount >= newList.Count)
            {
                int childIndex = 1;
                for (int i = 0; i < newList.Count; i++)
                {
                    GameObject cardObject = Instantiate(tossCardPrefab, transform);
                    cardObject.GetComponent<SpriteRenderer>().sprite = newList[i].cardSpriteForTossAnimation;
                    cardObject.transform.position = cardsAnimationStartPos.position;

                    Vector3 cardFinalPos = Vector3.zero;
                    Vector3 scale = cardObject.transform.localScale;
                    if (newList[i].playerData.userId != GlobalGameManager.USER_ID)
                    {
                        cardFinalPos = boardObject.GetChild(childIndex)
                            .Find("CardAnimationTarget").position;
                        // Opponents' toss cards land 0.52 units below their animation target and
                        // the local one 0.5 units above.
                        cardFinalPos.y -= 0.52f;
                        childIndex++;
                        Debug.LogError("allCardsParent --->" + allCardsParent);
                        Debug.LogError("-->" + childIndex);
                    }
                    else
                    {
                        cardFinalPos = boardObject.GetChild(0)
                            .Find("CardAnimationTarget").position;

                        cardFinalPos.y += 0.5f;
                        Debug.LogError("allCardsParent --->" + allCardsParent);
                        Debug.LogError("-->" + GlobalGameManager.USER_ID +" " +newList[i].playerData.userName);

                    }

                    cardObject.transform.localScale = Vector3.zero;
                    cardObject.transform.DOMove(cardFinalPos, 0.3f);
                    cardObject.transform.DOScale(scale, 0.3f);
                    // Child 0 of a toss card is shown only on the card of the player who starts.
                    if (newList[i].playerData.userId != playerIdWhosTurn)
                    {
                        cardObject.transform.GetChild(0).gameObject.SetActive(false);
                    }
                    else
                    {
                        cardObject.transform.GetChild(0).gameObject.SetActive(true);
                    }

                    // Each toss card destroys itself after the 5 second toss time.
                    Destroy(cardObject, tossAnimationTime);
                }

                InGameUiManager.instance.ShowTableNotificationMessage(winnerName + " has won Cut for seat, and will start the hand");
            }
        }

        yield return new WaitForSeconds(tossAnimationTime);
        InGameUiManager.instance.ShowTableMessage("");
        yield return new WaitForSeconds(3);
        allCardsParent.gameObject.SetActive(true);
        // Spawning uses playersInGame, not the shuffled list, so the final seating keeps the
        // rotated order with the local player first.
        SpawnPlayers(playersInGame, playerIdWhosTurn);

    }

    /// <summary>
    /// Animates an opponent's pick or discard. A get moves a card from the pile to the player, face
    /// visible only when taken from the discard pile; a drop moves the card from the player to the
    /// pile. A drop on the finish pile marks a wrong show when the player's best score is above
    /// zero and opens the send-card screen.
    /// </summary>
    IEnumerator WaitAndShowOpponentCardAnimation(int playerId, CardType cardPickedFrom, CardData stackCardData, CardData discardedCardData,
        bool isShowCardGetAnimation, CardData oldOpenCard)
    {

        CardData cardToShow;
        Player playerObject = GetPlayerObject(playerId);

        bool isShowCard = false;
        if (cardPickedFrom != CardType.DiscardedCard)
        {
            cardToShow = stackCardData;
            isShowCard = false;
        }
        else
        {
            cardToShow = discardedCardData;
            isShowCard = true;
            if (playerObject == null)
            {
                Debug.LogError(
                    "Null Reference Exception found player object is null in InGameManager.WaitAndShowOpponentCardAnimation searching for player id = " +
                    playerId);
            }
        }

        if (isShowCardGetAnimation)
        {
            if (playerObject == null)
            {
                Debug.LogError(
                    "Null Reference Exception found player object is null in ShowOpponentCardAnimation id is = " + playerId + "   while showing card get animation");
            }
            else
            {
                // Spawned at layer 100, then moved to the player's card position while shrinking
                // to zero, and destroyed after 0.4 s.
                Card discardedCard = CardsManager.SpawnCard(cardsPrefab,GetTableCards(cardPickedFrom).transform, cardToShow, allCardsParent, 100,isShowCard);
                Debug.LogError("allCardsParent" + allCardsParent);
                if (discardedCard == null)
                {
                    Debug.LogError(
                        "Null Reference Exception found card is null in WaitAndShowOpponentCardAnimation while showing card get animation");
                }
                else
                {
                    discardedCard.Move(playerObject.GetCardPos(), 0.3f);
                    discardedCard.Scale(0f, 0.3f);
                    Destroy(discardedCard.gameObject, 0.4f);
                }

                DiscardedCardHistoryManager.instance.UpdateDiscardedCardHistory(true, cardPickedFrom, cardToShow,
                    playerObject.GetPlayerData().userId);
            }
        }
        else
        {
            if (playerObject == null)
            {
                Debug.LogError(
                    "Null Reference Exception found player object is null in ShowOpponentCardAnimation id is = " +
                    playerId + "   while showing card drop animation.");
            }
            else
            {
                Card card = CardsManager.SpawnCard(cardsPrefab, playerObject.GetCardSpawnTransform(), cardToShow, allCardsParent, 100, isShowCard);
                if (card == null)
                {
                    Debug.LogError(
                        "Null Reference Exception found card is null in WaitAndShowOpponentCardAnimation while showing card drop aniamtion ");
                }
                else
                {
                    card.transform.localScale = Vector3.zero;
                    card.Move(GetTableCards(cardPickedFrom).transform.position, 0.3f);
                    card.Scale(GetTableCards(cardPickedFrom).transform.localScale.x, 0.3f);
                    Destroy(card.gameObject, 0.4f);
                }

                if (cardPickedFrom != CardType.FinishCard)
                {
                    DiscardedCardHistoryManager.instance.UpdateDiscardedCardHistory(false, cardPickedFrom, cardToShow,
                        playerObject.GetPlayerData().userId);
                }
                else
                {
                    if (playerObject.GetBestCardCalculatedPoint() > 0)
                    {
                        playerObject.ToggleWrongShow(true);
                    }

                    InGameUiManager.instance.ToggleScreen(InGameScreens.SendCard);
                }
            }
        }

        // After a get, offline removes the top discard when it was taken; online sets the stack
        // and discard from the payload, or after a discard pick shows the card that was beneath
        // it.
        if (isShowCardGetAnimation)
        {
            if (GlobalGameManager.instance.GetGameMode()== GameMode.OFFLINE)
            {
                if (cardPickedFrom == CardType.DiscardedCard)
                {
                    CardsManager.TakeOutDiscardedCard();
                }
            }
            else
            {
                if (cardPickedFrom != CardType.DiscardedCard)
                {
                    CardsManager.SetCardStack(stackCardData);

                    CardsManager.SetDiscardedCard(discardedCardData);
                }
                else
                {
                    CardsManager.SetDiscardedCard(oldOpenCard);

                }
            }

            
        }

        // A short wait lets the drop animation start before the piles change, so the new discard
        // does not appear before the moving card.
        yield return new WaitForSeconds(0.12f);
        if (!isShowCardGetAnimation)
        {
            if (GlobalGameManager.instance.GetGameMode() != GameMode.OFFLINE)
            {
                CardsManager.SetCardStack(stackCardData);

                CardsManager.SetDiscardedCard(discardedCardData);
            }
            else
            {
                CardsManager.SetDiscardedCard(oldOpenCard);
            }
            
        }
    }

    /// <summary>
    /// Online toss from data[0].arrayTurn entries holding num, type, userId and userName. Each
    /// card's num minus 2 is clamped to 0–12 and type minus 1 to 0–3, then turned into a sprite.
    /// The highest number wins, a tie goes to the higher type, and a full tie keeps the earlier
    /// entry.
    /// </summary>
    IEnumerator WaitAndShowTossAnimation(JsonData data)
    {
        isTossAnimationRunning = true;
        yield return new WaitForSeconds(2);

        float tossAnimationTime = 5f;
        playerDealerOrder = data;

        if (boardParent.childCount <= 0)
        {
            Debug.LogError("Null reference exception found boardParent doesn't have any child to show toss animation");
        }
        else
        {
            Transform boardObject = boardParent.GetChild(0);
            if (boardObject.childCount < data[0]["arrayTurn"].Count)
            {
                Debug.LogError("Null reference exception found cannot show toss animation because all players UI object not found total = " + boardObject.childCount + "  require = " + data[0]["arrayTurn"].Count);
            }
            else
            {
                int chairIndex = 1;
                GameObject cardObjectWithHighestRank = null;
                CardData highRankHolderCard = null;
                string winnerName = "";
                for (int i = 0; i < data[0]["arrayTurn"].Count; i++)
                {
                    int cardNumber = int.Parse(data[0]["arrayTurn"][i]["num"].ToString());
                    int cardType = int.Parse(data[0]["arrayTurn"][i]["type"].ToString());
                    
                    // Example: num 5 with type 2 gives number 3 and type 1; num 5 with type 3
                    // gives 3 and 2, which beats the first on type.
                    cardNumber = cardNumber -2;
                    if (cardNumber < 0)
                    {
                        cardNumber = 0;
                        Debug.LogError("Card number is not valid for toss animation = " + data[0]["arrayTurn"][i]["num"]);
                    }
                    else if (cardNumber > 12)
                    {
                        Debug.LogError("Card number is not valid for toss animation = " + data[0]["arrayTurn"][i]["num"]);
                        cardNumber = 12;

                    }

                    cardType = cardType - 1;
                    if (cardType < 0)
                    {
                        cardType = 0;
                        Debug.LogError("Card number is not valid for toss animation = " + data[0]["arrayTurn"][i]["type"]);
                    }
                    else if (cardType > 3)
                    {
                        Debug.LogError("Card number is not valid for toss animation = " + data[0]["arrayTurn"][i]["type"]);
                        cardType = 3;
                    }


                    CardData cardEvaluationData = new CardData()
                    {
                        cardNumber = (CardNumber) cardNumber,
                        cardIcon = (CardIcon) cardType
                    };
                    cardEvaluationData.cardsSprite = CardsManager.GetCardSprite(cardEvaluationData);

                    GameObject cardObject = Instantiate(tossCardPrefab, allCardsParent);
                    cardObject.GetComponent<SpriteRenderer>().sprite = cardEvaluationData.cardsSprite;
                    cardObject.transform.position = cardsAnimationStartPos.position;
                    
                    

                    Debug.LogError("allCardsParent" +  allCardsParent + " pos --> " + cardsAnimationStartPos.position + "  gm pos -->" + cardObject.transform.position);
                    if (cardObjectWithHighestRank == null)
                    {
                        cardObjectWithHighestRank = cardObject;
                        highRankHolderCard = cardEvaluationData;
                        winnerName = data[0]["arrayTurn"][i]["userName"].ToString() +
                                     data[0]["arrayTurn"][i]["userId"];
                    }
                    else
                    {
                        if (cardNumber > (int) highRankHolderCard.cardNumber)
                        {
                            cardObjectWithHighestRank = cardObject;
                            highRankHolderCard = cardEvaluationData;
                            winnerName = data[0]["arrayTurn"][i]["userName"].ToString() + data[0]["arrayTurn"][i]["userId"];
                        }
                        else if ((int) highRankHolderCard.cardNumber == cardNumber && cardType > (int) highRankHolderCard.cardIcon)
                        {
                            cardObjectWithHighestRank = cardObject;
                            highRankHolderCard = cardEvaluationData;
                            winnerName = data[0]["arrayTurn"][i]["userName"].ToString() + data[0]["arrayTurn"][i]["userId"];
                        }
                    }

                    Vector3 cardFinalPos = Vector3.zero;
                    Vector3 scale = cardObject.transform.localScale;
                    // Opponents' toss cards go to seat children 1, 2 and so on in payload order,
                    // 0.30 units below the target; the local card goes to child 0, 0.5 units
                    // above.
                    if (int.Parse(data[0]["arrayTurn"][i]["userId"].ToString()) != GlobalGameManager.USER_ID)
                    {
                        cardFinalPos = boardObject.GetChild(chairIndex)
                            .Find("CardAnimationTarget").position;
                        cardFinalPos.y -= 0.30f;
                        chairIndex++;
                    }
                    else
                    {
                        cardFinalPos = boardObject.GetChild(0)
                            .Find("CardAnimationTarget").position;
                        cardFinalPos.y += 0.5f;
                    }

                    cardObject.transform.localScale = Vector3.zero;
                    cardObject.transform.DOMove(cardFinalPos, 0.3f);
                    cardObject.transform.DOScale(scale, 0.3f);
                    // Every card's marker starts hidden; only the winning card's marker is shown
                    // after the loop.
                    cardObject.transform.GetChild(0).gameObject.SetActive(false);
                    Destroy(cardObject, tossAnimationTime);
                }

                if (cardObjectWithHighestRank == null)
                {
                    Debug.LogError("Null Reference exception found highrank card is null while showing toss animation");
                }
                else
                {
                    cardObjectWithHighestRank.transform.GetChild(0).gameObject.SetActive(true);
                    InGameUiManager.instance.ShowTableNotificationMessage(winnerName + " has won Cut for seat, and will start the hand");
                }
            }
        }

        yield return new WaitForSeconds(tossAnimationTime);
        InGameUiManager.instance.ShowTableMessage("");
        yield return new WaitForSeconds(3);

        isTossAnimationRunning = false;

    }

    /// <summary>
    /// Run through Invoke by ToggleCardGlowEffect. The stack glow always shows; the discard glow is
    /// hidden after the first turn when a joker is on the discard pile, matching the pick rule in
    /// OnPlayerActionCompleted.
    /// </summary>
    void WaitAndToggleCardGlowEffect()
    {
       int totalTurns = GetMyPlayerObject().GetTotalTurnsCount();
        if (totalTurns > 1)
        {
            if (CardsManager.IsJokerOnDiscardedCard())
            {
                discardedCardGlow.SetActive(false);
            }
            else
            {
                discardedCardGlow.SetActive(true);
            }
        }
        else
        {
            discardedCardGlow.SetActive(true);
        }

        stackCardGlow.SetActive(true);
    }

    /// <summary>
    /// Runs after the deal. It marks the game running, shows the table, sets the first turn and its
    /// timer, and online moves the socket to Game_Running, which OnNextTurnDataFound and
    /// OnPlayerCountDownFound require. With the animation it flips the first discard from the deck,
    /// moves the deck to the stack slot and flies the wild joker into the last slot; then it shows
    /// the pile slots and re-enables dragging.
    /// </summary>
    IEnumerator WaitForCardTurnAnimation(int playerIdWhosTurn, bool isShowCardAnimation)
    {
        GetMyPlayerObject().ShowInititalCardTurnAnimation(isShowCardAnimation);
        if (isShowCardAnimation == true)
        {
            // One extra second is given only when the initial card animation plays.
            yield return new WaitForSeconds(1.0f);
        }

        SetInGameState(InGameState.GAME_RUNNING);
        tableCardsParent.gameObject.SetActive(true);
        CurrentTurn = playerIdWhosTurn;

        Player playerObject = GetPlayerObject(CurrentTurn);

        if (playerObject == null)
        {
            Debug.LogError("Null Reference Exception Found player is null in InGameManager.OnCardAnimationEnded.");
        }
        else
        {
            if (GlobalGameManager.instance.GetGameMode() != GameMode.OFFLINE)
            {
                Timer.instance.SetTimerText(playerObject.GetTimerText(), playerObject.GetTimerBar(), GameConstants.TURN_TIMER);
            }
            else
            {
                Timer.instance.ToggleTimer(true, GameConstants.TURN_TIMER, playerObject.GetTimerText(), playerObject.GetTimerBar(),
                    OnTurnTimeEnded);
            }

            playerObject.OnTurnStarted();
        }

        if (GlobalGameManager.instance.GetGameMode() != GameMode.OFFLINE)
        {
            SocketController.instance.SetSocketState(SocketState.Game_Running);
        }

        if (isShowCardAnimation == false)
        {
            GetMyPlayerObject().UnlockJokerCards();
            GetMyPlayerObject().SetCardGroupPos(true);
        }
        else
        {
            // A temporary discard card is spawned at the deck without a collider, turned away,
            // then rotated back 180° while moving to the discard slot.
            Card card = CardsManager.SpawnCard(cardsPrefab,cardsDeck.transform, CardsManager.GetDiscardedCardObject(),allCardsParent,10,false,true);
            card.GetComponent<BoxCollider2D>().enabled = false;
            card.transform.localScale = cardsDeck.transform.localScale;
            card.transform.Rotate(0,-180,0);
            card.gameObject.transform.DOMove(tableCards[1].transform.position, 0.3f);
            card.transform.DORotate(new Vector3(0, 180, 0), 0.3f, RotateMode.LocalAxisAdd);
            yield return new WaitForSeconds(0.15f);
            card.ShowCardPicture(false);
            yield return new WaitForSeconds(0.3f);
            
            cardsDeck.transform.DOMove(tableCards[0].transform.position, 0.3f);
            // The last tableCards element is the wild joker slot.
            Transform wildJokerSlot = tableCards[tableCards.Length - 1].transform;
            yield return new WaitForSeconds(0.4f);
            Card wildJokerCard = CardsManager.SpawnCard(cardsPrefab, cardsDeck.transform,CardsManager.GetWildJokerCard(),allCardsParent,10,false,true);
            wildJokerCard.GetComponent<BoxCollider2D>().enabled = false;
            wildJokerCard.transform.localScale = wildJokerSlot.localScale;
            wildJokerCard.transform.Rotate(0,-180,0);
            Vector3 targetPos = cardsDeck.transform.position;
            // The joker first travels to x = -4 at the deck's height, then into its slot.
            targetPos.x = -4;
            wildJokerCard.gameObject.transform.DOMove(targetPos, 0.3f);
            wildJokerCard.transform.DORotate(new Vector3(0, 180, 0), 0.3f,RotateMode.Fast);
            yield return new WaitForSeconds(0.4f);
            wildJokerCard.transform.DOMove(wildJokerSlot.position, 0.3f);
            wildJokerCard.transform.DORotateQuaternion(wildJokerSlot.rotation, 0.3f);
            yield return new WaitForSeconds(0.15f);
            wildJokerCard.ShowCardPicture(false);
            yield return new WaitForSeconds(0.15f);
            
            // Both animation cards are temporary and destroyed once they reach their slots.
            Destroy(wildJokerCard.gameObject);
            Destroy(card.gameObject);

            GetMyPlayerObject().UnlockJokerCards();
        }


        // The deck is hidden and every pile slot shown after the animation, whichever path ran.
        cardsDeck.SetActive(false);

        for (int i = 0; i < tableCards.Length; i++)
        {
            tableCards[i].SetActive(true);
        }

        yield return new WaitForSeconds(1f);
        // Dragging returns one second later unless the block pop-up is active.
        if (IsUserBlockPopUpActive() == false)
        {
            DragHandller.instance.ToggleDragging(true);
        }

        // Without the animation, joker cards are unlocked once more after a further second.
        if (isShowCardAnimation == false)
        {
            yield return new WaitForSeconds(1f);
            GetMyPlayerObject().UnlockJokerCards();
        }

    }
}
