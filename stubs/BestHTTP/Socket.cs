// Stand-in for BestHTTP's Socket.IO socket (BestHTTP.SocketIO.Socket, Packet, Error, the event and error enums,
// BestHTTP.SocketIO.Events.SocketIOCallback): handlers run on the frame loop's thread with the event's
// arguments decoded as BestHTTP.JSON.Json.Decode gives them, in the order they came; emitted arguments go out as their Json.Encode text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using BestHTTP.JSON;
using BestHTTP.SocketIO.Events;
using SocketIOClient.Transport;
using SocketIOClient.Transport.WebSockets;
using UnityEngine;

namespace BestHTTP.SocketIO.Events
{
    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);
}

namespace BestHTTP.SocketIO
{
    public enum SocketIOEventTypes { Connect, Disconnect, Error }

    public enum SocketIOErrors { Internal, User }

    public class Error
    {
        public SocketIOErrors Code { get; }
        public string Message { get; }
        public Error(SocketIOErrors code, string message) { Code = code; Message = message; }
        public override string ToString() { return Code + ": " + Message; }
    }

    /// <summary>The received packet; ToString gives its JSON payload, ["event", args...].</summary>
    public class Packet
    {
        readonly string payload;
        internal Packet(string payload) { this.payload = payload; }
        public override string ToString() { return payload; }
    }

    public class Socket
    {
        readonly SocketIOClient.SocketIO client;
        readonly SocketManager manager;
        readonly Dictionary<string, List<SocketIOCallback>> handlers = new Dictionary<string, List<SocketIOCallback>>();
        readonly List<KeyValuePair<string, object[]>> offline = new List<KeyValuePair<string, object[]>>();
        readonly object gate = new object();
        Task sending = Task.CompletedTask;
        volatile bool open;

        internal Socket(SocketIOClient.SocketIO client, SocketManager manager)
        {
            this.client = client;
            this.manager = manager;
            client.OnConnected += (s, e) =>
            {
                lock (gate)
                {
                    open = true;
                    foreach (var p in offline) Send(p.Key, p.Value);
                    offline.Clear();
                }
                Raise("connect");
            };
            client.OnDisconnected += (s, reason) =>
            {
                open = false;
                Raise("disconnect");
            };
            client.OnError += (s, message) => Raise("error", new Error(SocketIOErrors.Internal, message));
            client.OnReconnectAttempt += (s, n) =>
            {
                Raise("reconnect_attempt");
                Raise("reconnecting");
            };
            client.OnReconnected += (s, n) => Raise("reconnect");
            client.OnReconnectFailed += (s, e) => Raise("reconnect_failed");
            // Events are read from the websocket's text frames, in the order they came: SocketIOClient 3.1.2 hands each
            // event to its OnAny handlers through Task.Run, which can swap events that come close together.
            Func<IClientWebSocket> provider = client.ClientWebSocketProvider;
            client.ClientWebSocketProvider = () => new OrderedWebSocket(provider(), OnFrame);
        }

        // A socket.io event of the root namespace: "42" (engine.io message, socket.io event), then the JSON array.
        void OnFrame(string frame)
        {
            int start = frame.IndexOf('[');
            if (!frame.StartsWith("42") || start < 0) return;
            if (Json.Decode(frame.Substring(start)) is List<object> list && list.Count > 0 && list[0] is string name)
            {
                Raise(name, list.Skip(1).ToArray());
            }
        }

        public string Id { get { return client.Id; } }
        public bool IsOpen { get { return open; } }

        public void On(SocketIOEventTypes type, SocketIOCallback callback) { On(type.ToString().ToLowerInvariant(), callback); }

        public void On(string eventName, SocketIOCallback callback)
        {
            if (!handlers.TryGetValue(eventName, out var list)) handlers[eventName] = list = new List<SocketIOCallback>();
            list.Add(callback);
        }

        /// <summary>Sends the event; each argument goes out as the JSON that Json.Encode makes of it (a string stays a string).
        /// Before the connection is up, events wait and go out once it is.</summary>
        public void Emit(string eventName, params object[] args)
        {
            object[] data = (args ?? new object[] { null }).Select(a =>
            {
                using (var doc = JsonDocument.Parse(Json.Encode(a))) return (object)doc.RootElement.Clone();
            }).ToArray();
            lock (gate)
            {
                if (open) Send(eventName, data);
                else offline.Add(new KeyValuePair<string, object[]>(eventName, data));
            }
        }

        public void Disconnect() { manager.Close(); }

        void Send(string eventName, object[] data)
        {
            sending = sending.ContinueWith(t => client.EmitAsync(eventName, data)).Unwrap();
        }

        // Runs the handlers on the frame loop; an exception in one is logged and reported to the error handlers.
        internal void Raise(string eventName, params object[] args)
        {
            EngineLoop.Post(() =>
            {
                if (!handlers.TryGetValue(eventName, out var list)) return;
                var packet = new Packet(Json.Encode(new object[] { eventName }.Concat(args)));
                foreach (SocketIOCallback callback in list.ToArray())
                {
                    try
                    {
                        callback(this, packet, args);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        if (eventName != "error") Raise("error", new Error(SocketIOErrors.User, e.Message));
                    }
                }
            });
        }
    }

    /// <summary>SocketIOClient's websocket, passed through; each whole text frame is also handed to onText, in order.</summary>
    class OrderedWebSocket : IClientWebSocket, IDisposable
    {
        readonly IClientWebSocket inner;
        readonly Action<string> onText;
        readonly List<byte> text = new List<byte>();

        public OrderedWebSocket(IClientWebSocket inner, Action<string> onText)
        {
            this.inner = inner;
            this.onText = onText;
        }

        public WebSocketState State { get { return inner.State; } }
        public Task ConnectAsync(Uri uri, System.Threading.CancellationToken token) { return inner.ConnectAsync(uri, token); }
        public Task DisconnectAsync(System.Threading.CancellationToken token) { return inner.DisconnectAsync(token); }
        public Task SendAsync(byte[] bytes, TransportMessageType type, bool endOfMessage, System.Threading.CancellationToken token) { return inner.SendAsync(bytes, type, endOfMessage, token); }
        public void AddHeader(string key, string value) { inner.AddHeader(key, value); }
        public void SetProxy(System.Net.IWebProxy proxy) { inner.SetProxy(proxy); }
        public void Dispose() { (inner as IDisposable)?.Dispose(); }

        public async Task<WebSocketReceiveResult> ReceiveAsync(int bufferSize, System.Threading.CancellationToken token)
        {
            WebSocketReceiveResult result = await inner.ReceiveAsync(bufferSize, token).ConfigureAwait(false);
            if (result.MessageType == TransportMessageType.Text)
            {
                text.AddRange(result.Buffer.Take(result.Count));
                if (result.EndOfMessage)
                {
                    onText(System.Text.Encoding.UTF8.GetString(text.ToArray()));
                    text.Clear();
                }
            }
            return result;
        }
    }
}
