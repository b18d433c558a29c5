/*
 * Runs the socket.io link for online tables. AddResponse turns each server event into JSON text
 * and queues it, and HandleSocketResponse takes one per 0.2 s tick and routes it to InGameManager
 * and other managers. AddRequest queues outgoing messages, and SendSocketRequest emits one per 0.2
 * s tick. socketState steers the flow: a connect while Connecting sends joinRoom, a disconnect
 * switches to ReConnecting and retries, and a connect while ReConnecting asks for match status
 * instead. tableId, set through SetTableId, is attached to the table requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BestHTTP.SocketIO;
using BestHTTP.JSON;
using LitJson;

public class SocketController : MonoBehaviour
{
    public static SocketController instance;
    /// <summary>
    /// At 0.2 s per tick, each queue moves at most five items a second.
    /// </summary>
    const float RESPONSE_READ_DELAY = 0.2f;
    const float REQUEST_SEND_DELAY = 0.2f;
    public SocketManager socketManager;
    [SerializeField] SocketState socketState;
    /// <summary>
    /// First-in first-out list of received events, filled by socket callbacks and drained by
    /// HandleSocketResponse.
    /// </summary>
    List<SocketResponse> socketResponse = new List<SocketResponse>();
    /// <summary>
    /// First-in first-out list of outgoing requests, drained by SendSocketRequest. ResetConnection
    /// clears it and drops anything not yet sent.
    /// </summary>
    List<SocketRequest> socketRequest = new List<SocketRequest>();
    string tableId = "";
    int roundNo;
    /// <summary>
    /// Prevents two WaitForReconnect coroutines from running when several DISCONNECT events arrive.
    /// </summary>
    bool isProcedureRunning;

    public enum SocketEvetns
    {
        CONNECT,
        DISCONNECT,
        PLAY_GAME,
        JOKER_CARD_DETAILS,
        ON_TURN_CHANGE,
        MATCH_COUNT_DOWN,
        PLAYER_TURN_COUNT_DOWN,
        TOSS_DATA,
        SHOW_CARD_TIME,
        TABLE_RESULT,
        NEXT_ROUND_COUNT_DOWN,
        GAME_OVER_COUNT_DOWN,
        ON_LAST_ROUND_RESULT_FOUND,
        ON_REMATCH_DETAILS_FOUND,
        BOTS_DETAILS,
        DISCARDED_CARD_DATA,
        ON_CHAT_RESPONSE_FOUND,
        ON_WINNER_MESSAGE_FOUND,
        ON_FORCE_LEFT_RESPONSE_FOUND,
        OnReconnected
    }

    private void Awake()
    {
        instance = this;
        SetSocketState(SocketState.NULL);
    }

    private void Start()
    {
        // Offline games never open a socket and never start the internet check.
        if (GlobalGameManager.instance.GetGameMode() != GameMode.OFFLINE)
        {
            Connect();
            StartCoroutine(WaitAndCheckInternetConnection());
        }
    }

    private void OnDestroy()
    {
        // Closes the socket and clears both queues when this object is destroyed.
        ResetConnection();
    }

    /// <summary>
    /// Clears old state, marks the state as Connecting, schedules each pump and opens a new socket.
    /// The IsInvoking checks stop a pump from being scheduled twice.
    /// </summary>
    void Connect()
    {
        ResetConnection();
        SetSocketState(SocketState.Connecting);
        if (!IsInvoking("HandleSocketResponse"))
        {
            InvokeRepeating("HandleSocketResponse", RESPONSE_READ_DELAY, RESPONSE_READ_DELAY);
        }
        if (!IsInvoking("SendSocketRequest"))
        {
            InvokeRepeating("SendSocketRequest", REQUEST_SEND_DELAY, REQUEST_SEND_DELAY);
        }
        ReConnect();
    }

    #region Socket_events
    /// <summary>
    /// Closes any previous manager and builds a new one. The library's own reconnection is turned
    /// off because WaitForReconnect retries on its own schedule, and AutoConnect is off so every
    /// handler is registered before Open.
    /// </summary>
    private void ReConnect()
    {
        if (socketManager != null)
        {
            socketManager.Close();
        }
        SocketOptions options = new SocketOptions
        {
            Timeout = new TimeSpan(0, 0, 4),
            Reconnection = false,
            AutoConnect = false,
            ReconnectionDelayMax = new TimeSpan(0, 0, 4)
        };

        socketManager = new SocketManager(new Uri(GameConstants.Rummy_socket_url + "/socket.io/"), options);
        socketManager.Socket.On(SocketIOEventTypes.Connect, OnServerConnect);
        socketManager.Socket.On(SocketIOEventTypes.Disconnect, OnServerDisconnect);
        socketManager.Socket.On(SocketIOEventTypes.Error, OnError);
        // Each server event name maps to one SocketEvetns value, and its arguments are queued as
        // JSON without changes.
        socketManager.Socket.On("playerObject", (socket, packet, args) => AddResponse(SocketEvetns.PLAY_GAME, args));
        socketManager.Socket.On("jocker", (socket, packet, args) => AddResponse(SocketEvetns.JOKER_CARD_DETAILS, args));
        socketManager.Socket.On("remainingCardsAndTurn", (socket, packet, args) => AddResponse(SocketEvetns.ON_TURN_CHANGE, args));
        socketManager.Socket.On("waitingCountdown", (socket, packet, args) => AddResponse(SocketEvetns.MATCH_COUNT_DOWN, args));
        socketManager.Socket.On("cardDropTimeCount", (socket, packet, args) => AddResponse(SocketEvetns.PLAYER_TURN_COUNT_DOWN, args));
        socketManager.Socket.On("tosData", (socket, packet, args) => AddResponse(SocketEvetns.TOSS_DATA, args));
        socketManager.Socket.On("showCardTime", (socket, packet, args) => AddResponse(SocketEvetns.SHOW_CARD_TIME, args));
        socketManager.Socket.On("tableResults", (socket, packet, args) => AddResponse(SocketEvetns.TABLE_RESULT, args));
        socketManager.Socket.On("nextRoundTime", (socket, packet, args) => AddResponse(SocketEvetns.NEXT_ROUND_COUNT_DOWN, args));
        socketManager.Socket.On("gameOverTime", (socket, packet, args) => AddResponse(SocketEvetns.GAME_OVER_COUNT_DOWN, args));
        socketManager.Socket.On("oldMatchResult", (socket, packet, args) => AddResponse(SocketEvetns.ON_LAST_ROUND_RESULT_FOUND, args));
        socketManager.Socket.On("reMatchDetails", (socket, packet, args) => AddResponse(SocketEvetns.ON_REMATCH_DETAILS_FOUND, args));
        socketManager.Socket.On("getBotPoints", (socket, packet, args) => AddResponse(SocketEvetns.BOTS_DETAILS, args));
        socketManager.Socket.On("getDiscardDetails", (socket, packet, args) => AddResponse(SocketEvetns.DISCARDED_CARD_DATA, args));
        socketManager.Socket.On("sendMessage", (socket, packet, args) => AddResponse(SocketEvetns.ON_CHAT_RESPONSE_FOUND, args));
        socketManager.Socket.On("winnerMsg", (socket, packet, args) => AddResponse(SocketEvetns.ON_WINNER_MESSAGE_FOUND, args));
        socketManager.Socket.On("forceLeft", (socket, packet, args) => AddResponse(SocketEvetns.ON_FORCE_LEFT_RESPONSE_FOUND, args));
        socketManager.Socket.On("userReconnectMsg", (socket, packet, args) => AddResponse(SocketEvetns.OnReconnected, args));
        socketManager.Open();
    }

    /// <summary>
    /// args is serialised as a JSON array, so handlers read the payload at index 0, as in data[0].
    /// </summary>
    private void AddResponse(SocketEvetns eventType, object[] args)
    {
        string serverResponse = JsonMapper.ToJson(args);
        Debug.Log(eventType + " = " + serverResponse + "  Time = " + DateTime.Now);
        SocketResponse _response = new SocketResponse
        {
            eventType = eventType,
            data = serverResponse
        };
        socketResponse.Add(_response);
    }

    private void OnServerConnect(Socket socket, Packet packet, params object[] args)
    {
        // Ignores events from any socket other than the current manager's, such as one replaced by
        // ReConnect.
        if (socket != socketManager.Socket)
        {
            return;
        }
        Debug.Log("Enter in OnServerConnect Time = " + DateTime.Now);
        SocketResponse _response = new SocketResponse
        {
            eventType = SocketEvetns.CONNECT,
        };
        socketResponse.Add(_response);
    }

    private void OnServerDisconnect(Socket socket, Packet packet, params object[] args)
    {
        if (socket != socketManager.Socket)
        {
            return;
        }
        Debug.Log("Enter in OnServerDisconnect Time = " + DateTime.Now);
        SocketResponse _response = new SocketResponse
        {
            eventType = SocketEvetns.DISCONNECT,
        };
        socketResponse.Add(_response);
    }

    private void OnError(Socket socket, Packet packet, params object[] args)
    {
        // Errors are only logged here.
        Debug.LogError("Socket error message = " + args[0] + " Time = " + DateTime.Now);
    }

    /// <summary>
    /// Every INTERNET_CHECK_INTERVAL, closes the socket manager if a game is running and no
    /// internet is reported.
    /// </summary>
    IEnumerator WaitAndCheckInternetConnection()
    {
        while (true)
        {
            yield return new WaitForSeconds(GameConstants.INTERNET_CHECK_INTERVAL);
            if (GetSocketState() == SocketState.Game_Running)
            {
                if (!WebServices.instance.IsInternetAvailable())
                {
                    if (socketManager != null)
                    {
                        socketManager.Close();
                    }
                }
            }
        }
    }
    #endregion

    #region SocketRequests
    /// <summary>
    /// Round-trips the object through LitJson text and BestHTTP's Json.Decode, so Emit receives a
    /// decoded object tree rather than a string; the text is kept for logging.
    /// </summary>
    private void AddRequest(string emitEvent, object dataToBeSend)
    {
        string jsonDataToBeSend = JsonMapper.ToJson(dataToBeSend);
        object convertedObject = Json.Decode(jsonDataToBeSend);
        SocketRequest _socketRequest = new SocketRequest
        {
            emitEvent = emitEvent,
            plainDataToBeSend = null,
            jsonDataToBeSend = convertedObject,
            requestDataStructure = jsonDataToBeSend
        };
        socketRequest.Add(_socketRequest);
    }

    void SendGameJoinRequest()
    {
        RoomData roomDetails = GlobalGameManager.instance.GetRoomDetails();
        JoiningRequestData joinRoomData = new JoiningRequestData
        {
            userId = "" + GlobalGameManager.USER_ID,
            userName = GlobalGameManager.instance.GetPlayerPersonalDetails().userName,
            roomId = roomDetails.roomId,
            players = roomDetails.playersCount,
            value = roomDetails.values,
            gameOrpoint = roomDetails.gameOrPoint
        };
        // Any game type other than POINT or POOL is sent as Bestof.
        if (roomDetails.gameType == GameType.POINT)
        {
            joinRoomData.gameType = "Point";
        }
        else if (roomDetails.gameType == GameType.POOL)
        {
            joinRoomData.gameType = "Pool";
        }
        else
        {
            joinRoomData.gameType = "Bestof";
        }
        AddRequest("joinRoom", joinRoomData);
    }

    public void SendCardGetRequest(ServerCardObject cardObject, CardType cardType)
    {
        CardGetData cardGetData = new CardGetData
        {
            getcard = cardObject,
            userId = "" + GlobalGameManager.USER_ID,
            tableId = tableId
        };
        // Only DiscardedCard and Stack set cardThrow; any other type leaves it unset.
        if (cardType == CardType.DiscardedCard)
        {
            cardGetData.cardThrow = "openCard";
        }
        else if (cardType == CardType.Stack)
        {
            cardGetData.cardThrow = "nextcard";
        }
        AddRequest("getCard", cardGetData);
    }

    public void SendCardDropRequest(ServerCardObject cardObject, SendCardData cardData)
    {
        // A point value of zero or less is sent as 2, and the change is written into the caller's
        // cardData.
        if (cardData.point <= 0)
        {
            cardData.point = 2;
        }
        CardDropData cardDropData = new CardDropData
        {
            userId = "" + GlobalGameManager.USER_ID,
            tableId = tableId,
            card = cardObject,
            cardPoint = "" + cardData.point,
            userCards = cardData.cards,
            cardGroup = cardData.cardGroup
        };
        AddRequest("dropCard", cardDropData);
    }

    public void SendShowCardRequest()
    {
        AddRequest("showCards", new ReconnectData
        {
            userId = "" + GlobalGameManager.USER_ID,
            tableId = tableId
        });
    }

    public void SendAllCards(SendCardData sendCardRequest, bool isSendDropEvent)
    {
        sendCardRequest.tableId = tableId;
        sendCardRequest.userId = "" + GlobalGameManager.USER_ID;
        // isCard is true exactly when point is zero or less.
        if (sendCardRequest.point <= 0)
        {
            sendCardRequest.isCard = true;
        }
        else
        {
            sendCardRequest.isCard = false;
        }
        // The same payload goes out as sendShowCards, or as dropRound when a drop is being sent.
        if (!isSendDropEvent)
        {
            AddRequest("sendShowCards", sendCardRequest);
        }
        else
        {
            AddRequest("dropRound", sendCardRequest);
        }
    }

    public void SendBotCardPoints(BotsCardData sendCardRequest)
    {
        sendCardRequest.tableId = tableId;
        sendCardRequest.senderId = "" + GlobalGameManager.USER_ID;
        AddRequest("getBotPoints", sendCardRequest);
    }

    public void SendDiscardedCardDataRequest()
    {
        AddRequest("getDiscardDetails", new ReconnectData
        {
            userId = "" + GlobalGameManager.USER_ID,
            tableId = tableId
        });
    }

    public void RequestForLastRoundResult()
    {
        AddRequest("oldMatchResult", new GetRoundResults
        {
            userId = "" + GlobalGameManager.USER_ID,
            tableId = tableId
        });
    }

    public void SendChatMessage(int receiverId, string title, string desc, string emojiIndex = "")
    {
        AddRequest("sendMessage", new SendMessageData
        {
            from = "" + GlobalGameManager.USER_ID,
            to = "" + receiverId,
            title = title,
            desc = desc,
            tableId = tableId,
            emojiIndex = emojiIndex
        });
    }

    /// <summary>
    /// Queued like any other request, so it is lost if ResetConnection runs before the next send
    /// tick.
    /// </summary>
    public void LeaveTable()
    {
        AddRequest("leftFromTable", new ReconnectData
        {
            userId = "" + GlobalGameManager.USER_ID,
            tableId = tableId
        });
    }

    private void RequestForMatchStatus()
    {
        AddRequest("userReconnect", new ReconnectData
        {
            userId = "" + GlobalGameManager.USER_ID,
            tableId = tableId
        });
    }
    #endregion

    #region SocketStates
    public void SetSocketState(SocketState state)
    {
        socketState = state;
    }

    public SocketState GetSocketState()
    {
        return socketState;
    }

    /// <summary>
    /// Besides keeping the id and round number, saves the table id and the current room details to
    /// prefs under TableId and PreviousMatchDetails.
    /// </summary>
    public void SetTableId(string id, int roundNoToSet)
    {
        tableId = id;
        roundNo = roundNoToSet;
        PlayerPrefsData.SaveData(PrefsKey.TableId, id);
        PlayerPrefsData.SaveData(PrefsKey.PreviousMatchDetails, JsonUtility.ToJson(GlobalGameManager.instance.GetRoomDetails()));
    }

    public string GetTableId()
    {
        return tableId;
    }

    public int GetRoundNo()
    {
        return roundNo;
    }
    #endregion

    #region socketHandlers
    /// <summary>
    /// Handles one queued event per tick, oldest first.
    /// </summary>
    private void HandleSocketResponse()
    {
        if (socketResponse.Count <= 0)
        {
            return;
        }
        SocketResponse _socketResponse = socketResponse[0];
        socketResponse.RemoveAt(0);
        switch (_socketResponse.eventType)
        {
            case SocketEvetns.CONNECT:
                // A connect while Connecting starts a fresh join; while ReConnecting it sends
                // userReconnect; in any other state it does nothing.
                switch (GetSocketState())
                {
                    case SocketState.Connecting:
                        SetSocketState(SocketState.WaitingForOpponent);
                        SendGameJoinRequest();
                        break;
                    case SocketState.ReConnecting:
                        RequestForMatchStatus();
                        break;
                }
                break;
            case SocketEvetns.DISCONNECT:
                StartReconnectProcedure();
                break;
            case SocketEvetns.PLAY_GAME:
                // Player data arriving during reconnection means the game is back: the state
                // returns to Game_Running and the reconnect message is removed.
                if (GetSocketState() == SocketState.ReConnecting)
                {
                    SetSocketState(SocketState.Game_Running);
                    InGameUiManager.instance.DestroyOldScreen(InGameScreens.SocketMessage, false);
                }
                InGameManager.instance.OnPlayerDataFound(_socketResponse.data);
                break;
            case SocketEvetns.JOKER_CARD_DETAILS:
                // The joker card is built from the first payload element; each int.Parse throws if
                // its field is not numeric.
                JsonData jokerData = JsonMapper.ToObject(_socketResponse.data);
                CardData jokerCard = new CardData
                {
                    serverCardObject = new ServerCardObject
                    {
                        cardId = int.Parse(jokerData[0]["cardId"].ToString()),
                        cardIndex = int.Parse(jokerData[0]["cardIndex"].ToString()),
                        cardTitle = jokerData[0]["cardTitle"].ToString(),
                        cardType = jokerData[0]["cardType"].ToString(),
                        cardValue = int.Parse(jokerData[0]["cardValue"].ToString())
                    }
                };
                jokerCard.cardId = jokerCard.serverCardObject.cardId;
                jokerCard.cardIndex = jokerCard.serverCardObject.cardIndex;
                jokerCard.cardNumber = CardsManager.GetCardNumber(jokerCard.serverCardObject.cardTitle);
                jokerCard.cardIcon = CardsManager.GetCardIcon(jokerCard.serverCardObject.cardType);
                // The sprite lookup needs cardNumber and cardIcon, so it comes after both are set.
                jokerCard.cardsSprite = CardsManager.GetCardSprite(jokerCard);
                CardsManager.SetWildJokerCard(jokerCard);
                break;
            case SocketEvetns.ON_TURN_CHANGE:
                InGameManager.instance.OnNextTurnDataFound(_socketResponse.data);
                break;
            case SocketEvetns.MATCH_COUNT_DOWN:
                InGameManager.instance.OnMatchCountDownChanged(_socketResponse.data);
                break;
            case SocketEvetns.PLAYER_TURN_COUNT_DOWN:
                InGameManager.instance.OnPlayerCountDownFound(_socketResponse.data);
                break;
            case SocketEvetns.TOSS_DATA:
                InGameManager.instance.OnTossDataFound(_socketResponse.data);
                break;
            case SocketEvetns.SHOW_CARD_TIME:
                InGameManager.instance.OnCardSubmitCountDownFound(_socketResponse.data);
                break;
            case SocketEvetns.TABLE_RESULT:
                InGameManager.instance.OnResultFound(_socketResponse.data);
                break;
            case SocketEvetns.NEXT_ROUND_COUNT_DOWN:
                InGameManager.instance.OnNextMatchCountDownFound(_socketResponse.data);
                break;
            case SocketEvetns.GAME_OVER_COUNT_DOWN:
                // Uses the same handler as the next round, with the flag marking game over.
                InGameManager.instance.OnNextMatchCountDownFound(_socketResponse.data, true);
                break;
            case SocketEvetns.ON_LAST_ROUND_RESULT_FOUND:
                InGameManager.instance.OnScoreboardDetailsFound(_socketResponse.data);
                break;
            case SocketEvetns.ON_REMATCH_DETAILS_FOUND:
                InGameManager.instance.OnRematchDetailsFound(_socketResponse.data);
                break;
            case SocketEvetns.BOTS_DETAILS:
                InGameManager.instance.OnBotDataFound(_socketResponse.data);
                break;
            case SocketEvetns.DISCARDED_CARD_DATA:
                InGameManager.instance.OnDiscardedCardDataFound(_socketResponse.data);
                break;
            case SocketEvetns.ON_CHAT_RESPONSE_FOUND:
                ChatManager.OnChatDataFound(_socketResponse.data);
                break;
            case SocketEvetns.ON_WINNER_MESSAGE_FOUND:
                string winnerMessage = JsonMapper.ToObject(_socketResponse.data)[0].ToString();
                // Any message containing "loss" marks the local player as out of the pool game
                // before the notification shows.
                if (winnerMessage.Contains("loss"))
                {
                    GlobalGameManager.instance.isplayerOut_pool = true;
                }
                InGameUiManager.instance.ShowTableNotificationMessage(winnerMessage);
                break;
            case SocketEvetns.ON_FORCE_LEFT_RESPONSE_FOUND:
                InGameManager.instance.OnFoceLeftResponseFound();
                break;
            case SocketEvetns.OnReconnected:
                // Any reply without "Reconnect Success" makes the player leave the table after 2
                // s, showing the server's message.
                if (!_socketResponse.data.Contains("Reconnect Success"))
                {
                    InGameManager.instance.WaitAndLeaveTable(JsonMapper.ToObject(_socketResponse.data)[0]["message"].ToString(), 2f);
                }
                break;
        }
    }

    private void SendSocketRequest()
    {
        if (socketRequest.Count <= 0)
        {
            return;
        }
        SocketRequest _socketRequest = socketRequest[0];
        socketRequest.RemoveAt(0);
        // AddRequest always leaves plainDataToBeSend null, so its requests take the JSON branch.
        if (_socketRequest.plainDataToBeSend != null)
        {
            socketManager.Socket.Emit(_socketRequest.emitEvent, _socketRequest.plainDataToBeSend);
            Debug.Log("sending Plain request " + _socketRequest.requestDataStructure + "         event = " + _socketRequest.emitEvent + "   Time = " + DateTime.Now);
        }
        else if (_socketRequest.jsonDataToBeSend != null)
        {
            socketManager.Socket.Emit(_socketRequest.emitEvent, _socketRequest.jsonDataToBeSend);
            Debug.Log("sending Json request " + _socketRequest.requestDataStructure + "          emitEvent   ==" + _socketRequest.emitEvent + "  Time = " + DateTime.Now);
        }
    }

    /// <summary>
    /// Closes an open socket and empties both queues. Unless reconnecting, it also stops both pumps
    /// and sets the state to NULL, so Connect must run again before anything is sent or handled.
    /// </summary>
    public void ResetConnection(bool isReconnecting = false)
    {
        if (socketManager != null && socketManager.Socket.IsOpen)
        {
            socketManager.Close();
        }
        socketRequest.Clear();
        socketResponse.Clear();
        if (!isReconnecting)
        {
            if (IsInvoking("HandleSocketResponse"))
            {
                CancelInvoke("HandleSocketResponse");
            }
            if (IsInvoking("SendSocketRequest"))
            {
                CancelInvoke("SendSocketRequest");
            }
            SetSocketState(SocketState.NULL);
        }
    }
    #endregion

    #region Re-Connection
    void StartReconnectProcedure()
    {
        if (!isProcedureRunning)
        {
            StartCoroutine(WaitForReconnect());
        }
    }

    /// <summary>
    /// Shows the reconnect message, sets the state to ReConnecting and opens a new socket, then
    /// checks once a second for up to 30 s. When the socket opens, the loop ends and the queued
    /// CONNECT event sends userReconnect. While it stays closed, ReConnect is retried whenever i is
    /// a multiple of 5, that is after 1, 6, 11, 16, 21 and 26 s.
    /// </summary>
    IEnumerator WaitForReconnect()
    {
        isProcedureRunning = true;
        InGameUiManager.instance.ShowMessage("Poor Network connection, Please check your internet connection");
        InGameUiManager.instance.ShowSocketMessage("ReConnecting");
        SetSocketState(SocketState.ReConnecting);
        ReConnect();
        int WaitTime = 30;
        int reConnectAttemptCount = 5;
        for (int i = 0; i < WaitTime; i++)
        {
            yield return new WaitForSeconds(1f);
            if (socketManager.Socket.IsOpen)
            {
                // With i set to WaitTime, the loop's own increment ends the loop at once.
                i = WaitTime;
                continue;
            }
            else if (i % reConnectAttemptCount == 0)
            {
                ReConnect();
            }
        }
        // After 30 s without a connection, the player picks Retry, which runs this coroutine
        // again, or Cancel, which goes to the main menu.
        if (!socketManager.Socket.IsOpen)
        {
            InGameUiManager.instance.DestroyOldScreen(InGameScreens.SocketMessage, false);
            InGameUiManager.instance.ShowMessage("ReConnect Attempt failed, please check your network connection", () =>
            {
                StartCoroutine(WaitForReconnect());
            }, () =>
            {
                InGameUiManager.instance.GoToMainMenu(false);
            }, "Retry", "Cancel");
        }

        // Cleared after the prompt is shown, so a later DISCONNECT can start a new attempt.
        isProcedureRunning = false;
    }
    #endregion

    /// <summary>
    /// One queued event: its type and the JSON text of its arguments. CONNECT and DISCONNECT are
    /// queued without data.
    /// </summary>
    public class SocketResponse
    {
        public SocketEvetns eventType;
        public string data;
    }
}
