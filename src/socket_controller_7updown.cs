/*
 * Keeps one Socket.IO connection to the game server for a betting table and moves traffic through
 * two FIFO lists that repeating timers drain. Callbacks registered in ReConnect either act at once
 * on gamemanager_7updown (bets, dice, winnings, trump card, wallet) or append a SocketResponse
 * that HandleSocketResponse pops one per tick. The send methods serialize a payload with LitJson,
 * decode it with BestHTTP's Json into an object, and append a SocketRequest that SendSocketRequest
 * emits one per tick. socketState and tableId are shared by both paths. Connect must run first, as
 * Start does, because it starts the timers and builds the manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BestHTTP.SocketIO;
using Newtonsoft.Json;
using BestHTTP.SocketIO.Events;
using BestHTTP.JSON;
using System;
using LitJson;

/// <summary>
/// Scene singleton that owns the socket, both queues, the connection state and the current table
/// id; other scripts reach it through instance.
/// </summary>
public class socket_controller_7updown : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awakened component is the one that instance refers
    /// to.
    /// </summary>
    public static socket_controller_7updown instance;

    /// <summary>
    /// Tags for queued responses. HandleSocketResponse acts only on CONNECT, DISCONNECT, PLAY_GAME
    /// and place_bet_timer; every other tag is dequeued and passes through the default or an empty
    /// case.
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
    /// Each value is used as both the first delay and the repeat rate of InvokeRepeating, and each
    /// tick handles one entry, so at most five responses and five requests are processed per
    /// second.
    /// </summary>
    private const float RESPONSE_READ_DELAY = 0.2f;
    private const float REQUEST_SEND_DELAY = 0.2f;

    /// <summary>
    /// Replaced with a new instance on every ReConnect and null until the first one, so code that
    /// emits through it must run after Connect.
    /// </summary>
    public SocketManager socketManager;
    /// <summary>
    /// Serialized so the current state can be watched in the Inspector; it changes only through
    /// SetSocketState.
    /// </summary>
    [SerializeField]
    private SocketState socketState;

    /// <summary>
    /// Both lists are used as FIFO queues: items are appended at the end and taken from index 0,
    /// and ResetConnection clears both.
    /// </summary>
    private List<SocketResponse> socketResponse = new List<SocketResponse>();
    private List<SocketRequest> socketRequest = new List<SocketRequest>();

    /// <summary>
    /// Empty until a playerObject event sets it, so any request built before that carries an empty
    /// tableId.
    /// </summary>
    private string tableId = "";
    private string lastSereverRequest = "";
    /// <summary>
    /// Holds the raw JSON of the last PLAY_GAME or place_bet_timer response that
    /// HandleSocketResponse processed.
    /// </summary>
    private string lastServerResponse = "";
    /// <summary>
    /// data is the callback's args array serialized by LitJson, so its first element is the
    /// server's first argument; CONNECT, DISCONNECT and RECONNECT_ATTEMPT entries leave it null.
    /// </summary>
    public class SocketResponse
    {
        public SocketEvetns_andrbhr eventType;
        public string data;
    }

    private int roundNo = 0;
    /// <summary>
    /// Set at the start of WaitAndCheckSocketState and cleared at its end; RequestForRoom checks it
    /// so two room coroutines never overlap.
    /// </summary>
    private bool isRunningSocketStateRoutine = false;

    /// <summary>
    /// Guards WaitForReconnect in the same way, so repeated DISCONNECT events do not start parallel
    /// reconnect loops.
    /// </summary>
    private bool isProcedureRunning = false;
    /// <summary>
    /// Newtonsoft target for card payloads. Both fields are strings; callers parse only the text
    /// before the first '.', so "3.1" is read as 3.
    /// </summary>
    public class card_data_ab
    {
        public string cardIndexNo;
        public string cardNo;
    }
    /// <summary>
    /// One entry of the lastWinnings list; isAndar is kept as text and passed to set_history
    /// unchanged.
    /// </summary>
    public class last_history
    {
        public string isAndar;


    }

    /// <summary>
    /// Wraps a single card under the JSON key lastTrump.
    /// </summary>
    public class last_Trump_history
    {
        public card_data_ab lastTrump;
    }
    /// <summary>
    /// Runs before Start, so instance and the NULL state are in place before Connect runs.
    /// </summary>
    private void Awake()
    {
        instance = this;
        SetSocketState(SocketState.NULL);
    }


    /// <summary>
    /// The order matters. ResetConnection first empties both queues and, on a fresh connect, stops
    /// the timers and sets NULL. The state is then set so the coming CONNECT event is routed
    /// correctly. The timers are started if they are not running, and ReConnect builds and opens
    /// the new manager.
    /// </summary>
    public void Connect(bool isReconnecting = false)
    {
        ResetConnection(isReconnecting);
        if (isReconnecting)
            SetSocketState(SocketState.ReConnecting);
        else
            SetSocketState(SocketState.Connecting);

        // The IsInvoking checks stop the timers from being doubled, which would drain the queues
        // at twice the rate. On a reconnect, ResetConnection leaves the timers running, so these
        // calls are skipped.
        if (IsInvoking(nameof(HandleSocketResponse)) == false)
            InvokeRepeating(nameof(HandleSocketResponse), RESPONSE_READ_DELAY, RESPONSE_READ_DELAY);
        if (IsInvoking(nameof(SendSocketRequest)) == false)
            InvokeRepeating(nameof(SendSocketRequest), REQUEST_SEND_DELAY, REQUEST_SEND_DELAY);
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
    /// Runs on the main thread through InvokeRepeating, so it may touch Unity objects. That is why
    /// callbacks queue work here instead of doing it themselves. Only the oldest entry is handled
    /// per tick.
    /// </summary>
    private void HandleSocketResponse()
    {
        if (socketResponse.Count > 0)
        {
            SocketResponse response = socketResponse[0];

            socketResponse.RemoveAt(0);


            switch (response.eventType)
            {
                // A reconnect attempt is only recorded; no state change follows from it.
                case SocketEvetns_andrbhr.RECONNECT_ATTEMPT:
                    break;
                case SocketEvetns_andrbhr.CONNECT:
                    // A CONNECT that arrives in any other state, such as Game_Running or NULL, is
                    // consumed without action.
                    switch (socketState)
                    {
                        case SocketState.Connecting:
                            {
                                // The state moves before the join request is queued, so a second
                                // CONNECT in the same session does not queue a second joinRoom.
                                SetSocketState(SocketState.WaitingForOpponent);
                                // The join request is only queued here; the socket emits it on a
                                // later SendSocketRequest tick.
                                SendGameJoinRequest();
                            }
                            break;
                        case SocketState.ReConnecting:
                            {
                                // After a reconnection, the stored tableId is used to ask the
                                // server for this table's status instead of joining a new room.
                                RequestForMatchStatus();
                            }
                            break;
                    }
                    break;
                case SocketEvetns_andrbhr.DISCONNECT:
                    // StartReconnectProcedure ignores the call while a WaitForReconnect loop is
                    // already running.
                    StartReconnectProcedure();
                    break;
                case SocketEvetns_andrbhr.PLAY_GAME:
                    {

                        // PlayGame already switches ReConnecting to Game_Running when it queues
                        // this entry. This branch therefore runs only if the state went back to
                        // ReConnecting before the entry was dequeued.
                        if (GetSocketState() == SocketState.ReConnecting)
                        {
                            SetSocketState(SocketState.Game_Running);

                            InGameUiManager.instance.DestroyOldScreen(InGameScreens.SocketMessage, false);
                        }

                        // data[0] is the first server argument, a list of player objects. The
                        // table id is read from the first player, so an empty list would throw
                        // here.
                        JsonData data = JsonMapper.ToObject(response.data);


                        SetTableId(data[0][0]["tableId"].ToString(), 0);


                        // j counts opponents written into the six profile slots, and the local
                        // user is skipped. For example, four players including the local one fill
                        // slots 0 to 2, and the loop below hides slots 3 to 5.
                        int j = 0;
                        for (int i = 0; i < data[0].Count; i++)
                        {
                            // int.Parse throws on a userId that is not an integer, which would end
                            // this tick's handling of the entry.
                            int userId = int.Parse(data[0][i]["userId"].ToString());

                            if (GlobalGameManager.USER_ID != userId)
                            {
                                if (j < 6)
                                {
                                    // Uses the two-argument set_player_data with name and id only.
                                    // It runs after PlayGame has already filled the same slot with
                                    // the three-argument call that includes the profile picture.
                                    gamemanager_7updown.instance.players_opppent_profile[j].set_player_data(data[0][i]["userName"].ToString(), data[0][i]["userId"].ToString());
                                    j++;
                                }
                                else
                                {
                                    UnityEngine.Random.Range(0, 5);
                                }
                            }
                        }



                        // Hides the unused slots, so players_opppent_profile must hold at least
                        // six entries.
                        if (j < 6)
                        {
                            for (int i = j; i < 6; i++)
                            {
                                gamemanager_7updown.instance.players_opppent_profile[i].gameObject.SetActive(false);
                            }
                        }



                        lastServerResponse = response.data;
                    }
                    break;
                case SocketEvetns_andrbhr.ON_TURN_CHANGE:
                    break;
                // MatchCountDown has already applied this value once. Applying it again here
                // yields the same timer and records it in lastServerResponse.
                case SocketEvetns_andrbhr.place_bet_timer:
                    {
                        JsonData data = JsonMapper.ToObject(response.data);

                        // The first argument is the remaining seconds. A positive value shows the
                        // timer and zero or a negative value hides it, so 7 becomes (7, true) and
                        // 0 becomes (0, false).
                        int time = Convert.ToInt32(data[0].ToString());

                        if (time > 0)
                        {
                            gamemanager_7updown.instance.update_place_bet_timmer(time, true);

                        }
                        else
                        {
                            gamemanager_7updown.instance.update_place_bet_timmer(time, false);
                        }

                        lastServerResponse = response.data;
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Typical queue-only callback: the args are serialized to JSON text, logged and appended for
    /// HandleSocketResponse, and nothing is touched on the socket thread.
    /// </summary>
    private void JokerCardDetails(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        string data = JsonMapper.ToJson(args);

        Debug.Log("JokerCardDetails = " + data + "  Time = " + System.DateTime.Now);

        SocketResponse response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.JOKER_CARD_DETAILS,
            data = data
        };
        socketResponse.Add(response);
    }

    /// <summary>
    /// Emits straight through the socket instead of the queue, so leftFromTable goes out ahead of
    /// any queued requests. The SocketRequest object only holds the fields, and socketManager must
    /// already exist.
    /// </summary>
    public void LeaveTable()
    {
        string requestData = "";
        ReconnectData reconnectData = new ReconnectData();

        reconnectData.userId = "" + GlobalGameManager.USER_ID;
        reconnectData.tableId = tableId;
        requestData = JsonMapper.ToJson(reconnectData);

        // BestHTTP's Json.Decode parses the LitJson text back into an object graph, so the emit
        // carries a JSON object rather than a quoted string. Every send method below uses the same
        // pattern.
        object jsonData = Json.Decode(requestData);

        SocketRequest socketrequest = new SocketRequest
        {
            emitEvent = "leftFromTable",
            plainDataToBeSend = null,
            jsonDataToBeSend = jsonData,
            requestDataStructure = requestData
        };

        socketManager.Socket.Emit(socketrequest.emitEvent, new object[] { socketrequest.jsonDataToBeSend });
    }


    /// <summary>
    /// Applies the countdown at once on the callback and also queues it as place_bet_timer. The
    /// same value is therefore applied again within a tick or so, and lastServerResponse is
    /// updated.
    /// </summary>
    private void MatchCountDown(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        string data = JsonMapper.ToJson(args);

        Debug.Log("MatchCountDown = " + data + "  Time = " + System.DateTime.Now);
        // The first argument must convert to an integer; "15" gives 15, and non-numeric text
        // throws inside the callback.
        int time = Convert.ToInt32(JsonMapper.ToObject(data)[0].ToString());

        if (time>0)
        {
            gamemanager_7updown.instance.update_place_bet_timmer(time,true);

        }
        else
        {
            gamemanager_7updown.instance.update_place_bet_timmer(time, false);
        }

        SocketResponse response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.place_bet_timer,
            data = data
        };
        socketResponse.Add(response);
    }

    /// <summary>
    /// Only logs. The message depends on the SocketIOErrors code (Internal, User, or anything
    /// else). No state changes here, so recovery depends on the Disconnect event.
    /// </summary>
    private void OnError(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        string message = JsonConvert.SerializeObject(args);
        Debug.LogError("Disconnect error message = " + message);
        SocketIOErrors error = (args[0] as Error).Code;
        if (error == SocketIOErrors.Internal)
        {
            Debug.LogError("Internal error! Time = " + System.DateTime.Now);
        }
        else if (error == SocketIOErrors.User)
        {
            Debug.LogError("Exception in an event handler! Time = " + System.DateTime.Now);
        }
        else
        {
            Debug.LogError("server error! Time = " + System.DateTime.Now);
        }

    }

    /// <summary>
    /// Queued as ON_FORCE_LEFT_RESPONSE_FOUND, which HandleSocketResponse consumes through its
    /// default case.
    /// </summary>
    private void OnForceLeftResponseFound(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        string data = JsonMapper.ToJson(args);

        Debug.Log("OnForceLeftResponseFound = " + data + "  Time = " + System.DateTime.Now);

        SocketResponse response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.ON_FORCE_LEFT_RESPONSE_FOUND,
            data = data
        };
        socketResponse.Add(response);
    }

    /// <summary>
    /// Queued as GAME_OVER_COUNT_DOWN; no queued handler acts on it.
    /// </summary>
    private void OnGameOverTimerFound(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        string data = JsonMapper.ToJson(args);

        Debug.Log("OnGameOverTimerFound = " + data + "  Time = " + System.DateTime.Now);

        SocketResponse response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.GAME_OVER_COUNT_DOWN,
            data = data
        };
        socketResponse.Add(response);
    }

    /// <summary>
    /// Queued as TABLE_RESULT; no queued handler acts on it.
    /// </summary>
    private void OnGotTableResult(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        string data = JsonMapper.ToJson(args);

        Debug.Log("OnGotTableResult = " + data + "  Time = " + System.DateTime.Now);

        SocketResponse response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.TABLE_RESULT,
            data = data
        };
        socketResponse.Add(response);
    }

    /// <summary>
    /// Answer to the oldMatchResult request that RequestForLastRoundResult queues; it is stored as
    /// ON_LAST_ROUND_RESULT_FOUND.
    /// </summary>
    private void OnLastRoundResultFound(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        string data = JsonMapper.ToJson(args);

        Debug.Log("OnForceLeftResponseFound = " + data + "  Time = " + System.DateTime.Now);

        SocketResponse response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.ON_LAST_ROUND_RESULT_FOUND,

            data = data
        };
        socketResponse.Add(response);
    }

    /// <summary>
    /// Queued as NEXT_ROUND_COUNT_DOWN; no queued handler acts on it.
    /// </summary>
    private void OnNextRoundTimerFound(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        string data = JsonMapper.ToJson(args);

        Debug.Log("OnNextRoundTimerFound = " + data + "  Time = " + System.DateTime.Now);

        SocketResponse response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.NEXT_ROUND_COUNT_DOWN,
            data = data
        };
        socketResponse.Add(response);
    }
    /// <summary>
    /// Receives the getPrivateRoomDetails event and queues it as ON_PRIVATE_ROOM_DETAILS_FOUND.
    /// </summary>
    private void OnPrivateRoomDetailsFound(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        string data = JsonMapper.ToJson(args);

        Debug.Log("OnPrivateRoomDetailsFound = " + data + "  Time = " + System.DateTime.Now);

        SocketResponse response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.ON_PRIVATE_ROOM_DETAILS_FOUND,
            data = data
        };
        socketResponse.Add(response);
    }


    /// <summary>
    /// Not queued; the bet is forwarded to the game manager on the callback. For example,
    /// {"userId":"5","betAmt":"100","type":"1"} becomes onplacebet(5, 100, 1). Any field that is
    /// not integer text throws FormatException.
    /// </summary>
    private void OnPlacebetresponcefound(BestHTTP.SocketIO.Socket socket,Packet packet, params object[] args)
    {
        string data = JsonMapper.ToJson(args);

        Debug.Log("OnPlacebetresponcefound = " + data + "  Time = " + System.DateTime.Now);

        JsonData bet = JsonMapper.ToObject(data);
        int userId = Convert.ToInt32(bet[0]["userId"].ToString());
        Debug.Log("userid = " + userId);
        int bet_amount = Convert.ToInt32(bet[0]["betAmt"].ToString());
        int type = Convert.ToInt32(bet[0]["type"].ToString());

        gamemanager_7updown.instance.onplacebet(userId, bet_amount, type);
    }

    /// <summary>
    /// The same LitJson text is deserialized by Newtonsoft as a list of arguments, each a list of
    /// cards, and cards[0] is the first argument.
    /// </summary>
    private void onandar_card_recive(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        string data = JsonMapper.ToJson(args);

        Debug.Log("onandar_card_recive = " + data + "  Time = " + System.DateTime.Now);

        JsonMapper.ToObject(data);

        List<List<card_data_ab>> cards = JsonConvert.DeserializeObject<List<List<card_data_ab>>>(data);

        // An empty card list skips the block. Otherwise the last card's cardIndexNo is cut at the
        // first '.', so "7.2" is logged as 7.
        if (cards[0].Count > 0)
        {
            Debug.Log("andar card count = " + (Convert.ToInt32(cards[0][cards[0].Count - 1].cardIndexNo.Split(new char[] { '.' })[0])));

            Convert.ToInt32(cards[0][cards[0].Count - 1].cardIndexNo.Split(new char[] { '.' })[0]);
            Convert.ToInt32(cards[0][cards[0].Count - 1].cardNo.Split(new char[] { '.' })[0]);

        }


    }

    /// <summary>
    /// Same payload shape and parsing as the andar handler, applied to the bahar list.
    /// </summary>
    private void onbahar_card_recive(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        string data = JsonMapper.ToJson(args);

        Debug.Log("onbahar_card_recive = " + data + "  Time = " + System.DateTime.Now);

        List<List<card_data_ab>> cards = JsonConvert.DeserializeObject<List<List<card_data_ab>>>(data);

        if (cards[0].Count > 0)
        {
            Debug.Log("bahar card count = "+ (Convert.ToInt32(cards[0][cards[0].Count - 1].cardIndexNo.Split(new char[] { '.' })[0])));
            
            Convert.ToInt32(cards[0][cards[0].Count - 1].cardIndexNo.Split(new char[] { '.' })[0]);
            Convert.ToInt32(cards[0][cards[0].Count - 1].cardNo.Split(new char[] { '.' })[0]);
        }
    }

    /// <summary>
    /// Logs the leaveUser payload; this handler changes no state.
    /// </summary>
    private void onleaveUser(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        string data = JsonMapper.ToJson(args);

        Debug.Log("onleaveUser = " + data + "  Time = " + System.DateTime.Now);

        JsonMapper.ToObject(data);
       
    }
    /// <summary>
    /// Forwards the winner at once. The first argument's userId and winAmt must be integer text, so
    /// {"userId":"5","winAmt":"200"} becomes onWinner_Update(5, 200).
    /// </summary>
    private void onupdateWinning(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        string data = JsonMapper.ToJson(args);

        Debug.LogError("onupdateWinning = " + data + "  Time = " + System.DateTime.Now);

        JsonData winner = JsonMapper.ToObject(data);
        gamemanager_7updown.instance.onWinner_Update(Convert.ToInt32(winner[0]["userId"].ToString()), Convert.ToInt32(winner[0]["winAmt"].ToString()));
     
       
    }

    /// <summary>
    /// Here the args deserialize as a flat list of cards, so the first argument is a single card
    /// object and not an array.
    /// </summary>
    private void onupdateTrumpCard(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        string data = JsonMapper.ToJson(args);

        Debug.Log("onupdateTrumpCard = " + data + "  Time = " + System.DateTime.Now);

        JsonMapper.ToObject(data);

        List<card_data_ab> trumpCards = JsonConvert.DeserializeObject<List<card_data_ab>>(data);

        // The index is cut at the first '.' and then reduced by one, while the card number is only
        // cut. For example, index "5.0" and number "12.0" become settrumpcard(4, 12).
        gamemanager_7updown.instance.settrumpcard((Convert.ToInt32(trumpCards[0].cardIndexNo.Split(new char[] { '.' })[0])) - 1, Convert.ToInt32(trumpCards[0].cardNo.Split(new char[] { '.' })[0]));
    }
    /// <summary>
    /// Runs at once on the callback, so the reset can happen before older entries still waiting in
    /// socketResponse are handled.
    /// </summary>
    private void onResetData(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        string data = JsonMapper.ToJson(args);

        Debug.Log("oNResetData = " + data + "  Time = " + System.DateTime.Now);
        gamemanager_7updown.instance.ResetData();
    }

    /// <summary>
    /// The args are read as a list of float arrays, and the first argument's array is forwarded.
    /// For example, [[3,4]] passes {3, 4}; an empty args array throws.
    /// </summary>
    private void onDiceData(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        string data = JsonMapper.ToJson(args);

        Debug.Log("Dice Data = " + data + "  Time = " + System.DateTime.Now);

        List<float[]> dice = JsonConvert.DeserializeObject<List<float[]>>(data);

        gamemanager_7updown.instance.oNDICE_RESULT(dice[0]);
    }
    /// <summary>
    /// The first argument's array of history entries is passed to set_history as a list.
    /// </summary>
    private void onlastWinnings(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        string data = JsonMapper.ToJson(args);

        Debug.Log("onlastWinnings = " + data + "  Time = " + System.DateTime.Now);

        JsonMapper.ToObject(data);

        List<List<last_history>> history = JsonConvert.DeserializeObject<List<List<last_history>>>(data);
        Debug.Log("data count = " + (history[0].Count));
        gamemanager_7updown.instance.set_history(history[0]);
    }

    private void onlastTrumpCards(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
    }

    /// <summary>
    /// Logs only; recovery is handled by the DISCONNECT entry and WaitForReconnect.
    /// </summary>
    private void OnReconnect(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Reconnected Time = " + System.DateTime.Now);
    }

    /// <summary>
    /// Queues RECONNECT_ATTEMPT, which HandleSocketResponse consumes without further action.
    /// </summary>
    private void OnReconnectAttempt(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Enter in OnReconnectAttempt Time = " + System.DateTime.Now);
        SocketResponse response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.RECONNECT_ATTEMPT
        };
        socketResponse.Add(response);
    }

    /// <summary>
    /// Receives userReconnectMsg and queues it as OnReconnected.
    /// </summary>
    private void OnReconnected(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        string data = JsonMapper.ToJson(args);

        Debug.Log("OnReconnected = " + data + "  Time = " + System.DateTime.Now);

        SocketResponse response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.OnReconnected,
            data = data
        };
        socketResponse.Add(response);
    }

    /// <summary>
    /// Logs only; these reconnect callbacks do not change socketState.
    /// </summary>
    private void OnReconnectFailed(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("ReconnectFailed Time = " + System.DateTime.Now);
    }

    private void OnReconnecting(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Reconnecting Time = " + System.DateTime.Now);
    }

    /// <summary>
    /// Logs the payload and does nothing else.
    /// </summary>
    private void OnReJoinSoccess(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        string data = JsonMapper.ToJson(args);

        Debug.Log("OnReJoinSoccess = " + data + "  Time = " + System.DateTime.Now);
    }

    private void OnRematchDetailsFound(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        string data = JsonMapper.ToJson(args);

        Debug.Log("OnRematchDetailsFound = " + data + "  Time = " + System.DateTime.Now);

        SocketResponse response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.ON_REMATCH_DETAILS_FOUND,
            data = data
        };
        socketResponse.Add(response);
    }

    private void OnRematchTimerFound(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        string data = JsonMapper.ToJson(args);

        Debug.Log("OnRematchTimerFound = " + data + "  Time = " + System.DateTime.Now);


        SocketResponse response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.ON_REMATCH_TIMER_FOUND,
            data = data
        };
        socketResponse.Add(response);
    }

    /// <summary>
    /// Does not change state itself. It queues CONNECT so the state transition and the join or
    /// status request happen on the main-thread tick.
    /// </summary>
    private void OnServerConnect(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Enter in OnServerConnect Time = " + System.DateTime.Now);
        SocketResponse response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.CONNECT
        };
        socketResponse.Add(response);
    }

    /// <summary>
    /// The disconnect reason is only logged. The queued DISCONNECT starts the reconnect procedure
    /// on the next ticks where it reaches the head of the queue.
    /// </summary>
    private void OnServerDisconnect(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        string message = JsonConvert.SerializeObject(args);

        Debug.Log("Enter in OnServerDisconnect " + message + "  Time = " + System.DateTime.Now);
        SocketResponse response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.DISCONNECT
        };
        socketResponse.Add(response);
    }

    private void OnShowCardTimeFound(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        string data = JsonMapper.ToJson(args);

        Debug.Log("OnShowCardTimeChanged = " + data + "  Time = " + System.DateTime.Now);

        SocketResponse response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.SHOW_CARD_TIME,
            data = data
        };
        socketResponse.Add(response);
    }

    private void OnTossDataFound(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        string data = JsonMapper.ToJson(args);

        Debug.Log("OnTossDataFound = " + data + "  Time = " + System.DateTime.Now);

        SocketResponse response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.TOSS_DATA,
            data = data
        };
        socketResponse.Add(response);
    }

    private void OnTossTimerFound(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        string data = JsonMapper.ToJson(args);

        Debug.Log("OnTossTimerFound = " + data + "  Time = " + System.DateTime.Now);

        SocketResponse response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.TOSS_TIMER,
            data = data
        };
        socketResponse.Add(response);
    }

    private void OnTurnChange(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        string data = JsonMapper.ToJson(args);

        Debug.Log("OnTurnChange = " + data + "  Time = " + System.DateTime.Now);

        SocketResponse response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.ON_TURN_CHANGE,
            data = data
        };
        socketResponse.Add(response);
    }

    private void PlayerCountDown(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        string data = JsonMapper.ToJson(args);

        Debug.Log("PlayerCountDown = " + data + "  Time = " + System.DateTime.Now);

        SocketResponse response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.PLAYER_TURN_COUNT_DOWN,
            data = data
        };
        socketResponse.Add(response);
    }

    /// <summary>
    /// Opponent-slot counter used by PlayGame and reset at the start of each call;
    /// HandleSocketResponse has its own local j.
    /// </summary>
    int j = 0;

    /// <summary>
    /// Acts at once on the callback and also queues PLAY_GAME. The slots are filled here with
    /// profile pictures and then filled again by the queued handler, and only this path updates
    /// wallets.
    /// </summary>
    private void PlayGame(BestHTTP.SocketIO.Socket socket, Packet packet, params object[] args)
    {
        string data = JsonMapper.ToJson(args);

        Debug.Log("PlayGame = " + data + "  Time = " + System.DateTime.Now);

        SocketResponse response = new SocketResponse
        {
            eventType = SocketEvetns_andrbhr.PLAY_GAME,
            data = data
        };
        socketResponse.Add(response);


        // Switching to Game_Running here ends the reconnect UI as soon as player data arrives,
        // without waiting for the queue.
        if (GetSocketState() == SocketState.ReConnecting)
        {
            SetSocketState(SocketState.Game_Running);

            if (InGameUiManager.instance != null)
            {
                InGameUiManager.instance.DestroyOldScreen(InGameScreens.SocketMessage, false);
            }
        }

        // Parses the same JSON text that was queued; players[0] is the list of player objects.
        JsonData players = JsonMapper.ToObject(response.data);


        SetTableId(players[0][0]["tableId"].ToString(), 0);
        j = 0;

        for (int i = 0; i < players[0].Count; i++)
        {
            int userId = int.Parse(players[0][i]["userId"].ToString());

            // Once six opponents are filled, this block is skipped for the remaining players. The
            // wallet block below does not depend on j, so the local user's wallet is still updated
            // when it comes after six opponents.
            if (j<6)
            {
                if (GlobalGameManager.USER_ID != userId)
                {
                    if (j < 6)
                    {
                        gamemanager_7updown.instance.players_opppent_profile[j].set_player_data(players[0][i]["profilePic"].ToString(), players[0][i]["userName"].ToString(), players[0][i]["userId"].ToString());
                        j++;
                    }
                }
                else if (GlobalGameManager.USER_ID == userId)
                {
                    PlayerPersonalDetails playerPersonalDetails = GlobalGameManager.instance.GetPlayerPersonalDetails();

                    playerPersonalDetails.mainWallet = players[0][i]["mainWallet"].ToString();
                    playerPersonalDetails.winWallet = players[0][i]["winWallet"].ToString();
                    // winWallet goes through TryParse, so non-numeric text counts as 0, while
                    // mainWallet goes through float.Parse and throws on bad text. For example,
                    // "100" and "25.5" store "125.5" in gamePoints[0].
                    float.TryParse(playerPersonalDetails.winWallet, out float winWalletAmount);
                    playerPersonalDetails.gamePoints[0] = (float.Parse(playerPersonalDetails.mainWallet) + winWalletAmount).ToString();
                    GlobalGameManager.instance.SetPlayerPersonalDetails(playerPersonalDetails);

                    gamemanager_7updown.instance.onupdate_wallet_amount(float.Parse(playerPersonalDetails.gamePoints[0]));

                }
            }
          
            // Runs for every player whatever j is. For the local user within the first six, this
            // repeats the wallet update from the block above with the same values.
            int player_id = int.Parse(players[0][i]["userId"].ToString());

            if (GlobalGameManager.USER_ID == player_id)
            {
                PlayerPersonalDetails playerPersonalDetails = GlobalGameManager.instance.GetPlayerPersonalDetails();

                playerPersonalDetails.mainWallet = players[0][i]["mainWallet"].ToString();
                playerPersonalDetails.winWallet = players[0][i]["winWallet"].ToString();
                float.TryParse(playerPersonalDetails.winWallet, out float winWalletAmount);
                playerPersonalDetails.gamePoints[0] = (float.Parse(playerPersonalDetails.mainWallet) + winWalletAmount).ToString();
                GlobalGameManager.instance.SetPlayerPersonalDetails(playerPersonalDetails);

                gamemanager_7updown.instance.onupdate_wallet_amount(float.Parse(playerPersonalDetails.gamePoints[0]));
            }
        }

        // Hides the slots that no opponent filled, from j up to index 5.
        if (j < 6)
        {
            for (int i = j; i < 6; i++)
            {
                gamemanager_7updown.instance.players_opppent_profile[i].gameObject.SetActive(false);
            }
        }
    }

    public void PrintTotalSocketResponse()
    {
        Debug.Log("Response count = " + "");
    }

    /// <summary>
    /// Closes and discards any old manager, then builds a new one. Handlers are registered on the
    /// fresh socket each time, so they never pile up on one instance.
    /// </summary>
    private void ReConnect()
    {
        if (socketManager != null)
        {
            socketManager.Close();
        }
        socketManager = null;

        // A 4 second timeout is used and the library's own reconnection is off, so retries come
        // only from WaitForReconnect and WaitAndCheckSocketState. AutoConnect is off so that all
        // handlers are attached before Open.
        SocketOptions options = new SocketOptions
        {
            Timeout = new System.TimeSpan(0, 0, 4),
            Reconnection = false,
            AutoConnect = false,
            ReconnectionDelayMax = new System.TimeSpan(0, 0, 4)
        };



        // The Socket.IO endpoint path is appended to the configured base address.
        socketManager = new SocketManager(new System.Uri(GameConstants._7updown_socket_url + "/socket.io/"), options);

        // Built-in Connect, Disconnect and Error events are routed to the queueing callbacks and
        // the error logger.
        socketManager.Socket.On(SocketIOEventTypes.Connect, OnServerConnect);
        socketManager.Socket.On(SocketIOEventTypes.Disconnect, OnServerDisconnect);
        socketManager.Socket.On(SocketIOEventTypes.Error, OnError);

        socketManager.Socket.On("reconnect", OnReconnect);
        socketManager.Socket.On("reconnecting", OnReconnecting);
        socketManager.Socket.On("reconnect_attempt", OnReconnectAttempt);
        socketManager.Socket.On("reconnect_failed", OnReconnectFailed);
        // Server event names are mapped to callbacks. Bets, dice, resets, winnings, trump cards,
        // history and player data are applied at once; most others are queued.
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
        socketManager.Socket.On("winDiceNo", onDiceData);
        socketManager.Socket.On("resetData", onResetData);
        socketManager.Socket.On("updateWinning", onupdateWinning);
        socketManager.Socket.On("lastTrumpCards", onlastTrumpCards);
        socketManager.Socket.On("lastWinnings", onlastWinnings);
        socketManager.Socket.On("leaveUser", onleaveUser);




        // Called only after every handler is registered, so no early event arrives without a
        // listener.
        socketManager.Open();
    }

    /// <summary>
    /// Queues an oldMatchResult request for the current table; Update also calls this when the J
    /// key is pressed.
    /// </summary>
    public void RequestForLastRoundResult()
    {
        string requestData = "";
        GetRoundResults reconnectData = new GetRoundResults();

        reconnectData.userId = "" + GlobalGameManager.USER_ID;
        reconnectData.tableId = tableId;
        requestData = JsonMapper.ToJson(reconnectData);


        object jsonData = Json.Decode(requestData);

        SocketRequest socketrequest = new SocketRequest
        {
            emitEvent = "oldMatchResult",
            plainDataToBeSend = null,
            jsonDataToBeSend = jsonData,
            requestDataStructure = requestData
        };

        socketRequest.Add(socketrequest);



    }

    /// <summary>
    /// Sends userReconnect with the stored tableId. It is queued from the CONNECT case while the
    /// state is ReConnecting.
    /// </summary>
    private void RequestForMatchStatus()
    {
        string requestData = "";
        ReconnectData reconnectData = new ReconnectData();

        reconnectData.userId = "" + GlobalGameManager.USER_ID;
        reconnectData.tableId = tableId;
        requestData = JsonMapper.ToJson(reconnectData);

        object jsonData = Json.Decode(requestData);

        SocketRequest socketrequest = new SocketRequest
        {
            emitEvent = "userReconnect",
            plainDataToBeSend = null,
            jsonDataToBeSend = jsonData,
            requestDataStructure = requestData
        };

        socketRequest.Add(socketrequest);
    }

    /// <summary>
    /// A call made while the room coroutine is running is logged and dropped, not deferred.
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
    /// Closes the socket only if it is open, and always empties both queues so stale requests and
    /// events do not carry over. A reconnect keeps the timers and the current state; a fresh reset
    /// stops the timers and returns to NULL.
    /// </summary>
    public void ResetConnection(bool isReconnecting = false)
    {
        if (socketManager != null && socketManager.Socket.IsOpen == true)
        {
            socketManager.Close();
        }
        socketRequest.Clear();
        socketResponse.Clear();
        if (!isReconnecting)
        {
            if (IsInvoking(nameof(HandleSocketResponse)))
                CancelInvoke(nameof(HandleSocketResponse));
            if (IsInvoking(nameof(SendSocketRequest)))
                CancelInvoke(nameof(SendSocketRequest));
            SetSocketState(SocketState.NULL);
        }
    }

    /// <summary>
    /// The request is stamped with this table and user, overwriting the caller's values. isCard is
    /// true when point is 0 or less, so 0 gives true and 15 gives false. isSendDropEvent chooses
    /// between dropRound and sendShowCards.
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
        string requestData = JsonMapper.ToJson(sendCardRequest);
        object jsonData = Json.Decode(requestData);
        SocketRequest socketrequest = new SocketRequest();
        if (isSendDropEvent == false)
        {
            socketrequest.emitEvent = "sendShowCards";
        }
        else
        {
            socketrequest.emitEvent = "dropRound";
        }

        socketrequest.plainDataToBeSend = null;
        socketrequest.jsonDataToBeSend = jsonData;
        socketrequest.requestDataStructure = requestData;
        socketRequest.Add
            (socketrequest);
    }

    /// <summary>
    /// tableId and senderId on the caller's object are overwritten before serializing.
    /// </summary>
    public void SendBotCardPoints(BotsCardData sendCardRequest)
    {
        sendCardRequest.tableId = tableId;
        sendCardRequest.senderId = "" + GlobalGameManager.USER_ID;

        string requestData = JsonMapper.ToJson(sendCardRequest);
        object jsonData = Json.Decode(requestData);

        SocketRequest socketrequest = new SocketRequest
        {
            emitEvent = "getBotPoints",
            plainDataToBeSend = null,
            jsonDataToBeSend = jsonData,
            requestDataStructure = requestData
        };
        socketRequest.Add(socketrequest);
    }

    /// <summary>
    /// A point of 0 or less is replaced with 2 on the caller's cardData object itself, so -1 is
    /// sent as "2" and the caller also sees 2.
    /// </summary>
    public void SendCardDropRequest(ServerCardObject cardObject, SendCardData cardData)
    {
        if (cardData.point <= 0)
        {
            cardData.point = 2;
        }
        CardDropData data = new CardDropData();
        data.userId = "" + GlobalGameManager.USER_ID;
        data.tableId = tableId;
        data.card = cardObject;
        data.cardPoint = "" + cardData.point;
        data.userCards = cardData.cards;
        data.cardGroup = cardData.cardGroup;
        string requestData = JsonMapper.ToJson(data);
        object jsonData = Json.Decode(requestData);

        SocketRequest socketrequest = new SocketRequest
        {
            emitEvent = "dropCard",
            plainDataToBeSend = null,
            jsonDataToBeSend = jsonData,
            requestDataStructure = requestData
        };

        socketRequest.Add(socketrequest);
    }

    /// <summary>
    /// DiscardedCard maps to "openCard" and ClosedCard to "nextcard". Any other CardType leaves
    /// cardThrow at its default in the request.
    /// </summary>
    public void SendCardGetRequest(ServerCardObject cardObject, CardType cardType)
    {
        CardGetData cardData = new CardGetData();
        cardData.getcard = cardObject;
        cardData.userId = "" + GlobalGameManager.USER_ID;
        cardData.tableId = tableId;

        if (cardType == CardType.DiscardedCard)
        {
            cardData.cardThrow = "openCard";
        }
        else if (cardType == CardType.ClosedCard)
        {
            cardData.cardThrow = "nextcard";
        }

        string requestData = JsonMapper.ToJson(cardData);
        object jsonData = Json.Decode(requestData);

        SocketRequest socketrequest = new SocketRequest
        {
            emitEvent = "getCard",
            plainDataToBeSend = null,
            jsonDataToBeSend = jsonData,
            requestDataStructure = requestData
        };

        socketRequest.Add(socketrequest);
    }

    /// <summary>
    /// Sets emojiIndex as well. A call with exactly three arguments binds to the overload below
    /// instead, because C# prefers the candidate that needs no default value, and that overload
    /// never sets emojiIndex.
    /// </summary>
    public void SendChatMessage(int receiverId, string title, string desc, string emojiIndex = "")
    {
        SendMessageData messageData = new SendMessageData();
        messageData.from = "" + GlobalGameManager.USER_ID;
        messageData.to = "" + receiverId;
        messageData.title = title;
        messageData.desc = desc;
        messageData.tableId = tableId;
        messageData.emojiIndex = emojiIndex;

        string requestData = JsonMapper.ToJson(messageData);
        object jsonData = Json.Decode(requestData);

        SocketRequest socketrequest = new SocketRequest
        {
            emitEvent = "sendMessage",
            plainDataToBeSend = null,
            jsonDataToBeSend = jsonData,
            requestDataStructure = requestData
        };

        socketRequest.Add(socketrequest);
    }

    /// <summary>
    /// Same sendMessage payload as above, but emojiIndex is left at its default.
    /// </summary>
    public void SendChatMessage(int receiverId, string title, string desc)
    {
        SendMessageData messageData = new SendMessageData();
        messageData.from = "" + GlobalGameManager.USER_ID;
        messageData.to = "" + receiverId;
        messageData.title = title;
        messageData.desc = desc;
        messageData.tableId = tableId;


        string requestData = JsonMapper.ToJson(messageData);
        object jsonData = Json.Decode(requestData);

        SocketRequest socketrequest = new SocketRequest
        {
            emitEvent = "sendMessage",
            plainDataToBeSend = null,
            jsonDataToBeSend = jsonData,
            requestDataStructure = requestData
        };

        socketRequest.Add(socketrequest);
    }

    /// <summary>
    /// Sends the {userId, tableId} pair under getDiscardDetails.
    /// </summary>
    public void SendDiscardedCardDataRequest()
    {
        string requestData = "";

        ReconnectData reconnectData = new ReconnectData();
        reconnectData.userId = "" + GlobalGameManager.USER_ID;
        reconnectData.tableId = tableId;
        requestData = JsonMapper.ToJson(reconnectData);

        object jsonData = Json.Decode(requestData);

        SocketRequest socketrequest = new SocketRequest
        {
            emitEvent = "getDiscardDetails",
            plainDataToBeSend = null,
            jsonDataToBeSend = jsonData,
            requestDataStructure = requestData
        };

        socketRequest.Add(socketrequest);
    }

    /// <summary>
    /// The join payload carries only the user id; the server's playerObject reply is what later
    /// sets tableId.
    /// </summary>
    public void SendGameJoinRequest()
    {
        string requestData = "";
        JoiningRequestData joiningData = new JoiningRequestData();

        joiningData.userId = "" + GlobalGameManager.USER_ID;
        requestData = JsonMapper.ToJson(joiningData);

        object jsonData = Json.Decode(requestData);
        Debug.Log("Sending Joining request");

        SocketRequest socketrequest = new SocketRequest
        {
            emitEvent = "joinRoom",
            plainDataToBeSend = null,
            jsonDataToBeSend = jsonData,
            requestDataStructure = requestData
        };

        socketRequest.Add(socketrequest);
    }

    /// <summary>
    /// Amount and type are sent as the caller's strings without parsing, under betamt and bettype.
    /// </summary>
    public void Place_bet(string betamount, string type)
    {

        string requestData = "";
        Place_bet_andar_bahar joiningData = new Place_bet_andar_bahar();

        joiningData.userId = "" + GlobalGameManager.USER_ID;
        joiningData.betamt = betamount;
        joiningData.bettype = type;
        joiningData.tableId = tableId;

        requestData = JsonMapper.ToJson(joiningData);

        object jsonData = Json.Decode(requestData);
        Debug.Log("Sending setting bet request");

        SocketRequest socketrequest = new SocketRequest
        {
            emitEvent = "placingBet",
            plainDataToBeSend = null,
            jsonDataToBeSend = jsonData,
            requestDataStructure = requestData
        };

        socketRequest.Add(socketrequest);
    }

    /// <summary>
    /// Serializes the caller's object as given, with no user or table id added here.
    /// </summary>
    public void SendPrivateTableJoinRequest(JoinPrivateTableData data)
    {
        string requestData = "";

        requestData = JsonMapper.ToJson(data);

        object jsonData = Json.Decode(requestData);

        SocketRequest socketrequest = new SocketRequest
        {
            emitEvent = "joinPrivateRoom",
            plainDataToBeSend = null,
            jsonDataToBeSend = jsonData,
            requestDataStructure = requestData
        };

        socketRequest.Add(socketrequest);
    }

    /// <summary>
    /// The point value is sent as text in the points field together with the user and table ids.
    /// </summary>
    public void SendRejoinRequest(int point)
    {
        string requestData = "";

        RejoinData dropCardData = new RejoinData();
        dropCardData.userId = "" + GlobalGameManager.USER_ID;
        dropCardData.tableId = tableId;
        dropCardData.points = "" + point;

        requestData = JsonMapper.ToJson(dropCardData);

        object jsonData = Json.Decode(requestData);
        SocketRequest socketrequest = new SocketRequest
        {
            emitEvent = "userReJoin",
            plainDataToBeSend = null,
            jsonDataToBeSend = jsonData,
            requestDataStructure = requestData
        };

        socketRequest.Add(socketrequest);
    }

    /// <summary>
    /// Sends the same {userId, tableId} payload used for reconnects; only the event name reMatch
    /// differs. showCards and splitRequest below follow the same pattern.
    /// </summary>
    public void SendReMatchRequest()
    {
        string requestData = "";
        ReconnectData reconnectData = new ReconnectData();

        reconnectData.userId = "" + GlobalGameManager.USER_ID;
        reconnectData.tableId = tableId;
        requestData = JsonMapper.ToJson(reconnectData);

        object jsonData = Json.Decode(requestData);

        SocketRequest socketrequest = new SocketRequest
        {
            emitEvent = "reMatch",
            plainDataToBeSend = null,
            jsonDataToBeSend = jsonData,
            requestDataStructure = requestData
        };

        socketRequest.Add(socketrequest);
    }

    public void SendShowCardRequest()
    {
        string requestData = "";
        ReconnectData reconnectData = new ReconnectData();

        reconnectData.userId = "" + GlobalGameManager.USER_ID;
        reconnectData.tableId = tableId;
        requestData = JsonMapper.ToJson(reconnectData);

        object jsonData = Json.Decode(requestData);

        SocketRequest socketrequest = new SocketRequest
        {
            emitEvent = "showCards",
            plainDataToBeSend = null,
            jsonDataToBeSend = jsonData,
            requestDataStructure = requestData
        };

        socketRequest.Add(socketrequest);
    }

    /// <summary>
    /// Removes the oldest request before emitting, so a failed emit is not retried. Plain data is
    /// chosen over JSON data, and a request with neither is dropped without sending. socketManager
    /// must not be null when the queue holds requests.
    /// </summary>
    private void SendSocketRequest()
    {
        if (socketRequest.Count > 0)
        {
            SocketRequest requestFirst = socketRequest[0];

            socketRequest.RemoveAt(0);

            if (requestFirst.plainDataToBeSend != null)
            {
                socketManager.Socket.Emit(requestFirst.emitEvent, new object[] { requestFirst.plainDataToBeSend });
                Debug.Log("sending Plain request " + requestFirst.requestDataStructure +
                    "         event = " + requestFirst.emitEvent +
                    "   Time = " + System.DateTime.Now);
            }
            else if (requestFirst.jsonDataToBeSend != null)
            {

                socketManager.Socket.Emit(requestFirst.emitEvent, new object[] { requestFirst.jsonDataToBeSend });
                Debug.Log("sending Json request " + requestFirst.requestDataStructure +
                    "          emitEvent   ==" + requestFirst.emitEvent +
                    "  Time = " + System.DateTime.Now);
            }
        }
    }

    public void SendSplitRequest()
    {
        string requestData = "";
        ReconnectData reconnectData = new ReconnectData();

        reconnectData.userId = "" + GlobalGameManager.USER_ID;
        reconnectData.tableId = tableId;
        requestData = JsonMapper.ToJson(reconnectData);

        object jsonData = Json.Decode(requestData);

        SocketRequest socketrequest = new SocketRequest
        {
            emitEvent = "splitRequest",
            plainDataToBeSend = null,
            jsonDataToBeSend = jsonData,
            requestDataStructure = requestData
        };

        socketRequest.Add(socketrequest);
    }

    /// <summary>
    /// Fills the tournament request from the stored room details, and a null remaining time is sent
    /// as an empty string.
    /// </summary>
    public void SendTournamentJoinRequest()
    {
        TournamentJoinRequest tournamentJoinRequest = new TournamentJoinRequest();
        RoomData roomData = GlobalGameManager.instance.GetRoomDetails();

        tournamentJoinRequest.userId = "" + GlobalGameManager.USER_ID;
        tournamentJoinRequest.tournamentId = roomData.roomId;
        tournamentJoinRequest.currentRound = "" + roomData.currentRound;
        tournamentJoinRequest.waitingTime = roomData.tournamentRemainingTime == null ? "" : roomData.tournamentRemainingTime;

        string requestData = JsonMapper.ToJson(tournamentJoinRequest);
        object jsonData = Json.Decode(requestData);

        SocketRequest socketrequest = new SocketRequest
        {
            emitEvent = "joinTournament",
            plainDataToBeSend = null,
            jsonDataToBeSend = jsonData,
            requestDataStructure = requestData
        };

        socketRequest.Add(socketrequest);
    }

    /// <summary>
    /// Plain assignment with no side effects; the transition rules live in the callers.
    /// </summary>
    public void SetSocketState(SocketState state)
    {
        socketState = state;
    }
    /// <summary>
    /// Every request built after this call carries the new id.
    /// </summary>
    public void SetTableId(string id, int roundNoToSet)
    {
        tableId = id;
    }
    /// <summary>
    /// Runs after Awake. It opens the connection and starts the internet watchdog, which runs for
    /// the component's lifetime.
    /// </summary>
    private void Start()
    {
        Connect();
        StartCoroutine(WaitAndCheckInternetConnection());
    }

     /// <summary>
     /// Starts WaitForReconnect only when no reconnect loop is already running.
     /// </summary>
     void StartReconnectProcedure()
    {
        if (isProcedureRunning == false)
        {
            StartCoroutine(WaitForReconnect());
        }
    }

    /// <summary>
    /// Polled each frame; pressing J queues a last-round result request.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.J))
        {
            RequestForLastRoundResult();
        }
    }

    /// <summary>
    /// Checks connectivity every INTERNET_CHECK_INTERVAL seconds, but only while the game is
    /// running. When no connection is reported, closing the socket is the only action taken here.
    /// </summary>
    private IEnumerator WaitAndCheckInternetConnection()
    {
        while (true)
        {
            yield return new WaitForSeconds(GameConstants.INTERNET_CHECK_INTERVAL);

            if (GetSocketState() == SocketState.Game_Running)
            {
                if (WebServices.instance.IsInternetAvailable() == true)
                {

                }
                else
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
    /// Polls up to 30 times, 2 seconds apart, while the socket is missing or closed, and rebuilds
    /// it on every tenth failed poll (count 10 and 20; count 30 ends the loop). Once it is open,
    /// one room request is queued and the loop ends, so at most one request is sent.
    /// </summary>
    private IEnumerator WaitAndCheckSocketState(bool isJoiner, string roomCode)
    {
        isRunningSocketStateRoutine = true;


        int count = 0;
        while (count < 30)
        {
            if (socketManager == null || socketManager.Socket.IsOpen == false)
            {
                if (++count % 10 == 0)
                {
                    ReConnect();
                }
                yield return new WaitForSeconds(2);
            }
            else
            {

                // A room creator queues createPrivateRoom built from the stored room details; a
                // joiner queues getPrivateRoomDetails for the given code.
                if (!isJoiner)
                {
                    RoomCodeRequestData data = new RoomCodeRequestData();
                    RoomData roomData = GlobalGameManager.instance.GetRoomDetails();

                    data.userId = "" + GlobalGameManager.USER_ID;
                    data.players = roomData.playersCount;
                    data.roomId = roomData.roomId;
                    data.value = roomData.values;
                    data.pointvalue = roomData.values;

                    // The three checks are independent. A game type other than POINT, POOL or
                    // BEST_OF leaves valueType and gameType unset, and value and pointvalue both
                    // take roomData.values.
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
                    // The coin balance sent is the text stored in gamePoints[0], which PlayGame
                    // keeps as mainWallet plus winWallet.
                    data.coins = GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0];
                    data.ispractice = "0";
                    data.adminCommission = "10";
                    data.userName = GlobalGameManager.instance.GetPlayerPersonalDetails().userName;

                    string requestData = JsonMapper.ToJson(data);
                    object jsonData = Json.Decode(requestData);

                    SocketRequest socketrequest = new SocketRequest
                    {
                        emitEvent = "createPrivateRoom",
                        plainDataToBeSend = null,
                        jsonDataToBeSend = jsonData,
                        requestDataStructure = requestData
                    };

                    socketRequest.Add(socketrequest);
                    break;
                }
                else
                {
                    JoinRoomCodeRequestData data2 = new JoinRoomCodeRequestData();
                    data2.tableId = roomCode;
                    data2.userId = "" + GlobalGameManager.USER_ID;
                    data2.coins = GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0];
                    data2.userName = GlobalGameManager.instance.GetPlayerPersonalDetails().userName;

                    string requestData2 = JsonMapper.ToJson(data2);
                    object jsonData2 = Json.Decode(requestData2);

                    SocketRequest socketrequest2 = new SocketRequest
                    {
                        emitEvent = "getPrivateRoomDetails",
                        plainDataToBeSend = null,
                        jsonDataToBeSend = jsonData2,
                        requestDataStructure = requestData2
                    };

                    socketRequest.Add(socketrequest2);
                    break;
                }

            }
        }
        // Waits for the end of the frame before clearing the flag, so a RequestForRoom call in the
        // same frame is still rejected.
        yield return new WaitForEndOfFrame();

        isRunningSocketStateRoutine = false;
    }

    /// <summary>
    /// Shows the network message, sets ReConnecting and rebuilds the socket, then checks once per
    /// second for up to 30 seconds. On success the queued CONNECT, seen in ReConnecting, leads to
    /// RequestForMatchStatus. On failure the user is offered Retry or Cancel.
    /// </summary>
    private IEnumerator WaitForReconnect()
    {
        isProcedureRunning = true;

        if (InGameUiManager.instance != null)
        {
            InGameUiManager.instance.ShowMessage("Poor Network connection, Please check your internet connection", null, "OK");

            InGameUiManager.instance.ShowSocketMessage("ReConnecting");
        }
        SetSocketState(SocketState.ReConnecting);

        ReConnect();

        // With max 30 and reconnectTime 5, the rebuilds happen at i = 0, 5, 10, 15, 20 and 25,
        // that is after about 1, 6, 11, 16, 21 and 26 seconds.
        int i = 0, max = 30, reconnectTime = 5;

        while (i < max)
        {

            yield return new WaitForSeconds(1);
            // The first check that finds the socket open ends the loop early.
            if (socketManager.Socket.IsOpen)
            {
                i = max;
                break;
            }
            else if (i % reconnectTime == 0)
            {
                ReConnect();
            }
            i++;
        }

        // If no InGameUiManager exists after a failure, nothing is shown and no further retry
        // starts from here.
        if (socketManager.Socket.IsOpen == false && InGameUiManager.instance != null)
        {

            InGameUiManager.instance.DestroyOldScreen(InGameScreens.SocketMessage, false);
            InGameUiManager.instance.ShowMessage("ReConnect Attempt failed, please check your network connection",
            () =>
            {
                // Retry starts a new reconnect loop directly. It runs after the flag below has
                // been cleared, so the guard is already open again.
                StartCoroutine(WaitForReconnect());
            },
              () =>
              {
                  InGameUiManager.instance.GoToMainMenu(false);
              }
            , "Retry", "Cancel");
        }

        // Cleared on both success and failure, so a later DISCONNECT can start a new loop.
        isProcedureRunning = false;
    }
}
