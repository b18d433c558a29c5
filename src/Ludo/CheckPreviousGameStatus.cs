/*
 * Checks on the main menu whether the player left an unfinished match, and reports online player
 * counts. Start reads the remembered tableId and entry amount from the match details, then Connect
 * opens a Socket.IO connection with its handlers registered before Open. On connect, it asks the
 * server to reconnect the user to that table and always requests the online count. A "Reconnect
 * Success" reply deducts the entry fee from the shown coins and asks the player whether to resume.
 * Any other reply, or a No answer, clears the remembered table and destroys this object.
 */
using System.Collections;
using BestHTTP.SocketIO;
using BestHTTP.JSON;

using BestHTTP.SocketIO.Events;
using System;
using System.Globalization;
using LitJson;
using UnityEngine;

namespace Ludo
{
    public class CheckPreviousGameStatus : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so it is null once the object is gone.
        /// </summary>
        public static CheckPreviousGameStatus instance;

        BestHTTP.SocketIO.SocketManager socketManager;
        private string tableId = "";

        private bool isIgnorePreviousGame;

        private float lastMatchCoins;
        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            tableId = GlobalGameManager.instance.GetMatchDetails().tableId;
            // An empty tableId means there is no match to resume, so the reconnect request is
            // skipped. Otherwise entryAmount must parse as a float, or Start throws before Connect
            // runs.
            if (tableId.Length > 0)
            {
                isIgnorePreviousGame = false;
                lastMatchCoins = float.Parse(GlobalGameManager.instance.GetMatchDetails().entryAmount, CultureInfo.InvariantCulture);
            }
            else
            {
                isIgnorePreviousGame = true;
                GlobalGameManager.isPreviousMatchTableFound = false;
            }
            Connect();
        }

        private void OnDestroy()
        {
            instance = null;
            if (socketManager != null)
            {
                socketManager.Close();
            }
        }

        void Connect()
        {
            socketManager = null;
            socketManager = new SocketManager(new Uri("https://game-server.example/socket.io/"));
            socketManager.Socket.On(SocketIOEventTypes.Connect, OnServerConnect);
            socketManager.Socket.On("userReconnectMsg", OnReconnected);
            socketManager.Socket.On("onlinePlayerCount", OnPlayerCount);

            socketManager.Open();
        }


        #region SocketEvent

        void OnServerConnect(Socket socket, Packet packet, params object[] args)
        {
            if (!isIgnorePreviousGame && GlobalGameManager.instance.GetPlayerPersonalDetails().userId != "")
            {
                var data = new ReconnectData { userId = GlobalGameManager.instance.GetPlayerPersonalDetails().userId ?? "", tableId = tableId, playerType = "Real" };
                // The object is turned into JSON with LitJson and decoded back by BestHTTP's Json,
                // so Emit receives plain dictionaries rather than the ReconnectData instance.
                object dictonaryData = Json.Decode(JsonMapper.ToJson(data));

                socketManager.Socket.Emit("userReconnect", dictonaryData);
            }

            socketManager.Socket.Emit("onlinePlayerCount", "");
        }

        void OnPlayerCount(Socket socket, Packet packet, params object[] args)
        {
            // args is serialized again so LitJson can index it. The first argument must carry
            // integer "online" and "private" fields, or int.Parse throws.
            JsonData playerData = JsonMapper.ToObject(JsonMapper.ToJson(args));
            GlobalGameManager.instance.ONLINE_PLAYERS = int.Parse(playerData[0]["online"].ToString());
            GlobalGameManager.instance.PRIVATE_TABLE_ONLINE_PLAYERS = int.Parse(playerData[0]["private"].ToString());
        }

        void OnReconnected(Socket socket, Packet packet, params object[] args)
        {
            // Matches the phrase anywhere in the serialized arguments rather than in a specific
            // field.
            if (JsonMapper.ToJson(args).Contains("Reconnect Success"))
            {
                OnPreviousMatchDataFound();
            }
            else
            {
                // Unity's overloaded equality makes this false once the component has been
                // destroyed, so a late reply does nothing.
                if (this != null)
                {
                    GlobalGameManager.instance.GetMatchDetails().tableId = "";
                    DistroyObject();
                }
            }

        }

        #endregion SocketEvent

        #region PreviousMatchData
        public void OnPreviousMatchDataFound()
        {
            if (MainMenuController.instance != null)
            {
                // Deducts the remembered entry fee and truncates the result. Coins "150" with
                // lastMatchCoins 20 gives "130", and 150.7 also gives "130".
                float coins = float.Parse(GlobalGameManager.instance.GetPlayerPersonalDetails().coins, CultureInfo.InvariantCulture);
                coins -= lastMatchCoins;
                GlobalGameManager.instance.GetPlayerPersonalDetails().coins = "" + (int)coins;
                MainMenuController.instance.UpdateAllTexts();
                // Yes loads the game scene with isPreviousMatchTableFound set. No leaves the table
                // and removes this object after a delay.
                MainMenuController.instance.ShowMessage("Previous match is not ended yet, do you wants to continue from last match?", () => { StartPreviousGame(); }, () => { StartCoroutine(WaitAndLeaveTable()); }, "Yes", "No");
            }

        }

        void StartPreviousGame()
        {
            GlobalGameManager.isPreviousMatchTableFound = true;
            MainMenuController.instance.LoadInGameScene();
        }

        void DistroyObject()
        {
            GlobalGameManager.isPreviousMatchTableFound = false;
            GlobalGameManager.instance.GetMatchDetails().tableId = "";
            if (socketManager != null)
            {
                socketManager.Close();
            }
            // Destruction waits 3 seconds. OnDestroy then clears instance and calls Close on
            // socketManager again if it is not null.
            Destroy(this.gameObject, 3);
        }

        IEnumerator WaitAndLeaveTable()
        {
            // The leave event is sent first, and the 3-second wait comes before DistroyObject
            // closes the socket.
            socketManager.Socket.Emit("leftFromTable", "");
            yield return new WaitForSeconds(3);
            DistroyObject();
        }
        #endregion PreviousMatchData
    }
}
