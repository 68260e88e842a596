// Test harness: the tests run the real classes through the stand-in engine, one at a time (the engine is static),
// against the server stand-in, which the fixture starts unless it already runs.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Games.Tests
{
    public sealed class ServerFixture : IDisposable
    {
        Process server;
        public static string RepoRoot => typeof(ServerFixture).Assembly.GetCustomAttributes<System.Reflection.AssemblyMetadataAttribute>().First(a => a.Key == "RepoRoot").Value;

        public ServerFixture()
        {
            Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1");
            if (PortOpen(3000)) return;
            server = Process.Start(new ProcessStartInfo("node", Path.Combine(RepoRoot, "stubs", "server", "server.js")) { UseShellExecute = false });
            var until = DateTime.Now.AddSeconds(15);
            while (!PortOpen(3014) && DateTime.Now < until) System.Threading.Thread.Sleep(100);
        }

        static bool PortOpen(int port)
        {
            try { using var c = new TcpClient(); c.Connect("127.0.0.1", port); return true; } catch { return false; }
        }

        public void Dispose() { if (server != null && !server.HasExited) server.Kill(); }
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture> { }

    // Base of every test class: a fresh engine and data folder per test.
    [Collection("server")]
    public abstract class EngineTest : IDisposable
    {
        protected EngineTest()
        {
            EngineHost.Reset();
            EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "games-tests-" + Guid.NewGuid().ToString("N"));
        }

        protected static bool RunUntil(Func<bool> done, float seconds = 10) => EngineHost.RunUntil(done, seconds);

        public void Dispose() => EngineHost.Reset();
    }
}
