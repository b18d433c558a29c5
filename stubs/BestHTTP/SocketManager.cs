// Stand-in for BestHTTP's Socket.IO manager (BestHTTP.SocketIO.SocketManager, SocketOptions): one connection
// through SocketIOClient to the address given, rewritten by stubs/hosts.json, with its root Socket.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP.SocketIO
{
    public class SocketOptions
    {
        /// <summary>
        /// This stub's SocketOptions has only these four settings, whereas BestHTTP's also offers
        /// others, such as the transport choice and the number of reconnection attempts.
        /// </summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(20);
        public bool Reconnection { get; set; } = true;
        public TimeSpan ReconnectionDelayMax { get; set; } = TimeSpan.FromSeconds(5);
        public bool AutoConnect { get; set; } = true;
    }

    public class SocketManager
    {
        readonly SocketIOClient.SocketIO client;
        readonly CancellationTokenSource closing = new CancellationTokenSource();
        int opened;

        public Socket Socket { get; }

        internal bool Closed { get { return closing.IsCancellationRequested; } }

        public SocketManager(Uri uri) : this(uri, new SocketOptions()) { }

        public SocketManager(Uri uri, SocketOptions options)
        {
            // "https://host/socket.io/?a=b" becomes the origin, the engine path and the query.
            var target = new Uri(HostMap.Rewrite(uri.OriginalString));
            string path = target.AbsolutePath.TrimEnd('/');
            var io = new SocketIOClient.SocketIOOptions
            {
                Path = path.Length == 0 ? "/socket.io" : path,
                Query = target.Query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries)
                    .Select(p => p.Split('=', 2))
                    .Where(p => p[0] != "EIO" && p[0] != "transport")
                    .Select(p => new KeyValuePair<string, string>(Uri.UnescapeDataString(p[0]), p.Length > 1 ? Uri.UnescapeDataString(p[1]) : ""))
                    .ToList(),
                ConnectionTimeout = options.Timeout,
                Reconnection = options.Reconnection,
                ReconnectionDelayMax = (int)options.ReconnectionDelayMax.TotalMilliseconds,
                // A websocket from the start: with polling and its upgrade, events near the upgrade can arrive out of order.
                Transport = SocketIOClient.Transport.TransportProtocol.WebSocket,
            };
            client = new SocketIOClient.SocketIO(target.GetLeftPart(UriPartial.Authority), io);
            Socket = new Socket(client, this);
            if (options.AutoConnect)
            {
                Open();
            }
        }

        public void Open()
        {
            if (Interlocked.Exchange(ref opened, 1) == 1)
            {
                return;
            }
            Task.Run(async () =>
            {
                try
                {
                    await client.ConnectAsync(closing.Token);
                    if (Closed)
                    {
                        await client.DisconnectAsync();
                    }
                }
                catch (Exception e)
                {
                    if (!closing.IsCancellationRequested)
                    {
                        Socket.Raise("error", new Error(SocketIOErrors.Internal, e.Message));
                    }
                }
            });
        }

        public void Close()
        {
            if (closing.IsCancellationRequested)
            {
                return;
            }
            try
            {
                closing.Cancel();
            }
            catch (AggregateException)
            {
                // SocketIOClient's own callback on the token throws once its connect has finished.
            }
            client.DisconnectAsync().ContinueWith(t => client.Dispose());
        }
    }
}
