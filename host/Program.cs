// The start: `dotnet run --project host -- <scene>` builds the scene, starts the server stand-in when its
// port does not answer, runs the frame loop at the wall clock's pace and reads commands from standard input.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace GamesHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: host <scene>   (scenes: " + string.Join(", ", Scenes.Names) + ")");
                return 2;
            }
            ServerStandIn.EnsureRunning();
            var session = new Session(args[0], Console.Out);
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            while (!session.Ended && !Application.quitRequested)
            {
                if (lines.TryTake(out string line, 15)) session.Execute(line);
                else if (lines.IsCompleted) break;
                else EngineLoop.Step(Time.realtimeSinceStartup - Time.unscaledTime);
            }
            session.Quit();
            return 0;
        }
    }
}
