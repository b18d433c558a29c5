// Starts the game servers' stand-in (`node stubs/server`) when the ports of stubs/hosts.json do not answer.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GamesHost
{
    public static class ServerStandIn
    {
        static Process server;

        static int[] Ports()
        {
            string file = HostMap.FilePath;
            if (file == null) return new int[0];
            return JObject.Parse(File.ReadAllText(file)).Properties().Select(p => new Uri((string)p.Value).Port).Distinct().ToArray();
        }

        static bool Answers(int port)
        {
            try { using (var c = new TcpClient()) { c.Connect("127.0.0.1", port); return true; } }
            catch (SocketException) { return false; }
        }

        /// <summary>stubs/server in the first folder upward that has one (GAMES_HOSTS may name a hosts file elsewhere).</summary>
        static string ServerFolder()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (File.Exists(Path.Combine(d.FullName, "stubs", "server", "index.js"))) return Path.Combine(d.FullName, "stubs", "server");
            return Path.Combine(Path.GetDirectoryName(HostMap.FilePath), "server");
        }

        public static void EnsureRunning()
        {
            int[] ports = Ports();
            if (ports.Length == 0 || ports.All(Answers)) return;
            string dir = ServerFolder();
            server = Process.Start(new ProcessStartInfo("node", "\"" + dir + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            server.OutputDataReceived += (s, e) => { if (Environment.GetEnvironmentVariable("GAMES_SERVER_LOG") == "1" && e.Data != null) Console.Error.WriteLine("[server] " + e.Data); };
            server.BeginOutputReadLine();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { server.Kill(true); } catch (InvalidOperationException) { } };
            for (int i = 0; i < 100 && !ports.All(Answers); i++) Thread.Sleep(100);
        }
    }
}
