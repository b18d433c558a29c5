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

        /// <summary>Each line the server stand-in started here writes to its log (an SMS it "sends", for one).</summary>
        public static event Action<string> OutputLine;

        /// <summary>stubs/server above the program, else beside the hosts file (GAMES_HOSTS may name a file elsewhere).</summary>
        static string ServerDir()
        {
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "stubs", "server"))) return Path.Combine(d.FullName, "stubs", "server");
            return Path.Combine(Path.GetDirectoryName(HostMap.FilePath), "server");
        }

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

        public static void EnsureRunning()
        {
            int[] ports = Ports();
            if (ports.Length == 0 || ports.All(Answers)) return;
            server = Process.Start(new ProcessStartInfo("node", "\"" + ServerDir() + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            server.OutputDataReceived += (s, e) => { if (Environment.GetEnvironmentVariable("GAMES_SERVER_LOG") == "1" && e.Data != null) Console.Error.WriteLine("[server] " + e.Data); };
            server.OutputDataReceived += (s, e) => { if (e.Data != null) OutputLine?.Invoke(e.Data); };
            server.BeginOutputReadLine();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { server.Kill(true); } catch (InvalidOperationException) { } };
            for (int i = 0; i < 100 && !ports.All(Answers); i++) Thread.Sleep(100);
        }
    }
}
