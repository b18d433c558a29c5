/*
 * Keeps the Teen Patti Socket.IO connection alive across scene loads, pointing it at
 * GameConstants.teenpatti_socket_url. It routes each named server event to a handler on another
 * screen's singleton. Each handler looks up its Instance only when the event arrives, so that
 * screen must be loaded by then. SendData is the outgoing path.
 */
using SocketIO_tp;
using UnityEngine;

namespace tp
{
    /// <summary>
    /// Teen Patti's connection to its server: myIp is the REST base, and the SocketIOComponent beside
    /// it carries the events. Each event the server sends is named after the handler it reaches.
    /// </summary>
    public class TestSocketIO : MonoBehaviour
    {
        public static TestSocketIO Instance;
        public static string myIp = "http://cardgame.example:5000";
        public SocketIOComponent socket;

        /// <summary>
        /// Exposes the static myIp through an instance, for callers that hold
        /// TestSocketIO.Instance.
        /// </summary>
        public string getMyIp
        {
            get
            {
                return myIp;
            }
        }

        void Awake()
        {
            Instance = this;
            // Keeps the connection across scene changes; HomeScreenManager.ExitGame destroys this
            // object explicitly when the player leaves.
            DontDestroyOnLoad(gameObject);
            // The SocketIOComponent must be on the same GameObject, since the url and handlers
            // below are set on this reference.
            socket = GetComponent<SocketIOComponent>();
            socket.url = GameConstants.teenpatti_socket_url;
            // Most handlers get the whole JSONObject payload. OnDisconnectUserAgain, showErr and
            // SetActiveUsers get e.data.str instead, so the server must send those as a plain
            // string.
            socket.On("OnJoinUser", e => DataManager.Instance.OnJoinUser(e.data));
            socket.On("OnDisconnectUser", e => DataManager.Instance.OnDisconnectUser(e.data));
            socket.On("OnDisconnectUserAgain", e => DataManager.Instance.OnDisconnectUserAgain(e.data.str));
            socket.On("OnPrivateRoomCreate", e => PrivateTabel.Instance.OnPrivateRoomCreate(e.data));
            socket.On("OnPrivateTableJoin", e => PrivateTabel.Instance.OnPrivateTableJoin(e.data));
            socket.On("showErr", e => PrivateTabel.Instance.showErr(e.data.str));
            socket.On("ShuffelCardViaServer", e => CardShuffel.Instance.ShuffelCardViaServer(e.data));
            socket.On("SetActiveUsers", e => FacebookScript.Instance.SetActiveUsers(e.data.str));
            // SetBlind and SetChal ignore the payload and go to GameManager, while the round
            // events below go to GameManage.
            socket.On("SetBlind", e => GameManager.Instance.SetBlind());
            socket.On("SetChal", e => GameManager.Instance.SetChal());
            socket.On("OnRoundStart", e => GameManage.Instance.OnRoundStart(e.data));
            socket.On("OnSeen", e => GameManage.Instance.OnSeen(e.data));
            socket.On("OnTurn", e => GameManage.Instance.OnTurn(e.data));
            socket.On("OnMove", e => GameManage.Instance.OnMove(e.data));
            socket.On("OnSideShowRequest", e => GameManage.Instance.OnSideShowRequest(e.data));
            socket.On("OnSideShowResult", e => GameManage.Instance.OnSideShowResult(e.data));
            socket.On("OnWinner", e => GameManage.Instance.OnWinner(e.data));
            socket.On("OnChat", e => GameManage.Instance.OnChat(e.data));
        }

        /// <summary>
        /// Emits data under eventName through the socket component; extra is not sent.
        /// </summary>
        public void SendData(string eventName, JSONObject data, string extra)
        {
            socket.Emit(eventName, data);
        }
    }
}
