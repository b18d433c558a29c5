/*
 * Keeps one Socket.IO connection to the dragon-vs-tiger game server and turns its events into
 * calls on the game manager, the in-game UI and the global player data. Incoming events take two
 * routes. Some handlers act at once on the parsed payload. Others wrap the payload as JSON text in
 * a SocketResponse and append it to a queue that HandleSocketResponse drains one item per 0.2 s
 * tick. Outgoing requests are built as SocketRequest objects and appended to a second queue that
 * SendSocketRequest emits one per tick, so both directions keep arrival order. Connect must run
 * first: it schedules the two repeating ticks and builds the SocketManager through ReConnect,
 * after which socketState decides what a connect event does, while WaitForReconnect and
 * WaitAndCheckSocketState retry ReConnect on their own timers because the library's automatic
 * reconnection is turned off.
 */
using System;
using BestHTTP.JSON;
using BestHTTP.SocketIO;
using UnityEngine;
using System.Collections.Generic;
using BestHTTP.SocketIO.Events;

using Newtonsoft.Json;
using System.Collections;
using LitJson;

/// <summary>
/// Unity component reached through the static instance; socket callbacks only fill queues or call
/// the game manager, and the two InvokeRepeating ticks set up in Connect move data between the
/// queues and the socket.
/// </summary>
public class Dragon_socket_controller : MonoBehaviour
{
    /// <summary>
    /// Kinds stored in queued SocketResponse items. Only CONNECT, DISCONNECT, RECONNECT_ATTEMPT,
    /// PLAY_GAME, ON_TURN_CHANGE and place_bet_timer have a case in HandleSocketResponse, so an
    /// item of any other kind is removed there and nothing further happens with it.
    /// </summary>
    public enum SocketEvetns_andrbhr
    {
        CONNECT = 0,
        DISCONNECT = 1,
        RECONNECT_ATTEMPT = 2,
        PLAY_GAME = 3,
        ON_TURN_CHANGE = 4,
        place_bet_timer = 5,
        PLAYER_TURN_COUNT_DOWN = 6,
        JOKER_CARD_DETAILS = 7,
        SHOW_CARD_TIME = 8,
        TABLE_RESULT = 9,
        NEXT_ROUND_COUNT_DOWN = 10,
        GAME_OVER_COUNT_DOWN = 11,
        DISCARDED_CARD_DATA = 12,
        BOTS_DETAILS = 13,
        OnReconnected = 14,
        TOSS_DATA = 15,
        TOSS_TIMER = 16,
        ON_CHAT_RESPONSE_FOUND = 17,
        ON_RE_JOIN_SCCESS = 18,
        ON_PRIVATE_ROOM_DETAILS_FOUND = 19,
        ON_REMATCH_TIMER_FOUND = 20,
        ON_REMATCH_DETAILS_FOUND = 21,
        ON_FORCE_LEFT_RESPONSE_FOUND = 22,
        ON_LAST_ROUND_RESULT_FOUND = 23,
        NULL = 24
    }

    /// <summary>
    /// Shape of one trump card entry read by onupdateTrumpCard. Both fields are strings holding
    /// numbers that may carry a decimal part such as "3.0", which is why that handler splits on '.'
    /// before converting.
    /// </summary>
    public class card_data_ab
    {
        public string cardIndexNo;
        public string cardNo;
    }

    public class last_Trump_history
    {
        public card_data_ab lastTrump;
    }

    /// <summary>
    /// Element type for the lastWinnings payload. Only winningTypeText is mapped; other JSON
    /// properties in an entry are skipped by Json.NET's default settings.
    /// </summary>
    public class last_history
    {
        public string winningTypeText;
    }
    /// <summary>
    /// One queued incoming event. eventType picks the case in HandleSocketResponse, and data holds
    /// the handler's arguments re-serialised as a JSON array, so index 0 of the parsed data is the
    /// first socket argument. Connect, disconnect and reconnect-attempt items leave data null.
    /// </summary>
    public class SocketResponse
    {
        public SocketEvetns_andrbhr eventType;
        public string data;
    }

    /// <summary>
    /// Assigned in Awake; if more than one controller awakens, the last one to do so is the one
    /// everybody reaches.
    /// </summary>
    public static Dragon_socket_controller instance;

    /// <summary>
    /// FIFO of incoming events, filled by the socket callbacks and emptied from index 0 by
    /// HandleSocketResponse. ResetConnection clears it.
    /// </summary>
    private List<SocketResponse> socketResponse = new List<SocketResponse>();
    /// <summary>
    /// FIFO of outgoing requests, emptied from index 0 by SendSocketRequest. ResetConnection clears
    /// it so nothing queued for an old connection is sent on the new one.
    /// </summary>
    private List<SocketRequest> socketRequest = new List<SocketRequest>();

    /// <summary>
    /// Table the player sits at. It is set from the first entry of a playerObject payload and
    /// copied into most outgoing requests, so a request built before the first playerObject carries
    /// an empty table id.
    /// </summary>
    private string tableId = "";
    /// <summary>
    /// Period in seconds of both repeating ticks. Each tick moves at most one item, so each queue
    /// handles at most five items per second; a burst of ten events takes about two seconds to work
    /// through.
    /// </summary>
    const float RESPONSE_READ_DELAY = 0.2f;
    const float REQUEST_SEND_DELAY = 0.2f;
    /// <summary>
    /// Holds the data text of the last PLAY_GAME or place_bet_timer item that HandleSocketResponse
    /// processed.
    /// </summary>
    string lastServerResponse = "";

    /// <summary>
    /// Replaced by every ReConnect call. It is null until the first ReConnect, which is why the
    /// watchdog and ResetConnection check it before use.
    /// </summary>
    public SocketManager socketManager;

    /// <summary>
    /// Serialized so the current state shows in the Unity inspector. The CONNECT case reads it to
    /// choose between a fresh join and a rejoin, and the watchdog reads it to decide whether a lost
    /// connection matters.
    /// </summary>
    [SerializeField]
    SocketState socketState;

    string lastSereverRequest;
    /// <summary>
    /// Returned by GetRoundNo; SetTableId does not write it, and nothing else in this class does.
    /// </summary>
    int roundNo;
    /// <summary>
    /// Guard so RequestForRoom runs at most one WaitAndCheckSocketState at a time.
    /// </summary>
    bool isRunningSocketStateRoutine;
    /// <summary>
    /// Guard so a run of DISCONNECT items starts only one WaitForReconnect coroutine.
    /// </summary>
    bool isProcedureRunning;

    /// <summary>
    /// Turns true on the first PLAY_GAME item that lists a player, so setcard_first runs once per
    /// controller. Nothing in this class sets it back to false, so later games on the same
    /// component skip that call.
    /// </summary>
    public bool issetted_first_card=false;
    /// <summary>
    /// Awake runs before any Start, so other components can use instance from their Start, and the
    /// state is NULL before Connect moves it on.
    /// </summary>
    void Awake()
    {
        instance = this;
        SetSocketState(SocketState.NULL);
    }
    /// <summary>
    /// Opens the first connection, then starts the internet watchdog, which runs for the whole life
    /// of this component.
    /// </summary>
    void Start()
    {
        Connect();
        StartCoroutine(WaitAndCheckInternetConnection());
    }

    /// <summary>
    /// Polls every GameConstants.INTERNET_CHECK_INTERVAL seconds and never exits. Only in the
    /// Game_Running state does a failed internet check close the socket; menus and the connecting
    /// states are left alone.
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

    /// <summary>
    /// Pressing J queues an oldMatchResult request for the current table.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.J))
        {
            RequestForLastRoundResult();
        }
    }

    /// <summary>
    /// Step order matters. ResetConnection empties both queues and, on a fresh connect, cancels the
    /// ticks and sets the state to NULL, so the new state is set after it. The ticks are then
    /// scheduled only if not already running, which keeps exactly one of each, and ReConnect comes
    /// last so the CONNECT item it causes is read against the state set here.
    /// </summary>
    public void Connect(bool isReconnecting = false)
    {
        ResetConnection(isReconnecting);

        if (isReconnecting)
        {
            SetSocketState(SocketState.ReConnecting);
        }
        else
        {
            SetSocketState(SocketState.Connecting);
        }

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

    public int GetRoundNo()
    {
        return roundNo;
    }

    public SocketState GetSocketState()
    {
        return socketState;
    }

    public string GetTableId()
    {
        return tableId;
    }

    /// <summary>
    /// Runs on the 0.2 s tick and handles only the oldest queued item per call, so events are
    /// applied in the order the socket delivered them. An empty queue makes the call do nothing.
    /// </summary>
    void HandleSocketResponse()
    {
        if (socketResponse.Count > 0)
        {
            SocketResponse sevFirstResponse = socketResponse[0];
            socketResponse.RemoveAt(0);

            switch (sevFirstResponse.eventType)
            {
                case SocketEvetns_andrbhr.CONNECT:
                    {
                        // Connecting means a fresh session, so the client moves to
                        // WaitingForOpponent and queues joinRoom. ReConnecting means a dropped
                        // session, so it queues userReconnect with the stored table id. In any
                        // other state the connect item is dropped without action.
                        switch (socketState)
                        {
                            case SocketState.Connecting:
                                SetSocketState(SocketState.WaitingForOpponent);
                                SendGameJoinRequest();
                                break;

                            case SocketState.ReConnecting:
                                RequestForMatchStatus();
                                break;
                        }
                    }
                    break;

                // Starts the retry coroutine unless one is already running.
                case SocketEvetns_andrbhr.DISCONNECT:
                    StartReconnectProcedure();
                    break;

                case SocketEvetns_andrbhr.RECONNECT_ATTEMPT:
                    break;

                // Expects the first argument to be an array of player objects with at least one
                // entry, since the table id is read from entry 0 before the loop.
                case SocketEvetns_andrbhr.PLAY_GAME:
                    {
                        Debug.LogError("play game setting user data ");
                        if (GetSocketState() == SocketState.ReConnecting)
                        {
                            SetSocketState(SocketState.Game_Running);
                            InGameUiManager.instance.DestroyOldScreen(InGameScreens.SocketMessage);
                        }
                        JsonData players = JsonMapper.ToObject(sevFirstResponse.data);

                        SetTableId(players[0][0]["tableId"].ToString(), 0);
                        int filledSeats = 0;
                        for (int i = 0; i < players[0].Count; i++)
                        {
                            // Sits inside the loop but only runs on its first pass, and only once
                            // per controller.
                            if(issetted_first_card==false)
                            {
                                issetted_first_card = true;
                                Dragon_gamemanager.instance.setcard_first();
                            }
                            int userId = int.Parse(players[0][i]["userId"].ToString());
                            // Up to six other players fill opponent seats 0 to 5 in list order.
                            // The local player takes no seat, and a seventh or later opponent is
                            // not shown.
                            if (GlobalGameManager.USER_ID != userId && filledSeats<6 )
                            {

                                Dragon_gamemanager.instance.players_opppent_profile[filledSeats].set_player_data(players[0][i]["userName"].ToString(), players[0][i]["userId"].ToString());
                                filledSeats++;
                            }
                            else if(GlobalGameManager.USER_ID != userId)
                            {
                                UnityEngine.Random.Range(0, 5);
                            }
                        }

                        // Seats left unfilled are hidden. For example, with three opponents
                        // filledSeats ends at 3 and seats 3, 4 and 5 are deactivated; with six
                        // none are.
                        if (filledSeats < 6)
                        {
                            for (int j = filledSeats; j < 6; j++)
                            {
                                Dragon_gamemanager.instance.players_opppent_profile[j].gameObject.SetActive(false);
                            }

                        }
                        lastServerResponse = sevFirstResponse.data;
                    }
                    break;

                case SocketEvetns_andrbhr.ON_TURN_CHANGE:
                    break;


                case SocketEvetns_andrbhr.place_bet_timer:
                    {
                        // The first argument is the seconds left. A positive value shows the
                        // running timer, and zero or less passes the same value with false.
                        int time = System.Convert.ToInt32(JsonMapper.ToObject(sevFirstResponse.data)[0].ToString());
                        if(time>0)
                        {
                            Dragon_gamemanager.instance.update_place_bet_timmer(time, true);
                        }
                        else
                        {
                            Dragon_gamemanager.instance.update_place_bet_timmer(time, false);

                        }

                        lastServerResponse = sevFirstResponse.data;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Only queues the payload; HandleSocketResponse has no case for JOKER_CARD_DETAILS.
    /// </summary>
    void JokerCardDetails(Socket socket, Packet packet, params object[] args)
    {
        string argsAsString = JsonMapper.ToJson(args);
        Debug.Log("JokerCardDetails = " + argsAsString + "  Time = " + System.DateTime.Now);
        SocketResponse newResponseObj = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.JOKER_CARD_DETAILS,
            data = argsAsString
        };
        socketResponse.Add(newResponseObj);
    }

    /// <summary>
    /// Emits straight on the socket instead of queuing, so the leave goes out ahead of any requests
    /// still waiting in socketRequest. socketManager must already exist, so Connect must have run.
    /// </summary>
    public void LeaveTable()
    {
        string requestAsString = LitJson.JsonMapper.ToJson(new ReconnectData { userId = "" + GlobalGameManager.USER_ID, tableId = tableId });

        var request = new SocketRequest
        {
            emitEvent = "leftFromTable",
            plainDataToBeSend = null,
            jsonDataToBeSend = Json.Decode(requestAsString),
            requestDataStructure = requestAsString
        };
        socketManager.Socket.Emit(request.emitEvent, request.jsonDataToBeSend);
    }

    /// <summary>
    /// Handles waitingCountdown at once rather than through the queue, with the same rule as the
    /// place_bet_timer case. A first argument of 5 shows 5 as running; 0 passes 0 with false.
    /// </summary>
    void MatchCountDown(Socket socket, Packet packet, params object[] args)
    {
        string argsAsString = JsonMapper.ToJson(args);
        Debug.Log("MatchCountDown = " + argsAsString + "  Time = " + System.DateTime.Now);

        int time = System.Convert.ToInt32(JsonMapper.ToObject(argsAsString)[0].ToString());
        if (time > 0)
        {
            Dragon_gamemanager.instance.update_place_bet_timmer(time, true);
        }
        else
        {
            Dragon_gamemanager.instance.update_place_bet_timmer(time, false);
        }
    }

    /// <summary>
    /// args[0] is cast to the library's Error. The switch only picks the log text; no state changes
    /// here and no reconnect is started.
    /// </summary>
    void OnError(Socket socket, Packet packet, params object[] args)
    {
        string argsAsString = Newtonsoft.Json.JsonConvert.SerializeObject(args);
        Debug.LogError("Disconnect error message = " + argsAsString);
        Error error = args[0] as Error;

        switch (error.Code)
        {
            case SocketIOErrors.Internal:
                Debug.LogError("Internal error! Time = " + System.DateTime.Now);
                break;

            case SocketIOErrors.User:
                Debug.LogError("Exception in an event handler! Time = " + System.DateTime.Now);

                break;
            default:
                Debug.LogError("server error! Time = " + System.DateTime.Now);
                break;
        }
    }
    void OnForceLeftResponseFound(Socket socket, Packet packet, params object[] args)
    {
        string argsAsString = LitJson.JsonMapper.ToJson(args);
        Debug.Log("OnForceLeftResponseFound = " + argsAsString + "  Time = " + System.DateTime.Now);
        SocketResponse newResponseObj = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.ON_FORCE_LEFT_RESPONSE_FOUND,
            data = argsAsString
        };
        socketResponse.Add(newResponseObj);
    }

    /// <summary>
    /// Like the other queue-only handlers here, this item has no case in HandleSocketResponse and
    /// is removed there unused.
    /// </summary>
    void OnGameOverTimerFound(Socket socket, Packet packet, params object[] args)
    {
        string argsAsString = LitJson.JsonMapper.ToJson(args);
        Debug.Log("OnGameOverTimerFound = " + argsAsString + "  Time = " + System.DateTime.Now);
        SocketResponse newResponseObj = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.GAME_OVER_COUNT_DOWN,
            data = argsAsString
        };
        socketResponse.Add(newResponseObj);
    }

    void OnGotTableResult(Socket socket, Packet packet, params object[] args)
    {
        string argsAsString = LitJson.JsonMapper.ToJson(args);
        Debug.Log("OnGotTableResult = " + argsAsString + "  Time = " + System.DateTime.Now);
        SocketResponse newResponseObj = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.TABLE_RESULT,
            data = argsAsString
        };
        socketResponse.Add(newResponseObj);
    }


    /// <summary>
    /// One of two handlers registered for updateWinning. It reads userId and winAmt from the first
    /// argument; Convert.ToInt32 on their text needs whole-number strings, so "150" works while
    /// "150.5" throws.
    /// </summary>
    void on_UpdateWinners(Socket socket, Packet packet, params object[] args)
    {
        string data = LitJson.JsonMapper.ToJson(args);

        Debug.Log("on_UpdateWinners = " + data + "  Time = " + System.DateTime.Now);

        JsonData winner = JsonMapper.ToObject(data);
        int id = System.Convert.ToInt32(winner[0]["userId"].ToString());
        Debug.Log("userid = " + id);
        int amount= System.Convert.ToInt32(winner[0]["winAmt"].ToString());
        Dragon_gamemanager.instance.onWinner_Update(id, amount);
    }

    /// <summary>
    /// Receives the oldMatchResult reply to RequestForLastRoundResult and only queues it.
    /// </summary>
    void OnLastRoundResultFound(Socket socket, Packet packet, params object[] args)
    {
        string argsAsString = LitJson.JsonMapper.ToJson(args);
        Debug.Log("OnForceLeftResponseFound = " + argsAsString + "  Time = " + System.DateTime.Now);
        SocketResponse newResponseObj = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.ON_LAST_ROUND_RESULT_FOUND,
            data = argsAsString
        };
        socketResponse.Add(newResponseObj);
    }

    void OnNextRoundTimerFound(Socket socket, Packet packet, params object[] args)
    {
        string argsAsString = LitJson.JsonMapper.ToJson(args);
        Debug.Log("OnNextRoundTimerFound = " + argsAsString + "  Time = " + System.DateTime.Now);
        SocketResponse newResponseObj = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.NEXT_ROUND_COUNT_DOWN,
            data = argsAsString
        };
        socketResponse.Add(newResponseObj);
    }

    void OnPrivateRoomDetailsFound(Socket socket, Packet packet, params object[] args)
    {
        string argsAsString = LitJson.JsonMapper.ToJson(args);
        Debug.Log("OnPrivateRoomDetailsFound = " + argsAsString + "  Time = " + System.DateTime.Now);
        SocketResponse newResponseObj = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.ON_PRIVATE_ROOM_DETAILS_FOUND,
            data = argsAsString
        };
        socketResponse.Add(newResponseObj);
    }

    /// <summary>
    /// Applies a currentBet event at once. userId, betAmt and type from the first argument are
    /// converted to integers and passed to onplacebet, with the same whole-number rule as
    /// on_UpdateWinners.
    /// </summary>
    private void OnPlacebetresponcefound(Socket socket, Packet packet, params object[] args)
    {
        string data = LitJson.JsonMapper.ToJson(args);
        
        Debug.Log("OnPlacebetresponcefound = " + data + "  Time = " + System.DateTime.Now);
        JsonData bet=JsonMapper.ToObject(data);
        int id = System.Convert.ToInt32(bet[0]["userId"].ToString());
        Debug.Log("userid = " + id);
        int amount = System.Convert.ToInt32(bet[0]["betAmt"].ToString());
        int type= System.Convert.ToInt32(bet[0]["type"].ToString());
        Dragon_gamemanager.instance.onplacebet(id, amount, type);
    }

    /// <summary>
    /// Only logs the lastCards payload.
    /// </summary>
    private void Lat_Card_Dragon(Socket socket, Packet packet, params object[] args)
    {
        string data = LitJson.JsonMapper.ToJson(args);
        Debug.Log("Lat_Card_Dragon = " + data + "  Time = " + System.DateTime.Now);
    }
    /// <summary>
    /// The args array is read as a list of numeric lists, so the first argument must be an array of
    /// numbers; that first inner list goes to set_card_value.
    /// </summary>
    private void winCardNo_Dragon(Socket socket, Packet packet, params object[] args)
    {
        string data = LitJson.JsonMapper.ToJson(args);
        Debug.Log("winCardNo_Dragon = " + data + "  Time = " + System.DateTime.Now);

        List<List<float>> winCards=JsonConvert.DeserializeObject<List<List<float>>>(data);
        Dragon_gamemanager.instance.set_card_value(winCards[0]);
    }

    private void onleaveUser(Socket socket, Packet packet, params object[] args)
    {
        string data = LitJson.JsonMapper.ToJson(args);
        Debug.Log("onleaveUser = " + data + "  Time = " + System.DateTime.Now);

        JsonMapper.ToObject(data);
    }

    void onupdateWinning(Socket socket, Packet packet, params object[] args)
    {
        string data = LitJson.JsonMapper.ToJson(args);
        Debug.LogError("onupdateWinning = " + data + "  Time = " + System.DateTime.Now);

        JsonMapper.ToObject(data);

    }

    /// <summary>
    /// Only the text before the '.' is converted, and the index is lowered by one. For example,
    /// cardIndexNo "3.0" and cardNo "12.0" give settrumpcard(2, 12).
    /// </summary>
    private void onupdateTrumpCard(Socket socket, Packet packet, params object[] args)
    {
        string data = LitJson.JsonMapper.ToJson(args);
        Debug.Log("onupdateTrumpCard = " + data + "  Time = " + System.DateTime.Now);
        JsonMapper.ToObject(data);

        List<card_data_ab> trumpCards = JsonConvert.DeserializeObject<List<card_data_ab>>(data);
        Dragon_gamemanager.instance.settrumpcard(System.Convert.ToInt32(trumpCards[0].cardIndexNo.Split('.')[0]) - 1, System.Convert.ToInt32(trumpCards[0].cardNo.Split('.')[0]));
    }

    /// <summary>
    /// Clears game state on resetData; the payload is only logged.
    /// </summary>
    void onResetData(Socket socket, Packet packet, params object[] args)
    {
        string data = LitJson.JsonMapper.ToJson(args);
        Debug.Log("oNResetData = " + data + "  Time = " + System.DateTime.Now);
        Dragon_gamemanager.instance.ResetData();
    }
    /// <summary>
    /// The first argument must be a numeric array; it reaches oNDICE_RESULT as a float[].
    /// </summary>
    void onDiceData(Socket socket, Packet packet, params object[] args)
    {
        string data = LitJson.JsonMapper.ToJson(args);
        Debug.Log("Dice Data = " + data + "  Time = " + System.DateTime.Now);
        List<float[]> dice = JsonConvert.DeserializeObject<List<float[]>>(data);
        Dragon_gamemanager.instance.oNDICE_RESULT(dice[0]);
    }
    /// <summary>
    /// Reads the first argument as a list of history entries. An empty list is logged but
    /// set_history is not called.
    /// </summary>
    void onlastWinnings(Socket socket, Packet packet, params object[] args)
    {
        string data = LitJson.JsonMapper.ToJson(args);
        Debug.Log("onlastWinnings = " + data + "  Time = " + System.DateTime.Now);

        JsonMapper.ToObject(data);


        List<List<last_history>> history = JsonConvert.DeserializeObject<List<List<last_history>>>(data);
        
        Debug.Log("data count = " + history[0].Count);
        if (history[0].Count > 0)
        {

            Dragon_gamemanager.instance.set_history(history[0]);
        }

    }


    void onlastTrumpCards(Socket socket, Packet packet, params object[] args)
    {
    }

    /// <summary>
    /// Library reconnection is off in ReConnect, so these reconnect-family callbacks only log;
    /// reconnect_attempt alone queues an item, and its case does nothing.
    /// </summary>
    void OnReconnect(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Reconnected Time = " + System.DateTime.Now);
    }

    void OnReconnectAttempt(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Enter in OnReconnectAttempt Time = " + System.DateTime.Now);
        SocketResponse newResponseObj = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.RECONNECT_ATTEMPT
        };
        socketResponse.Add(newResponseObj);
    }

    /// <summary>
    /// userReconnectMsg answers the userReconnect request sent from RequestForMatchStatus; it is
    /// only queued.
    /// </summary>
    void OnReconnected(Socket socket, Packet packet, params object[] args)
    {
        string argsAsString = LitJson.JsonMapper.ToJson(args);
        Debug.Log("OnReconnected = " + argsAsString + "  Time = " + System.DateTime.Now);
        SocketResponse newResponseObj = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.OnReconnected,
            data = argsAsString
        };
        socketResponse.Add(newResponseObj);
    }

    void OnReconnectFailed(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("ReconnectFailed Time = " + System.DateTime.Now);
    }

    void OnReconnecting(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Reconnecting Time = " + System.DateTime.Now);
    }
    void OnReJoinSoccess(Socket socket, Packet packet, params object[] args)
    {
        string argsAsString = LitJson.JsonMapper.ToJson(args);
        Debug.Log("OnReJoinSoccess = " + argsAsString + "  Time = " + System.DateTime.Now);
    }


    void OnRematchDetailsFound(Socket socket, Packet packet, params object[] args)
    {
        string argsAsString = LitJson.JsonMapper.ToJson(args);
        Debug.Log("OnRematchDetailsFound = " + argsAsString + "  Time = " + System.DateTime.Now);
        SocketResponse newResponseObj = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.ON_REMATCH_DETAILS_FOUND,
            data = argsAsString
        };
        socketResponse.Add(newResponseObj);
    }

    void OnRematchTimerFound(Socket socket, Packet packet, params object[] args)
    {
        string argsAsString = LitJson.JsonMapper.ToJson(args);
        Debug.Log("OnRematchTimerFound = " + argsAsString + "  Time = " + System.DateTime.Now);
        SocketResponse newResponseObj = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.ON_REMATCH_TIMER_FOUND,
            data = argsAsString
        };
        socketResponse.Add(newResponseObj);
    }

    /// <summary>
    /// Both queues are emptied either way. On a fresh connect the ticks are stopped and the state
    /// becomes NULL; on a reconnect the ticks keep running and the state is left for the caller to
    /// set.
    /// </summary>
    public void ResetConnection(bool isReconnecting = false)
    {
        // Closes only an open socket; ReConnect closes whatever manager exists.
        if (socketManager != null && socketManager.Socket.IsOpen == true)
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

    /// <summary>
    /// Queues CONNECT instead of acting, so the choice between join and rejoin is made on the tick
    /// after any earlier queued events have been handled.
    /// </summary>
    void OnServerConnect(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Enter in OnServerConnect Time = " + System.DateTime.Now);

        SocketResponse newResponseObj = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.CONNECT
        };
        socketResponse.Add(newResponseObj);
    }

    /// <summary>
    /// The disconnect arguments are only logged; the queued DISCONNECT leads to
    /// StartReconnectProcedure.
    /// </summary>
    void OnServerDisconnect(Socket socket, Packet packet, params object[] args)
    {
        string argsAsString = Newtonsoft.Json.JsonConvert.SerializeObject(args);
        Debug.Log("Enter in OnServerDisconnect " + argsAsString + "  Time = " + System.DateTime.Now);
        SocketResponse newResponseObj = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.DISCONNECT
        };
        socketResponse.Add(newResponseObj);
    }


    void OnShowCardTimeFound(Socket socket, Packet packet, params object[] args)
    {
        string argsAsString = LitJson.JsonMapper.ToJson(args);
        Debug.Log("OnShowCardTimeChanged = " + argsAsString + "  Time = " + System.DateTime.Now);
        SocketResponse newResponseObj = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.SHOW_CARD_TIME,
            data = argsAsString
        };
        socketResponse.Add(newResponseObj);
    }

    void OnTossDataFound(Socket socket, Packet packet, params object[] args)
    {
        string argsAsString = LitJson.JsonMapper.ToJson(args);
        Debug.Log("OnTossDataFound = " + argsAsString + "  Time = " + System.DateTime.Now);
        SocketResponse newResponseObj = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.TOSS_DATA,
            data = argsAsString
        };
        socketResponse.Add(newResponseObj);
    }

    void OnTossTimerFound(Socket socket, Packet packet, params object[] args)
    {
        string argsAsString = LitJson.JsonMapper.ToJson(args);
        Debug.Log("OnTossTimerFound = " + argsAsString + "  Time = " + System.DateTime.Now);
        SocketResponse newResponseObj = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.TOSS_TIMER,
            data = argsAsString
        };
        socketResponse.Add(newResponseObj);
    }

    /// <summary>
    /// Queued; its case in HandleSocketResponse does nothing.
    /// </summary>
    void OnTurnChange(Socket socket, Packet packet, params object[] args)
    {
        string argsAsString = LitJson.JsonMapper.ToJson(args);
        Debug.Log("OnTurnChange = " + argsAsString + "  Time = " + System.DateTime.Now);
        SocketResponse newResponseObj = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.ON_TURN_CHANGE,
            data = argsAsString
        };
        socketResponse.Add(newResponseObj);
    }

    void PlayerCountDown(Socket socket, Packet packet, params object[] args)
    {
        string argsAsString = LitJson.JsonMapper.ToJson(args);
        Debug.Log("PlayerCountDown = " + argsAsString + "  Time = " + System.DateTime.Now);
        SocketResponse newResponseObj = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.PLAYER_TURN_COUNT_DOWN,
            data = argsAsString
        };
        socketResponse.Add(newResponseObj);
    }
    /// <summary>
    /// Opponent seat counter for PlayGame. It is reset at the start of each playerObject, so it
    /// ends as the number of opponent seats filled.
    /// </summary>
    int j = 0;
    /// <summary>
    /// Handles playerObject in two ways. It fills seats and the local wallet at once, and it also
    /// queues the same payload as PLAY_GAME, so HandleSocketResponse later runs its own seat pass
    /// and the one-time setcard_first call.
    /// </summary>
    void PlayGame(Socket socket, Packet packet, params object[] args)
    {
        string argsAsString = LitJson.JsonMapper.ToJson(args);
        Debug.Log("PlayGame = " + argsAsString + "  Time = " + System.DateTime.Now);
        SocketResponse newResponseObj = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.PLAY_GAME,
            data = argsAsString
        };
        socketResponse.Add(newResponseObj);
        // Leaving ReConnecting here means a rejoin that ends in playerObject removes the reconnect
        // banner. The null check covers scenes without an InGameUiManager.
        if (GetSocketState() == SocketState.ReConnecting)
        {
            SetSocketState(SocketState.Game_Running);
            if (InGameUiManager.instance != null)
            {
                InGameUiManager.instance.DestroyOldScreen(InGameScreens.SocketMessage);
            }
        }
        JsonData players = JsonMapper.ToObject(newResponseObj.data);

                        SetTableId(players[0][0]["tableId"].ToString(), 0);
        j = 0;
        for (int i = 0; i < players[0].Count; i++)
        {
            if (j < 6)
            {
                int userId = int.Parse(players[0][i]["userId"].ToString());
                // Opponents take seats 0 to 5 with picture, name and id; the local player's entry
                // refreshes wallet figures instead.
                if (GlobalGameManager.USER_ID != userId && j < 6)
                {
                    Dragon_gamemanager.instance.players_opppent_profile[j].set_player_data(players[0][i]["profilePic"].ToString(), players[0][i]["userName"].ToString(), players[0][i]["userId"].ToString());
                    j++;
                }
                else if (GlobalGameManager.USER_ID != userId)
                {
                    UnityEngine.Random.Range(0, 5);
                }
                else if (GlobalGameManager.USER_ID == userId)
                {
                    PlayerPersonalDetails details = GlobalGameManager.instance.GetPlayerPersonalDetails();
                    details.mainWallet = players[0][i]["mainWallet"].ToString();
                    details.winWallet = players[0][i]["winWallet"].ToString();
                    // A winWallet that does not parse counts as 0, but mainWallet must parse or
                    // float.Parse throws. For example, "100" and "25.5" give gamePoints[0] =
                    // "125.5".
                    float.TryParse(details.winWallet, out float winWalletAmount);

                    details.gamePoints[0] = (float.Parse(details.mainWallet) + winWalletAmount).ToString();
                    GlobalGameManager.instance.SetPlayerPersonalDetails(details);

                    Dragon_gamemanager.instance.onupdate_wallet_amount(float.Parse(details.gamePoints[0]));
                }
            }
            // Runs for every entry whatever j is, so the local wallet is refreshed even after all
            // six opponent seats are full. While j is under 6 the local entry goes through both
            // this block and the one above.
            int playerId = int.Parse(players[0][i]["userId"].ToString());
            if (GlobalGameManager.USER_ID == playerId)
            {
                PlayerPersonalDetails details = GlobalGameManager.instance.GetPlayerPersonalDetails();
                details.mainWallet = players[0][i]["mainWallet"].ToString();
                details.winWallet = players[0][i]["winWallet"].ToString();
                float.TryParse(details.winWallet, out float winWalletAmount);

                details.gamePoints[0] = (float.Parse(details.mainWallet) + winWalletAmount).ToString();
                GlobalGameManager.instance.SetPlayerPersonalDetails(details);

                Dragon_gamemanager.instance.onupdate_wallet_amount(float.Parse(details.gamePoints[0]));
            }
        }

        // Hides seats j to 5; with j at 6 the loop body never runs.
        if (j < 6)
        {
            for (int seat = j; seat < 6; seat++)
            {
                Dragon_gamemanager.instance.players_opppent_profile[seat].gameObject.SetActive(false);
            }
        }
    }

    public void PrintTotalSocketResponse()
    {
        Debug.Log("Response count = ");
    }

    /// <summary>
    /// Discards any previous manager and builds a new one, so each call is a new connection with
    /// freshly registered handlers.
    /// </summary>
    void ReConnect()
    {
        if (socketManager != null)
        {
            socketManager.Close();
        }
        socketManager = null;
        // With Reconnection false the library does not retry; retries come from WaitForReconnect
        // and WaitAndCheckSocketState. With AutoConnect false every handler below is attached
        // before Open, so the connect event cannot arrive before OnServerConnect is registered.
        SocketOptions socketOptions =
            new SocketOptions()
            {
                Timeout = System.TimeSpan.FromSeconds(4),
                Reconnection = false,
                AutoConnect = false,
                ReconnectionDelayMax = System.TimeSpan.FromSeconds(4)
            };

        // The Socket.IO path is appended to the configured base URL.
        socketManager = new SocketManager(new Uri(GameConstants.dragon_vs_tiger_socket_url + "/socket.io/"), socketOptions);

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

        socketManager.Socket.On("currentBet", OnPlacebetresponcefound);
        socketManager.Socket.On("reMatchDetails", OnRematchDetailsFound);
        socketManager.Socket.On("forceLeft", OnForceLeftResponseFound);
        socketManager.Socket.On("oldMatchResult", OnLastRoundResultFound);

        socketManager.Socket.On("resetData", onResetData);
        // updateWinning gets a second handler, on_UpdateWinners, further down.
        socketManager.Socket.On("updateWinning", onupdateWinning);
        socketManager.Socket.On("lastTrumpCards", onlastTrumpCards);
        
        socketManager.Socket.On("lastWinnings", onlastWinnings);
        socketManager.Socket.On("leaveUser", onleaveUser);

        socketManager.Socket.On("lastCards", Lat_Card_Dragon);

        socketManager.Socket.On("winCardNo", winCardNo_Dragon);
        socketManager.Socket.On("updateWinning", on_UpdateWinners);

        // Opened last so every handler is in place first.
        socketManager.Open();
    }

    /// <summary>
    /// Queued, so it goes out on a later tick after any requests already waiting.
    /// </summary>
    public void RequestForLastRoundResult()
    {
        GetRoundResults request = new GetRoundResults();
        request.userId = "" + GlobalGameManager.USER_ID;
        request.tableId = tableId;

        string requestAsString = LitJson.JsonMapper.ToJson(request);

        var socketReq = new SocketRequest
        {
            emitEvent = "oldMatchResult",
            plainDataToBeSend = null,
            jsonDataToBeSend = Json.Decode(requestAsString),
            requestDataStructure = requestAsString
        };
        socketRequest.Add(socketReq);
    }

    /// <summary>
    /// Called from the CONNECT case in the ReConnecting state. It sends the table id kept from the
    /// last playerObject so the server can match the user to that table.
    /// </summary>
    void RequestForMatchStatus()
    {
        ReconnectData request = new ReconnectData();
        request.userId = "" + GlobalGameManager.USER_ID;
        request.tableId = tableId;

        string requestAsString = LitJson.JsonMapper.ToJson(request);

        var socketReq = new SocketRequest
        {
            emitEvent = "userReconnect",
            plainDataToBeSend = null,
            jsonDataToBeSend = Json.Decode(requestAsString),
            requestDataStructure = requestAsString
        };
        socketRequest.Add(socketReq);
    }

    /// <summary>
    /// Refuses a second concurrent call and logs instead of starting another coroutine.
    /// </summary>
    public void RequestForRoom(bool isJoiner, string roomCode)
    {
        if (isRunningSocketStateRoutine)
        {
            Debug.LogError("Cannot run same coroutine multiple times =  WaitAndCheckSocketState ");
            return;
        }
        StartCoroutine(WaitAndCheckSocketState(isJoiner, roomCode));
    }

    /// <summary>
    /// Waits up to 30 failed checks, 2 s apart (about 60 s), for an open socket, calling ReConnect
    /// on the 10th, 20th and 30th failure. Once open it queues exactly one request and stops; if
    /// the socket never opens nothing is queued.
    /// </summary>
    IEnumerator WaitAndCheckSocketState(bool isJoiner, string roomCode)
    {
        isRunningSocketStateRoutine = true;
        int timeOut = 30;

        for (int i = 0; i < timeOut;)
        {
            if (socketManager == null || socketManager.Socket.IsOpen == false)
            {
                i++;
                if (i % 10 == 0)
                {
                    ReConnect();
                }
                yield return new WaitForSeconds(2f);
            }
            else
            {
                // A creator sends createPrivateRoom built from the stored room details; a joiner
                // sends getPrivateRoomDetails with the given code as tableId.
                if (!isJoiner)
                {
                    RoomCodeRequestData  data = new RoomCodeRequestData();
                    RoomData roomData = GlobalGameManager.instance.GetRoomDetails();
                    data.userId = "" + GlobalGameManager.USER_ID;
                    data.players = roomData.playersCount;
                    data.roomId = roomData.roomId;
                    data.value = roomData.values;
                    data.pointvalue = roomData.values;

                    // A game type other than POINT, POOL or BEST_OF leaves valueType and gameType
                    // at their default.
                    if (GlobalGameManager.instance.GetRoomDetails().gameType == GameType.POINT)
                    {
                        data.valueType = "Point";
                        data.gameType = "Point";
                    }

                    if (GlobalGameManager.instance.GetRoomDetails().gameType == GameType.POOL)
                    {
                        data.valueType = "Pool";
                        data.gameType = "Pool";

                    }
                    if (GlobalGameManager.instance.GetRoomDetails().gameType == GameType.BEST_OF)
                    {
                        data.valueType = "Bestof";
                        data.gameType = "Bestof";

                    }

                    data.valueSubType = roomData.gameOrPoint.ToString();
                    data.gameOrpoint = roomData.gameOrPoint;
                    data.coins = GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0];
                    data.ispractice = "0";
                    data.adminCommission = "10";
                    data.userName= GlobalGameManager.instance.GetPlayerPersonalDetails().userName;


                    string requestAsString = LitJson.JsonMapper.ToJson(data);
                    var request = new SocketRequest
                    {
                        emitEvent = "createPrivateRoom",
                        plainDataToBeSend = null,
                        jsonDataToBeSend = Json.Decode(requestAsString),
                        requestDataStructure = requestAsString
                    };
                    socketRequest.Add(request);
                }
                else
                {
                    JoinRoomCodeRequestData data = new JoinRoomCodeRequestData();

                    data.tableId = roomCode;
                    data.userId = "" + GlobalGameManager.USER_ID;
                    data.coins = GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0];
                    data.userName = GlobalGameManager.instance.GetPlayerPersonalDetails().userName;

                    string requestAsString = LitJson.JsonMapper.ToJson(data);
                    var request = new SocketRequest
                    {
                        emitEvent = "getPrivateRoomDetails",
                        plainDataToBeSend = null,
                        jsonDataToBeSend = Json.Decode(requestAsString),
                        requestDataStructure = requestAsString
                    };
                    socketRequest.Add(request);
                }

                break;
            }
        }

        // Waits a frame before clearing the guard, so a RequestForRoom call later in the same
        // frame is still refused.
        yield return new WaitForEndOfFrame();
        isRunningSocketStateRoutine = false;
    }

    /// <summary>
    /// tableId and userId are overwritten with this client's values. isCard is true when point is
    /// zero or less and false otherwise; the event is dropRound when isSendDropEvent is set, else
    /// sendShowCards.
    /// </summary>
    public void SendAllCards(SendCardData sendCardRequest, bool isSendDropEvent)
    {
        sendCardRequest.tableId = tableId;
        sendCardRequest.userId = "" + GlobalGameManager.USER_ID;

        if (sendCardRequest.point <= 0)
        {
            sendCardRequest.isCard = true;
        }
        else
        {
            sendCardRequest.isCard = false;
        }



        string requestAsString = LitJson.JsonMapper.ToJson(sendCardRequest);
        var socketReq = new SocketRequest();
        if (!isSendDropEvent)
        {
            socketReq.emitEvent = "sendShowCards";
        }
        else
        {
            socketReq.emitEvent = "dropRound";
        }
        socketReq.plainDataToBeSend = null;
        socketReq.jsonDataToBeSend = Json.Decode(requestAsString);
        socketReq.requestDataStructure = requestAsString;
        socketRequest.Add(socketReq);
    }

    public void SendBotCardPoints(BotsCardData sendCardRequest)
    {
        sendCardRequest.tableId = tableId;
        sendCardRequest.senderId = "" + GlobalGameManager.USER_ID;
        string requestAsString = LitJson.JsonMapper.ToJson(sendCardRequest);
        var socketReq = new SocketRequest
        {
            emitEvent = "getBotPoints",
            plainDataToBeSend = null,
            jsonDataToBeSend = Json.Decode(requestAsString),
            requestDataStructure = requestAsString
        };
        socketRequest.Add(socketReq);
    }

    /// <summary>
    /// A point of zero or less is replaced with 2 before the request is built.
    /// </summary>
    public void SendCardDropRequest(ServerCardObject cardObject, SendCardData cardData)
    {
        if (cardData.point <= 0)
        {
            cardData.point = 2;
        }



        string requestAsString = LitJson.JsonMapper.ToJson(new CardDropData
        {
            userId = "" + GlobalGameManager.USER_ID,
            tableId = tableId,
            card = cardObject,
            cardPoint = "" + cardData.point,
            userCards = cardData.cards,
            cardGroup = cardData.cardGroup
        });
        var request = new SocketRequest
        {
            emitEvent = "dropCard",
            plainDataToBeSend = null,
            jsonDataToBeSend = Json.Decode(requestAsString),
            requestDataStructure = requestAsString
        };
        socketRequest.Add(request);
    }

    /// <summary>
    /// cardThrow is openCard for a discarded card and nextcard for a served one; any other card
    /// type leaves it unset.
    /// </summary>
    public void SendCardGetRequest(ServerCardObject cardObject, CardType cardType)
    {
        CardGetData data = new CardGetData
        {
            getcard = cardObject,
            userId = "" + GlobalGameManager.USER_ID,
            tableId = tableId
        };

        if (cardType == CardType.DiscardedCard)
        {
            data.cardThrow = "openCard";
        }
        else if (cardType == CardType.ServedCard)
        {
            data.cardThrow = "nextcard";
        }

        string requestAsString = LitJson.JsonMapper.ToJson(data);

        var request = new SocketRequest
        {
            emitEvent = "getCard",
            plainDataToBeSend = null,
            jsonDataToBeSend = Json.Decode(requestAsString),
            requestDataStructure = requestAsString
        };
        socketRequest.Add(request);
    }

    /// <summary>
    /// A call with three arguments picks the three-parameter overload below, because C# prefers a
    /// candidate that needs no default; this one runs only when emojiIndex is given.
    /// </summary>
    public void SendChatMessage(int receiverId, string title, string desc, string emojiIndex = "")
    {
        string requestAsString = LitJson.JsonMapper.ToJson(new SendMessageData
        {
            from = "" + GlobalGameManager.USER_ID,
            to = "" + receiverId,
            title = title,
            desc = desc,
            tableId = tableId,
            emojiIndex = emojiIndex
        });

        var request = new SocketRequest
        {
            emitEvent = "sendMessage",
            plainDataToBeSend = null,
            jsonDataToBeSend = Json.Decode(requestAsString),
            requestDataStructure = requestAsString
        };
        socketRequest.Add(request);
    }

    public void SendChatMessage(int receiverId, string title, string desc)
    {
        string requestAsString = LitJson.JsonMapper.ToJson(new SendMessageData
        {
            from = "" + GlobalGameManager.USER_ID,
            to = "" + receiverId,
            title = title,
            desc = desc,
            tableId = tableId
        });
        var request = new SocketRequest
        {
            emitEvent = "sendMessage",
            plainDataToBeSend = null,
            jsonDataToBeSend = Json.Decode(requestAsString),
            requestDataStructure = requestAsString
        };
        socketRequest.Add(request);
    }

    public void SendDiscardedCardDataRequest()
    {
        string requestAsString = LitJson.JsonMapper.ToJson(new ReconnectData
        {
            userId = "" + GlobalGameManager.USER_ID,
            tableId = tableId
        });
        var request = new SocketRequest
        {
            emitEvent = "getDiscardDetails",
            plainDataToBeSend = null,
            jsonDataToBeSend = Json.Decode(requestAsString),
            requestDataStructure = requestAsString
        };
        socketRequest.Add(request);
    }

    /// <summary>
    /// Queued by the CONNECT case on a fresh connection. It carries only the user id, since no
    /// table is known yet.
    /// </summary>
    public void SendGameJoinRequest()
    {
        string requestAsString = LitJson.JsonMapper.ToJson(new JoiningRequestData { userId = "" + GlobalGameManager.USER_ID });
        var request = Json.Decode(requestAsString);
        Debug.Log("Sending Joining request");
        SocketRequest newRequestObj = new SocketRequest
        {
            emitEvent = "joinRoom",
            plainDataToBeSend = null,
            jsonDataToBeSend = request,
            requestDataStructure = requestAsString
        };

        socketRequest.Add(newRequestObj);
    }

    /// <summary>
    /// Amount and type are passed through as text; tableId comes from the last playerObject.
    /// </summary>
    public void Place_bet(string betamount,string type)
    {
        string requestAsString = LitJson.JsonMapper.ToJson(new Place_bet_andar_bahar { userId = "" + GlobalGameManager.USER_ID, betamt = betamount, bettype = type, tableId = tableId });

        var request = Json.Decode(requestAsString);
        Debug.Log("Sending setting bet request");
        SocketRequest newRequestObj = new SocketRequest
        {
            emitEvent = "placingBet",
            plainDataToBeSend = null,
            jsonDataToBeSend = request,
            requestDataStructure = requestAsString
        };
        socketRequest.Add(newRequestObj);
    }

    public void SendPrivateTableJoinRequest(JoinPrivateTableData data)
    {
        string requestAsString = LitJson.JsonMapper.ToJson(data);

        var request = Json.Decode(requestAsString);
        SocketRequest newRequestObj = new SocketRequest
        {
            emitEvent = "joinPrivateRoom",
            plainDataToBeSend = null,
            jsonDataToBeSend = request,
            requestDataStructure = requestAsString
        };

        socketRequest.Add(newRequestObj);
    }

    public void SendRejoinRequest(int point)
    {
        string requestAsString = LitJson.JsonMapper.ToJson(new RejoinData { userId = "" + GlobalGameManager.USER_ID, tableId = tableId, points = "" + point });
        var request = Json.Decode(requestAsString);
        SocketRequest newRequestObj = new SocketRequest
        {
            emitEvent = "userReJoin",
            plainDataToBeSend = null,
            jsonDataToBeSend = request,
            requestDataStructure = requestAsString
        };

        socketRequest.Add(newRequestObj);
    }

    public void SendReMatchRequest()
    {
        string requestAsString = LitJson.JsonMapper.ToJson(new ReconnectData { userId = "" + GlobalGameManager.USER_ID, tableId = tableId });

        var request = new SocketRequest
        {
            emitEvent = "reMatch",
            plainDataToBeSend = null,
            jsonDataToBeSend = Json.Decode(requestAsString),
            requestDataStructure = requestAsString
        };
        socketRequest.Add(request);
    }

    public void SendShowCardRequest()
    {
        string requestAsString = LitJson.JsonMapper.ToJson(new ReconnectData { userId = "" + GlobalGameManager.USER_ID, tableId = tableId });

        var request = new SocketRequest
        {
            emitEvent = "showCards",
            plainDataToBeSend = null,
            jsonDataToBeSend = Json.Decode(requestAsString),
            requestDataStructure = requestAsString
        };
        socketRequest.Add(request);
    }

    /// <summary>
    /// Sends at most one request per tick. Plain data wins over JSON data, and an item with neither
    /// is removed without being sent. It uses socketManager without a null check, so a request must
    /// not be due before the first ReConnect.
    /// </summary>
    void SendSocketRequest()
    {
        if (socketRequest.Count > 0)
        {
            var sendFirstRequest = socketRequest[0];
            socketRequest.RemoveAt(0);
            if (sendFirstRequest.plainDataToBeSend != null)
            {
                socketManager.Socket.Emit(sendFirstRequest.emitEvent, sendFirstRequest.plainDataToBeSend);
                Debug.Log("sending Plain request " + sendFirstRequest.requestDataStructure + "         event = " + sendFirstRequest.emitEvent + "   Time = " + System.DateTime.Now);
            }
            else if (sendFirstRequest.jsonDataToBeSend != null)
            {
                socketManager.Socket.Emit(sendFirstRequest.emitEvent, sendFirstRequest.jsonDataToBeSend);
                Debug.Log("sending Json request " + sendFirstRequest.requestDataStructure + "          emitEvent   ==" + sendFirstRequest.emitEvent + "  Time = " + System.DateTime.Now);
            }
        }
    }

    public void SendSplitRequest()
    {
        string requestAsString = LitJson.JsonMapper.ToJson(new ReconnectData { userId = "" + GlobalGameManager.USER_ID, tableId = tableId });
        var request = new SocketRequest
        {
            emitEvent = "splitRequest",
            plainDataToBeSend = null,
            jsonDataToBeSend = Json.Decode(requestAsString),
            requestDataStructure = requestAsString
        };
        socketRequest.Add(request);
    }

    /// <summary>
    /// A null tournamentRemainingTime is sent as an empty string.
    /// </summary>
    public void SendTournamentJoinRequest()
    {
        TournamentJoinRequest data = new TournamentJoinRequest();
        RoomData roomData = GlobalGameManager.instance.GetRoomDetails();
        data.userId = "" + GlobalGameManager.USER_ID;
        data.tournamentId = roomData.roomId;
        data.currentRound = "" + roomData.currentRound;
        data.waitingTime = roomData.tournamentRemainingTime == null ? "" : roomData.tournamentRemainingTime;

        string requestAsString = LitJson.JsonMapper.ToJson(data);

        var request = new SocketRequest
        {
            emitEvent = "joinTournament",
            plainDataToBeSend = null,
            jsonDataToBeSend = Json.Decode(requestAsString),
            requestDataStructure = requestAsString
        };
        socketRequest.Add(request);
    }

    public void SetSocketState(SocketState state)
    {
        socketState = state;
    }

    /// <summary>
    /// Stores only the id; roundNo is not changed by this call.
    /// </summary>
    public void SetTableId(string id, int roundNoToSet)
    {
        tableId = id;
    }

    void StartReconnectProcedure()
    {
        if (!isProcedureRunning)
        {
            StartCoroutine(WaitForReconnect());
        }
    }

    /// <summary>
    /// Shows the warning and banner, sets ReConnecting, calls ReConnect, then checks once a second
    /// for up to 30 s. ReConnect runs again whenever i % 5 == 0, which is after 1, 6, 11, 16, 21
    /// and 26 seconds of waiting.
    /// </summary>
    IEnumerator WaitForReconnect()
    {
        isProcedureRunning = true;

        if (InGameUiManager.instance != null)
        {
            InGameUiManager.instance.ShowMessage("Poor Network connection, Please check your internet connection", null, "OK");

            InGameUiManager.instance.ShowSocketMessage("ReConnecting");
        }

        SetSocketState(SocketState.ReConnecting);

        ReConnect();

        int tryCounter = 30;
        int toTryCounter = 5;

        for (int i = 0; i < tryCounter; i++)
        {
            yield return new WaitForSeconds(1.0f);

            // socketManager is set by the ReConnect above, so it is not null here.
            if (socketManager.Socket.IsOpen == true)
            {
                // Setting i to tryCounter ends the loop after the increment.
                i = tryCounter;
            }
            else
            {
                if (i % toTryCounter == 0)
                {
                    ReConnect();
                }
            }
        }

        // If the socket is still closed, the banner is replaced by a Retry/Cancel prompt. Retry
        // starts a fresh coroutine and Cancel goes to the main menu. The guard below is cleared in
        // the same step, before the user can press a button, so Retry is not blocked by it.
        if (socketManager.Socket.IsOpen == false && InGameUiManager.instance != null)
        {
            InGameUiManager.instance.DestroyOldScreen(InGameScreens.SocketMessage);
            InGameUiManager.instance.ShowMessage("ReConnect Attempt failed, please check your network connection", () =>
            {
                StartCoroutine(WaitForReconnect());
            },
                () =>
                {
                    InGameUiManager.instance.GoToMainMenu(false);
                }, "Retry", "Cancel");
        }

        isProcedureRunning = false;
    }
}
