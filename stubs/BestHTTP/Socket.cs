// Stand-in for BestHTTP's Socket.IO socket (BestHTTP.SocketIO.Socket, Packet, Error, the event and error enums,
// BestHTTP.SocketIO.Events.SocketIOCallback): handlers run on the frame loop's thread, in the order the events came,
// with the event's arguments decoded as BestHTTP.JSON.Json.Decode gives them; emitted arguments go out as their
// Json.Encode text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using BestHTTP.JSON;
using BestHTTP.SocketIO.Events;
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
                    // A connection that comes up after its manager was closed is dropped, as BestHTTP drops it.
                    if (manager.Closed) return;
                    open = true;
                    foreach (var p in offline) Send(p.Key, p.Value);
                    offline.Clear();
                }
                Raise("connect");
            };
            client.OnDisconnected += (s, reason) =>
            {
                if (!open) return;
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
        }

        static readonly string[] Own = { "connect", "disconnect", "error", "reconnect", "reconnecting", "reconnect_attempt", "reconnect_failed" };

        public string Id { get { return client.Id; } }
        public bool IsOpen { get { return open; } }

        public void On(SocketIOEventTypes type, SocketIOCallback callback) { On(type.ToString().ToLowerInvariant(), callback); }

        public void On(string eventName, SocketIOCallback callback)
        {
            if (!handlers.TryGetValue(eventName, out var list))
            {
                handlers[eventName] = list = new List<SocketIOCallback>();
                // An async handler: SocketIOClient runs it as the packet is read (plain handlers go to the thread
                // pool, out of order), so the events reach the loop in the order the server sent them.
                if (!Own.Contains(eventName))
                    client.On(eventName, response =>
                    {
                        Raise(eventName, (Json.Decode(response.ToString()) as List<object> ?? new List<object>()).ToArray());
                        return Task.CompletedTask;
                    });
            }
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

        /// <summary>Closes the connection once the events emitted before are sent, as BestHTTP's packet queue does.</summary>
        public void Disconnect()
        {
            lock (gate) sending = sending.ContinueWith(t => manager.Close());
        }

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
}
