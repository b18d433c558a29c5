/*
 * Runs one Socket.IO connection for the andar bahar table and moves game traffic between the
 * server and the table scene. ReConnect builds the SocketManager and binds each server event.
 * Card, bet, winner and trump events go straight to gamemanager_andebhr. Connection, player-list
 * and timer events are also added to socketResponse, which HandleSocketResponse reads one item at
 * a time on a repeating timer. Outgoing messages go into socketRequest, which SendSocketRequest
 * sends in order on a second timer. Connect must run first, and Start calls it, because it starts
 * both timers. socketState and tableId are shared by the handlers and the request builders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BestHTTP.SocketIO;
using Newtonsoft.Json;
using BestHTTP.SocketIO.Events;
using LitJson;
using BestHTTP.JSON;
using Debug = UnityEngine.Debug;

public class Socket_Controller_andar_bahar : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so it refers to whichever instance woke last; other scripts reach the
    /// controller through it.
    /// </summary>
    public static Socket_Controller_andar_bahar instance;
    /// <summary>
    /// Both timers take at most one item per tick, so five queued requests take about 5 × 0.2 = 1
    /// second to send.
    /// </summary>
    const float RESPONSE_READ_DELAY = 0.2f;
    const float REQUEST_SEND_DELAY = 0.2f;
    public SocketManager socketManager;
    [SerializeField] SocketState socketState;
    /// <summary>
    /// FIFO buffer of incoming events. Socket handlers add to the end and HandleSocketResponse
    /// removes index 0. ResetConnection clears it.
    /// </summary>
    List<SocketResponse> socketResponse = new List<SocketResponse>();
    /// <summary>
    /// FIFO buffer of outgoing messages. The Send… and Request… builders add to it and
    /// SendSocketRequest sends index 0. ResetConnection clears it, which drops anything not yet
    /// sent.
    /// </summary>
    List<SocketRequest> socketRequest = new List<SocketRequest>();
    /// <summary>
    /// tableId starts empty and changes only through SetTableId. Requests built before a
    /// playerObject event arrives therefore carry an empty tableId.
    /// </summary>
    string tableId = "", lastServerResponse = "";
    string lastSereverRequest;
    int roundNo;
    /// <summary>
    /// Re-entry guards. The first blocks a second WaitAndCheckSocketState and the second blocks a
    /// second WaitForReconnect while one is already running.
    /// </summary>
    bool isRunningSocketStateRoutine, isProcedureRunning;
    /// <summary>
    /// Opponent slot counter for PlayGame. HandleSocketResponse declares its own local j instead of
    /// using this field.
    /// </summary>
    int j;

    /// <summary>
    /// Labels that the socket handlers attach to queued SocketResponse items. Only CONNECT,
    /// DISCONNECT, RECONNECT_ATTEMPT, PLAY_GAME and place_bet_timer have a case in
    /// HandleSocketResponse.
    /// </summary>
    public enum SocketEvetns_andrbhr
    {
        CONNECT,
        DISCONNECT,
        RECONNECT_ATTEMPT,
        PLAY_GAME,
        ON_TURN_CHANGE,
        place_bet_timer,
        PLAYER_TURN_COUNT_DOWN,
        JOKER_CARD_DETAILS,
        SHOW_CARD_TIME,
        TABLE_RESULT,
        NEXT_ROUND_COUNT_DOWN,
        GAME_OVER_COUNT_DOWN,
        DISCARDED_CARD_DATA,
        BOTS_DETAILS,
        OnReconnected,
        TOSS_DATA,
        TOSS_TIMER,
        ON_CHAT_RESPONSE_FOUND,
        ON_RE_JOIN_SCCESS,
        ON_PRIVATE_ROOM_DETAILS_FOUND,
        ON_REMATCH_TIMER_FOUND,
        ON_REMATCH_DETAILS_FOUND,
        ON_FORCE_LEFT_RESPONSE_FOUND,
        ON_LAST_ROUND_RESULT_FOUND,
        NULL
    }


    /// <summary>
    /// Sets the singleton and puts the state to NULL before Start runs, so Start's Connect always
    /// begins from a known state.
    /// </summary>
    private void Awake()
    {
        instance = this;
        SetSocketState(SocketState.NULL);
    }

    /// <summary>
    /// Opens the first connection as a fresh connect, not a reconnect, and starts the endless
    /// internet-check loop.
    /// </summary>
    private void Start()
    {

        Connect();
        StartCoroutine(WaitAndCheckInternetConnection());

    }
    /// <summary>
    /// Call The Connection
    /// </summary>
    /// <param name="isReconnecting"></param>
    public void Connect(bool isReconnecting = false)
    {
        // Runs before the timers are started. On a fresh connect ResetConnection cancels both
        // timers, and the code below then restarts them, so queues and timers always begin empty
        // and single.
        ResetConnection(isReconnecting);
        if (isReconnecting)
        {
            SetSocketState(SocketState.ReConnecting);
        }
        else
        {
            SetSocketState(SocketState.Connecting);
        }
        // On a reconnect ResetConnection leaves the timers running. This check stops a second
        // InvokeRepeating from being added, which would drain the queue twice as fast.
        if (!IsInvoking("HandleSocketResponse"))
        {
            InvokeRepeating("HandleSocketResponse", RESPONSE_READ_DELAY, RESPONSE_READ_DELAY);
        }
        if (!IsInvoking("SendSocketRequest"))
        {
            InvokeRepeating("SendSocketRequest", REQUEST_SEND_DELAY, REQUEST_SEND_DELAY);
        }
        // Builds the new SocketManager only after the state is set. The CONNECT event it causes is
        // then read as Connecting or ReConnecting, and HandleSocketResponse uses that to choose
        // between a join request and a match-status request.
        ReConnect();
    }
    //---------------------Socket Events--------------------
    #region  Socket_events
    /// <summary>
    ///  Re-Connect Method
    /// </summary>
    private void ReConnect()
    {

        // The old manager is closed before being replaced. Repeated calls from the retry loops
        // therefore leave only one live connection.
        if (socketManager != null)
        {
            socketManager.Close();
        }
        socketManager = null;
        // The library's own reconnection is turned off, so reconnecting is done only by
        // WaitForReconnect and WaitAndCheckSocketState. AutoConnect is off so that no event can
        // arrive before all handlers below are bound.
        SocketOptions options = new SocketOptions
        {
            Timeout = new TimeSpan(0, 0, 4),
            Reconnection = false,
            AutoConnect = false,
            ReconnectionDelayMax = new TimeSpan(0, 0, 4)
        };


        // The base URL from GameConstants gets the standard Socket.IO path added to it.
        socketManager = new SocketManager(new Uri(GameConstants.andarbahar_socket_url + "/socket.io/"), options);
        socketManager.Socket.On(SocketIOEventTypes.Connect, OnServerConnect);
        socketManager.Socket.On(SocketIOEventTypes.Disconnect, OnServerDisconnect);
        socketManager.Socket.On(SocketIOEventTypes.Error, OnError);
        socketManager.Socket.On("reconnect", OnReconnect);
        socketManager.Socket.On("reconnecting", OnReconnecting);
        socketManager.Socket.On("reconnect_attempt", OnReconnectAttempt);
        socketManager.Socket.On("reconnect_failed", OnReconnectFailed);
        socketManager.Socket.On("playerObject", PlayGame);
        socketManager.Socket.On("remainingCardsAndTurn", OnTurnChange);
        socketManager.Socket.On("waitingCountdown", MatchCountDown);
        socketManager.Socket.On("cardDropTimeCount", PlayerCountDown);
        socketManager.Socket.On("jocker", JokerCardDetails);
        socketManager.Socket.On("showCardTime", OnShowCardTimeFound);
        socketManager.Socket.On("tableResults", OnGotTableResult);

        socketManager.Socket.On("nextRoundTime", OnNextRoundTimerFound);
        socketManager.Socket.On("gameOverTime", OnGameOverTimerFound);

        socketManager.Socket.On("userReconnectMsg", OnReconnected);
        socketManager.Socket.On("tosData", OnTossDataFound);
        socketManager.Socket.On("getPrivateRoomDetails", OnPrivateRoomDetailsFound);
        // Bet confirmations skip the response queue and update the table as soon as they arrive.
        socketManager.Socket.On("currentBet", OnPlacebetresponcefound);

        socketManager.Socket.On("reMatchDetails", OnRematchDetailsFound);
        socketManager.Socket.On("forceLeft", OnForceLeftResponseFound);
        socketManager.Socket.On("oldMatchResult", OnLastRoundResultFound);


        // The card, trump, reset, history and winner events below also act on gamemanager_andebhr
        // directly instead of going through socketResponse.
        socketManager.Socket.On("andarCard", onandar_card_recive);
        socketManager.Socket.On("baharCard", onbahar_card_recive);
        socketManager.Socket.On("TrumpCard", onupdateTrumpCard);
        socketManager.Socket.On("resetData", onResetData);
        // updateWinning is bound twice, to onupdateWinning and to on_UpdateWinners. Both handlers
        // are called for each such event.
        socketManager.Socket.On("updateWinning", onupdateWinning);
        socketManager.Socket.On("lastTrumpCards", onlastTrumpCards);
        socketManager.Socket.On("lastWinnings", onlastWinnings);
        socketManager.Socket.On("leaveUser", onleaveUser);
        socketManager.Socket.On("updateWinning", on_UpdateWinners);
        // Opens the connection only after every handler is registered, because AutoConnect is
        // false.
        socketManager.Open();



    }



    /// <summary>
    /// Queues a placingBet request. The table id is whatever SetTableId last stored, and it is
    /// empty if no player list has arrived yet.
    /// </summary>
    public void Place_bet(string betamount, string type)
    {
        Place_bet_andar_bahar _data = new Place_bet_andar_bahar
        {
            userId = "" + GlobalGameManager.USER_ID,
            betamt = betamount,
            bettype = type,
            tableId = tableId,
        };
        // LitJson writes the object to a string, and BestHTTP's Json.Decode turns it back into a
        // plain object graph that Emit can send. The string is kept only for the log line in
        // SendSocketRequest.
        string jsonDataToBeSend = JsonMapper.ToJson(_data);
        object convertedObject = Json.Decode(jsonDataToBeSend);
        Debug.Log("Sending setting bet request");
        SocketRequest _socketRequest = new SocketRequest
        {
            emitEvent = "placingBet",
            plainDataToBeSend = null,
            jsonDataToBeSend = convertedObject,
            requestDataStructure = jsonDataToBeSend
        };
        // The request is not sent here. It waits in the queue for the next SendSocketRequest tick.
        socketRequest.Add(_socketRequest);

    }
    private void onandar_card_recive(Socket socket, Packet packet, params object[] args)
    {
        // Serialising the params array wraps the payload in an outer array. In the type below, the
        // outer list is the argument list and data[0] is the first argument's card list.
        string serverResponse = JsonMapper.ToJson(args);
        JsonMapper.ToObject(serverResponse);
        List<List< card_data_ab>> data = JsonConvert.DeserializeObject<List<List<card_data_ab>>>(serverResponse);

        // Only the last card in the list is shown. With cardIndexNo "12.0" and cardNo "7.0",
        // splitting on '.' gives 12 and 7, and the coroutine gets index 11 and card 7. A value
        // with no digits before the dot makes Convert throw.
        if (data[0].Count > 0)
        {
            Debug.Log("andar card count = " + Convert.ToInt32(data[0][data[0].Count - 1].cardIndexNo.Split('.')[0]));
            int card_Index = Convert.ToInt32(data[0][data[0].Count - 1].cardIndexNo.Split('.')[0]);
            int card_no = Convert.ToInt32(data[0][data[0].Count - 1].cardNo.Split('.')[0]);
            // Subtracting one turns the server's one-based index into the zero-based index passed
            // to the game manager.
            StartCoroutine(gamemanager_andebhr.instance.add_andar_card(card_Index - 1 , card_no));
        }

    }


    private void onbahar_card_recive(Socket socket, Packet packet, params object[] args)
    {
        string serverResponse = JsonMapper.ToJson(args);
        List<List<card_data_ab>> data = JsonConvert.DeserializeObject<List<List<card_data_ab>>>(serverResponse);
        if (data[0].Count > 0)
        {
            Debug.Log("bahar card count = " + Convert.ToInt32(data[0][data[0].Count - 1].cardIndexNo.Split('.')[0]));
            int card_Index = Convert.ToInt32(data[0][data[0].Count - 1].cardIndexNo.Split('.')[0]);
            int card_no = Convert.ToInt32(data[0][data[0].Count - 1].cardNo.Split('.')[0]);
            StartCoroutine(gamemanager_andebhr.instance.add_bahat_card(card_Index - 1, card_no));
        }
    }



    private void onleaveUser(Socket socket, Packet packet, params object[] args)
    {
        string serverResponse = JsonMapper.ToJson(args);
        Debug.Log("onleaveUser = " + serverResponse + "  Time = " + DateTime.Now);
        JsonMapper.ToObject(serverResponse);
    }

    /// <summary>
    /// Reads the first argument's userId and winAmt and passes them to the game manager. Both must
    /// be whole-number strings, because Convert.ToInt32 throws on "12.5".
    /// </summary>
    private void on_UpdateWinners(Socket socket, Packet packet, params object[] args)
    {
        string serverResponse = JsonMapper.ToJson(args);
        JsonData data = JsonMapper.ToObject(serverResponse);
        int UserID = Convert.ToInt32(data[0]["userId"].ToString());
        Debug.Log("userid = " + UserID);
        int winAmt = Convert.ToInt32(data[0]["winAmt"].ToString());
        Debug.LogError("win amount = " + winAmt);
        gamemanager_andebhr.instance.onWinner_Update(UserID, winAmt);
    }

    private void onupdateWinning(Socket socket, Packet packet, params object[] args)
    {
        string serverResponse = JsonMapper.ToJson(args);
        JsonMapper.ToObject(serverResponse);
    }

    private void onupdateTrumpCard(Socket socket, Packet packet, params object[] args)
    {
        string serverResponse = JsonMapper.ToJson(args);
        JsonMapper.ToObject(serverResponse);
        List<card_data_ab> data = JsonConvert.DeserializeObject<List<card_data_ab>>(serverResponse);
        // Takes the first card of the argument list. For "3.0" and "10.0" it passes index 2 and
        // card 10, the same integer-part and minus-one rule used for andar and bahar cards.
        gamemanager_andebhr.instance.settrumpcard(Convert.ToInt32(data[0].cardIndexNo.Split('.')[0]) - 1, Convert.ToInt32(data[0].cardNo.Split('.')[0]));


    }
    private void onResetData(Socket socket, Packet packet, params object[] args)
    {
        string serverResponse = JsonMapper.ToJson(args);
        // The payload is not read. Any resetData event clears the table state.
        gamemanager_andebhr.instance.ResetData();
    }
    private void onlastWinnings(Socket socket, Packet packet, params object[] args)
    {
        string serverResponse = JsonMapper.ToJson(args);

        JsonMapper.ToObject(serverResponse);
        List<List<last_history>> lastwinners = JsonConvert.DeserializeObject<List<List<last_history>>>(serverResponse);
        Debug.Log("data count = " + lastwinners[0].Count);
        // An empty history list leaves the displayed history unchanged.
        if (lastwinners[0].Count > 0)
        {

            gamemanager_andebhr.instance.set_history(lastwinners[0]);
        }


    }
    private void onlastTrumpCards(Socket socket, Packet packet, params object[] args)
    {
        string serverResponse = JsonMapper.ToJson(args);
        List<List<last_Trump_history>> trumpHistory = JsonConvert.DeserializeObject<List<List<last_Trump_history>>>(serverResponse);
        if (trumpHistory[0].Count > 0)
        {
            List<string> str = new List<string>();
            foreach (last_Trump_history _h in trumpHistory[0])
            {
                // Keeps only the integer part of each trump card number, so "9.0" becomes "9". The
                // strings are passed on in server order.
                str.Add(_h.lastTrump.cardNo.Split('.')[0]);
            }
            gamemanager_andebhr.instance.set_10_History_trump_texts(str);
        }



    }

    /// <summary>
    /// Card values come from the server as strings that may have a fractional part, so every
    /// consumer splits on '.' before converting.
    /// </summary>
    public class card_data_ab
    {

        public string cardIndexNo;
        public string cardNo;
    }
    public class last_history
    {
        public string isAndar;
    }
    public class last_Trump_history
    {
        public card_data_ab lastTrump;
    }






    /// <summary>
    /// Connect carries no payload. Only the event type is queued, and HandleSocketResponse decides
    /// what to do from the current socketState.
    /// </summary>
    private void OnServerConnect(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Enter in OnServerConnect Time = " + DateTime.Now);
        SocketResponse _response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.CONNECT,
        };
        socketResponse.Add(_response);
    }


    /// <summary>
    /// The reason is logged but not queued. The queued item has null data, and its only effect is
    /// to start the reconnect procedure.
    /// </summary>
    private void OnServerDisconnect(Socket socket, Packet packet, params object[] args)
    {
        string serverResponse = JsonConvert.SerializeObject(args);
        Debug.Log("Enter in OnServerDisconnect " + serverResponse + "  Time = " + DateTime.Now);
        SocketResponse _response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.DISCONNECT,
        };
        socketResponse.Add(_response);
    }

    private void OnError(Socket socket, Packet packet, params object[] args)
    {
        string serverResponse = JsonConvert.SerializeObject(args);
        Debug.LogError("Disconnect error message = " + serverResponse);
        // Assumes the first argument is a BestHTTP Error. Its Code chooses which log line is
        // written.
        SocketIOErrors errType = (args[0] as Error).Code;

        switch (errType)
        {
            case SocketIOErrors.Internal:
                Debug.LogError("Internal error! Time = " + DateTime.Now);
                break;
            case SocketIOErrors.User:
                Debug.LogError("Exception in an event handler! Time = " + DateTime.Now);
                break;
            default:
                Debug.LogError("server error! Time = " + DateTime.Now);
                break;
        }
    }

    /// <summary>
    /// Callback to testify connection was successfull './Re'
    /// </summary>
    /// <param name="socket"></param>
    /// <param name="packet"></param>
    /// <param name="args"></param>
    private void OnReconnect(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Reconnected Time = " + DateTime.Now);
    }
    private void OnReconnecting(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Reconnecting Time = " + DateTime.Now);

    }
    /// <summary>
    /// Queued so that attempts are seen in order with other events. HandleSocketResponse takes it
    /// off the queue and does nothing else.
    /// </summary>
    private void OnReconnectAttempt(Socket socket, Packet packet, params object[] args)
    {
        SocketResponse _response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.RECONNECT_ATTEMPT,
        };
        socketResponse.Add(_response);
    }
    private void OnReconnectFailed(Socket socket, Packet packet, params object[] args)
    {

    }
    /// <summary>
    /// The payload is queued as OnReconnected, which has no case in HandleSocketResponse, so it is
    /// removed from the queue without further action.
    /// </summary>
    private void OnReconnected(Socket socket, Packet packet, params object[] args)
    {
        string serverResponse = JsonMapper.ToJson(args);
        SocketResponse _response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.OnReconnected,
            data = serverResponse,
        };
        socketResponse.Add(_response);
    }

    private void OnReJoinSoccess(Socket socket, Packet packet, params object[] args)
    {
        string serverResponse = JsonMapper.ToJson(args);
        Debug.Log("OnReJoinSoccess = " + serverResponse + "  Time = " + DateTime.Now);
    }

    private void JokerCardDetails(Socket socket, Packet packet, params object[] args)
    {
        string serverResponse = JsonMapper.ToJson(args);

        SocketResponse _response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.JOKER_CARD_DETAILS,
            data = serverResponse
        };
        socketResponse.Add(_response);
    }



    /// <summary>
    /// Handles the player list at once and also queues it as PLAY_GAME. HandleSocketResponse later
    /// repeats the table-id and opponent-slot work from the same JSON.
    /// </summary>
    private void PlayGame(Socket socket, Packet packet, params object[] args)
    {
        string serverResponse = JsonMapper.ToJson(args);
        Debug.Log("PlayGame = " + serverResponse + "  Time = " + DateTime.Now);

        SocketResponse _response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.PLAY_GAME,
            data = serverResponse,
        };
        socketResponse.Add(_response);
        #region code
        // This is the moment a reconnect counts as finished: the first player list after
        // reconnecting moves the state to Game_Running and removes the reconnecting screen.
        if (GetSocketState() == SocketState.ReConnecting)
        {
            SetSocketState(SocketState.Game_Running);
            if (InGameUiManager.instance != null)
            {
                InGameUiManager.instance.DestroyOldScreen(InGameScreens.SocketMessage);
            }
        }
        JsonData data = JsonMapper.ToObject(_response.data);
        // The table id is taken from the first player entry. An empty player list makes this index
        // throw.
        SetTableId(data[0][0]["tableId"].ToString(), 0);
        j = 0;
        // Fills up to six opponent slots in list order and skips the local user. For example, with
        // seven entries of which one is the local player, all six opponents are shown.
        for (int i = 0; i < data[0].Count; i++)
        {
            if (j < 6)
            {
                int userId = int.Parse(data[0][i]["userId"].ToString());
                // The repeated j < 6 test is always true here because of the enclosing check. Any
                // entry that is not the local user therefore takes this branch.
                if (GlobalGameManager.USER_ID != userId && j < 6)
                {
                    gamemanager_andebhr.instance.players_opppent_profile[j].set_player_data(data[0][i]["profilePic"].ToString(), data[0][i]["userName"].ToString(), data[0][i]["userId"].ToString());
                    j++;
                }
                else if (GlobalGameManager.USER_ID != userId)
                {
                    UnityEngine.Random.Range(0, 5);
                }
                else if (GlobalGameManager.USER_ID == userId)
                {
                    // Updates the stored wallet from the local player's row. The spendable total
                    // kept in gamePoints[0] is mainWallet plus winWallet.
                    PlayerPersonalDetails details = GlobalGameManager.instance.GetPlayerPersonalDetails();
                    details.mainWallet = data[0][i]["mainWallet"].ToString();
                    details.winWallet = data[0][i]["winWallet"].ToString();
                    float winWalletAmount;
                    // TryParse leaves winWalletAmount at 0 when winWallet is not numeric.
                    // mainWallet goes through float.Parse, which throws instead.
                    float.TryParse(details.winWallet, out winWalletAmount);
                    // For example, mainWallet "100" and winWallet "25.5" give gamePoints[0] =
                    // "125.5", which is then shown on the table.
                    details.gamePoints[0] = (float.Parse(details.mainWallet) + winWalletAmount).ToString();
                    GlobalGameManager.instance.SetPlayerPersonalDetails(details);
                    gamemanager_andebhr.instance.onupdate_wallet_amount(float.Parse(details.gamePoints[0]));

                }


            }
            // Runs for every row, whatever the value of j. Rows after the six opponent slots are
            // full still update the local wallet, and while j is below six the local row is
            // updated here a second time.
            int playerId = int.Parse(data[0][i]["userId"].ToString());
            if (GlobalGameManager.USER_ID == playerId)
            {
                PlayerPersonalDetails details = GlobalGameManager.instance.GetPlayerPersonalDetails();
                details.mainWallet = data[0][i]["mainWallet"].ToString();
                details.winWallet = data[0][i]["winWallet"].ToString();
                float winWalletAmount;
                float.TryParse(details.winWallet, out winWalletAmount);
                details.gamePoints[0] = (float.Parse(details.mainWallet) + winWalletAmount).ToString();
                GlobalGameManager.instance.SetPlayerPersonalDetails(details);
                gamemanager_andebhr.instance.onupdate_wallet_amount(float.Parse(details.gamePoints[0]));

            }

        }
        // Hides the slots no opponent filled. With three opponents, slots 3, 4 and 5 are turned
        // off.
        if (j < 6)
        {
            for (int i = j; i < 6; i++)
            {
                gamemanager_andebhr.instance.players_opppent_profile[i].gameObject.SetActive(false);
            }
        }
        #endregion
    }

    private void OnShowCardTimeFound(Socket socket, Packet packet, params object[] args)
    {
        string serverResponse = JsonMapper.ToJson(args);
        Debug.Log("OnShowCardTimeChanged = " + serverResponse + "  Time = " + DateTime.Now);
        SocketResponse _response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.SHOW_CARD_TIME,
            data = serverResponse
        };
        socketResponse.Add(_response);
    }


    private void OnTurnChange(Socket socket, Packet packet, params object[] args)
    {
        string serverResponse = JsonMapper.ToJson(args);
        Debug.Log("OnTurnChange = " + serverResponse + "  Time = " + DateTime.Now);
        SocketResponse _response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.ON_TURN_CHANGE,
            data = serverResponse
        };
        socketResponse.Add(_response);

    }

    /// <summary>
    /// The first argument is the remaining seconds. A positive value shows the betting timer as
    /// active, and zero or below shows it as closed. The same value is queued again as
    /// place_bet_timer.
    /// </summary>
    private void MatchCountDown(Socket socket, Packet packet, params object[] args)
    {
        string serverResponse = JsonMapper.ToJson(args);
        int countdown = Convert.ToInt32(JsonMapper.ToObject(serverResponse)[0].ToString());
        if (countdown > 0)
        {
            gamemanager_andebhr.instance.update_place_bet_timmer(countdown,true);
        }
        else
        {
            gamemanager_andebhr.instance.update_place_bet_timmer(countdown, false);
        }
        SocketResponse _response = new SocketResponse()
        {
            eventType = SocketEvetns_andrbhr.place_bet_timer,
            data = serverResponse
        };
        socketResponse.Add(_response);
    }

    private void PlayerCountDown(Socket socket, Packet packet, params object[] args)
    {
        string serverResponse = JsonMapper.ToJson(args);
        Debug.Log("PlayerCountDown = " + serverResponse + "  Time = " + DateTime.Now);
        SocketResponse _response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.PLAYER_TURN_COUNT_DOWN,
            data = serverResponse
        };
        socketResponse.Add(_response);
    }


    private void OnGotTableResult(Socket socket, Packet packet, params object[] args)
    {
        string serverResponse = JsonMapper.ToJson(args);
        Debug.Log("OnGotTableResult = " + serverResponse + "  Time = " + DateTime.Now);
        SocketResponse _response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.TABLE_RESULT,
            data = serverResponse
        };
        socketResponse.Add(_response);
    }

    private void OnNextRoundTimerFound(Socket socket, Packet packet, params object[] args)
    {
        string serverResponse = JsonMapper.ToJson(args);
        Debug.Log("OnNextRoundTimerFound = " + serverResponse + "  Time = " + DateTime.Now);
        SocketResponse _response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.NEXT_ROUND_COUNT_DOWN,
            data = serverResponse
        };
        socketResponse.Add(_response);
    }

    private void OnGameOverTimerFound(Socket socket, Packet packet, params object[] args)
    {
        string serverResponse = JsonMapper.ToJson(args);
        Debug.Log("OnGameOverTimerFound = " + serverResponse + "  Time = " + DateTime.Now);
        SocketResponse _response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.GAME_OVER_COUNT_DOWN,
            data = serverResponse
        };
        socketResponse.Add(_response);
    }


    /// <summary>
    /// Pressing J queues an oldMatchResult request for the current table.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.J))
        {
            RequestForLastRoundResult();
        }
    }

    #endregion
    //---------------------Socket Request--------------------
    #region SocketRequests

    /// <summary>
    /// Updated Method For Requesting a Room
    /// </summary>
    /// <param name="isJoiner"></param>
    /// <param name="roomCode"></param>
    public void RequestForRoom(bool isJoiner, string roomCode)
    {
        // A second call while a wait is already in progress is logged and ignored. The earlier
        // call's arguments are the ones that get sent.
        if (isRunningSocketStateRoutine)
        {
            Debug.LogError("Cannot run same coroutine multiple times =  WaitAndCheckSocketState ");
            return;
        }
        StartCoroutine(WaitAndCheckSocketState(isJoiner, roomCode));
    }

    /// <summary>
    /// Retries after a delay until the socket is open, then sends the room request
    /// </summary>
    /// <param name="isJoiner"></param>
    /// <param name="roomCode"></param>
    /// <returns></returns>
    IEnumerator WaitAndCheckSocketState(bool isJoiner, string roomCode)
    {
        // Set first so that RequestForRoom rejects overlapping calls until the loop ends.
        isRunningSocketStateRoutine = true;
        int i = 0;
        // Allows up to 30 checks two seconds apart, about 60 seconds in total. If the socket never
        // opens, no room request is queued.
        while (i < 30)
        {
            if ((socketManager == null || !socketManager.Socket.IsOpen))
            {
                i++;
                // Every tenth failed check, after roughly 20 and 40 seconds, builds a new
                // connection.
                if (i % 10 == 0)
                {
                    //call for reconnect
                    ReConnect();
                }

                yield return new WaitForSeconds(2f);
                continue;
            }
            // A creator sends createPrivateRoom built from the stored room details. A joiner sends
            // getPrivateRoomDetails with the code it was given.
            if (!isJoiner)
            {
                RoomCodeRequestData _data = new RoomCodeRequestData();
                RoomData roomData = GlobalGameManager.instance.GetRoomDetails();
                _data.userId = "" + GlobalGameManager.USER_ID;
                _data.players = roomData.playersCount;
                _data.roomId = roomData.roomId;
                _data.value = roomData.values;

                _data.pointvalue = roomData.values;
                // If the game type matches none of these three values, valueType and gameType stay
                // at their defaults.
                if (GlobalGameManager.instance.GetRoomDetails().gameType == GameType.POINT)
                {
                    _data.valueType = "Point";
                    _data.gameType = "Point";
                }
                if (GlobalGameManager.instance.GetRoomDetails().gameType == GameType.POOL)
                {
                    _data.valueType = "Pool";
                    _data.gameType = "Pool";
                }
                if (GlobalGameManager.instance.GetRoomDetails().gameType == GameType.BEST_OF)
                {
                    _data.valueType = "Bestof";
                    _data.gameType = "Bestof";
                }
                _data.valueSubType = roomData.gameOrPoint.ToString();
                _data.gameOrpoint = roomData.gameOrPoint;
                _data.coins = "" + GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0];
                _data.ispractice = "0";
                _data.adminCommission = "10";
                _data.userName = GlobalGameManager.instance.GetPlayerPersonalDetails().userName;

                string jsonDataToBeSend = JsonMapper.ToJson(_data);
                object convertedObject = Json.Decode(jsonDataToBeSend);
                SocketRequest _socketRequest = new SocketRequest
                {
                    emitEvent = "createPrivateRoom",
                    plainDataToBeSend = null,
                    jsonDataToBeSend = convertedObject,
                    requestDataStructure = jsonDataToBeSend
                };
                socketRequest.Add(_socketRequest);

            }
            else
            {
                // The joiner's tableId is the room code passed in, not the tableId field.
                JoinRoomCodeRequestData _data = new JoinRoomCodeRequestData
                {
                    tableId = roomCode,
                    userId = "" + GlobalGameManager.USER_ID,
                    coins = GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0],
                    userName = GlobalGameManager.instance.GetPlayerPersonalDetails().userName
                };
                string jsonDataToBeSend = JsonMapper.ToJson(_data);
                object convertedObject = Json.Decode(jsonDataToBeSend);
                SocketRequest _socketRequest = new SocketRequest
                {
                    emitEvent = "getPrivateRoomDetails",
                    plainDataToBeSend = null,
                    jsonDataToBeSend = convertedObject,
                    requestDataStructure = jsonDataToBeSend
                };
                socketRequest.Add(_socketRequest);
            }
            // Exits after one request is queued, so a successful wait sends exactly one message.
            break;
        }
        // Waits one frame before clearing the guard, even when the loop ended by timing out.
        yield return new WaitForEndOfFrame();
        isRunningSocketStateRoutine = false;
    }

    private void OnForceLeftResponseFound(Socket socket, Packet packet, params object[] args)
    {
        string serverResponse = JsonMapper.ToJson(args);
        Debug.Log("OnForceLeftResponseFound = " + serverResponse + "  Time = " + DateTime.Now);
        SocketResponse _response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.ON_FORCE_LEFT_RESPONSE_FOUND,
            data = serverResponse
        };
        socketResponse.Add(_response);
    }
    private void OnLastRoundResultFound(Socket socket, Packet packet, params object[] args)
    {
        string serverResponse = JsonMapper.ToJson(args);
        Debug.Log("OnForceLeftResponseFound = " + serverResponse + "  Time = " + DateTime.Now);
        SocketResponse _response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.ON_LAST_ROUND_RESULT_FOUND,
            data = serverResponse
        };
        socketResponse.Add(_response);
    }
    private void OnPrivateRoomDetailsFound(Socket socket, Packet packet, params object[] args)
    {
        string serverResponse = JsonMapper.ToJson(args);
        Debug.Log("OnPrivateRoomDetailsFound = " + serverResponse + "  Time = " + DateTime.Now);
        SocketResponse _response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.ON_PRIVATE_ROOM_DETAILS_FOUND,
            data = serverResponse
        };
        socketResponse.Add(_response);
    }
    private void OnPlacebetresponcefound(Socket socket, Packet packet, params object[] args)
    {
        
        string serverResponse = JsonMapper.ToJson(args);
        JsonData data = JsonMapper.ToObject(serverResponse);
        // Values must be whole-number strings. Convert.ToInt32 throws on a fractional string such
        // as "10.5".
        int userId = Convert.ToInt32(data[0]["userId"].ToString());
        Debug.Log("userid = " + userId);
        int betamt = Convert.ToInt32(data[0]["betAmt"].ToString());
        int _type = Convert.ToInt32(data[0]["type"].ToString());
        gamemanager_andebhr.instance.onplacebet(userId, betamt, _type);
        
    }

    private void OnRematchTimerFound(Socket socket, Packet packet, params object[] args)
    {
        string serverResponse = JsonMapper.ToJson(args);
        Debug.Log("OnRematchTimerFound = " + serverResponse + "  Time = " + DateTime.Now);
        SocketResponse _response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.ON_REMATCH_TIMER_FOUND,
            data = serverResponse
        };
        socketResponse.Add(_response);
    }
    private void OnRematchDetailsFound(Socket socket, Packet packet, params object[] args)
    {
        string serverResponse = JsonMapper.ToJson(args);
        Debug.Log("OnRematchDetailsFound = " + serverResponse + "  Time = " + DateTime.Now);
        SocketResponse _response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.ON_REMATCH_DETAILS_FOUND,
            data = serverResponse
        };
        socketResponse.Add(_response);
    }
    private void OnTossDataFound(Socket socket, Packet packet, params object[] args)
    {
        string serverResponse = JsonMapper.ToJson(args);
        Debug.Log("OnTossDataFound = " + serverResponse + "  Time = " + DateTime.Now);
        SocketResponse _response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.TOSS_DATA,
            data = serverResponse
        };
        socketResponse.Add(_response);
    }

    private void OnTossTimerFound(Socket socket, Packet packet, params object[] args)
    {
        string serverResponse = JsonMapper.ToJson(args);
        Debug.Log("OnTossTimerFound = " + serverResponse + "  Time = " + DateTime.Now);
        SocketResponse _response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.TOSS_TIMER,
            data = serverResponse
        };
        socketResponse.Add(_response);
    }


    /// <summary>
    /// Send Card Request to server for pool/point games
    /// </summary>
    /// <param name="cardObject"></param>
    /// <param name="cardType"></param>
    public void SendCardGetRequest(ServerCardObject cardObject, CardType cardType)
    {
        CardGetData _data = new CardGetData
        {
            getcard = cardObject,
            userId = "" + GlobalGameManager.USER_ID,
            tableId = tableId
        };
        // Maps the card source onto the cardThrow string the server expects. Any other CardType
        // leaves cardThrow unset.
        if (cardType == CardType.DiscardedCard)
        {
            _data.cardThrow = "openCard";
        }
        else if (cardType == CardType.NextCard)
        {
            _data.cardThrow = "nextcard";
        }
        string jsonDataToBeSend = JsonMapper.ToJson(_data);
        object convertedObject = Json.Decode(jsonDataToBeSend);
        SocketRequest _socketRequest = new SocketRequest
        {
            emitEvent = "getCard",
            plainDataToBeSend = null,
            jsonDataToBeSend = convertedObject,
            requestDataStructure = jsonDataToBeSend
        };
        socketRequest.Add(_socketRequest);
    }
    public void SendCardDropRequest(ServerCardObject cardObject, SendCardData cardData)
    {
        // A point of zero or below is replaced by 2 before the drop request is built.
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
        string jsonDataToBeSend = JsonMapper.ToJson(cardDropData);
        object convertedObject = Json.Decode(jsonDataToBeSend);
        SocketRequest _socketRequest = new SocketRequest
        {
            emitEvent = "dropCard",
            plainDataToBeSend = null,
            jsonDataToBeSend = convertedObject,
            requestDataStructure = jsonDataToBeSend
        };
        socketRequest.Add(_socketRequest);
    }

    public void SendDiscardedCardDataRequest()
    {
        ReconnectData _data = new ReconnectData
        {
            userId = "" + GlobalGameManager.USER_ID,
            tableId = tableId
        };
        string jsonDataToBeSend = JsonMapper.ToJson(_data);
        object convertedObject = Json.Decode(jsonDataToBeSend);
        SocketRequest _socketRequest = new SocketRequest
        {
            emitEvent = "getDiscardDetails",
            plainDataToBeSend = null,
            jsonDataToBeSend = convertedObject,
            requestDataStructure = jsonDataToBeSend
        };
        socketRequest.Add(_socketRequest);
    }

    public void SendChatMessage(int receiverId, string title, string desc)
    {
        SendMessageData _data = new SendMessageData()
        {
            from = "" + GlobalGameManager.USER_ID,
            to = "" + receiverId,
            title = title,
            desc = desc,
            tableId = tableId,
        };
        string jsonDataToBeSend = JsonMapper.ToJson(_data);
        object convertedObject = Json.Decode(jsonDataToBeSend);
        SocketRequest _socketRequest = new SocketRequest
        {
            emitEvent = "sendMessage",
            plainDataToBeSend = null,
            jsonDataToBeSend = convertedObject,
            requestDataStructure = jsonDataToBeSend
        };
        socketRequest.Add(_socketRequest);
    }

    /// <summary>
    /// A call with only three arguments binds to the overload above, because C# prefers the
    /// candidate that fills no optional parameter by default. This overload runs only when
    /// emojiIndex is supplied.
    /// </summary>
    public void SendChatMessage(int receiverId, string title, string desc, string emojiIndex = "")
    {
        SendMessageData _data = new SendMessageData()
        {
            from = "" + GlobalGameManager.USER_ID,
            to = "" + receiverId,
            title = title,
            desc = desc,
            tableId = tableId,
            emojiIndex = emojiIndex
        };
        string jsonDataToBeSend = JsonMapper.ToJson(_data);
        object convertedObject = Json.Decode(jsonDataToBeSend);
        SocketRequest _socketRequest = new SocketRequest
        {
            emitEvent = "sendMessage",
            plainDataToBeSend = null,
            jsonDataToBeSend = convertedObject,
            requestDataStructure = jsonDataToBeSend
        };
        socketRequest.Add(_socketRequest);
    }


    public void SendAllCards(SendCardData sendCardRequest, bool isSendDropEvent)
    {
        sendCardRequest.tableId = tableId;
        sendCardRequest.userId = "" + GlobalGameManager.USER_ID;
        // isCard is true only when point is zero or negative. For example, point 0 gives isCard
        // true and point 15 gives false.
        if (sendCardRequest.point <= 0)
        {
            sendCardRequest.isCard = true;
        }
        else
        {
            sendCardRequest.isCard = false;
        }
        string jsonDataToBeSend = JsonMapper.ToJson(sendCardRequest);
        object convertedObject = Json.Decode(jsonDataToBeSend);

        SocketRequest _socketRequest = new SocketRequest();
        // The same payload is sent as sendShowCards, or as dropRound when isSendDropEvent is true.
        if (!isSendDropEvent)
        {
            _socketRequest.emitEvent = "sendShowCards";
        }
        else
        {
            _socketRequest.emitEvent = "dropRound";
        }

        _socketRequest.plainDataToBeSend = null;
        _socketRequest.jsonDataToBeSend = convertedObject;
        _socketRequest.requestDataStructure = jsonDataToBeSend;
        socketRequest.Add(_socketRequest);
    }


    public void SendTournamentJoinRequest()
    {
        TournamentJoinRequest tournamentJoinData = new TournamentJoinRequest();
        RoomData roomDetails = GlobalGameManager.instance.GetRoomDetails();
        tournamentJoinData.userId = "" + GlobalGameManager.USER_ID;
        tournamentJoinData.tournamentId = roomDetails.roomId;
        tournamentJoinData.currentRound = "" + roomDetails.currentRound;
        // A null remaining time is sent as an empty string, so the field is always present.
        tournamentJoinData.waitingTime = roomDetails.tournamentRemainingTime ?? "";
        string jsonDataToBeSend = JsonMapper.ToJson(tournamentJoinData);
        object convertedObject = Json.Decode(jsonDataToBeSend);
        SocketRequest _socketRequest = new SocketRequest
        {
            emitEvent = "joinTournament",
            plainDataToBeSend = null,
            jsonDataToBeSend = convertedObject,
            requestDataStructure = jsonDataToBeSend
        };
        socketRequest.Add(_socketRequest);
    }
    public void SendGameJoinRequest()
    {
        JoiningRequestData joinRoomData = new JoiningRequestData();
        joinRoomData.userId = "" + GlobalGameManager.USER_ID;
        string jsonDataToBeSend = JsonMapper.ToJson(joinRoomData);
        Debug.Log("Sending Joining request");
        object convertedObject = Json.Decode(jsonDataToBeSend);
        SocketRequest _socketRequest = new SocketRequest
        {
            emitEvent = "joinRoom",
            plainDataToBeSend = null,
            jsonDataToBeSend = convertedObject,
            requestDataStructure = jsonDataToBeSend
        };
        socketRequest.Add(_socketRequest);
    }
    public void SendPrivateTableJoinRequest(JoinPrivateTableData data)
    {
        string jsonDataToBeSend = JsonMapper.ToJson(data);
        object convertedObject = Json.Decode(jsonDataToBeSend);
        SocketRequest _socketRequest = new SocketRequest
        {
            emitEvent = "joinPrivateRoom",
            plainDataToBeSend = null,
            jsonDataToBeSend = convertedObject,
            requestDataStructure = jsonDataToBeSend
        };
        socketRequest.Add(_socketRequest);
    }
    public void SendRejoinRequest(int point)
    {
        RejoinData rejoinData = new RejoinData
        {
            userId = "" + GlobalGameManager.USER_ID,
            tableId = tableId,
            points = "" + point
        };
        string jsonDataToBeSend = JsonMapper.ToJson(rejoinData);
        object convertedObject = Json.Decode(jsonDataToBeSend);
        SocketRequest _socketRequest = new SocketRequest
        {
            emitEvent = "userReJoin",
            plainDataToBeSend = null,
            jsonDataToBeSend = convertedObject,
            requestDataStructure = jsonDataToBeSend
        };
        socketRequest.Add(_socketRequest);
    }

    public void SendSplitRequest()
    {
        ReconnectData splitData = new ReconnectData
        {
            userId = "" + GlobalGameManager.USER_ID,
            tableId = tableId
        };
        string jsonDataToBeSend = JsonMapper.ToJson(splitData);
        object convertedObject = Json.Decode(jsonDataToBeSend);
        SocketRequest _socketRequest = new SocketRequest
        {
            emitEvent = "splitRequest",
            plainDataToBeSend = null,
            jsonDataToBeSend = convertedObject,
            requestDataStructure = jsonDataToBeSend
        };
        socketRequest.Add(_socketRequest);
    }
    public void SendReMatchRequest()
    {
        ReconnectData rematchData = new ReconnectData
        {
            userId = "" + GlobalGameManager.USER_ID,
            tableId = tableId
        };
        string jsonDataToBeSend = JsonMapper.ToJson(rematchData);
        object convertedObject = Json.Decode(jsonDataToBeSend);
        SocketRequest _socketRequest = new SocketRequest
        {
            emitEvent = "reMatch",
            plainDataToBeSend = null,
            jsonDataToBeSend = convertedObject,
            requestDataStructure = jsonDataToBeSend
        };
        socketRequest.Add(_socketRequest);
    }
    public void SendShowCardRequest()
    {
        ReconnectData showCardData = new ReconnectData
        {
            userId = "" + GlobalGameManager.USER_ID,
            tableId = tableId
        };
        string jsonDataToBeSend = JsonMapper.ToJson(showCardData);
        object convertedObject = Json.Decode(jsonDataToBeSend);
        SocketRequest _socketRequest = new SocketRequest
        {
            emitEvent = "showCards",
            plainDataToBeSend = null,
            jsonDataToBeSend = convertedObject,
            requestDataStructure = jsonDataToBeSend
        };
        socketRequest.Add(_socketRequest);
    }
    public void RequestForLastRoundResult()
    {
        GetRoundResults roundResultsData = new GetRoundResults
        {
            userId = "" + GlobalGameManager.USER_ID,
            tableId = tableId
        };
        string jsonDataToBeSend = JsonMapper.ToJson(roundResultsData);
        object convertedObject = Json.Decode(jsonDataToBeSend);
        SocketRequest _socketRequest = new SocketRequest
        {
            emitEvent = "oldMatchResult",
            plainDataToBeSend = null,
            jsonDataToBeSend = convertedObject,
            requestDataStructure = jsonDataToBeSend
        };
        socketRequest.Add(_socketRequest);
    }
    public void SendBotCardPoints(BotsCardData sendCardRequest)
    {
        sendCardRequest.tableId = tableId;
        sendCardRequest.senderId = "" + GlobalGameManager.USER_ID;

        string jsonDataToBeSend = JsonMapper.ToJson(sendCardRequest);
        object convertedObject = Json.Decode(jsonDataToBeSend);
        SocketRequest _socketRequest = new SocketRequest
        {
            emitEvent = "getBotPoints",
            plainDataToBeSend = null,
            jsonDataToBeSend = convertedObject,
            requestDataStructure = jsonDataToBeSend
        };
        socketRequest.Add(_socketRequest);
    }
    /// <summary>
    /// Closes the socket while the game is running and the internet is unavailable
    /// </summary>
    IEnumerator WaitAndCheckInternetConnection()
    {
        // Runs for the object's whole lifetime and checks once every INTERNET_CHECK_INTERVAL
        // seconds.
        while (true)
        {
            yield return new WaitForSeconds(GameConstants.INTERNET_CHECK_INTERVAL);
            // Only a running game is affected. While connecting or waiting, a lost connection is
            // left to the other retry paths.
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
    //---------------------Socket States--------------------
    #region SocketStates
    /// <summary>
    /// Set the Current socket state
    /// </summary>
    /// <param name="state"></param>
    public void SetSocketState(SocketState state)
    {
        socketState = state;
    }

    public SocketState GetSocketState()
    {
        return socketState;
    }

    /// <summary>
    /// Only the id is stored. roundNoToSet is not used.
    /// </summary>
    public void SetTableId(string id, int roundNoToSet)
    {
        tableId = id;
       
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
    //---------------------Socket states--------------------
    #region socketHandlers
    private void HandleSocketResponse()
    {
        // One queued event is handled per timer tick, oldest first, so events keep their arrival
        // order.
        if (socketResponse.Count > 0)
        {
            SocketResponse _socketResponse = socketResponse[0];
            socketResponse.RemoveAt(0);
            // Event types without a case here are removed from the queue and dropped.
            switch (_socketResponse.eventType)
            {
                case SocketEvetns_andrbhr.RECONNECT_ATTEMPT:
                    break;
                case SocketEvetns_andrbhr.CONNECT:
                    // Connect while Connecting means a first join, so the state moves to
                    // WaitingForOpponent and joinRoom is queued. While ReConnecting, userReconnect
                    // is queued to resume the table. In any other state the connect is ignored.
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
                case SocketEvetns_andrbhr.DISCONNECT:
                    // Each disconnect starts the reconnect coroutine, unless one is already
                    // running.
                    StartReconnectProcedure();
                    break;
                case SocketEvetns_andrbhr.PLAY_GAME:
                    #region code
                    if (GetSocketState() == SocketState.ReConnecting)
                    {
                        SetSocketState(SocketState.Game_Running);
                        InGameUiManager.instance.DestroyOldScreen(InGameScreens.SocketMessage);
                    }
                    JsonData data = JsonMapper.ToObject(_socketResponse.data);
                    SetTableId(data[0][0]["tableId"].ToString(), 0);
                    // Local counter. It repeats the slot filling done in PlayGame but does not
                    // update the wallet.
                    int j = 0;
                    for (int i = 0; i < data[0].Count; i++)
                    {
                        int userId = int.Parse(data[0][i]["userId"].ToString());
                        if (GlobalGameManager.USER_ID != userId && j < 6)
                        {
                            gamemanager_andebhr.instance.players_opppent_profile[j].set_player_data(data[0][i]["profilePic"].ToString(), data[0][i]["userName"].ToString(), data[0][i]["userId"].ToString());
                            j++;
                        }
                        else if (GlobalGameManager.USER_ID != userId)
                        {
                            UnityEngine.Random.Range(0, 5);
                        }

                    }
                    if (j < 6)
                    {
                        for (int i = j; i < 6; i++)
                        {
                            gamemanager_andebhr.instance.players_opppent_profile[i].gameObject.SetActive(false);
                        }
                    }
                    #endregion

                    // Remembers the raw payload of the last player list or timer event handled
                    // here.
                    lastServerResponse = _socketResponse.data;
                    break;
                case SocketEvetns_andrbhr.place_bet_timer:
                    // Same rule as MatchCountDown: a positive value shows an active timer, and
                    // zero or below shows a closed one.
                    int time= System.Convert.ToInt32(JsonMapper.ToObject(_socketResponse.data)[0].ToString());
                    if (time > 0)
                    {
                        gamemanager_andebhr.instance.update_place_bet_timmer(time, true);
                    }
                    else
                    {
                        gamemanager_andebhr.instance.update_place_bet_timmer(time, false);
                    }
                    lastServerResponse = _socketResponse.data;
                    break;

            }
        }
    }
    #endregion


    #region Request_Response
    private void SendSocketRequest()
    {
        // Sends at most one request per tick, oldest first. A request with neither payload set is
        // removed without being sent.
        if (socketRequest.Count > 0)
        {
            SocketRequest _socketRequest = socketRequest[0];
            socketRequest.RemoveAt(0);
            // Plain data wins when both payloads are set. Every request built in this class sets
            // plainDataToBeSend to null, so all of them take the JSON branch.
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
    }
    #endregion

    #region generalMethods
    public void ResetConnection(bool isReconnecting = false)
    {
        // Closes only a socket that is open. A manager that is still connecting is left for
        // ReConnect to close.
        if (socketManager != null && socketManager.Socket.IsOpen)
        {
            socketManager.Close();
        }
        socketRequest.Clear();
        socketResponse.Clear();
        // A reconnect keeps the timers and socketState, so the queues resume at once. A full reset
        // stops both timers and returns the state to NULL.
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
    public void PrintTotalSocketResponse()
    {
        Debug.Log("Response count = ");
    }
    #endregion



    #region Re-Connection
    void StartReconnectProcedure()
    {

        // Several DISCONNECT events during one outage start only one reconnect coroutine.
        if (!isProcedureRunning)
        {
            StartCoroutine(WaitForReconnect());
        }
    }


    IEnumerator WaitForReconnect()
    {
        // Set before anything else so that more disconnects during the coroutine do nothing.
        isProcedureRunning = true;
        if (InGameUiManager.instance != null)
        {
            InGameUiManager.instance.ShowMessage("Poor Network connection, Please check your internet connection");

            //Show message Reconnecting
            InGameUiManager.instance.ShowSocketMessage("ReConnecting");
        }
        // Set before ReConnect, so the CONNECT that follows is handled as a reconnect and sends
        // userReconnect instead of joinRoom.
        SetSocketState(SocketState.ReConnecting);
        ReConnect();
        int WaitTime = 30;
        int reConnectAttemptCount = 5;
        // Checks once a second for up to 30 seconds. Setting i to WaitTime ends the loop as soon
        // as the socket is open.
        for (int i = 0; i < WaitTime; i++)
        {
            //wait for 1 seconds
            yield return new WaitForSeconds(1f);
            if (socketManager.Socket.IsOpen)
            {
                //finish loop
                i = WaitTime;
                continue;
            }
            else if (i % reConnectAttemptCount == 0)
            {
                // Runs when i is 0, 5, 10, 15, 20 or 25, so a new connection is first tried after
                // one second and then every five seconds.
                ReConnect();
            }
        }
        // After 30 seconds without an open socket, the player can retry, which starts this
        // coroutine again, or cancel and go to the main menu.
        if (!socketManager.Socket.IsOpen && InGameUiManager.instance != null)
        {
            //Reconnect FAILED
            //Ask user to retry or go to main menu
            InGameUiManager.instance.DestroyOldScreen(InGameScreens.SocketMessage);
            InGameUiManager.instance.ShowMessage("ReConnect Attempt failed, please check your network connection", () =>
            {
                // The retry runs only when the button is pressed. By then the guard below has been
                // cleared, so the new coroutine is not blocked.
                StartCoroutine(WaitForReconnect());
            }, () =>
            {
                InGameUiManager.instance.GoToMainMenu(false);
            }, "Retry", "Cancel");
        }

        // Cleared after both success and failure, so a later disconnect can start a new procedure.
        isProcedureRunning = false;
    }


    private void RequestForMatchStatus()
    {
        // Builds the userReconnect request with the table id kept from before the disconnect, so
        // the server can match the player to the same table.
        ReconnectData data = new ReconnectData
        {
            userId = "" + GlobalGameManager.USER_ID,
            tableId = tableId
        };
        string jsonDataToBeSend = JsonMapper.ToJson(data);

        object convertedObject = Json.Decode(jsonDataToBeSend);
        SocketRequest _socketRequest = new SocketRequest
        {
            emitEvent = "userReconnect",
            plainDataToBeSend = null,
            jsonDataToBeSend = convertedObject,
            requestDataStructure = jsonDataToBeSend
        };
        socketRequest.Add(_socketRequest);
    }

    public void LeaveTable()
    {
        string jsonDataToBeSend = JsonMapper.ToJson(new ReconnectData
        {
            userId = "" + GlobalGameManager.USER_ID,
            tableId = tableId
        });

        object convertedObject = Json.Decode(jsonDataToBeSend);
        SocketRequest _socketRequest = new SocketRequest
        {
            emitEvent = "leftFromTable",
            plainDataToBeSend = null,
            jsonDataToBeSend = convertedObject,
            requestDataStructure = jsonDataToBeSend
        };
        // Emitted directly instead of queued, so the leave message goes out at once, ahead of any
        // requests still waiting in socketRequest.
        socketManager.Socket.Emit(_socketRequest.emitEvent, _socketRequest.jsonDataToBeSend);
    }
    #endregion

    #region common_classes
    /// <summary>
    /// One queued incoming event. data holds the JSON of the handler's argument array and is null
    /// for CONNECT, DISCONNECT and RECONNECT_ATTEMPT.
    /// </summary>
    public class SocketResponse
    {
        public SocketEvetns_andrbhr eventType;
        public string data;
    }
    #endregion
}
