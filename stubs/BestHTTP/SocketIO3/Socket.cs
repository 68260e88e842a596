// Stand-in for BestHTTP's socket.io namespace socket (BestHTTP.SocketIO3.Socket): event handlers by name, each
// handed the event's first argument converted with Newtonsoft.Json; Emit sends its arguments as JSON.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using BestHTTP.SocketIO3.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BestHTTP.SocketIO3
{
    public sealed class Socket
    {
        readonly SocketManager manager;
        readonly Dictionary<string, List<Action<string>>> handlers = new Dictionary<string, List<Action<string>>>();

        internal Socket(SocketManager manager) { this.manager = manager; }

        public bool IsOpen { get; internal set; }
        public string Id => manager.client.Id;

        public void On(SocketIOEventTypes type, Action callback) => On(EventName(type), callback);
        public void On(string eventName, Action callback) => Add(eventName, json => callback());
        public void On<T>(SocketIOEventTypes type, Action<T> callback) => On(EventName(type), callback);
        public void On<T>(string eventName, Action<T> callback) => Add(eventName, json => callback(Convert<T>(json)));

        public void Emit(string eventName, params object[] args)
        {
            var data = args.Select(a => (object)JsonDocument.Parse(JsonConvert.SerializeObject(a)).RootElement.Clone()).ToArray();
            manager.Send(eventName, data);
        }

        public void Disconnect() => manager.client.DisconnectAsync();

        static string EventName(SocketIOEventTypes type) => type.ToString().ToLowerInvariant();

        void Add(string eventName, Action<string> handler)
        {
            if (!handlers.TryGetValue(eventName, out var list)) handlers[eventName] = list = new List<Action<string>>();
            list.Add(handler);
        }

        internal void Dispatch(string eventName, string json)
        {
            if (eventName == "connect") IsOpen = true;
            else if (eventName == "disconnect") IsOpen = false;
            if (handlers.TryGetValue(eventName, out var list))
                foreach (var handler in list.ToArray()) handler(json);
        }

        static T Convert<T>(string json)
        {
            if (json == null) return default;
            if (typeof(T) == typeof(object)) return (T)JSON.Json.Decode(json);
            if (typeof(T) == typeof(string))
            {
                var token = JToken.Parse(json);
                return (T)(object)(token.Type == JTokenType.String || token.Type == JTokenType.Null ? (string)token : json);
            }
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
