/*
 * Checks on main-menu start whether a table id is saved. If none is saved, the object destroys
 * itself. Otherwise it opens a Socket.IO connection and, on connect, emits "userReconnect" with
 * the user id and table id. A "userReconnectMsg" reply containing "Reconnect Success" restores the
 * saved room data and shows the running-game indicator. Any other reply clears the saved table id.
 * In both cases the socket is closed and the object destroyed.
 */
using BestHTTP.JSON;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using LitJson;
using System;
using UnityEngine;
using static SocketController;
public class CheckPreviousGameStatus : MonoBehaviour
{


    SocketManager socketManager = null;
    string tableId = "";
    private void Connect()
    {
        socketManager = null;
        SocketOptions options = new SocketOptions();
        Uri socketUri = new Uri("https://node.cardgame.example/socket.io/");
        socketManager = new SocketManager(socketUri, options);
        // The handlers are registered before Open, so the connect event cannot arrive before its
        // handler.
        socketManager.Socket.On(SocketIOEventTypes.Connect, OnServerConnect);
        socketManager.Socket.On("userReconnectMsg", OnReconnected);
        socketManager.Open();
      
    }

    public void OnPreviousMatchDataFound()
    {
        // An empty saved string skips the restore, but the socket is still closed and the object
        // destroyed.
        string previousMatchDetails = PlayerPrefsData.GetString(PrefsKey.PreviousMatchDetails);
        if (previousMatchDetails.Length > 0)
        {
            RoomData parsedData = JsonUtility.FromJson<RoomData>(previousMatchDetails);
            if(parsedData == null)
            {
                Debug.LogError("Null Reference exception got null object while parsing previous match data.");
            }
            else
            {
                MainMenuController.instance.ToggleRuningGame(true,parsedData.gameType.ToString());
                GlobalGameManager.instance.SetRoomData(parsedData);
                GlobalGameManager.instance.TogglePreviousMatchStatus(true);
            }
        }
        socketManager.Close();
        // The object is destroyed after a 3-second delay rather than at once.
        Destroy(this.gameObject, 3);
    }

    private void OnReconnected(Socket socket, Packet packet, params object[] args)
    {
        // The whole argument array is serialised and searched as text for the success phrase.
        if (JsonMapper.ToJson(args).Contains("Reconnect Success"))
        {
            OnPreviousMatchDataFound();
            return;
        }

        // This uses Unity's overloaded equality, which is false once this component is destroyed,
        // so a late reply does nothing.
        if (this != null)
        {
            PlayerPrefsData.SaveData(PrefsKey.TableId, "");
            socketManager.Close();
            Destroy(this.gameObject);
        }
        
    }

    private void OnServerConnect(Socket socket, Packet packet, params object[] args)
    {
        ReconnectData reconnectData = new ReconnectData();
        reconnectData.userId = GlobalGameManager.USER_ID + "";
        reconnectData.tableId = PlayerPrefsData.GetString(PrefsKey.TableId);
        // The data is serialised with LitJson and decoded with BestHTTP into an object tree, so
        // Emit sends a JSON object and not a quoted string.
        object data = Json.Decode(JsonMapper.ToJson(reconnectData));
        Debug.LogError("Sending Reconnect request on main menu ");
        socketManager.Socket.Emit("userReconnect", new object[] { data });

    }

    void Start()
    {
       // The indicator and the previous-match flag are cleared first, so they are only set again
       // by a successful reconnect.
       MainMenuController.instance.ToggleRuningGame(false, "Game");
        tableId = PlayerPrefsData.GetString(PrefsKey.TableId);
        GlobalGameManager.instance.TogglePreviousMatchStatus(false);
        if (tableId.Length > 0)
        {
            Debug.Log("Previous table found");
            Connect();
        }
        else
        {
            Debug.Log("Previous table not found.");
            Destroy(this.gameObject);
        }
    }
}
