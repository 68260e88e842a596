/*
 * Init starts a single KeepConnectionAlive loop, and every Connect builds a fresh SocketManager
 * whose handlers only call Enqueue. HandleSocketResponse runs from Update and passes each entry to
 * whichever game or UI manager instance exists. Two login flags are kept apart: _isLoggedIn
 * survives drops and picks LoginAgain over Login, while _isLoggedInOnThisSocket is cleared by
 * every new socket or disconnect and gates table joins. _isAtTable and _tableRoomId remember the
 * table between ConnectToTable and SendLeaveMatchRequest, so OnConnected can put the player back.
 * A leave request keeps its callback in _leaveRoomCallBack until the LEAVE_TABLE event or the
 * timeout claims it, whichever comes first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP.SocketIO3;
using BestHTTP.SocketIO3.Events;
using LitJson;
using SuperOverGame;
using TormeZo;
using UnityEngine;

namespace CasinoGames
{
    /// <summary>
    /// Owns the casino socket (tables, Win100, Super Over and the admin push events). Socket callbacks only
    /// queue the payload as JSON text; Update hands the queue, in arrival order, to the running game
    /// manager. After a drop it reconnects every RESOCKET_LOGIN_INTERVAL seconds, logs in again and
    /// rejoins the table the player is at.
    /// </summary>
    public class SocketController : MonoBehaviour
    {
        public static SocketController instance;

        /// <summary>
        /// ReConnecting is set only on a drop while at a table, and it makes the next OnConnected
        /// send ReJoin instead of JoinGame.
        /// </summary>
        [SerializeField] private SocketState _socketState = SocketState.NULL;

        private SocketManager _socketManager;
        /// <summary>
        /// A first-in, first-out list: socket handlers add to the end and Update takes from the
        /// front.
        /// </summary>
        private readonly List<SocketResponse> _socketResponses = new List<SocketResponse>();
        /// <summary>
        /// Set by the first connect and never cleared here, so every later connect sends
        /// LoginAgain.
        /// </summary>
        private bool _isLoggedIn;
        /// <summary>
        /// True only from OnConnected until the next Connect or disconnect. ConnectToTable joins at
        /// once only while it is set; otherwise the join is left to OnConnected.
        /// </summary>
        private bool _isLoggedInOnThisSocket;
        private bool _isAtTable;
        /// <summary>
        /// Captured in ConnectToTable and reused for the rejoin and for the leave, so later changes
        /// to the current room data do not affect them.
        /// </summary>
        private int _tableRoomId;
        /// <summary>
        /// Seconds between connection checks, read from GameManager once, in Init.
        /// </summary>
        private int _reconnectInterval;
        /// <summary>
        /// Whichever clears this first, the LEAVE_TABLE handler or WaitForLeaveRoomResponse, is the
        /// one that invokes the callback, so it fires once.
        /// </summary>
        private Action<bool> _leaveRoomCallBack;
        /// <summary>
        /// Non-null once Init has run. It makes Init start the loop only once and lets
        /// StartConnectionRoutine stop the old loop before starting another.
        /// </summary>
        private IEnumerator _connectionRoutine;
        /// <summary>
        /// Seconds a connect attempt may take, and also the floor for the recheck interval.
        /// </summary>
        private const int CONNECT_TIMEOUT = 4;

        private class SocketResponse
        {
            public SocketResponseEvents eventType;
            public string data;
        }

        private void Awake()
        {
            // Kept across scene loads, like WebServices: back from the Ludo, Rummy or TeenPatti scene the player is
            // still logged in and the lobby does not call Init again.
            if (instance != null)
            {
                // A later copy removes itself; the first instance keeps the socket.
                Destroy(gameObject);
            }
            else
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
        }

        private void Update()
        {
            // Count is read on every pass, so events queued while handling are also run in this
            // frame, in order.
            while (_socketResponses.Count > 0)
            {
                SocketResponse response = _socketResponses[0];
                _socketResponses.RemoveAt(0);
                HandleSocketResponse(response);
            }
        }

        private void OnDestroy()
        {
            // A destroyed duplicate never connected, so only the kept instance has a socket to
            // close here.
            if (_socketManager != null)
            {
                _socketManager.Close();
            }
        }

        /// <summary>
        /// Called after login: opens the socket and keeps it open from then on.
        /// </summary>
        public void Init()
        {
            // Repeat calls from the lobby do nothing once the loop exists.
            if (_connectionRoutine == null)
            {
                _reconnectInterval = GameManager.instance.RESOCKET_LOGIN_INTERVAL;
                _socketState = SocketState.Connecting;
                StartConnectionRoutine();
            }
        }

        /// <summary>
        /// Joins the table of the current room; with the socket down the join goes out once it is connected.
        /// </summary>
        public void ConnectToTable()
        {
            _isAtTable = true;
            _tableRoomId = GameManager.instance.GetCurrentRoomData().roulleteRoomId;
            // Without a login on this socket, OnConnected does the join, because _isAtTable is
            // already set above.
            if (_isLoggedInOnThisSocket && IsSocketOpen())
            {
                _socketState = SocketState.Game_Running;
                SendToSocketServer(WebConstants.SocketEmits.JoinGame, JsonUtility.ParseIntoString(new { roulleteRoomId = _tableRoomId }));
            }
        }

        /// <summary>
        /// Leaves the table; done(true) comes with the server's answer, done(false) when the socket is down
        /// or no answer comes within MAX_API_WAITING_TIME seconds.
        /// </summary>
        public void SendLeaveMatchRequest(Action<bool> done)
        {
            _isAtTable = false;
            _socketState = SocketState.Connecting;
            // With the socket down it fails at once and keeps no callback, so a late LEAVE_TABLE
            // cannot fire it.
            if (!IsSocketOpen())
            {
                done?.Invoke(false);
                return;
            }
            _leaveRoomCallBack = done;
            SendToSocketServer(WebConstants.SocketEmits.LeaveTable, JsonUtility.ParseIntoString(new { roulleteRoomId = _tableRoomId }));
            // The callback is stored before the wait starts, so the timeout can tell whether an
            // answer has already claimed it.
            StartCoroutine(WaitForLeaveRoomResponse(done));
        }

        /// <summary>
        /// Drops the queued game events; connect and disconnect stay, as the connection state follows them.
        /// </summary>
        public void ClearAllPendingResponse()
        {
            // Dropping connect or disconnect entries would leave the login flags and the reconnect
            // loop out of step with the socket.
            _socketResponses.RemoveAll(x => x.eventType != SocketResponseEvents.CONNECT && x.eventType != SocketResponseEvents.DISCONNECT);
        }

        /// <summary>
        /// Emits the JSON text as an object; while the socket is closed the message is dropped.
        /// </summary>
        public void SendToSocketServer(string eventName, string json)
        {
            if (IsSocketOpen())
            {
                // Decoding turns the text into dictionaries and lists, so the server receives an
                // object rather than a string.
                _socketManager.Socket.Emit(eventName, BestHTTP.JSON.Json.Decode(json));
            }
        }

        private bool IsSocketOpen()
        {
            return _socketManager != null && _socketManager.Socket.IsOpen;
        }

        private IEnumerator WaitForLeaveRoomResponse(Action<bool> done)
        {
            yield return new WaitForSeconds(WebConstants.MAX_API_WAITING_TIME);
            // The field still holding this callback means no LEAVE_TABLE answer came; after an
            // answer the field is null and nothing more happens.
            if (_leaveRoomCallBack == done)
            {
                _leaveRoomCallBack = null;
                done?.Invoke(false);
            }
        }

        private void StartConnectionRoutine()
        {
            if (_connectionRoutine != null)
            {
                // Stopping the old loop first keeps only one loop running. The new loop checks at
                // once, because a coroutine runs up to its first yield when started.
                StopCoroutine(_connectionRoutine);
            }
            _connectionRoutine = KeepConnectionAlive();
            StartCoroutine(_connectionRoutine);
        }

        /// <summary>
        /// Connects at once, then checks every RESOCKET_LOGIN_INTERVAL seconds (never sooner than a connect
        /// attempt may take) and connects again while the socket is closed.
        /// </summary>
        private IEnumerator KeepConnectionAlive()
        {
            while (true)
            {
                if (!IsSocketOpen())
                {
                    Connect();
                }
                // With RESOCKET_LOGIN_INTERVAL at 2 this waits 4 s, and at 10 it waits 10 s, so a
                // pending attempt can reach its timeout before the next check.
                yield return new WaitForSeconds(Mathf.Max(_reconnectInterval, CONNECT_TIMEOUT));
            }
        }

        /// <summary>
        /// Builds a new manager each time; every handler is attached before Open so no event is missed.
        /// </summary>
        private void Connect()
        {
            // Only one manager is kept, and the previous one is closed before it is replaced.
            if (_socketManager != null)
            {
                _socketManager.Close();
            }
            // The new socket has no login yet; OnConnected sets this again.
            _isLoggedInOnThisSocket = false;
            SocketOptions socketOptions = new SocketOptions();
            socketOptions.Timeout = TimeSpan.FromSeconds(CONNECT_TIMEOUT);
            // The library's own reconnect is off, so KeepConnectionAlive is the only way back
            // after a drop.
            socketOptions.Reconnection = false;
            socketOptions.AutoConnect = false;
            _socketManager = new SocketManager(WebConstants.GetSocketURL(), socketOptions);
            // Connect and disconnect carry no payload, so an empty string is queued for them.
            _socketManager.Socket.On<ConnectResponse>(SocketIOEventTypes.Connect, connectResponse => Enqueue(SocketResponseEvents.CONNECT, ""));
            _socketManager.Socket.On(SocketIOEventTypes.Disconnect, () => Enqueue(SocketResponseEvents.DISCONNECT, ""));
            ListenToSocket(SocketResponseEvents.TABLE_MESSAGE);
            ListenToSocket(SocketResponseEvents.PLAYER_OBJECT);
            ListenToSocket(SocketResponseEvents.ON_BET_RESPONSE_FOUND);
            ListenToSocket(SocketResponseEvents.TAKE_BET_RESPONSE);
            ListenToSocket(SocketResponseEvents.ON_RECONNECTED);
            ListenToSocket(SocketResponseEvents.LEAVE_TABLE);
            ListenToSocket(SocketResponseEvents.CLAIM_TICKET_REPONSE);
            ListenToSocket(SocketResponseEvents.CANCEL_BET);
            ListenToSocket(SocketResponseEvents.ON_SETTINGS_CHANGED_FROM_ADMIN);
            ListenToSocket(SocketResponseEvents.UPDATE_EVENT);
            _socketManager.Open();
        }

        private void ListenToSocket(SocketResponseEvents eventType)
        {
            // The payload is encoded back to JSON text so the managers parse it themselves.
            // eventType is a method parameter, so each handler keeps its own value.
            _socketManager.Socket.On<object>(WebConstants.GetSocketResponseEvent(eventType), payload => Enqueue(eventType, BestHTTP.JSON.Json.Encode(payload)));
        }

        private void Enqueue(SocketResponseEvents eventType, string data)
        {
            _socketResponses.Add(new SocketResponse { eventType = eventType, data = data });
        }

        private void HandleSocketResponse(SocketResponse response)
        {
            switch (response.eventType)
            {
                case SocketResponseEvents.CONNECT:
                    OnConnected();
                    break;
                case SocketResponseEvents.DISCONNECT:
                    OnDisconnected();
                    break;
                case SocketResponseEvents.TABLE_MESSAGE:
                    // Only the first manager found receives the event, checked in the order
                    // InGame, Win, SuperOver; the same order is used in the cases below.
                    if (InGameManager.instance != null) InGameManager.instance.OnTableMessageFound(response.data);
                    else if (WinGameManager.instance != null) WinGameManager.instance.OnTableMessageFound(response.data);
                    else if (SuperOverGameManager.instance != null) SuperOverGameManager.instance.OnTableMessageFound(response.data);
                    break;
                case SocketResponseEvents.PLAYER_OBJECT:
                    if (InGameManager.instance != null) InGameManager.instance.OnPlayerObjectFound(response.data);
                    else if (WinGameManager.instance != null) WinGameManager.instance.OnPlayerObjectFound(response.data);
                    else if (SuperOverGameManager.instance != null) SuperOverGameManager.instance.OnPlayerObjectFound(response.data);
                    break;
                case SocketResponseEvents.ON_BET_RESPONSE_FOUND:
                    if (InGameManager.instance != null) InGameManager.instance.OnBetSubmitResponseFound(response.data);
                    else if (WinGameManager.instance != null) WinGameManager.instance.OnBetSubmitResponseFound(response.data);
                    else if (SuperOverGameManager.instance != null) SuperOverGameManager.instance.OnBetSubmitResponseFound(response.data);
                    break;
                case SocketResponseEvents.TAKE_BET_RESPONSE:
                    // Take-bet answers go to InGameManager only; without it they are dropped.
                    if (InGameManager.instance != null) InGameManager.instance.OnTakeBetResponseFound(response.data);
                    break;
                case SocketResponseEvents.ON_RECONNECTED:
                    OnReconnected(response.data);
                    break;
                case SocketResponseEvents.LEAVE_TABLE:
                    if (_leaveRoomCallBack != null)
                    {
                        // Cleared before the call, so the timeout no longer matches and a callback
                        // that starts another leave does not have its new callback wiped.
                        Action<bool> callBack = _leaveRoomCallBack;
                        _leaveRoomCallBack = null;
                        callBack(true);
                    }
                    break;
                case SocketResponseEvents.CLAIM_TICKET_REPONSE:
                    // These are two separate ifs, so both claim screens are told when both exist.
                    if (JalnoTraHistoryUiManager.instance != null) JalnoTraHistoryUiManager.instance.OnClaimTicketSocketResponseFound(response.data);
                    if (WinTicketClaimUiManager.instance != null) WinTicketClaimUiManager.instance.OnClaimTicketSocketResponseFound(response.data);
                    break;
                case SocketResponseEvents.CANCEL_BET:
                    JsonData cancelAnswer = JsonMapper.ToObject(response.data);
                    // On success both cancel screens are told; a failure message is shown only on
                    // the Win game UI.
                    if (JsonUtility.IsSuccess(cancelAnswer))
                    {
                        if (JalnoTraHistoryUiManager.instance != null) JalnoTraHistoryUiManager.instance.OnTicketCanceled();
                        if (WinCancelLastBetUiManager.instance != null) WinCancelLastBetUiManager.instance.OnBetCancled();
                    }
                    else if (WinGameUiManager.instance != null) WinGameUiManager.instance.ShowMessage(JsonUtility.GetMessage(cancelAnswer));
                    break;
                case SocketResponseEvents.ON_SETTINGS_CHANGED_FROM_ADMIN:
                    if (GameManager.instance != null) GameManager.instance.OnGameSettingsChangedFromAdmin(response.data);
                    break;
                case SocketResponseEvents.UPDATE_EVENT:
                    if (GameManager.instance != null) GameManager.instance.OnSocketValueChanged(response.data);
                    break;
            }
        }

        /// <summary>
        /// Logs in on the first connect and logs in again after a drop; a player at a table is then put back
        /// at it (joinGame on the first connect, reJoinGame after a drop).
        /// </summary>
        private void OnConnected()
        {
            string token = JsonUtility.ParseIntoString(new { token = PlayerDataManager.GetPlayerGameDetails().userToken });
            // Read before any state changes: true only after a drop while at a table.
            bool isReconnecting = _socketState == SocketState.ReConnecting;
            // Login is emitted before the join below, on the same socket.
            SendToSocketServer(_isLoggedIn ? WebConstants.SocketEmits.LoginAgain : WebConstants.SocketEmits.Login, token);
            _isLoggedIn = true;
            _isLoggedInOnThisSocket = true;
            if (_isAtTable)
            {
                SendToSocketServer(isReconnecting ? WebConstants.SocketEmits.ReJoin : WebConstants.SocketEmits.JoinGame, JsonUtility.ParseIntoString(new { roulleteRoomId = _tableRoomId }));
                _socketState = SocketState.Game_Running;
            }
        }

        private void OnDisconnected()
        {
            _isLoggedInOnThisSocket = false;
            if (_isAtTable)
            {
                // Makes the next connect send ReJoin and shows the connecting screen until
                // ON_RECONNECTED hides it.
                _socketState = SocketState.ReConnecting;
                if (InGameManager.instance != null)
                {
                    InGameManager.instance.OnReconnectionProcedureStarted();
                }
                ToggleConnectingScreen(true);
            }
            // Restarting the loop makes it connect at once instead of waiting out the interval.
            StartConnectionRoutine();
        }

        private void OnReconnected(string data)
        {
            JsonData jsonData = JsonMapper.ToObject(data);
            bool isSuccess = JsonUtility.IsSuccess(jsonData);
            string message = JsonUtility.GetMessage(jsonData);
            // Hidden whatever the result; the manager gets the success flag and the message to
            // decide what follows.
            ToggleConnectingScreen(false);
            if (InGameManager.instance != null) InGameManager.instance.OnReconnected(isSuccess, message, false);
            else if (WinGameManager.instance != null) WinGameManager.instance.OnReconnected(isSuccess, message, false);
            else if (SuperOverGameManager.instance != null) SuperOverGameManager.instance.OnReconnected(isSuccess, message, false);
        }

        private void ToggleConnectingScreen(bool isShow)
        {
            // Only the first UI manager found is toggled, in the same order as the game managers.
            if (InGameUiManager.instance != null) InGameUiManager.instance.ToggleScreen(InGameScreens.Connecting, isShow);
            else if (WinGameUiManager.instance != null) WinGameUiManager.instance.ToggleScreen(InGameScreens.Connecting, isShow);
            else if (SuperOverInGameUiManager.instance != null) SuperOverInGameUiManager.instance.ToggleScreen(InGameScreens.Connecting, isShow);
        }
    }
}
