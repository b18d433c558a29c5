// Stand-in for the Teen Patti socket component (SocketIO_tp.SocketIOComponent, SocketIOEvent): connects through
// SocketIOClient to its url (rewritten by stubs/hosts.json) on Start, runs the handlers on the frame loop's
// thread, in the order they came, with the event's first argument as a JSONObject, and sends JSONObjects as JSON.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace SocketIO_tp
{
    public class SocketIOEvent
    {
        public string name;
        public JSONObject data;
        public SocketIOEvent(string name, JSONObject data) { this.name = name; this.data = data; }
        public override string ToString() { return name + " " + data; }
    }

    public class SocketIOComponent : MonoBehaviour
    {
        public static SocketIOComponent instance;

        /// <summary>The server, as ws://host:port/socket.io/?EIO=4&amp;transport=websocket or http(s)://host:port[/path].</summary>
        public string url;

        readonly Dictionary<string, List<Action<SocketIOEvent>>> handlers = new Dictionary<string, List<Action<SocketIOEvent>>>();
        readonly List<KeyValuePair<string, object[]>> offline = new List<KeyValuePair<string, object[]>>();
        readonly object gate = new object();
        SocketIOClient.SocketIO client;
        CancellationTokenSource closing;
        Task sending = Task.CompletedTask;
        volatile bool connected;

        public bool IsConnected { get { return connected; } }

        void Awake() { instance = this; }

        void Start()
        {
            if (!string.IsNullOrEmpty(url)) Connect();
        }

        void OnDestroy()
        {
            Close();
            if (instance == this) instance = null;
        }

        public void Connect()
        {
            if (client != null) return;
            string address = url.Contains("://") ? url : "http://" + url;
            if (address.StartsWith("ws", StringComparison.OrdinalIgnoreCase)) address = "http" + address.Substring(2);
            var target = new Uri(HostMap.Rewrite(address));
            string path = target.AbsolutePath.TrimEnd('/');
            // The url's EIO and transport parameters are dropped, so SocketIOClient picks its own
            // protocol version and transport instead of the ones the url names.
            var options = new SocketIOClient.SocketIOOptions
            {
                Path = path.Length == 0 ? "/socket.io" : path,
                Query = target.Query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries)
                    .Select(p => p.Split('=', 2))
                    .Where(p => p[0] != "EIO" && p[0] != "transport")
                    .Select(p => new KeyValuePair<string, string>(Uri.UnescapeDataString(p[0]), p.Length > 1 ? Uri.UnescapeDataString(p[1]) : ""))
                    .ToList(),
            };
            var io = client = new SocketIOClient.SocketIO(target.GetLeftPart(UriPartial.Authority), options);
            var cancel = closing = new CancellationTokenSource();
            io.OnConnected += (s, e) =>
            {
                lock (gate)
                {
                    connected = true;
                    foreach (var p in offline) Send(io, p.Key, p.Value);
                    offline.Clear();
                }
                Raise("open", null);
                Raise("connect", null);
            };
            io.OnDisconnected += (s, reason) =>
            {
                connected = false;
                Raise("close", null);
                Raise("disconnect", null);
            };
            io.OnError += (s, message) => Raise("error", JSONObject.StringValue(message));
            foreach (string ev in handlers.Keys) Listen(io, ev);
            Task.Run(async () =>
            {
                try
                {
                    await io.ConnectAsync(cancel.Token);
                }
                catch (Exception e)
                {
                    if (!cancel.IsCancellationRequested) Raise("error", JSONObject.StringValue(e.Message));
                }
            });
        }

        public void Close()
        {
            if (client == null) return;
            var io = client;
            client = null;
            connected = false;
            try
            {
                closing.Cancel();
            }
            catch (AggregateException)
            {
                // SocketIOClient's own callback on the token throws once its connect has finished.
            }
            io.DisconnectAsync().ContinueWith(t => io.Dispose());
        }

        public void On(string ev, Action<SocketIOEvent> callback)
        {
            if (!handlers.TryGetValue(ev, out var list))
            {
                handlers[ev] = list = new List<Action<SocketIOEvent>>();
                if (client != null) Listen(client, ev);
            }
            list.Add(callback);
        }

        static readonly string[] Own = { "open", "connect", "close", "disconnect", "error" };

        /// <summary>An async handler: SocketIOClient runs it as the packet is read (plain handlers go to the thread
        /// pool, out of order), so the events reach the loop in the order the server sent them.</summary>
        void Listen(SocketIOClient.SocketIO io, string ev)
        {
            if (Own.Contains(ev)) return;
            io.On(ev, response =>
            {
                var args = new JSONObject(response.ToString());
                Raise(ev, args.Count > 0 ? args[0] : null);
                return Task.CompletedTask;
            });
        }

        public void Emit(string ev) { Emit(ev, null); }

        /// <summary>Sends the event with the object as its one argument (none when null); before the connection
        /// is up, events wait and go out once it is.</summary>
        public void Emit(string ev, JSONObject data)
        {
            object[] args = new object[0];
            if (data != null)
            {
                using (var doc = JsonDocument.Parse(data.ToString())) args = new object[] { doc.RootElement.Clone() };
            }
            lock (gate)
            {
                if (connected && client != null) Send(client, ev, args);
                else offline.Add(new KeyValuePair<string, object[]>(ev, args));
            }
        }

        void Send(SocketIOClient.SocketIO io, string ev, object[] args)
        {
            sending = sending.ContinueWith(t => io.EmitAsync(ev, args)).Unwrap();
        }

        void Raise(string ev, JSONObject data)
        {
            EngineLoop.Post(() =>
            {
                if (this == null || !handlers.TryGetValue(ev, out var list)) return;
                var e = new SocketIOEvent(ev, data);
                foreach (Action<SocketIOEvent> callback in list.ToArray())
                {
                    try
                    {
                        callback(e);
                    }
                    catch (Exception ex)
                    {
                        Debug.LogException(ex);
                    }
                }
            });
        }
    }
}
