// Stand-in for BestHTTP's socket.io event types (BestHTTP.SocketIO3.Events): the built-in events a socket raises
// and the payload of the connect event.
namespace BestHTTP.SocketIO3.Events
{
    public enum SocketIOEventTypes
    {
        Connect = 0,
        Disconnect = 1,
        Error = 4
    }

    public sealed class ConnectResponse
    {
        public string sid;
    }
}
