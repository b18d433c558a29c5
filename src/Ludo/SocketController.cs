/*
 * Keeps one Socket.IO connection per online Ludo match and links it to the game managers through
 * two lists that act as queues. Server events are turned into SocketResponse entries by the
 * library callbacks, and game code adds SocketRequest entries. Two repeating timers then take one
 * item from each list every 0.2 seconds: HandleSocketResponse passes the data to InGameManager,
 * InGameUiManager or PlayWithFriendsModeManager, and SendSocketRequest emits it. The socketState
 * field follows the connection through Connecting, WaitingForOpponent, ReConnecting and
 * Game_Running, and it decides what a fresh connect does. A coroutine rebuilds the socket after a
 * disconnect, because the library's own reconnection is turned off. The pending-match and
 * join-request events skip the queues and act as soon as they arrive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP.JSON;
using UnityEngine;
using BestHTTP.SocketIO;
using LitJson;
using Newtonsoft.Json;

namespace Ludo
{
    public class SocketController : MonoBehaviour
    {
        /// <summary>
        /// Singleton reference. It is set in Awake only for network game modes and stays unset when
        /// the object destroys itself.
        /// </summary>
        public static SocketController instance;

        public delegate void OnTableIDFound(string tableID);
        /// <summary>
        /// Raised by SetTableId only for a non-empty table id while the game mode is not NONE.
        /// </summary>
        public static event OnTableIDFound OnTableIDFOundEvent;

        /// <summary>
        /// Interval in seconds of the repeating HandleSocketResponse timer, so at most five queued
        /// server events are handled per second.
        /// </summary>
        private const float RESPONSE_READ_DELAY = 0.2f;
        /// <summary>
        /// Interval in seconds of the repeating SendSocketRequest timer. Queued requests leave at
        /// most one per tick, in the order they were added.
        /// </summary>
        private const float REQUEST_SEND_DELAY = 0.2f;

        /// <summary>
        /// Sent as playerType, and in the join requests also as type, so every request this class
        /// builds marks the sender as a real player.
        /// </summary>
        private const string PLAYER_TYPE = "Real";

        /// <summary>
        /// Inbound queue, filled by the socket callbacks and drained from index 0 by
        /// HandleSocketResponse, so events are handled first in, first out.
        /// </summary>
        private List<SocketResponse> socketResponse = new List<SocketResponse>();
        /// <summary>
        /// Outbound queue, drained from index 0 by SendSocketRequest. ResetConnection and
        /// ResetConnection_pending clear it, which drops requests not yet sent.
        /// </summary>
        private List<SocketRequest> socketRequest = new List<SocketRequest>();

        /// <summary>
        /// Replaced on each ReConnect and set to null at the start of WaitForReconnect. Code that
        /// uses Socket here must run only after a manager exists.
        /// </summary>
        private SocketManager socketManager;

        /// <summary>
        /// Serialized so the current connection phase can be seen in the Inspector. It is read and
        /// written only through GetSocketState and SetSocketState.
        /// </summary>
        [SerializeField] private SocketState socketState;

        /// <summary>
        /// Empty until SetTableId runs. Dice, move, message and reconnect requests built before
        /// that send an empty tableId.
        /// </summary>
        private string TABLE_ID = "";

        /// <summary>
        /// Filled by getpendingmatches_responce_on from the server's list, just before the pending
        /// screen is shown.
        /// </summary>
        public List<pending_private_room_data> pendingprivatematchplayers;
        /// <summary>
        /// Copied from the live socket on each CONNECT response. It is kept for other code; this
        /// class itself sends socketManager.Socket.Id directly.
        /// </summary>
        public string socket_id;

        private void Awake()
        {
            // The controller survives only for modes that need a server. For NONE or LOCAL_PLAYER
            // it skips the return and destroys its own GameObject, so instance stays unset.
            if (GlobalGameManager.instance.GetMatchDetails().gameMode != GameMode.NONE && GlobalGameManager.instance.GetMatchDetails().gameMode != GameMode.LOCAL_PLAYER)
            {
                instance = this;
                return;
            }
            Destroy(gameObject);
        }

        private void Start()
        {
            // When an earlier match table was found, the saved table id is restored first, so the
            // CONNECT handler can ask for that match's status instead of joining a new one.
            if (GlobalGameManager.isPreviousMatchTableFound)
            {
                SetTableId(GlobalGameManager.instance.GetMatchDetails().tableId);
            }

            // The state is reset to NULL and then changed at once to Connecting inside Connect.
            // The internet watchdog starts alongside and does nothing until the state reaches
            // Game_Running.
            SetSocketState(SocketState.NULL);
            Connect();
            StartCoroutine(WaitAndCheckInternetConnection());
        }

        public void Connect()
        {
            Debug.Log("start connect");
            // Connecting is the state that HandleSocketResponse's CONNECT case and OnError check,
            // so it must be set before the socket opens.
            SetSocketState(SocketState.Connecting);
            // The IsInvoking checks keep repeated Connect calls from stacking extra timers.
            // Without them, two timers would drain each queue twice as fast.
            if (!IsInvoking(nameof(HandleSocketResponse)))
            {
                InvokeRepeating(nameof(HandleSocketResponse), RESPONSE_READ_DELAY, RESPONSE_READ_DELAY);
            }

            if (!IsInvoking(nameof(SendSocketRequest)))
            {
                InvokeRepeating(nameof(SendSocketRequest), REQUEST_SEND_DELAY, REQUEST_SEND_DELAY);
            }

            ReConnect();
        }

        public void ReConnect()
        {
            Debug.Log("callingreconnect");
            // Closing the old manager before building a new one keeps an earlier connection from
            // still firing callbacks into the shared queues.
            if (socketManager != null)
            {
                socketManager.Close();
            }
            SocketOptions socketOptions = new SocketOptions();
            // The connect timeout is 4 seconds. Library reconnection is off, so WaitForReconnect
            // and OnError handle recovery, and AutoConnect is off so every handler is attached
            // before Open is called at the end.
            socketOptions.Timeout = new TimeSpan(0, 0, 4);
            socketOptions.Reconnection = false;
            socketOptions.AutoConnect = false;
            socketOptions.ReconnectionDelayMax = new TimeSpan(0, 0, 4);
            // Tournament matches connect to a separate server endpoint; every other network mode
            // uses the main one.
            if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.TOURNAMENT)
            {
                socketManager = new SocketManager(new Uri("http://203.0.113.10:3003/socket.io/"), socketOptions);
            }
            else
            {
              socketManager = new SocketManager(new Uri("https://ludo-server.example/socket.io/"), socketOptions);
            }

            // Nearly all handlers only queue the event for the main-loop timer. getPendingMatches,
            // receiveJoinRequest and approveJoinRequest are handled at once inside their
            // callbacks.
            socketManager.Socket.On(SocketIOEventTypes.Connect, OnServerConnect);
            socketManager.Socket.On(SocketIOEventTypes.Disconnect, OnServerDisconnect);
            socketManager.Socket.On(SocketIOEventTypes.Error, OnError);
            socketManager.Socket.On("reconnect", OnReconnect);
            socketManager.Socket.On("reconnecting", OnReconnecting);
            socketManager.Socket.On("reconnect_attempt", OnReconnectAttempt);
            socketManager.Socket.On("reconnect_failed", OnReconnectFailed);

            socketManager.Socket.On("playerObject", PlayGame);
            socketManager.Socket.On("singlePlayerObj", SinglePlayerObject);
            socketManager.Socket.On("startRoundWaiting", StartMatchCountDown);
            socketManager.Socket.On("rollDiceTimer", RollDiceCountDown);
            socketManager.Socket.On("diceResult", OnDiceResultFound);
            socketManager.Socket.On("moveTokenResult", OnTokenMoveEventFound);
            socketManager.Socket.On("userReconnectMsg", OnReconnected);
            socketManager.Socket.On("sendMessage", OnMessageFound);
            socketManager.Socket.On("getPrivateRoomDetails", OnRoomDetailsFound);
            socketManager.Socket.On("isBotWinner", IsBotWinner);
            socketManager.Socket.On("onlinePlayerCount", OnPlayerCount);
            socketManager.Socket.On("sessionMessage", OnSessionMessageFound);
            socketManager.Socket.On("getPendingMatches", getpendingmatches_responce_on);
            socketManager.Socket.On("receiveJoinRequest", OnreceiveJoinRequest);
            socketManager.Socket.On("approveJoinRequest", OnapproveJoinRequest);


            Debug.Log("open calling start");
            socketManager.Open();
        }
        //--------------- START- FOR PENDING-------------

        public void getPendingMatches_send_emit()
        {
            // Clearing this flag keeps the CONNECT handler from asking for pending matches again.
            // getpendingmatches_responce_on clears it too once the reply is shown.
            GlobalGameManager.instance.Request_show_window = false;

            Debug.Log("Get Pending matches emit start");
            // The JSON is built by joining strings, so userId goes in as it is. It is then decoded
            // into an object because the queued emit sends decoded JSON, not text.
            string packetDataAsString = "{\"userId\":\"" + GlobalGameManager.instance.GetPlayerPersonalDetails().userId + "\"}";
            object jsonData = Json.Decode(packetDataAsString);


            SocketRequest socketRequest = new SocketRequest();
            socketRequest.emitEvent = "getPendingMatches";
            socketRequest.plainDataToBeSend = null;
            socketRequest.jsonDataToBeSend = jsonData;
            socketRequest.requestDataStructure = packetDataAsString;

            this.socketRequest.Add(socketRequest);

            Debug.Log("Get Pending matches emit end");
        }

        //---------------- END- FOR PENDING-------------


        private void HandleSocketResponse()
        {
            // Each tick handles at most one response. With an empty queue nothing happens until
            // the next 0.2 second tick.
            if (socketResponse.Count <= 0)
            {
                return;
            }
            SocketResponse response = socketResponse[0];
            // The item is removed before it is handled, so an event with no matching case below is
            // simply dropped. SINGLE_PLAYER_OBJECT, ONLINE_PLAYER_COUNT and RECONNECT_ATTEMPT, for
            // example, end here without any effect.
            socketResponse.RemoveAt(0);
            Debug.Log("---------Handling ServerResponse = " + response.eventType + "  socketState = " + socketState + "   data = " + response.data);
            switch (response.eventType)
            {

                case SocketEvetns.CONNECT:
                    #region START FOR PENDING
                        Debug.Log("calling get pending matches");
                        // The socket id is only available after connecting, so it is read here and
                        // not when the socket is created.
                        socket_id = socketManager.Socket.Id;
                        if (GlobalGameManager.instance.Request_show_window )
                        {
                            getPendingMatches_send_emit();
                        }

                    #endregion END FOR PENDING
                    Debug.Log("calling get pending socket state   = " + GetSocketState());
                    // The connection phase decides the follow-up. A first connect moves to
                    // WaitingForOpponent and then either resumes an earlier table or joins a new
                    // one. A reconnect asks the server for the current match state. Any other
                    // state only removes the socket message screen.
                    switch (GetSocketState())
                    {
                        case SocketState.Connecting:
                            SetSocketState(SocketState.WaitingForOpponent);
                            socket_id = socketManager.Socket.Id;
                            Debug.Log("calling get pending matches set matches = "+ socket_id);


                            // Resuming comes before joining. Modes other than ONLINE and
                            // TOURNAMENT, such as private rooms, send nothing here and wait for
                            // their own room requests.
                            if (GlobalGameManager.isPreviousMatchTableFound)
                            {
                                RequestForMatchStatus();
                            }
                            else if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.ONLINE || GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.TOURNAMENT)
                            {
                                SendJoiningRequest();
                            }
                            break;

                        case SocketState.ReConnecting:
                            RequestForMatchStatus();
                            break;
                        default:
                            InGameUiManager.instance.DestroyOldScreen(InGameScreens.SocketMessage);
                            break;
                    }
                    break;

                case SocketEvetns.DISCONNECT:
                    // StartReconnectProcedure ignores the call while a reconnect loop is already
                    // running, so repeated disconnects start only one loop.
                    StartReconnectProcedure();
                    break;

                case SocketEvetns.ROLL_DICE_COUNT_DOWN:
                    
                        InGameManager.instance.OnPlayerTurnCountDownFound(response.data);
                   
                    break;

                case SocketEvetns.PLAY_GAME:
                    // Match events can come before the game scene's manager exists. The null
                    // checks drop them in that case instead of throwing.
                    if (InGameManager.instance == null)
                    {
                        break;
                    }
                    // The first player-data packet after a reconnect is taken as proof that the
                    // match has resumed, so the state goes back to Game_Running and the connection
                    // message closes.
                    if (socketState == SocketState.ReConnecting)
                    {
                        SetSocketState(SocketState.Game_Running);
                        InGameUiManager.instance.DestroyOldScreen(InGameScreens.SocketMessage);
                    }
                    InGameManager.instance.OnPlayerDataFound(response.data);
                    break;

                case SocketEvetns.MATCH_MAKING_COUNT_DOWN:
                    if (InGameManager.instance == null)
                    {
                        break;
                    }
                    InGameManager.instance.OnMatchStartCountDownFound(response.data);
                    break;

                case SocketEvetns.ON_DICE_RESULT_FOUND:
                    if (InGameManager.instance == null)
                    {
                        break;
                    }
                    InGameManager.instance.OnDiceResultFound(response.data);
                    break;

                case SocketEvetns.ON_TOKEN_MOVE_EVENT_FOUND:
                    if (InGameManager.instance == null)
                    {
                        break;
                    }
                    InGameManager.instance.OnTokenMoveEventFound(response.data);
                    break;

                case SocketEvetns.ON_RECONNECTED:

                    // response.data is the JSON text of the event arguments, so a plain substring
                    // test is enough to tell success. Any other reply means the old match is gone:
                    // the player leaves the table and is sent back to the Ludo menu.
                    if (response.data.Contains("Reconnect Success"))
                    {
                        break;
                    }
                    LeaveTable();
                    InGameUiManager.instance.DestroyOldScreen(InGameScreens.LoadingScreen);
                    InGameUiManager.instance.ShowMessage("Previous match not found", () =>
                    {
                        InGameManager.instance.LoadMainMenu(MainMenuScreens.LudoMenu);
                    }, "OK");
                    break;

                case SocketEvetns.ON_MESSAGE_FOUND:
                    // Unlike the match cases above, this case and IS_BOT_WINNER call
                    // InGameManager.instance without a null check.
                    InGameManager.instance.OnMessageFound(response.data);
                    break;

                case SocketEvetns.IS_BOT_WINNER:
                    InGameManager.instance.OnBotFound(response.data);
                    break;

                case SocketEvetns.ON_ROOM_DETAILS_FOUND:
                    if (PlayWithFriendsModeManager.instance == null)
                    {
                        break;
                    }
                    PlayWithFriendsModeManager.instance.OnRoomDataFound(response.data);
                    break;

                case SocketEvetns.SESSION_MESSAGE:
                    // Only tournament sessions react here. A session message that does not contain
                    // "Success" shows an error and returns the player to the menu, and in other
                    // modes the message is ignored.
                    if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.TOURNAMENT && !response.data.Contains("Success"))
                    {
                        InGameUiManager.instance.ShowMessage("Something went wrong", () =>
                        {
                            InGameManager.instance.LoadMainMenu(MainMenuScreens.LudoMenu);
                        }, "OK");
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
            SocketRequest request = socketRequest[0];

            socketRequest.RemoveAt(0);
            // A non-null plain payload wins, even an empty string. LeaveTable sets
            // plainDataToBeSend to "" and jsonDataToBeSend to null, so it goes through this
            // branch.
            if (request.plainDataToBeSend != null)
            {
                socketManager.Socket.Emit(request.emitEvent, request.plainDataToBeSend);
            }
            else if (request.jsonDataToBeSend != null)
            {
                // Before each JSON request, the user id and socket id pair is sent again straight
                // away, ahead of the queued event.
                connect_send_userid_emit();
                Debug.Log("socket sending Json request " + request.requestDataStructure + "          emitEvent   ==" + request.emitEvent + "  Time = " + DateTime.Now);
                socketManager.Socket.Emit(request.emitEvent, request.jsonDataToBeSend);
            }
          

        }

        private void PlayGame(Socket socket, Packet packet, params object[] args)
        {
            // JsonMapper serialises the whole args array, so data holds a JSON array of the
            // event's arguments, not just the first one. Consumers parse that text.
            string jsonData = JsonMapper.ToJson(args);
            SocketResponse response = new SocketResponse();
            response.eventType = SocketEvetns.PLAY_GAME;
            response.data = jsonData;
            socketResponse.Add(response);
        }

        private void IsBotWinner(Socket socket, Packet packet, params object[] args)
        {
            string jsonData = JsonMapper.ToJson(args);
            SocketResponse response = new SocketResponse();
            response.eventType = SocketEvetns.IS_BOT_WINNER;
            response.data = jsonData;
            socketResponse.Add(response);
        }

        private void OnPlayerCount(Socket socket, Packet packet, params object[] args)
        {
            string jsonData = JsonMapper.ToJson(args);
            SocketResponse response = new SocketResponse();
            response.eventType = SocketEvetns.ONLINE_PLAYER_COUNT;
            response.data = jsonData;
            socketResponse.Add(response);
        }

        private void OnSessionMessageFound(Socket socket, Packet packet, params object[] args)
        {
            string jsonData = JsonMapper.ToJson(args);
            Debug.Log("OnSessionMessageFound = " + jsonData + "  Time = " + DateTime.Now);
            SocketResponse response = new SocketResponse();
            response.eventType = SocketEvetns.SESSION_MESSAGE;
            response.data = jsonData;
            socketResponse.Add(response);
        }


        private void getpendingmatches_responce_on(Socket socket, Packet packet, params object[] args)
        {
            string jsonData = JsonMapper.ToJson(args);
            Debug.Log("OnSessionMessageFound = " + jsonData + "  Time = " + DateTime.Now);
            // JsonMapper turns args into a JSON array, so removing the first and last characters
            // strips that outer array and leaves the first argument's JSON. For example, a single
            // list argument "[[{...}]]" becomes "[{...}]", which is then deserialised as the list.
            // This assumes the server sends exactly one argument.
            jsonData = jsonData.Remove(0, 1);
            jsonData = jsonData.Remove(jsonData.Length - 1, 1);
            Debug.Log("OnSessionMessageFound = " + jsonData + "  Time = " + DateTime.Now);

            List<pending_private_room_data> pending_Room_Info = JsonConvert.DeserializeObject<List<pending_private_room_data>>(jsonData);
            pendingprivatematchplayers = pending_Room_Info;

            // Unlike the queued events, this runs straight in the socket callback and opens the
            // pending screen at once.
            InGameUiManager.instance.ShowScreen(InGameScreens.pending, null);

            GlobalGameManager.instance.Request_show_window = false;

        }

        private void OnreceiveJoinRequest(Socket socket, Packet packet, params object[] args)
        {
            string jsonData = JsonMapper.ToJson(args);
            Debug.Log("OnreceiveJoinRequest = " + jsonData + "  Time = " + DateTime.Now);
            jsonData = jsonData.Remove(0, 1);
            jsonData = jsonData.Remove(jsonData.Length - 1, 1);
            Debug.Log("OnreceiveJoinRequest = " + jsonData + "  Time = " + DateTime.Now);

            // The same outer-bracket stripping as above leaves the single request object. Its
            // table id and the sender's socket id are passed back unchanged if the user accepts.
            Join_request_msg_data joinrequest_data = JsonConvert.DeserializeObject<Join_request_msg_data>(jsonData);
            Debug.Log(InGameManager.instance != null ? InGameManager.instance.gameObject : null);
            Debug.Log(InGameManager.instance);
            // Inside a match, the prompt is shown in the game UI and Reject closes it. Outside a
            // match, the main menu shows the same prompt and Reject does nothing.
            if (InGameManager.instance != null)
            {
                InGameUiManager.instance.Show_JoinRequest_Message(joinrequest_data.senderUserName + " want to join your table", () =>
                 {
                     Debug.Log("yess button call");
                     approveJoinRequest_emit(new apporuve_Join_data()
                     {
                         tableIdTOJoin = joinrequest_data.tableIdTOJoin.ToString(),
                         senderSocketId = joinrequest_data.senderSocketId
                     });
                 }, () =>
                  {
                      InGameUiManager.instance.DestroyOldScreen(InGameScreens.JoinRequest_msg);
                  },
                    "Accept", "Reject");
            }
            else
            {
                MainMenuController.instance.ShowMessage(joinrequest_data.senderUserName + " want to join your table", () =>
                {
                    Debug.Log("yess button call");
                    approveJoinRequest_emit(new apporuve_Join_data()
                    {
                        tableIdTOJoin = joinrequest_data.tableIdTOJoin.ToString(),
                        senderSocketId = joinrequest_data.senderSocketId
                    });
                }, () => { },
                "Accept", "Reject");
            }
            


        }

        private void OnapproveJoinRequest(Socket socket, Packet packet, params object[] args)
        {
            string jsonData = JsonMapper.ToJson(args);
            Debug.Log("OnapproveJoinRequest = " + jsonData + "  Time = " + DateTime.Now);
            jsonData = jsonData.Remove(0, 1);
            jsonData = jsonData.Remove(jsonData.Length - 1, 1);
            Debug.Log("OnapproveJoinRequest = " + jsonData + "  Time = " + DateTime.Now);

            // The reply carries the table to go to. The path depends on where the join request
            // started.
            onapporuve_success onapporuve_Success = JsonConvert.DeserializeObject<onapporuve_success>(jsonData);

            // For a request sent from search, the table id is stored for the main menu to rejoin,
            // and the game scene is left. Otherwise the pending screen is swapped for a loading
            // screen while the room details are queued for fetching.
            if (GlobalGameManager.instance.joinrequiestfromsearch)
            {
                GlobalGameManager.instance.rejoinroompending = true;
                GlobalGameManager.instance.rejoinroomtable_id = onapporuve_Success.tableId;
                InGameManager.instance.LoadMainMenu(MainMenuScreens.LudoMenu);
            }
            else
            {
                InGameUiManager.instance.DestroyOldScreen(InGameScreens.pending);
                
                InGameUiManager.instance.ShowScreen(InGameScreens.LoadingScreen, null);
                SocketController.instance.GetRoomDetails(onapporuve_Success.tableId);
            }



        }

        private void SinglePlayerObject(Socket socket, Packet packet, params object[] args)
        {
            string jsonData = JsonMapper.ToJson(args);
            SocketResponse response = new SocketResponse();
            response.eventType = SocketEvetns.SINGLE_PLAYER_OBJECT;
            response.data = jsonData;
            socketResponse.Add(response);
        }

        private void StartMatchCountDown(Socket socket, Packet packet, params object[] args)
        {
            string jsonData = JsonMapper.ToJson(args);
            SocketResponse response = new SocketResponse();
            response.eventType = SocketEvetns.MATCH_MAKING_COUNT_DOWN;
            response.data = jsonData;
            socketResponse.Add(response);
        }

        private void RollDiceCountDown(Socket socket, Packet packet, params object[] args)
        {
            string jsonData = JsonMapper.ToJson(args);
            SocketResponse response = new SocketResponse();
            response.eventType = SocketEvetns.ROLL_DICE_COUNT_DOWN;
            response.data = jsonData;
            socketResponse.Add(response);
        }

        private void OnDiceResultFound(Socket socket, Packet packet, params object[] args)
        {
            string jsonData = JsonMapper.ToJson(args);
            SocketResponse response = new SocketResponse();
            response.eventType = SocketEvetns.ON_DICE_RESULT_FOUND;
            response.data = jsonData;
            socketResponse.Add(response);
        }

        private void OnTokenMoveEventFound(Socket socket, Packet packet, params object[] args)
        {
            string jsonData = JsonMapper.ToJson(args);
            SocketResponse response = new SocketResponse();
            response.eventType = SocketEvetns.ON_TOKEN_MOVE_EVENT_FOUND;
            response.data = jsonData;
            socketResponse.Add(response);
        }

        /// <summary>
        /// Builds a TOKEN_MOVE_DELAY response. ReConnect attaches no socket event to this method,
        /// and HandleSocketResponse has no case for that event type.
        /// </summary>
        private void OnTokenMoveDelayFound(Socket socket, Packet packet, params object[] args)
        {
            string jsonData = JsonMapper.ToJson(args);
            SocketResponse response = new SocketResponse();
            response.eventType = SocketEvetns.TOKEN_MOVE_DELAY;
            response.data = jsonData;
            socketResponse.Add(response);
        }

        private void OnReconnected(Socket socket, Packet packet, params object[] args)
        {
            string jsonData = JsonMapper.ToJson(args);
            SocketResponse response = new SocketResponse();
            response.eventType = SocketEvetns.ON_RECONNECTED;
            response.data = jsonData;
            socketResponse.Add(response);
        }

        private void OnMessageFound(Socket socket, Packet packet, params object[] args)
        {
            string jsonData = JsonMapper.ToJson(args);
            SocketResponse response = new SocketResponse();
            response.eventType = SocketEvetns.ON_MESSAGE_FOUND;
            response.data = jsonData;
            socketResponse.Add(response);
        }

        private void OnRoomDetailsFound(Socket socket, Packet packet, params object[] args)
        {
            string jsonData = JsonMapper.ToJson(args);
            SocketResponse response = new SocketResponse();
            response.eventType = SocketEvetns.ON_ROOM_DETAILS_FOUND;
            response.data = jsonData;
            socketResponse.Add(response);
        }

        /// <summary>
        /// CONNECT has no payload. The state machine in HandleSocketResponse reacts to it on the
        /// next tick, while the user id pairing is sent at once from this callback.
        /// </summary>
        private void OnServerConnect(Socket socket, Packet packet, params object[] args)
        {
            Debug.Log("start connected");
            SocketResponse response = new SocketResponse();
            response.eventType = SocketEvetns.CONNECT;
            socketResponse.Add(response);

            connect_send_userid_emit();
        }

        private void OnServerDisconnect(Socket socket, Packet packet, params object[] args)
        {
            SocketResponse response = new SocketResponse();
            response.eventType = SocketEvetns.DISCONNECT;
            socketResponse.Add(response);
        }

        private void OnError(Socket socket, Packet packet, params object[] args)
        {
            // Errors are acted on only while the first connection is being made, when a rebuild is
            // scheduled after GameConstant.RECONNECT_DELAY. Errors in other states are ignored,
            // and disconnect recovery goes through WaitForReconnect.
            if (GetSocketState() == SocketState.Connecting)
            {
                Invoke(nameof(ReConnect), GameConstant.RECONNECT_DELAY);
            }
        }
        private void OnReconnect(Socket socket, Packet packet, params object[] args)
        {
            connect_send_userid_emit();
        }

        private void OnReconnecting(Socket socket, Packet packet, params object[] args)
        {

        }

        private void OnReconnectAttempt(Socket socket, Packet packet, params object[] args)
        {
            SocketResponse response = new SocketResponse();
            response.eventType = SocketEvetns.RECONNECT_ATTEMPT;
            socketResponse.Add(response);
        }

        private void OnReconnectFailed(Socket socket, Packet packet, params object[] args)
        {

        }

        private void SendJoiningRequest()
        {
            JoiningRequestData requestData = new JoiningRequestData();
            requestData.userId = GlobalGameManager.instance.GetPlayerPersonalDetails().userId;
            // A null roomId or entryAmount becomes "", so the serialized request never carries
            // null for these fields. tournamentId simply repeats roomId.
            requestData.roomId = GlobalGameManager.instance.GetMatchDetails().roomId ?? "";
            // Numbers are turned into strings by appending "". For example, 4 players goes out as
            // "4".
            requestData.players = GlobalGameManager.instance.GetMatchDetails().numberOfPlayers + "";
            requestData.playerType = PLAYER_TYPE;
            requestData.tournamentId = requestData.roomId;
            requestData.currentRound = GlobalGameManager.instance.GetMatchDetails().currentTournamentRound + "";
            requestData.remainingTable = GlobalGameManager.instance.GetMatchDetails().remainingTime;

            if (GlobalGameManager.instance.GetMatchDetails().isQuickMode)
            {
                requestData.gameMode = "Quick";
            }
            else
            {
                requestData.gameMode = "Classic";
            }
            requestData.isFree = "No";

            // Red is the default, so BoardColors.RED and any value not listed below are both sent
            // as "Red".
            requestData.color = "Red";
            switch (GlobalGameManager.instance.GetMatchDetails().userChoosenColor)
            {
                case BoardColors.BLUE:
                    requestData.color = "Blue";
                    break;
                case BoardColors.GREEN:
                    requestData.color = "Green";
                    break;
                case BoardColors.YELLOW:
                    requestData.color = "Yellow";
                    break;
            }
            requestData.type = PLAYER_TYPE;
            requestData.value = GlobalGameManager.instance.GetMatchDetails().entryAmount ?? "";

            // The request is serialized with LitJson and decoded back into an object, because the
            // socket emit is given decoded JSON. The text form is kept only for logging.
            string packetDataAsString = LitJson.JsonMapper.ToJson(requestData);
            object jsonData = Json.Decode(packetDataAsString);


            SocketRequest request = new SocketRequest();
            // The same payload goes to a different server event depending on whether this is a
            // tournament or a normal room.
            if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.TOURNAMENT)
            {
                request.emitEvent = "joinTournament";
            }
            else
            {
                request.emitEvent = "joinRoom";
            }
            request.plainDataToBeSend = null;
            request.jsonDataToBeSend = jsonData;
            request.requestDataStructure = packetDataAsString;

            socketRequest.Add(request);

        }

        public void approveJoinRequest_emit( apporuve_Join_data join_Request)
        {

            // tableIdTOJoin must parse as an integer, because the log line converts it with
            // Convert.ToInt32 before anything is sent.
            Debug.Log("send SocketRequest to Join apporuble " + Convert.ToInt32(join_Request.tableIdTOJoin) + " socket id = " + join_Request.senderSocketId);
            string packetDataAsString = LitJson.JsonMapper.ToJson(join_Request);
            object jsonData = Json.Decode(packetDataAsString);


            // Sent at once instead of queued, so it can go out before requests still waiting in
            // the list.
            socketManager.Socket.Emit("approveJoinRequest", jsonData);
        }
        public void connect_send_userid_emit ()
        {
            connect_userdata send_con_Data = new connect_userdata();
            send_con_Data.userId = GlobalGameManager.instance.GetPlayerPersonalDetails().userId;
            // This reads the live socket, so it needs a socketManager. It runs on connect, on
            // reconnect and before every queued JSON request.
            send_con_Data.socketId = socketManager.Socket.Id;



            Debug.Log("send SocketRequest to Join apporuble" );
            string packetDataAsString = LitJson.JsonMapper.ToJson(send_con_Data);
            object jsonData = Json.Decode(packetDataAsString);


            socketManager.Socket.Emit("connnectsenduserid", jsonData);
        }

        public void SendDiceRequest(DiceNumber numberToGenerate)
        {
            DiceRequest requestData = new DiceRequest();
            requestData.isTest = "Yes";
            // The enum value is zero-based, so adding 1 gives the face value. For example, the
            // first DiceNumber member (0) is sent as diceNumber 1. isTest is always "Yes", so the
            // server is always given the number to roll.
            requestData.diceNumber = (int)numberToGenerate + 1;
            requestData.userId = GlobalGameManager.instance.GetPlayerPersonalDetails().userId;
            requestData.tableId = TABLE_ID;
            requestData.playerType = PLAYER_TYPE;

            string packetDataAsString = LitJson.JsonMapper.ToJson(requestData);
            object jsonData = Json.Decode(packetDataAsString);


            SocketRequest request = new SocketRequest();
            request.emitEvent = "diceRoll";
            request.plainDataToBeSend = null;
            request.jsonDataToBeSend = jsonData;
            request.requestDataStructure = packetDataAsString;

            socketRequest.Add(request);
        }




        public void Send_joinRequiest_to_join(sendjoinRequest_data sendjoinRequest_Data)
        {

            Debug.Log("send SocketRequest to Join apporuble" );
            string packetDataAsString = LitJson.JsonMapper.ToJson(sendjoinRequest_Data);
            object jsonData = Json.Decode(packetDataAsString);


            // Emitted directly, skipping the queue, like the join approval.
            socketManager.Socket.Emit("sendJoinRequest", jsonData);
        }



        public void SendTokenMoveEvent(string tokenStatus, int tokenIndex)
        {
            TokenMoveRequest requestData = new TokenMoveRequest();
            requestData.status = tokenStatus;
            requestData.tokenIndex = tokenIndex;
            requestData.userId = GlobalGameManager.instance.GetPlayerPersonalDetails().userId;
            requestData.tableId = TABLE_ID;
            requestData.playerType = PLAYER_TYPE;

            string packetDataAsString = LitJson.JsonMapper.ToJson(requestData);
            object jsonData = Json.Decode(packetDataAsString);


            SocketRequest request = new SocketRequest();
            request.emitEvent = "moveToken";
            request.plainDataToBeSend = null;
            request.jsonDataToBeSend = jsonData;
            request.requestDataStructure = packetDataAsString;

            socketRequest.Add(request);
        }

        public void LeaveTable()
        {
            SocketRequest request = new SocketRequest();
            request.emitEvent = "leftFromTable";
            // A non-null plain payload of "" makes SendSocketRequest take the plain branch and
            // emit leftFromTable with an empty string.
            request.plainDataToBeSend = "";
            request.jsonDataToBeSend = null;
            request.requestDataStructure = "";

            socketRequest.Add(request);
        }

        public void SendMessage(string receiverId, string title, string desc)
        {
            SendMessageData requestData = new SendMessageData();
            requestData.from = GlobalGameManager.instance.GetPlayerPersonalDetails().userId;
            requestData.to = receiverId;
            requestData.title = title;
            requestData.desc = desc;
            requestData.tableId = TABLE_ID;
            requestData.userId = GlobalGameManager.instance.GetPlayerPersonalDetails().userId;
            requestData.playerType = PLAYER_TYPE;

            string packetDataAsString = LitJson.JsonMapper.ToJson(requestData);
            // The message is shown locally as soon as this is called, before the request waits up
            // to one tick in the queue to be sent.
            InGameManager.instance.ShowMessageAndChat(GlobalGameManager.instance.GetPlayerPersonalDetails().userId, receiverId, title, desc);
            object jsonData = Json.Decode(packetDataAsString);


            SocketRequest request = new SocketRequest();
            request.emitEvent = "sendMessage";
            request.plainDataToBeSend = null;
            request.jsonDataToBeSend = jsonData;
            request.requestDataStructure = packetDataAsString;

            socketRequest.Add(request);
        }

        public void SendCreateRoomRequest()
        {
            RoomCreateRequestData requestData = new RoomCreateRequestData();
            requestData.players = GlobalGameManager.instance.GetMatchDetails().numberOfPlayers + "";
            requestData.playerType = PLAYER_TYPE;

            if (GlobalGameManager.instance.GetMatchDetails().isQuickMode)
            {
                requestData.gameMode = "Quick";
            }
            else
            {
                requestData.gameMode = "Classic";
            }
            requestData.isFree = "No";

            requestData.betValue = GlobalGameManager.instance.GetMatchDetails().entryAmount ?? "";
            // roomId is not given a "" default here, unlike entryAmount and the join requests, so
            // a null roomId is serialised as it is.
            requestData.roomId = GlobalGameManager.instance.GetMatchDetails().roomId;

            string packetDataAsString = LitJson.JsonMapper.ToJson(requestData);
            object jsonData = Json.Decode(packetDataAsString);


            SocketRequest request = new SocketRequest();
            request.emitEvent = "createPrivateRoom";
            request.plainDataToBeSend = null;
            request.jsonDataToBeSend = jsonData;
            request.requestDataStructure = packetDataAsString;

            socketRequest.Add(request);
        }

        public void GetRoomDetails(string roomId)
        {
            // The id is inserted straight into the JSON text, so it must not contain quote
            // characters or the decode will fail.
            string packetDataAsString = "{\"tableId\":\"" + roomId + "\"}";
            object jsonData = Json.Decode(packetDataAsString);


            SocketRequest request = new SocketRequest();
            request.emitEvent = "getPrivateRoomDetails";
            request.plainDataToBeSend = null;
            request.jsonDataToBeSend = jsonData;
            request.requestDataStructure = packetDataAsString;

            socketRequest.Add(request);
        }

        public void SendPrivateRoomJoiningRequst(string tableId)
        {
            PrivateRoomJoinRequest requestData = new PrivateRoomJoinRequest();
            requestData.userId = GlobalGameManager.instance.GetPlayerPersonalDetails().userId;
            // Built like SendJoiningRequest, with the same color default and "" for null values,
            // plus the chosen tableId, and sent as joinPrivateRoom.
            requestData.roomId = GlobalGameManager.instance.GetMatchDetails().roomId ?? "";
            requestData.players = GlobalGameManager.instance.GetMatchDetails().numberOfPlayers + "";
            requestData.tableId = tableId;
            requestData.playerType = PLAYER_TYPE;
           

            if (GlobalGameManager.instance.GetMatchDetails().isQuickMode)
            {
                requestData.gameMode = "Quick";
            }
            else
            {
                requestData.gameMode = "Classic";
            }
            requestData.isFree = "No";
            requestData.color = "Red";
            switch (GlobalGameManager.instance.GetMatchDetails().userChoosenColor)
            {
                case BoardColors.BLUE:
                    requestData.color = "Blue";
                    break;
                case BoardColors.GREEN:
                    requestData.color = "Green";
                    break;
                case BoardColors.YELLOW:
                    requestData.color = "Yellow";
                    break;
            }
            requestData.type = PLAYER_TYPE;
            requestData.value = GlobalGameManager.instance.GetMatchDetails().entryAmount ?? "";
            
            string packetDataAsString = LitJson.JsonMapper.ToJson(requestData);
            object jsonData = Json.Decode(packetDataAsString);


            SocketRequest request = new SocketRequest();
            request.emitEvent = "joinPrivateRoom";
            request.plainDataToBeSend = null;
            request.jsonDataToBeSend = jsonData;
            request.requestDataStructure = packetDataAsString;

            socketRequest.Add(request);
        }

        private void Update()
        {
            // Pressing O starts the reconnect procedure by hand, the same way a disconnect event
            // does.
            if (Input.GetKeyDown(KeyCode.O))
            {
                StartReconnectProcedure();
            }
        }

        private void StartReconnectProcedure()
        {
            // The flag allows only one reconnect coroutine at a time. It is cleared when the loop
            // ends, whether the loop succeeded or failed.
            if (isPreocedureRunning)
            {
                return;
            }
            StartCoroutine(WaitForReconnect());
        }

        /// <summary>
        /// Set for the whole run of WaitForReconnect, including the one-second waits.
        /// </summary>
        private bool isPreocedureRunning = false;

        private IEnumerator WaitForReconnect()
        {
            isPreocedureRunning = true;
            SetSocketState(SocketState.ReConnecting);
            // The reference is cleared before ReConnect, so ReConnect does not close the old
            // manager and simply builds a new one.
            socketManager = null;
            ReConnect();
            int counter = 0;
            int maxCount = 30;
            int reInitialisationCount = 3;
            // The loop checks once a second for up to 30 seconds. While the socket is still
            // closed, it rebuilds on ticks where counter is 0, 3, 6 and so on up to 27, which is
            // about every 3 seconds. Once the socket is open, counter is set to 30 and then raised
            // to 31, which ends the loop.
            while (counter < maxCount)
            {
                yield return new WaitForSeconds(1);
                if (socketManager.Socket.IsOpen)
                {
                    counter = maxCount;
                }
                else if (counter % reInitialisationCount == 0)
                {
                    ReConnect();
                }
                counter++;
            }

            // On failure, the user can retry, which starts a new loop, or cancel, which returns to
            // the Ludo menu. isPreocedureRunning is cleared straight after the prompt appears, not
            // when it is answered.
            if (!socketManager.Socket.IsOpen)
            {
                InGameUiManager.instance.DestroyOldScreen(InGameScreens.SocketMessage);
                InGameUiManager.instance.ShowMessage("ReConnect Attempt failed, please check your network connection", () =>
                {
                    StartCoroutine(WaitForReconnect());
                }, () =>
                {
                    InGameManager.instance.LoadMainMenu(MainMenuScreens.LudoMenu);
                }, "Retry", "Cancel");
            }

            isPreocedureRunning = false;
        }

        private void RequestForMatchStatus()
        {
            // The resulting userReconnect reply comes back as ON_RECONNECTED and is read in
            // HandleSocketResponse.
            ReconnectData requestData = new ReconnectData();
            requestData.userId = GlobalGameManager.instance.GetPlayerPersonalDetails().userId;
            requestData.tableId = TABLE_ID;
            requestData.playerType = PLAYER_TYPE;

            string packetDataAsString = LitJson.JsonMapper.ToJson(requestData);
            object jsonData = Json.Decode(packetDataAsString);

            SocketRequest request = new SocketRequest();
            request.emitEvent = "userReconnect";
            request.plainDataToBeSend = null;
            request.jsonDataToBeSend = jsonData;
            request.requestDataStructure = packetDataAsString;

            socketRequest.Add(request);
        }

        /// <summary>
        /// Runs for the lifetime of the object. Outside Game_Running it skips each check, and
        /// during a match it closes the socket when WebServices reports no internet.
        /// </summary>
        private IEnumerator WaitAndCheckInternetConnection()
        {
            while (true)
            {
                yield return new WaitForSeconds(GameConstant.NETWORK_CHECK_DELAY);
                if (GetSocketState() != SocketState.Game_Running)
                {
                    continue;
                }
                if (!WebServices.instance.IsInternetAvailable())
                {
                    if (socketManager != null)
                    {
                        socketManager.Close();
                    }
                }
            }
        }

        public void OnResumeGame()
        {
            InGameUiManager.instance.ShowScreen(InGameScreens.LoadingScreen, null);
            StartCoroutine(WaitAndShowLoadingScreen());
        }

        private IEnumerator WaitAndShowLoadingScreen()
        {
            // The loading screen stays up for 5 seconds if a match was running and 3 seconds
            // otherwise, giving the socket time to recover after a resume.
            if (GetSocketState() == SocketState.Game_Running)
            {
                yield return new WaitForSeconds(5);
            }
            else
            {
                yield return new WaitForSeconds(3);
            }
            InGameUiManager.instance.DestroyOldScreen(InGameScreens.LoadingScreen);
        }

        public SocketState GetSocketState()
        {
            return socketState;
        }

        public void SetSocketState(SocketState state)
        {
            socketState = state;
        }

        /// <summary>
        /// Besides closing an open socket, this clears both queues and stops both timers, so
        /// Connect must be called again before any traffic flows. The state ends as NULL.
        /// </summary>
        public void ResetConnection()
        {
            if (socketManager != null && socketManager.Socket.IsOpen)
            {
                socketManager.Close();
            }

            socketRequest.Clear();
            socketResponse.Clear();

            if (IsInvoking(nameof(HandleSocketResponse)))
            {
                CancelInvoke(nameof(HandleSocketResponse));
            }

            if (IsInvoking(nameof(SendSocketRequest)))
            {
                CancelInvoke(nameof(SendSocketRequest));
            }

            SetSocketState(SocketState.NULL);
        }

        /// <summary>
        /// The same teardown as ResetConnection, but the state ends as ReConnecting. A later
        /// CONNECT then asks for the match status instead of joining a new match.
        /// </summary>
        public void ResetConnection_pending()
        {
            if (socketManager != null && socketManager.Socket.IsOpen)
            {
                socketManager.Close();
            }

            socketRequest.Clear();
            socketResponse.Clear();

            if (IsInvoking(nameof(HandleSocketResponse)))
            {
                CancelInvoke(nameof(HandleSocketResponse));
            }

            if (IsInvoking(nameof(SendSocketRequest)))
            {
                CancelInvoke(nameof(SendSocketRequest));
            }

            SetSocketState(SocketState.ReConnecting);
        }

        public void SetTableId(string tableId)
        {
            // The id is stored both here and in the shared match details, so GlobalGameManager
            // keeps the table for resuming later.
            TABLE_ID = tableId;
            GlobalGameManager.instance.GetMatchDetails().tableId = tableId;
            GameMode gameMode = GlobalGameManager.instance.GetMatchDetails().gameMode;
            Debug.LogError("TABLE_ID:  " + TABLE_ID);
            // An empty or null id, or the NONE game mode, is still stored, but listeners are not
            // notified.
            if (!string.IsNullOrEmpty(tableId))
            {
                if (gameMode != GameMode.NONE)
                {
                    OnTableIDFOundEvent?.Invoke(TABLE_ID);

                }
            }


        }
    }
}
