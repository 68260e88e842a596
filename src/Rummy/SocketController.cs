/*
 * Keeps one Socket.IO connection to the game server for the current table and passes each event it
 * receives to the in-game manager. Init picks the table id and state, then Connect builds a fresh
 * SocketManager, registers the listeners and opens it. Socket callbacks append to a queue, which
 * HandleSocketResponse drains one entry per 0.2-second tick. Several paths trigger a reconnect: a
 * queued DISCONNECT, lost internet, resuming from pause, StartReconnection, and a watchdog that
 * fires when a running game hears nothing for over five seconds. These go through Reconnect, whose
 * flag lets only one retry coroutine run at a time, and each Connect closes and discards the
 * previous manager.
 */
using System.Collections;
using System.Collections.Generic;
using BestHTTP.JSON;
using BestHTTP.SocketIO3;
using BestHTTP.SocketIO3.Events;
using Newtonsoft.Json;
using UnityEngine;

namespace Rummy
{
    public class SocketController : MonoBehaviour
    {
        #region Variable

        /// <summary>
        /// Events waiting to be handled, oldest first; socket callbacks fill it and
        /// HandleSocketResponse removes one entry per call.
        /// </summary>
        private List<SocketResponse> socketResponse = new List<SocketResponse>();
        private SocketManager socketManager;
        private GameInstance _gameInstances;
        /// <summary>
        /// Socket id recorded when a PLAYER_OBJECT event arrives; GetSocketID falls back to the
        /// live id while this is still empty.
        /// </summary>
        private string _socketId = "";
        [SerializeField] private SocketState _socketState;
        /// <summary>
        /// Interval of the polling tick, so at most five queued responses are handled per second;
        /// ten queued responses take about two seconds to drain.
        /// </summary>
        private const float SOCKET_RESPONSE_READ_DELAY = 0.2f;
        /// <summary>
        /// Game time of the last handled response; the watchdog compares it with Time.time to
        /// detect a silent connection.
        /// </summary>
        float _lastResponseTime = 0f;
        #endregion

        #region Unity_Callbacks
        private void Start()
        {
            // Registered here and removed in OnDestroy, so the two calls must stay paired.
            InternetCheckRoutine.instance.Register(InternetConnectionLostRoutine);
            // The watchdog runs for the whole lifetime of this component, independent of Init.
            StartCoroutine(WaitAndReconnectIfResponseNotFoundWithinGivenTime());
        }
        private void OnDestroy()
        {
            DisconnectSocket();
            InternetCheckRoutine.instance.UnRegister(InternetConnectionLostRoutine);
        }
        private void InternetConnectionLostRoutine()
        {
            // Only states with an active table trigger a reconnect, and a lost connection is
            // ignored in any other state. If no manager exists yet, the state still becomes
            // ReConnecting but no retry starts.
            if (GetSocketState() == SocketState.Game_Running ||
                GetSocketState() == SocketState.InitializingCards ||
                GetSocketState() == SocketState.WaitingForOpponent)
            {
                SetSocketState(SocketState.ReConnecting);
                if (socketManager != null)
                {
                    socketManager.Close();
                    Reconnect();
                }
            }
        }
        private void OnApplicationPause(bool pause)
        {
            // Only resuming is handled, and it uses the same active-state check as the
            // internet-loss callback, so a resumed game always rebuilds its connection.
            if (!pause)
            {
                if (GetSocketState() == SocketState.Game_Running ||
                GetSocketState() == SocketState.InitializingCards ||
                GetSocketState() == SocketState.WaitingForOpponent)
                {
                    SetSocketState(SocketState.ReConnecting);
                    if (socketManager != null)
                    {
                        socketManager.Close();
                        Reconnect();
                    }
                }
            }
        }
        #endregion

        #region Socket_Communication
        /// <summary>
        /// Forcefully try to connect with server
        /// </summary>
        public void StartReconnection()
        {
            // Unlike the automatic paths, this one runs in any state.
            SetSocketState(SocketState.ReConnecting);
            if (socketManager != null)
            {
                socketManager.Close();
                Reconnect();
            }
        }
        public void Init(GameInstance gameInstances)
        {
            _gameInstances = gameInstances;
            // A tournament seat arrives in roomData and is copied into the table id only when no
            // table id is set yet, so an existing id wins.
            if (string.IsNullOrEmpty(_gameInstances.InGame.inGameManager.GetGameData()._socketTableId))
            {
                RoomData roomData = _gameInstances.InGame.inGameManager.GetGameData().roomData;
                if (roomData != null &&
                roomData.gameMode == GameMode.Tournament &&
                string.IsNullOrEmpty(roomData.tournamentAssignedTableId) == false)
                {
                    _gameInstances.InGame.inGameManager.GetGameData().SetSocketTableId(roomData.tournamentAssignedTableId);
                }
            }
            // The initial state only labels the attempt; Connect behaves the same either way.
            if (_gameInstances.InGame.inGameManager.GetGameData().IsReconnecting)
            {
                SetSocketState(SocketState.ReConnecting);
            }
            else
            {
                SetSocketState(SocketState.Connecting);
            }
            // Without a SceneManager the first Connect is skipped, and the coroutine below makes
            // the first attempt after three seconds.
            if (SceneManager.instance != null)
            {
                Connect();
            }
            StartCoroutine(WaitUntillConnectionEstablished());
        }
        /// <summary>
        /// Shared attempt counter for the log line; it is never reset, so it counts attempts over
        /// the lifetime of this component.
        /// </summary>
        int count = 0;
        /// <summary>
        /// Checks every 3 seconds, with no upper limit, until a socket is open, and retries Connect
        /// unless an attempt is still opening; each try throws away the previous manager.
        /// </summary>
        IEnumerator WaitUntillConnectionEstablished()
        {
            yield return new WaitForSeconds(3);
            while (socketManager == null || socketManager.Socket.IsOpen == false)
            {
                count++;
                Debug.Log("Opening socket count = " + count.ToString());
                _gameInstances.InGame.inGameUiManager.GetTableText().SetText("Connecting...");
                // Skipping while the manager is still Opening keeps a slow handshake from being
                // torn down by the next attempt.
                if (socketManager == null || socketManager.State != SocketManager.States.Opening)
                {
                    Connect();
                }
                yield return new WaitForSeconds(3);
            }
        }
        /// <summary>
        /// Guards Reconnect so that only one WaitForReconnection starts through it; the coroutine
        /// clears it at its end.
        /// </summary>
        bool isReConnectRoutineRunning = false;
        void Reconnect()
        {
            if (isReConnectRoutineRunning == false)
            {
                StartCoroutine(WaitForReconnection());
            }
        }
        /// <summary>
        /// Runs up to 30 one-second steps and stops early once the socket is open. Connect runs at
        /// steps 0, 5, 10, 15, 20 and 25, and the Reconnecting screen appears at step 5. If the
        /// socket is still closed after the loop, a message offers Retry, which starts this
        /// coroutine again directly.
        /// </summary>
        IEnumerator WaitForReconnection()
        {
            _gameInstances.InGame.inGameManager.Flags().IsReconnectingWhileGameIsRunning = true;
            isReConnectRoutineRunning = true;
            int maxWaitingTimeInSeconds = 30;
            int maxWaitingTimeToConnect = 5;
            for (int i = 0; i < maxWaitingTimeInSeconds; i++)
            {
                if (socketManager != null && socketManager.Socket.IsOpen == true)
                {
                    break;
                }
                if (i == 5)
                {
                    _gameInstances.InGame.inGameUiManager.ShowScreen(InGameScreens.Reconnecting);
                }
                if (i % maxWaitingTimeToConnect == 0)
                {
                    Connect();
                }
                yield return new WaitForSeconds(1);
            }
            if (socketManager == null || socketManager.Socket.IsOpen == false)
            {
                _gameInstances.InGame.inGameUiManager.ShowMessage(new MessageParameters("Unable to connect Please check your internet connection and retry",
                                    () => { StartCoroutine(WaitForReconnection()); }, () => { },
                                    "Retry", "Cancel"));
            }
            // Waiting one frame before clearing the flag means a Reconnect call made in this same
            // frame does not start a parallel routine.
            yield return new WaitForEndOfFrame();
            isReConnectRoutineRunning = false;
        }
        /// <summary>
        /// Each call starts from scratch: the old manager is closed and dropped, and a new one is
        /// built with a 4-second timeout and library reconnection turned off, so retries come only
        /// from this class's coroutines.
        /// </summary>
        void Connect()
        {
            if (socketManager != null)
            {
                socketManager.Close();
            }
            socketManager = null;
            BestHTTP.SocketIO3.SocketOptions socketOptions = new BestHTTP.SocketIO3.SocketOptions();
            socketOptions.Timeout = System.TimeSpan.FromSeconds(4);
            socketOptions.Reconnection = false;
            // AutoConnect is off so that every listener below is registered before Open is called
            // at the end.
            socketOptions.AutoConnect = false;
            socketOptions.ReconnectionDelayMax = System.TimeSpan.FromSeconds(4);
            // Token, player id and location are sent as query parameters on the handshake only.
            socketOptions.QueryParamsOnlyForHandshake = true;
            Dictionary<string, string> AdditionalQueryParams = new Dictionary<string, string>();
            AdditionalQueryParams.Add("token", PlayerDataManager.GetPlayerGameDetails().userToken);
            AdditionalQueryParams.Add("playerId", PlayerDataManager.GetPlayerGameDetails().userId);
            AdditionalQueryParams.Add("location", GameConstants.LAT_LONG_LOCATION);
            socketOptions.AdditionalQueryParams = new PlatformSupport.Collections.ObjectModel.ObservableDictionary<string, string>(AdditionalQueryParams);
            // The server URL depends on the room's game mode.
            socketManager = new SocketManager(GameConstants.Get_Socket_URL(_gameInstances.InGame.inGameManager.GetGameData().roomData.gameMode), socketOptions);
            Debug.Log("connecting to url = " + GameConstants.Get_Socket_URL(_gameInstances.InGame.inGameManager.GetGameData().roomData.gameMode)?.ToString() + "  mode = " + _gameInstances.InGame.inGameManager.GetGameData().roomData.gameMode.ToString());
            socketManager.Socket.On<ConnectResponse>(SocketIOEventTypes.Connect, m_connectResponse =>
            {
                OnSocketResponseFound(SocketEvents.CONNECT, "", false);
            });
            socketManager.Socket.On(SocketIOEventTypes.Disconnect, () =>
            {
                OnSocketResponseFound(SocketEvents.DISCONNECT, "", false);
            });
            // Currently attached to the root namespace:            
            socketManager.Socket.On<object>("tong", responseObj => { });
            // Default error event
            socketManager.Socket.On<object>(SocketIOEventTypes.Error, (errorObject) =>
            {
            });
            // The second argument makes the payload arrive as an object that is re-serialised to
            // text. The third argument controls bracket wrapping: most events are queued as
            // one-element JSON arrays, but this one and ON_LAST_ROUND_RESULT_FOUND pass through
            // unwrapped.
            ListenToSocket(SocketEvents.JOIN_ROOM_MESSAGE_FOUND, false, false);
            ListenToSocket(SocketEvents.PLAYER_OBJECT, true);
            ListenToSocket(SocketEvents.ON_TURN_CHANGE, true);
            ListenToSocket(SocketEvents.JOKER_CARD_DETAILS, true);
            ListenToSocket(SocketEvents.SHOW_CARD_TIME, true);
            ListenToSocket(SocketEvents.CHECK_CORRECT_SHOW_COUNT_DOWN, true);
            ListenToSocket(SocketEvents.TABLE_RESULT, true);
            ListenToSocket(SocketEvents.NEXT_ROUND_COUNT_DOWN);
            ListenToSocket(SocketEvents.GAME_OVER_COUNT_DOWN);
            ListenToSocket(SocketEvents.DISCARDED_CARD_DATA, true);
            ListenToSocket(SocketEvents.ON_RECONNECTED, true);
            ListenToSocket(SocketEvents.BOTS_DETAILS, true);
            ListenToSocket(SocketEvents.TOSS_DATA, true);
            ListenToSocket(SocketEvents.ON_CHAT_RESPONSE_FOUND, true);
            ListenToSocket(SocketEvents.ON_PRIVATE_ROOM_DETAILS_FOUND, true);
            ListenToSocket(SocketEvents.ON_REMATCH_DETAILS_FOUND, true);
            ListenToSocket(SocketEvents.ON_FORCE_LEFT_RESPONSE_FOUND, true);
            ListenToSocket(SocketEvents.TOSS_TIMER);
            ListenToSocket(SocketEvents.MATCH_MAKING_COUNT_DOWN);
            ListenToSocket(SocketEvents.PLAYER_TURN_COUNT_DOWN);
            ListenToSocket(SocketEvents.ON_RE_JOIN_SCCESS);
            ListenToSocket(SocketEvents.ON_REMATCH_TIMER_FOUND);
            ListenToSocket(SocketEvents.ON_LAST_ROUND_RESULT_FOUND, true, false);
            ListenToSocket(SocketEvents.MATCH_DETAILS_TEST);
            ListenToSocket(SocketEvents.SHUFFLE_CARDS, true, true);
            socketManager.Open();
            // The polling tick starts only once; later Connect calls find it already invoking and
            // do not add a second one.
            if (IsInvoking(nameof(HandleSocketResponse)) == false)
            {
                InvokeRepeating(nameof(HandleSocketResponse), SOCKET_RESPONSE_READ_DELAY, SOCKET_RESPONSE_READ_DELAY);
            }
        }
        /// <summary>
        /// Object payloads are turned back into a JSON string so that every queued response is
        /// text; string payloads are used as they arrive.
        /// </summary>
        void ListenToSocket(SocketEvents eventName, bool isObject = false, bool isIncludeBrackets = true)
        {
            if (isObject)
            {
                socketManager.Socket.On<object>(GameConstants.GetResponseEvent(eventName), (object responseText) =>
                {
                    string data = JsonUtility.ParseIntoString(responseText);
                    OnSocketResponseFound(eventName, data, isIncludeBrackets);
                });
            }
            else
            {
                socketManager.Socket.On<string>(GameConstants.GetResponseEvent(eventName), (string responseText) =>
                {
                    OnSocketResponseFound(eventName, responseText, isIncludeBrackets);
                });
            }
        }
        /// <summary>
        /// Handles at most one response per call, oldest first. A DISCONNECT during an active table
        /// starts a reconnect and is still forwarded like any other event. Every handled response,
        /// including that one, refreshes the watchdog timestamp.
        /// </summary>
        void HandleSocketResponse()
        {
            if (socketResponse.Count > 0)
            {
                SocketResponse socketResp = socketResponse[0];
                socketResponse.RemoveAt(0);
                if (socketResp.eventType == SocketEvents.DISCONNECT)
                {
                    if (GetSocketState() == SocketState.Game_Running ||
                    GetSocketState() == SocketState.InitializingCards ||
                    GetSocketState() == SocketState.WaitingForOpponent)
                    {
                        SetSocketState(SocketState.ReConnecting);
                        Reconnect();
                    }
                }
                _lastResponseTime = Time.time;
                _gameInstances.InGame.inGameManager.OnSocketResponseFound(socketResp);
            }
        }
        void OnSocketResponseFound(SocketEvents eventName, string responseText, bool isIncludeBrackets)
        {
            // Example: a payload {"x":1} becomes [{"x":1}]. CONNECT and DISCONNECT are queued with
            // empty text and no brackets.
            if (isIncludeBrackets)
            {
                responseText = "[" + responseText + "]";
            }
            // The stored id is refreshed each time a PLAYER_OBJECT arrives, including after a
            // reconnect.
            if (eventName == SocketEvents.PLAYER_OBJECT && socketManager != null)
            {
                _socketId = socketManager.Socket.Id;
            }
            socketResponse.Add(new SocketResponse(eventName, responseText));
        }
        /// <summary>
        /// Sends message to server
        /// </summary>
        /// <param name="requestEvent">name of the event</param>
        /// <param name="dataToSend">json string</param>
        public void SendToSocketServer(RequestEvents requestEvent, string dataToSend)
        {
            // When the socket is missing or closed, the message is dropped with no error and no
            // retry. The JSON text is decoded first so it is emitted as structured data rather
            // than as a single string.
            string eventName = GameConstants.GetRequestEvent(requestEvent);
            if (socketManager != null && socketManager.Socket.IsOpen == true)
            {
                socketManager.Socket.Emit(eventName, Json.Decode(dataToSend));
            }
        }
        /// <summary>
        /// Request server to leave game table
        /// </summary>
        public void LeaveTable()
        {
            var ABC = new
            {
                tableId = _gameInstances.InGame.inGameManager.GetGameData().GetSocketTableId(),
                playerId = PlayerDataManager.GetPlayerGameDetails().userId
            };
            SendToSocketServer(RequestEvents.LEAVE_TABLE, JsonConvert.SerializeObject(ABC));
        }
        /// <summary>
        /// Sends messege to opponent
        /// </summary>
        /// <param name="m_Key"></param>
        /// <param name="m_data"></param>
        public void SendMessage(MessageKey m_Key, string m_data)
        {
            // Carries the table, the sender id and the sender name, and goes through the same send
            // path, so it is also dropped while disconnected.
            ChatMessage chatMessage = new ChatMessage();
            chatMessage.key = m_Key;
            chatMessage.data = m_data;
            chatMessage.tableId = _gameInstances.InGame.inGameManager.GetGameData().GetSocketTableId();
            chatMessage.userId = PlayerDataManager.GetPlayerGameDetails().userId;
            chatMessage.userName = PlayerDataManager.GetPlayerGameDetails().userName;
            SendToSocketServer(RequestEvents.SEND_MESSAGE, JsonUtility.ParseIntoString(chatMessage));
        }
        /// <summary>
        /// Closes the socket and stops the polling tick; queued responses stay in the list and are
        /// handled if a later Connect restarts the tick.
        /// </summary>
        public void DisconnectSocket()
        {
            if (socketManager != null)
            {
                socketManager.Close();
            }
            if (IsInvoking(nameof(HandleSocketResponse)) == true)
            {
                CancelInvoke(nameof(HandleSocketResponse));
            }
        }

        #endregion

        #region Getter_&_Setter
        public void SetSocketState(SocketState state)
        {
            _socketState = state;
        }
        public SocketState GetSocketState()
        {
            return _socketState;
        }
        public string GetSocketID()
        {
            // Returns an empty string when no id has been stored and no manager exists.
            if (string.IsNullOrEmpty(_socketId) && socketManager != null)
            {
                return socketManager.Socket.Id;
            }
            return _socketId;
        }
        #endregion

        #region Monitoring_socket_connection
        /// <summary>
        /// After 4 seconds, checks every 2 seconds and acts only in Game_Running when more than 5
        /// seconds have passed since the last handled response. Example: a last response at 10 s
        /// and a check at 16 s give 6 &gt; 5, so the socket is closed and Reconnect is called;
        /// Reconnect's flag keeps repeated checks from stacking.
        /// </summary>
        IEnumerator WaitAndReconnectIfResponseNotFoundWithinGivenTime()
        {
            yield return new WaitForSeconds(4);
            while (true)
            {
                if (GetSocketState() == SocketState.Game_Running && Time.time - _lastResponseTime > 5)
                {
                    if (socketManager != null && socketManager.Socket.IsOpen)
                    {
                        socketManager.Close();
                    }
                    Reconnect();
                }
                yield return new WaitForSeconds(2);
            }
        }
        #endregion
    }
    #region Class
    /// <summary>
    /// Queued item that pairs an event with its payload text, which is bracket-wrapped for most
    /// events.
    /// </summary>
    [System.Serializable]
    public class SocketResponse
    {
        public SocketEvents eventType;
        public string data;
        public SocketResponse(SocketEvents eventType, string data)
        {
            this.eventType = eventType;
            this.data = data;
        }
        public SocketResponse(SocketEvents eventType)
        {
            this.eventType = eventType;
        }
        public SocketResponse() { }
    }
    /// <summary>
    /// Chat payload built by SendMessage and serialised to JSON before sending.
    /// </summary>
    [System.Serializable]
    public class ChatMessage
    {
        public string tableId;
        public string userId;
        public MessageKey key;
        public string data;
        public string userName;
    }
    #endregion
}
