/*
 * Keeps one Socket.IO connection to the game server for an online Ludo match, turning game actions
 * into emitted events and incoming events into calls on the in-game managers. Library callbacks do
 * no game work themselves: each one only appends a SocketResponse to a list, and
 * HandleSocketResponse, repeated every 0.2 s once Connect has run, takes the oldest entry and
 * dispatches it. A CONNECT entry triggers the login emit and then, depending on SocketState, a
 * join or a match-status request, so the state must be set before connecting. Reconnection is
 * driven here rather than by the library, from disconnects, a silence check and a missing-response
 * watchdog for dice and token moves. The same file also holds a sound player, a text-position
 * helper and the enums the socket code uses.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using static Utilities;
using UnityEngine;
using BestHTTP.SocketIO3;
using BestHTTP.SocketIO3.Events;

namespace Ludo
{
    /// <summary>
    /// Singleton-style component: Awake stores the latest instance in the static field that other
    /// managers call through.
    /// </summary>
    public class SocketController : MonoBehaviour
    {
        public static SocketController instance;
        /// <summary>
        /// Sum of the values in the last ONLINE_PLAYER_COUNT payload, clamped so it is never below
        /// zero; static so it can be read without an instance.
        /// </summary>
        public static int ONLINE_PLAYERS_COUNT = 0;

        /// <summary>
        /// Seconds to wait for a dice or token-move reply before reconnecting, and before resending
        /// a leave-table request.
        /// </summary>
        private const float MAX_WAITING_TIME_FOR_SOCKET_RESPONSE = 4f;

        /// <summary>
        /// If this many seconds pass with no pong and no dequeued response, CheckLastResponseTime
        /// starts a reconnect.
        /// </summary>
        private const float MAX_TIME_TO_SEND_RECONNECT_REQUEST = 7f;

        //Constants
        private const float RESPONSE_READ_DELAY = 0.2f;

        /// <summary>
        /// FIFO of received events: socket callbacks append, HandleSocketResponse removes index 0,
        /// and ResetSocketState and DisconnectSocket clear it.
        /// </summary>
        List<SocketResponse> socketResponse = new List<SocketResponse>();
        /// <summary>
        /// Null until the first connect; every ReConnect call replaces it with a fresh manager.
        /// </summary>
        private SocketManager socketManager=null; 

        [SerializeField]
        SocketState socketState;

        private const string PLAYER_TYPE = "Real";

        /// <summary>
        /// Table identifier set by SetTableId and sent with dice, token, leave, message, quiz and
        /// reconnect requests; an empty value makes RequestForMatchStatus skip the request.
        /// </summary>
        string TABLE_ID = "";

        /// <summary>
        /// Time.time of the last pong or the last dequeued response.
        /// </summary>
        float _lastResponseTime = 0f;
        /// <summary>
        /// Counter appended to the user id to build per-request ids for dice and token moves; it
        /// only increments.
        /// </summary>
        long requestId = 0;

        void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            // NULL matches neither Connecting nor ReConnecting, so a CONNECT handled in this state
            // on the in-game path only closes the socket message screen.
            SetSocketState(SocketState.NULL);

            // Background loop that closes the socket whenever the connectivity check fails.
            StartCoroutine(WaitAndCheckInternetConnection());


        }
        /// <summary>
        /// Time.time of the previous pong or pong timeout; the gap to the next pong drives the
        /// strength bars.
        /// </summary>
        private float lastTimeWhenPongResponseFound = 0f;
        /// <summary>
        /// Handle of the running previous-match-ended routine, kept so it can be stopped before a
        /// new one starts.
        /// </summary>
        private IEnumerator _previousMatchEndRoutine = null;

        private void OnDestroy()
        {
            if (socketManager != null)
            {
                socketManager.Close();

            }
        }



        /// <summary>
        /// Entry point for joining a matchmaking table; the join request is sent only in ONLINE
        /// mode.
        /// </summary>
        public void JoinTable()
        {
          
            // A socket that had to be opened joins from its CONNECT response, after the login; only
            // an already open one joins here.
            ConnectSocket((isAlreadyConnected) =>
            {
                if (isAlreadyConnected && GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.ONLINE)
                {
                    SetSocketState(SocketState.WaitingForOpponent);
                    SendJoiningRequest();
                }
            });
        }

        public void ConnectSocket(Action<bool> callBack)
        {
          
            // Runs as a coroutine because connecting polls over several seconds.
            StartCoroutine(WaitAndConnectToSocketServer(callBack));
        }

        IEnumerator WaitAndConnectToSocketServer(Action<bool> callBack)
        {
         
            // An open socket reports true at once, so the caller joins directly.
            if (socketManager != null && socketManager.Socket.IsOpen)
            {
             
                callBack?.Invoke(true);             
            }
            else
            {
                // Each pass calls Connect, which closes and rebuilds the manager, then waits 2 s;
                // e.g. a server that opens during the second wait yields callback(false) about 4 s
                // after the call.
                while (socketManager == null || !socketManager.Socket.IsOpen)
                {
                 
                    Connect();
                    yield return new WaitForSeconds(2f);
                }
                // False tells the caller the socket was just opened, so joining is left to the
                // CONNECT handler.
                callBack?.Invoke(false);
            }

            yield return new WaitForEndOfFrame();
        }
        void Connect()
        {

            // Connecting is the state that makes the CONNECT handler send the join request.
            SetSocketState(SocketState.Connecting);
            // The IsInvoking guard keeps a single repeating dispatcher even though the polling
            // loop calls Connect every 2 s.
            if (!IsInvoking("HandleSocketResponse"))
            {
                InvokeRepeating("HandleSocketResponse", RESPONSE_READ_DELAY, RESPONSE_READ_DELAY);
            }
            ReConnect();
        }

        private void ReConnect()
        {
            // The previous manager is closed before being dropped, since every call builds a new
            // one with its own handlers.
            if (socketManager != null)
            {
                socketManager.Close();
            }

            socketManager = null;
            SocketOptions options = new SocketOptions();
            // Built-in reconnection is off because WaitForReconnect and the watchdogs handle it;
            // AutoConnect is off so every handler below is attached before Open is called.
            options.Timeout = TimeSpan.FromSeconds(4);
            options.Reconnection = false;
            options.AutoConnect = false;
            options.ReconnectionDelayMax = TimeSpan.FromSeconds(4);

            // The handshake query carries the stored token and player id;
            // QueryParamsOnlyForHandshake keeps them off later requests.
            Dictionary<string, string> parms = new Dictionary<string, string>();
            // The key-value pair we will send to the server during the handshake process
            parms.Add("token", PlayerDataManager.GetPlayerGameDetails().userToken);
            parms.Add("playerId", PlayerDataManager.GetPlayerGameDetails().userId);

            options.AdditionalQueryParams = new PlatformSupport.Collections.ObjectModel.ObservableDictionary<string, string>(parms);
            options.QueryParamsOnlyForHandshake = true;
            socketManager = new SocketManager(new Uri("https://www.game-server.example:3012/socket.io/"), options);
            Debug.Log("Connecting to socket URL = https://www.game-server.example:3014/");

            // Connect and disconnect only enqueue an entry with empty data; the work happens on
            // the dispatcher tick.
            socketManager.Socket.On(SocketIOEventTypes.Connect, (ConnectResponse resp) =>
            {
                Debug.Log("Connected ");
                OnSocketResponseFound(SocketResponseEvents.CONNECT, "");
            });


            socketManager.Socket.On("disconnect", () =>
            {
                Debug.Log("DisConnect Reason = ");
                OnSocketResponseFound(SocketResponseEvents.DISCONNECT, "");
            });

            // Pongs bypass the queue and update the network strength directly.
            socketManager.Socket.On<string>("pong", OnPongResponseFound);


            // successEvent is not queued; a payload whose "type" contains "leftfrom", in any case,
            // confirms a leave and cancels the pending leave-table resend.
            socketManager.Socket.On<object>("successEvent", (args) =>
             {
                 string data = BestHTTP.JSON.Json.Encode(args);

                 if (!string.IsNullOrEmpty(data) && LitJson.JsonMapper.ToObject(data)["type"].ToString().ToLower().Contains("leftfrom"))
                 {
                     ToggleLeaveTableRoutine(false);
                 }

             });

            // The true flag marks events whose payload arrives as a string; the others arrive as
            // objects and are re-encoded to JSON text before queuing.
            ListenToSocket(SocketResponseEvents.PLAY_GAME, true);
            ListenToSocket(SocketResponseEvents.SINGLE_PLAYER_OBJECT);
            ListenToSocket(SocketResponseEvents.MATCH_MAKING_COUNT_DOWN, true);
            ListenToSocket(SocketResponseEvents.ROLL_DICE_COUNT_DOWN, true);
            ListenToSocket(SocketResponseEvents.ON_DICE_RESULT_FOUND);
            ListenToSocket(SocketResponseEvents.ON_TOKEN_MOVE_EVENT_FOUND);
            ListenToSocket(SocketResponseEvents.ON_RECONNECTED);
            ListenToSocket(SocketResponseEvents.ON_MESSAGE_FOUND);
            ListenToSocket(SocketResponseEvents.ON_ROOM_DETAILS_FOUND);
            ListenToSocket(SocketResponseEvents.IS_BOT_WINNER);
            ListenToSocket(SocketResponseEvents.ONLINE_PLAYER_COUNT);
            ListenToSocket(SocketResponseEvents.ON_ADMIN_VALUE_CHANGED);
            ListenToSocket(SocketResponseEvents.ON_GAME_OVER_COUNT_DOWN_FOUND, true);
            ListenToSocket(SocketResponseEvents.QUIZ);
            ListenToSocket(SocketResponseEvents.ON_QUIZ_RESULT_FOUND);

            // Opened only after all handlers are attached.
            socketManager.Open();

        }

        /// <summary>
        /// Registers one event under the name GameConstant maps from the enum, so the enum value
        /// and the server event name must match there.
        /// </summary>
        void ListenToSocket(SocketResponseEvents eventName, bool m_isString = false)
        {
           
            string eventNameToListen = GameConstant.GetEvent(eventName);
            if (m_isString)
            {
                socketManager.Socket.On(eventNameToListen, (string responseObject) =>
                {
                    OnSocketResponseFound(eventName, responseObject);
                });
            }
            else
            {
                socketManager.Socket.On<object>(eventNameToListen, (responseObject) =>
                {
                    string response = BestHTTP.JSON.Json.Encode(responseObject);
                    OnSocketResponseFound(eventName, response);
                });
            }
        }

        
        /// <summary>
        /// Only enqueues; nothing is dispatched from inside the socket callback.
        /// </summary>
        void OnSocketResponseFound(SocketResponseEvents eventName, string responseText)
        {
            socketResponse.Add(new SocketResponse(eventName, responseText));
        }

        /// <summary>
        /// Each pong refreshes the last-response time and re-arms a 1.7 s timeout, so the display
        /// drops to the lowest bar if the next pong is late.
        /// </summary>
        void OnPongResponseFound(string args)
        {
            _lastResponseTime = Time.time;
            CancelInvoke("OnPongResponseTimeOut");
            Invoke("OnPongResponseTimeOut", 1.7f);
            // Strength comes from the gap between consecutive pongs; e.g. pongs 1.3 s apart give
            // 1.3, which passes the 1.4 test and shows 3 bars.
            ShowNetworkStrength(Time.time - lastTimeWhenPongResponseFound);
            lastTimeWhenPongResponseFound = Time.time;
        }

        /// <summary>
        /// Fires 1.7 s after a pong with no newer one; passing 2 lands in the last branch and shows
        /// 1 bar, and resetting the timestamp measures the next gap from this moment.
        /// </summary>
        void OnPongResponseTimeOut()
        {
            lastTimeWhenPongResponseFound = Time.time;
            ShowNetworkStrength(2);
        }

        /// <summary>
        /// Maps the gap in seconds to bars: up to 1.1 gives 5, up to 1.2 gives 4, up to 1.4 gives
        /// 3, up to 1.6 gives 2, anything above gives 1; nothing happens outside the in-game UI.
        /// </summary>
        void ShowNetworkStrength(float timeTakenToReachPoingResponse)
        {
            if (InGameUiManager.instance != null)
            {
                if (timeTakenToReachPoingResponse <= 1.1f)
                {
                    InGameUiManager.instance.GetNetworkStrength().ShowStrength(5);
                }
                else if (timeTakenToReachPoingResponse <= 1.2f)
                {
                    InGameUiManager.instance.GetNetworkStrength().ShowStrength(4);
                }
                else if (timeTakenToReachPoingResponse <= 1.4f)
                {
                    InGameUiManager.instance.GetNetworkStrength().ShowStrength(3);
                }
                else if (timeTakenToReachPoingResponse <= 1.6f)
                {
                    InGameUiManager.instance.GetNetworkStrength().ShowStrength(2);
                }
                else
                {
                    InGameUiManager.instance.GetNetworkStrength().ShowStrength(1);
                }
            }
        }

        /// <summary>
        /// Check for a silent connection; e.g. a last response at 10 s and a call at 17 s gives
        /// exactly 7 and starts the reconnect.
        /// </summary>
        public void CheckLastResponseTime()
        {
            if (Time.time - _lastResponseTime >= MAX_TIME_TO_SEND_RECONNECT_REQUEST)
            {
                StartReconnectProcedure();
            }
        }

        /// <summary>
        /// Dispatcher run every 0.2 s by InvokeRepeating; it handles at most one entry per tick, in
        /// arrival order, so ten queued events take about 2 s to drain.
        /// </summary>
        void HandleSocketResponse()
        {
            if (socketResponse.Count > 0)
            {
                // Any dequeued event counts as activity for CheckLastResponseTime.
                _lastResponseTime = Time.time;
                SocketResponse responseObject = socketResponse[0];
                socketResponse.RemoveAt(0);

                switch (responseObject.eventType)
                {
                    case SocketResponseEvents.RECONNECT_ATTEMPT:

                        break;
                    case SocketResponseEvents.SINGLE_PLAYER_OBJECT:
                        break;
                    case SocketResponseEvents.CONNECT:
                        // Login is emitted on every connect, before any join or status request, so
                        // the server gets the device id first.
                        SendLoginRequest();
                        
                        // Only an in-game scene that is not loading a previous game follows the
                        // state-driven path; elsewhere the state is set back to Connecting.
                        if (InGameManager.instance != null && !GlobalGameManager.instance.IsLoadingPreviousGame)
                        {
                            switch (GetSocketState())
                            {
                                // First connect: moves to WaitingForOpponent and sends the join,
                                // online mode only.
                                case SocketState.Connecting:
                                    SetSocketState(SocketState.WaitingForOpponent);
                                    if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.ONLINE)
                                    {
                                        SendJoiningRequest();
                                    }
                                    break;
                                // A reconnect asks for the match status instead of joining again,
                                // except in offline mode.
                                case SocketState.ReConnecting:
                                    if (InGameManager.instance != null)
                                    {
                                        if (GlobalGameManager.instance.GetMatchDetails().gameMode != GameMode.OFFLINE)
                                        {
                                            RequestForMatchStatus();
                                        }
                                    }
                                    break;
                                // Any other state only removes the socket message screen.
                                default:
                                    ScreenUtility.DestroyScreen(InGameScreens.SocketMessage);
                                    break;

                            }
                        }
                        else
                        {
                          
                            // Leaves the state so that a later CONNECT in the game scene sends the
                            // join.
                            SetSocketState(SocketState.Connecting);
                        }

                        break;
                    case SocketResponseEvents.DISCONNECT:
                        // StartReconnectProcedure returns early when not logged in and does not
                        // start a second run while one is active.
                        StartReconnectProcedure();
                        break;
                    case SocketResponseEvents.ONLINE_PLAYER_COUNT:
                        // The payload is parsed as a JSON collection and its entries summed; e.g.
                        // [4, 6, 2] gives 12, and a negative total is clamped to 0.
                        ONLINE_PLAYERS_COUNT = 0;
                        LitJson.JsonData data= JsonUtility.ParseIntoJsonObject(responseObject.data);
                        for (int i=0 ;i < data.Count;i++)
                        {
                            ONLINE_PLAYERS_COUNT += int.Parse(data[i].ToString());
                        }
                        if (ONLINE_PLAYERS_COUNT < 0)
                        {
                            ONLINE_PLAYERS_COUNT = 0;
                        }
                        break;
                    case SocketResponseEvents.ROLL_DICE_COUNT_DOWN:
                        InGameManager.instance.OnPlayerTurnCountDownFound(responseObject.data);
                        break;
                    case SocketResponseEvents.PLAY_GAME:
                        if (InGameManager.instance != null)
                        {

                            // A PLAY_GAME arriving during a reconnect ends it: state goes back to
                            // WaitingForOpponent if the searching screen is up, otherwise to
                            // Game_Running, and the socket message screen is closed.
                            if (GetSocketState() == SocketState.ReConnecting)
                            {
                                if (SearchingScreenManager.instance != null)
                                {
                                     SetSocketState(SocketState.WaitingForOpponent);
                                }
                                else
                                {
                                    SetSocketState(SocketState.Game_Running);
                                }
                                ScreenUtility.DestroyScreen(InGameScreens.SocketMessage);

                            }
                            // Player data is forwarded whether or not a reconnect was in progress.
                            InGameManager.instance.OnPlayerDataFound(responseObject.data);

                        }
                        else
                        {
                            Debug.LogError("Null reference exception found IngameManager is null... ");
                        }
                        break;
                    case SocketResponseEvents.MATCH_MAKING_COUNT_DOWN:
                        if (InGameManager.instance != null)
                        {
                            InGameManager.instance.OnMatchStartCountDownFound(responseObject.data);
                        }
                        else
                        {
                            Debug.LogError("Null reference exception found IngameManager is null... ");
                        }
                        break;
                    case SocketResponseEvents.ON_DICE_RESULT_FOUND:
                        if (InGameManager.instance != null)
                        {
                            InGameManager.instance.OnDiceResultFound(responseObject.data);
                        }
                        else
                        {
                            Debug.LogError("Null reference exception found IngameManager is null... ");
                        }
                        break;
                    case SocketResponseEvents.ON_TOKEN_MOVE_EVENT_FOUND:
                        if (InGameManager.instance != null)
                        {
                            InGameManager.instance.OnTokenMoveEventFound(responseObject.data);
                        }
                        else
                        {
                            Debug.LogError("Null reference exception found IngameManager is null... ");
                        }
                        break;
                    // The loading screen is removed; unless the payload contains "reconnect
                    // success", in any case, the previous match is treated as ended and the pop-up
                    // routine starts.
                    case SocketResponseEvents.ON_RECONNECTED:
                        ScreenUtility.DestroyScreen(InGameScreens.LoadingScreen);
                        if (!responseObject.data.ToLower().Contains("reconnect success"))
                        {
                            TogglePreviousMatchEndPopUpRoutine(true);
                        }
                        break;
                    case SocketResponseEvents.ON_MESSAGE_FOUND:
                        InGameManager.instance.OnMessageFound(responseObject.data);
                        break;
                    case SocketResponseEvents.IS_BOT_WINNER:
                        InGameManager.instance.OnBotFound(responseObject.data);
                        break;
                    case SocketResponseEvents.ON_ROOM_DETAILS_FOUND:
                        if (PlayWithFriendsModeManager.instance != null)
                        {
                            PlayWithFriendsModeManager.instance.OnRoomDataFound(responseObject.data);
                        }
                        else
                        {
                            Debug.LogError("Null reference exception found PlayWithFriendsModeManager intance is null");
                        }
                        break;
                    case SocketResponseEvents.ON_ADMIN_VALUE_CHANGED:
                        GlobalGameManager.instance.OnAdminValueChanged(responseObject.data);
                        break;
                    // Post-game events are dropped without a log when no winning screen exists.
                    case SocketResponseEvents.ON_GAME_OVER_COUNT_DOWN_FOUND:
                        if (WinningScreenManager.instance != null)
                        {
                            WinningScreenManager.instance.OnGameOverCountDownFound(responseObject.data);
                        }
                        break;
                    case SocketResponseEvents.QUIZ:
                        if (WinningScreenManager.instance != null)
                        {
                            WinningScreenManager.instance.OnQuizDetailsFound(responseObject.data);
                        }
                        break;
                    case SocketResponseEvents.ON_QUIZ_RESULT_FOUND:
                        if (WinningScreenManager.instance != null)
                        {
                            WinningScreenManager.instance.OnQuizAnswerFound(responseObject.data);
                        }
                        break;
                    // Event types without a case are logged together with their payload.
                    default:
                        Debug.LogError("UnHandlled EventType Found in response " + "eventType = " + responseObject.eventType.ToString() + "   responseStructure = " + responseObject.data);
                        break;
                }
            }
        }


        /// <summary>
        /// True restarts the routine after stopping any running one; false stops it and clears the
        /// handle.
        /// </summary>
        void TogglePreviousMatchEndPopUpRoutine(bool ishow)
        {
            if (ishow)
            {
                TogglePreviousMatchEndPopUpRoutine(false);
                _previousMatchEndRoutine=WaitAndShowPreviousMatchEndedPopUp();
                StartCoroutine(_previousMatchEndRoutine);
            }
            else
            {
                if(_previousMatchEndRoutine!=null)
                {
                    StopCoroutine(_previousMatchEndRoutine);
                    _previousMatchEndRoutine = null;
                }
               
            }
        }

        /// <summary>
        /// Checks once a second, up to three times, but every branch stops its own handle on the
        /// first check: on the winning screen it closes the socket message, in a game it loads the
        /// main menu, outside a game it does nothing else.
        /// </summary>
        IEnumerator WaitAndShowPreviousMatchEndedPopUp()
        {
         
            for (int i=0;i<3;i++)
            {
                if (InGameManager.instance != null)
                {
                    if (WinningScreenManager.instance != null)
                    {
                        ScreenUtility.DestroyScreen(InGameScreens.SocketMessage);
                        TogglePreviousMatchEndPopUpRoutine(false);
                    }
                    else if (InGameManager.instance != null)
                    {
                        InGameManager.instance.LoadMainMenu();
                        TogglePreviousMatchEndPopUpRoutine(false);
                    }
                  


                }
                else
                {
                    TogglePreviousMatchEndPopUpRoutine(false);
                }
                yield return new WaitForSeconds(1f);
            }

          
            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// Separate handles so a dice watchdog and a token-move watchdog run independently of each
        /// other.
        /// </summary>
        IEnumerator _diceRollWaitingRoutine = null;
        IEnumerator _tokenMoveWaitingRoutine = null;
        /// <summary>
        /// A running watchdog for the same event is stopped first, so a new request restarts the 4
        /// s wait; passing false only cancels it.
        /// </summary>
        public void ToggleSocketResponseWaitingRoutine(bool m_isShow,SocketRequestEvents m_RequestEvent)
        {
            if (m_RequestEvent == SocketRequestEvents.RollDice)
            {
                if (_diceRollWaitingRoutine != null)
                {
                    StopCoroutine(_diceRollWaitingRoutine);
                }

                if (m_isShow)
                {
                    _diceRollWaitingRoutine = WaitAndReconnectIfResponseNotFound();
                    StartCoroutine(_diceRollWaitingRoutine);
                }
            }
            else if(m_RequestEvent== SocketRequestEvents.MoveToken)
            {
                if (_tokenMoveWaitingRoutine != null)
                {
                    StopCoroutine(_tokenMoveWaitingRoutine);
                }

                if (m_isShow)
                {
                    _tokenMoveWaitingRoutine = WaitAndReconnectIfResponseNotFound();
                    StartCoroutine(_tokenMoveWaitingRoutine);
                }
            }  
          
        }

        /// <summary>
        /// If not stopped within 4 s, forces a reconnect and then clears both watchdogs, whichever
        /// one started this run.
        /// </summary>
        IEnumerator WaitAndReconnectIfResponseNotFound()
        {
            yield return new WaitForSeconds(MAX_WAITING_TIME_FOR_SOCKET_RESPONSE);
            StartReconnectProcedure(); 
            ToggleSocketResponseWaitingRoutine(false, SocketRequestEvents.RollDice);
            ToggleSocketResponseWaitingRoutine(false, SocketRequestEvents.MoveToken);
        }

        /// <summary>
        /// Dice and token-move sends arm a watchdog even when the socket is closed and nothing is
        /// emitted, so such a send also leads to a reconnect after 4 s; the data defaults to "{}"
        /// and is decoded into an object before the emit.
        /// </summary>
        public void SendToSocketServer(SocketRequestEvents requestType, string dataToSend = "{}")
        {
            if (requestType == SocketRequestEvents.RollDice || requestType == SocketRequestEvents.MoveToken)
            {
                ToggleSocketResponseWaitingRoutine(true,requestType);
            }
            if (socketManager != null && socketManager.Socket.IsOpen)
            {
                socketManager.Socket.Emit(GameConstant.GetEvent(requestType), BestHTTP.JSON.Json.Decode(dataToSend));
            }
        }

        /// <summary>
        /// The login payload is the device's unique identifier only.
        /// </summary>
        private void SendLoginRequest()
        {
           
            JsonHelper.DeviceUniqueIdentifier deviceUniqueIdentifier = new JsonHelper.DeviceUniqueIdentifier(SystemInfo.deviceUniqueIdentifier);

            SendToSocketServer(SocketRequestEvents.Login, JsonUtility.ParseIntoString(deviceUniqueIdentifier));
        }

        /// <summary>
        /// Join payload built from the match details; the mode is Quick or Classic by isQuickMode,
        /// and the player type is passed in two positions.
        /// </summary>
        private void SendJoiningRequest()
        {
           
            JsonHelper.JoinTableData joinTableData = new JsonHelper.JoinTableData(GlobalGameManager.instance.GetMatchDetails().roomId ?? "", GlobalGameManager.instance.GetMatchDetails().numberOfPlayers.ToString() ?? "", PLAYER_TYPE, GlobalGameManager.instance.GetMatchDetails().isQuickMode ? (IN_GAME_MODE.Quick).ToString() : (IN_GAME_MODE.Classic).ToString(), "No", GlobalGameManager.instance.GetMatchDetails().GetChoosenColor(), PLAYER_TYPE, GlobalGameManager.instance.GetMatchDetails().entryAmount.ToString() ?? "");


            SendToSocketServer(SocketRequestEvents.JoinRoom, JsonUtility.ParseIntoString(joinTableData));
        }

        /// <summary>
        /// Request id is the user id followed by the counter, e.g. user id "42" on the fifth
        /// request gives "425"; the dice value sent is the enum's integer plus one, so value 0 goes
        /// out as 1.
        /// </summary>
        public void SendDiceRequest(DiceNumber numberToGenerate)
        {

            requestId++;
            JsonHelper.SentDiceEvent sentDiceEvent = new JsonHelper.SentDiceEvent("Yes", PLAYER_TYPE, (int)numberToGenerate + 1, TABLE_ID, PlayerDataManager.GetPlayerGameDetails().userId + requestId.ToString());
            SendToSocketServer(SocketRequestEvents.RollDice, JsonUtility.ParseIntoString(sentDiceEvent));
        }

        /// <summary>
        /// Uses the same id scheme and the same counter as dice requests.
        /// </summary>
        public void SendTokenMoveEvent(string tokenStatus, int tokenIndex)
        {
            requestId++;
            JsonHelper.TokenMoveData tokenMoveData = new JsonHelper.TokenMoveData(PLAYER_TYPE, TABLE_ID, tokenStatus, tokenIndex, PlayerDataManager.GetPlayerGameDetails().userId + requestId.ToString());
            SendToSocketServer(SocketRequestEvents.MoveToken, JsonUtility.ParseIntoString(tokenMoveData));
        }

        /// <summary>
        /// Sends once now and schedules one resend after 4 s, cancelled when a successEvent reports
        /// the leave.
        /// </summary>
        public void LeaveTable()
        {
            string dataToSend=JsonUtility.ParseIntoString(new JsonHelper.LeaveTABLE(TABLE_ID));
            ToggleLeaveTableRoutine(true,dataToSend);
            SendToSocketServer(SocketRequestEvents.LeaveTable, dataToSend);

            PlayerProgress m_playerProgress = PlayerDataManager.GetPlayerProgressData().data;
        }

        IEnumerator _leaveTableRoutine = null;
        /// <summary>
        /// Any pending resend is stopped first; true schedules a new one with the given data.
        /// </summary>
        private void ToggleLeaveTableRoutine(bool isShow,string m_dataToSend="")
        {
            if (_leaveTableRoutine != null)
            {
                StopCoroutine(_leaveTableRoutine);
            }

            if (isShow)
            {
                _leaveTableRoutine = WaitAndSendLeaveTableRequest(m_dataToSend);
                StartCoroutine(_leaveTableRoutine);
            }
            else
            {
                _leaveTableRoutine = null;
            }

        }

        /// <summary>
        /// Resends only once; no further retries follow.
        /// </summary>
        IEnumerator WaitAndSendLeaveTableRequest(string dataToSend)
        {
            yield return new WaitForSeconds(MAX_WAITING_TIME_FOR_SOCKET_RESPONSE);
            SendToSocketServer(SocketRequestEvents.LeaveTable, dataToSend);
        }

        /// <summary>
        /// The message carries the table id, sender id, receiver id, title and description.
        /// </summary>
        public void SendMessage(string receiverId, string title, string desc)
        {
            JsonHelper.SendMessageEvent sendMessageEvent = new JsonHelper.SendMessageEvent(TABLE_ID, PlayerDataManager.GetPlayerGameDetails().userId, receiverId, title, desc, PLAYER_TYPE);
            SendToSocketServer(SocketRequestEvents.SendMessage, JsonUtility.ParseIntoString(sendMessageEvent));
        }


        public void SendCreateRoomRequest()
        {
            JsonHelper.CreateRoomRequest createRoomRequest = new JsonHelper.CreateRoomRequest(GlobalGameManager.instance.GetMatchDetails().numberOfPlayers.ToString() ?? "", PLAYER_TYPE, GlobalGameManager.instance.GetMatchDetails().isQuickMode ? IN_GAME_MODE.Quick.ToString() : IN_GAME_MODE.Classic.ToString(), "No", GlobalGameManager.instance.GetMatchDetails().entryAmount.ToString() ?? "", GlobalGameManager.instance.GetMatchDetails().roomId);
            SendToSocketServer(SocketRequestEvents.CreatePrivateRoom, JsonUtility.ParseIntoString(createRoomRequest));
        }

        /// <summary>
        /// The request body is built by string concatenation with the id inserted as given.
        /// </summary>
        public void GetRoomDetails(string roomId)
        {
            string roomDetailsRequest = "{\"tableId\":\"" + roomId + "\"}";
            SendToSocketServer(SocketRequestEvents.GetPrivateRoomDetails, roomDetailsRequest);
        }

        /// <summary>
        /// Joins a private table by id, with the match details and the chosen colour; the entry
        /// amount appears twice.
        /// </summary>
        public void SendPrivateRoomJoiningRequst(string tableId)
        {
            JsonHelper.JoinPrivateRoomData joinPrivateRoomData = new JsonHelper.JoinPrivateRoomData(GlobalGameManager.instance.GetMatchDetails().numberOfPlayers.ToString() ?? "", PLAYER_TYPE, GlobalGameManager.instance.GetMatchDetails().isQuickMode ? IN_GAME_MODE.Quick.ToString() : IN_GAME_MODE.Classic.ToString(), "No", GlobalGameManager.instance.GetMatchDetails().entryAmount.ToString() ?? "", GlobalGameManager.instance.GetMatchDetails().roomId, GlobalGameManager.instance.GetMatchDetails().GetChoosenColor(), PLAYER_TYPE, GlobalGameManager.instance.GetMatchDetails().entryAmount.ToString() ?? "", tableId);
            SendToSocketServer(SocketRequestEvents.JoinPrivateRoom, JsonUtility.ParseIntoString(joinPrivateRoomData));
        }


        /// <summary>
        /// True while WaitForReconnect runs, so StartReconnectProcedure does not start a second
        /// one.
        /// </summary>
        bool isPreocedureRunning = false;
        public void StartReconnectProcedure()
        {
            if (!PlayerDataManager.GetPlayerGameDetails().IsLogedIn())
            {
                return;
            }

            if (!isPreocedureRunning)
            {
                StartCoroutine(WaitForReconnect());
            }
        }

        /// <summary>
        /// Rebuilds the connection at once, then checks every second for up to 10 s; while closed
        /// it rebuilds again when the counter is a multiple of 3, i.e. at counters 0, 3, 6 and 9,
        /// after the 1st, 4th, 7th and 10th second.
        /// </summary>
        IEnumerator WaitForReconnect()
        {
            isPreocedureRunning = true;
            SetSocketState(SocketState.ReConnecting);
            ReConnect();
            int counter = 0, maxCount = 10, reInitialisationCount = 3;
            while (counter < maxCount)
            {
                yield return new WaitForSeconds(1f);
                if (socketManager.Socket.IsOpen)
                {
                    // Setting the counter to maxCount ends the loop after the increment.
                    counter = maxCount;
                }
                else if (counter % reInitialisationCount == 0) //reInitiasling Connection after every 
                {
                    ReConnect();
                }
                counter++;
            }

            // Still closed after all checks: in an online in-game scene the user picks retry or
            // main menu; otherwise the procedure restarts immediately.
            if (!socketManager.Socket.IsOpen)
            {
                if (InGameManager.instance != null && GlobalGameManager.instance.GetMatchDetails().gameMode != GameMode.OFFLINE)
                {
                    MessageUtilities.ShowDoubleButtonPopUP("ReConnect Attempt failed, please check your network connection.", () =>
                    {
                        StartCoroutine(WaitForReconnect());
                    }, () =>
                    {
                        InGameManager.instance.LoadMainMenu();
                    });
                }
                else
                {
                    StartCoroutine(WaitForReconnect());
                }
            }
            isPreocedureRunning = false;
        }

        /// <summary>
        /// Without a table id or a game manager there is no match to query, so the socket message
        /// and loading screens are closed instead.
        /// </summary>
        public void RequestForMatchStatus()
        {
           
            if (string.IsNullOrEmpty(TABLE_ID)|| InGameManager.instance == null)
            {
                ScreenUtility.DestroyScreen(InGameScreens.SocketMessage);
                ScreenUtility.DestroyScreen(InGameScreens.LoadingScreen);
                return;
            }
            JsonHelper.ReconnectRequest reconnectRequest = new JsonHelper.ReconnectRequest(PLAYER_TYPE, TABLE_ID);
            SendToSocketServer(SocketRequestEvents.SendReconnectRequest, JsonUtility.ParseIntoString(reconnectRequest));
        }


        /// <summary>
        /// Runs for the component's lifetime, checking every 2 s.
        /// </summary>
        IEnumerator WaitAndCheckInternetConnection()
        {
            
            while (true)
            {
                yield return new WaitForSeconds(2f);
               
                if (!WebServices.instance.IsInternetAvailable())
                {
                    if(socketManager!=null)
                    socketManager.Close();                 
                }
            }
        }

        /// <summary>
        /// Covers resuming with the loading screen, removed after 3 s.
        /// </summary>
        public void OnResumeGame()
        {
            ScreenUtility.ShowScreen(InGameScreens.LoadingScreen, null);
            StartCoroutine(WaitAndShowLoadingScreen());
        }

        IEnumerator WaitAndShowLoadingScreen()
        {
            yield return new WaitForSeconds(3f);
            ScreenUtility.DestroyScreen(InGameScreens.LoadingScreen);
        }

        public SocketState GetSocketState()
        {
            return socketState;
        }

        public void SetSocketState(SocketState state)
        {
            socketState = state;
        }

        /// <summary>
        /// Drops unprocessed responses and sets Connecting so the next CONNECT sends a join.
        /// </summary>
        public void ResetSocketState()
        {
            socketResponse.Clear();
            SetSocketState(SocketState.Connecting);
        }

        /// <summary>
        /// The queue is cleared before closing, so events received on the old connection are never
        /// dispatched.
        /// </summary>
        public void DisconnectSocket()
        {
            socketResponse.Clear();
            if (socketManager != null&& socketManager.Socket.IsOpen)
            {
                socketManager.Close();
            }
        }

        /// <summary>
        /// Stores the table id here and in the match details.
        /// </summary>
        public void SetTableId(string tableId)
        {
            TABLE_ID = tableId;
            GlobalGameManager.instance.GetMatchDetails().tableId = tableId;
        }


        /// <summary>
        /// Sends the chosen quiz option with the current table id.
        /// </summary>
        public void SubmitQuizAns(string m_option)
        {
            JsonHelper.QuizAnswer quizAnswer = new JsonHelper.QuizAnswer(TABLE_ID, m_option);
            SendToSocketServer(SocketRequestEvents.SubmitQuizAns, JsonUtility.ParseIntoString(quizAnswer));
        }
    }

    /// <summary>
    /// Queue entry pairing an event type with its payload text; data is empty for connect and
    /// disconnect.
    /// </summary>
    [System.Serializable]
    public class SocketResponse
    {
        public SocketResponseEvents eventType;
        public string data;
        public SocketResponse(SocketResponseEvents eventType,string data)
        {
            this.eventType = eventType;
            this.data = data;
        }
        public SocketResponse()
        {}
    }

    /// <summary>
    /// Plays one-shot effects by spawning a prefab from sounds at the index of the Sounds enum
    /// value, so the array order must follow the enum.
    /// </summary>
    public class SoundManager : MonoBehaviour {

        public static SoundManager instance;
        public AudioSource bgMusic;

        public GameObject[] sounds;

        float[] soundLength;

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            Init();
        }

        /// <summary>
        /// Caches each prefab's clip length, which needs an AudioSource with a clip on every entry,
        /// and stops the background music when the music setting is off.
        /// </summary>
        public void Init()
        {
            soundLength = new float[sounds.Length];
            for(int i = 0; i < sounds.Length; i++)
                soundLength[i] = sounds[i].GetComponent<AudioSource>().clip.length;

            Debug.Log("Enter in Init sound is music on = " + GlobalGameManager.instance.GetSettingsData().isMusicOn);
            if (!GlobalGameManager.instance.GetSettingsData().isMusicOn)
            {
                bgMusic.Stop();
            }
            
                PlaybgSound();
        }

        public void PlaySound(Sounds soundName)
        {

            if (GlobalGameManager.instance.GetSettingsData().isSfxOn)
            {

                // The spawned effect is destroyed after its clip length, e.g. 1.5 s for a 1.5 s
                // clip.
                int t = (int)soundName;
                GameObject soundEffect = Instantiate(sounds[t], Vector3.zero, Quaternion.identity) as GameObject;
                Destroy(soundEffect, soundLength[t]);
                
            }

        }

        /// <summary>
        /// Brings the background music in line with the setting; when it already matches, nothing
        /// changes.
        /// </summary>
        public void UpdateSounds()
        {
            if (GlobalGameManager.instance.GetSettingsData().isMusicOn)
            {
                    
                if (bgMusic.isPlaying == false) bgMusic.Play();
                 
            }
            else {
                if (bgMusic.isPlaying) bgMusic.Stop();
            }
        }

        public void StopbgSound()
        {
        }
        public void PlaybgSound()
        {
        }
    }


    /// <summary>
    /// Stores a text's starting transform and line spacing once, plus a horizontal offset chosen by
    /// its alignment.
    /// </summary>
    [System.Serializable]
    public class TextPosProperties
    {
        const float ANCHOR_OFFSET = 20f;
        public bool IsUpdateThroughScriptOnly = false;
        public float textLineSpacingOffset = 0f;
        [HideInInspector]
        public Vector3 initialLocalPos;
        [HideInInspector]
        public Vector3 initialLocalScale;
        [HideInInspector]
        public Vector3 defaultOffset;
        [HideInInspector]
        public float initialTextLineSpacing;
        public float ADDITIONAL_SCALE_FACTOR;
        public Vector3 posOffset;

        [HideInInspector]
        public bool isInitlized = false;
        /// <summary>
        /// Only the first call records values; later calls change nothing, even with a different
        /// Text.
        /// </summary>
        public void Init(UnityEngine.UI.Text m_text)
        {
            if (!isInitlized)
            {
                isInitlized = true;
                initialLocalScale = m_text.transform.localScale;
                initialLocalPos = m_text.transform.localPosition;
                initialTextLineSpacing = m_text.lineSpacing;

                // Left alignments get +20 on x and right alignments -20; centred alignments leave
                // defaultOffset.x as it was.
                if (m_text.alignment == TextAnchor.MiddleLeft || m_text.alignment == TextAnchor.LowerLeft || m_text.alignment == TextAnchor.UpperLeft)
                {
                    defaultOffset.x = ANCHOR_OFFSET;
                }
                else if (m_text.alignment == TextAnchor.MiddleRight || m_text.alignment == TextAnchor.LowerRight || m_text.alignment == TextAnchor.UpperRight)
                {
                    defaultOffset.x = -ANCHOR_OFFSET;
                }
            }
        }
    }
}

/// <summary>
/// Connecting makes a CONNECT send a join; ReConnecting makes it request the match status instead.
/// </summary>
public enum SocketState
{
    Connecting,
    ReConnecting,
    WaitingForOpponent,
    Game_Running,
    NULL
}

/// <summary>
/// Request kinds, turned into server event names by GameConstant.GetEvent when emitted.
/// </summary>
public enum SocketRequestEvents
{
    Login,
    CreatePrivateRoom,
    JoinRoom,
    JoinPrivateRoom,
    RollDice,
    MoveToken,
    LeaveTable,
    ValidateRoomDetails,
    SendMessage,
    SendReconnectRequest,
    SubmitQuizAns,
    GetPrivateRoomDetails
}

/// <summary>
/// Only CONNECT, DISCONNECT and the types registered in ReConnect are ever queued.
/// </summary>
public enum SocketResponseEvents
{
    CONNECT,
    RECONNECT_ATTEMPT,
    DISCONNECT,
    SINGLE_PLAYER_OBJECT,
    MATCH_MAKING_COUNT_DOWN,
    PLAY_GAME,
    ON_DICE_RESULT_FOUND,
    ROLL_DICE_COUNT_DOWN,
    ON_TOKEN_MOVE_EVENT_FOUND,
    ON_RECONNECTED,
    ON_MESSAGE_FOUND,
    ON_ROOM_DETAILS_FOUND,
    GET_ROOM_DETAILS,
    IS_BOT_WINNER,
    ONLINE_PLAYER_COUNT,
    ON_ADMIN_VALUE_CHANGED,
    ON_GAME_OVER_COUNT_DOWN_FOUND,
    ON_END_GAME_INFO,
    ON_QUIZ_RESULT_FOUND,
    QUIZ
}
