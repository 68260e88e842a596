// Stand-in for BestHTTP's socket.io 3/4 client manager (BestHTTP.SocketIO3.SocketManager): one connection to a
// socket.io server, carried by the SocketIOClient package. Events reach the game on the host thread.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PlatformSupport.Collections.ObjectModel;
using SocketIOClient;

namespace BestHTTP.SocketIO3
{
    public sealed class SocketOptions
    {
        public TimeSpan Timeout = TimeSpan.FromSeconds(20);
        public bool Reconnection = true;
        public bool AutoConnect = true;
        public TimeSpan ReconnectionDelayMax = TimeSpan.FromSeconds(5);
        public bool QueryParamsOnlyForHandshake;
        public ObservableDictionary<string, string> AdditionalQueryParams;
    }

    public sealed class SocketManager
    {
        public enum States { Initial, Opening, Open, Closed }

        public Socket Socket { get; }
        internal readonly SocketIO client;
        internal volatile bool closed;
        readonly object gate = new object();
        bool announced;
        volatile States attempt = States.Initial;
        // Packets emitted while the transport is not connected wait here and leave on connect, in order.
        readonly List<(string name, object[] data)> offline = new List<(string, object[])>();

        public SocketManager(Uri uri, SocketOptions options)
        {
            var mapped = new Uri(UnityEngine.EngineHost.MapUrl(uri.ToString()));
            var query = new NameValueCollection();
            if (options.AdditionalQueryParams != null)
                foreach (var pair in options.AdditionalQueryParams) query.Add(pair.Key, pair.Value);
            client = new SocketIO(new Uri(mapped.GetLeftPart(UriPartial.Authority)), new SocketIOOptions
            {
                Path = mapped.AbsolutePath,
                Query = query,
                ConnectionTimeout = options.Timeout,
                Reconnection = options.Reconnection,
                ReconnectionDelayMax = (int)options.ReconnectionDelayMax.TotalMilliseconds,
            }, null);
            Socket = new Socket(this);
            client.OnConnected += (s, e) => { Announce(); SendOffline(); };
            client.OnDisconnected += (s, reason) => { lock (gate) { announced = false; Post("disconnect", null); } };
            client.OnError += (s, message) => Post("error", JsonConvert.SerializeObject(new { message }));
            client.OnAny((name, ctx) =>
            {
                var args = Newtonsoft.Json.Linq.JArray.Parse(ctx.RawText);
                lock (gate) { Announce(); Post(name, args.Count > 1 ? args[1].ToString(Formatting.None) : null); }
                return Task.CompletedTask;
            });
            if (options.AutoConnect) Open();
        }

        // A server event can be handed over before the client's own connected event: connect is always posted first.
        void Announce()
        {
            lock (gate)
            {
                if (announced) return;
                announced = true;
                Post("connect", JsonConvert.SerializeObject(new { sid = client.Id }));
            }
        }

        internal void Send(string eventName, object[] data)
        {
            lock (offline)
            {
                if (!client.Connected) { offline.Add((eventName, data)); return; }
                Emit(eventName, data);
            }
        }

        void SendOffline()
        {
            lock (offline)
            {
                foreach (var packet in offline) Emit(packet.name, packet.data);
                offline.Clear();
            }
        }

        // Packets, and the disconnect of Close, leave one after another in the order they were given.
        Task sending = Task.CompletedTask;
        void Emit(string eventName, object[] data) => sending = sending.ContinueWith(_ => client.EmitAsync(eventName, data)).Unwrap();

        void Post(string eventName, string json) => UnityEngine.EngineHost.Post(() => { if (!closed) Socket.Dispatch(eventName, json); });

        // Opening from Open until the transport connects or gives up; Closed when not connected after that.
        public States State => closed ? States.Closed : client.Connected ? States.Open : attempt;

        public void Open()
        {
            attempt = States.Opening;
            Task.Run(async () =>
            {
                try { await client.ConnectAsync(); }
                catch (Exception e) { Post("error", JsonConvert.SerializeObject(new { message = e.Message })); }
                finally { attempt = States.Closed; }
            });
        }

        // Closing an open socket tells its listeners "disconnect", as the real client does; a closed manager stays as it is.
        public void Close()
        {
            if (closed) return;
            closed = true;
            if (Socket.IsOpen) Socket.Dispatch("disconnect", null);
            lock (offline) sending.ContinueWith(_ => client.DisconnectAsync()).Unwrap().ContinueWith(t => client.Dispose());
        }
    }
}
