// The program's start: plays the host's part that Unity plays for the game scripts. It builds the named scene
// (default "Main", the hub), runs frames at about 30 a second and takes typed commands on standard input.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = args.Length > 0 ? args[0] : "Main";
            Host.Start(scene);
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null) lines.Add(line);
                lines.Add("quit");
            }) { IsBackground = true }.Start();
            while (!EngineHost.QuitRequested)
            {
                if (lines.TryTake(out string line, 33))
                {
                    try { if (!Host.Command(line)) break; }
                    catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
                }
                else EngineHost.Frame();
            }
            Console.WriteLine("bye");
            return 0;
        }
    }
}
