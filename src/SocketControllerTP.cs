/*
 * Keeps one Socket.IO connection to the Teen Patti game server and separates network callbacks
 * from game logic with two first-in-first-out lists. The listener methods registered in ReConnect
 * turn each incoming event into a SocketResponseTeenPatti and append it to socketResponse.
 * HandleSocketResponse, driven by InvokeRepeating every 0.2 s, removes one entry per tick and
 * routes it to InGameManagerTeenPatti, ChatManager, MainMenuSocketController or GlobalGameManager.
 * Most outgoing actions are built as JSON, wrapped in a SocketRequestTeenPatti and appended to
 * socketRequest, which SendSocketRequest drains one per tick. Login, the menu-side reconnect and
 * part of LeaveFromMenu emit directly instead. socketState decides what a connect event triggers,
 * and coroutines retry the login, rebuild the connection after a disconnect and close the socket
 * when the internet drops during a game.
 */
using BestHTTP.SocketIO3;
using BestHTTP.SocketIO3.Events;
using LitJson;
using Newtonsoft.Json;
using PlatformSupport.Collections.ObjectModel;
using System.Collections;
using System.Collections.Generic;
using TeenPatti;
using UnityEngine;


/// <summary>
/// Scene singleton: Awake publishes the component through the static instance, and other scripts
/// queue requests through its public Send methods.
/// </summary>
public class SocketControllerTP : MonoBehaviour
{
    
    /// <summary>
    /// Assigned in Awake, so the most recently awakened controller is the one other scripts reach.
    /// </summary>
    public static SocketControllerTP instance = null;
    /// <summary>
    /// Incoming events waiting to be handled. Listener callbacks append here and
    /// HandleSocketResponse removes at most one every RESPONSE_READ_DELAY seconds, so a burst of 5
    /// events takes about 5 × 0.2 = 1 s to work through.
    /// </summary>
    List<SocketResponseTeenPatti> socketResponse = new List<SocketResponseTeenPatti>();
    /// <summary>
    /// Outgoing requests waiting to be emitted, oldest first. ResetConnection and ClearAndRecon
    /// clear it, so anything still waiting at that point is never sent.
    /// </summary>
    List<SocketRequestTeenPatti> socketRequest = new List<SocketRequestTeenPatti>();

    /// <summary>
    /// Used as both the first delay and the repeat period of InvokeRepeating for the two
    /// queue-draining loops.
    /// </summary>
    private const float RESPONSE_READ_DELAY = 0.2f;
    private const float REQUEST_SEND_DELAY = 0.2f;

    /// <summary>
    /// Current table id. Empty means no table: SendLeaveMatchRequest, SendStartPrivateMatch and
    /// SendChatMessage then queue nothing. Written through SetTableId, which also persists it.
    /// </summary>
    [SerializeField]
    private string TABLE_ID = "";

    /// <summary>
    /// Replaced by a new instance on every ReConnect, and every event handler is attached again to
    /// that instance.
    /// </summary>
    private SocketManager socketManager;

    /// <summary>
    /// Serialized so the current connection phase is visible in the Inspector. Read and written
    /// only through GetSocketState and SetSocketState.
    /// </summary>
    [SerializeField]
    private SocketStateTeenPatti socketState;

    /// <summary>
    /// Set to true when a call, game-start or card-distribution timer arrives, and set to false
    /// when a reconnect response arrives in the game scene without a zero success value.
    /// </summary>
    public bool NeedToReset = true;

    /// <summary>
    /// Becomes true when a login response is handled. waitForLogin checks it before emitting
    /// another doLogin.
    /// </summary>
    private bool IsSuccess = false; 
    #region UNITY CORE METHODS
    /// <summary>
    /// Sets the singleton and the NULL state before any Start runs, so other scripts see a
    /// reachable controller in a known state.
    /// </summary>
    private void Awake()
    {
        instance = this;
        SetSocketState(SocketStateTeenPatti.NULL);
    }
    // Start is called before the first frame update
    void Start()
    {
        // Stops, by name, any waitForLogin coroutine started with StartCoroutine("waitForLogin")
        // before the first connection is opened.
        StopCoroutine("waitForLogin");
        // Opens the first connection. The internet watcher started next runs for as long as this
        // component is alive.
        Connect();
        StartCoroutine(WaitAndCheckInternetConnection());
    }
    /// <summary>
    /// Queues a join request without waiting for a CONNECT event. It moves the state to
    /// WaitingForOpponent and, outside PLAY_WITH_FRIENDS mode, queues joinInviteRoom when
    /// IsJoinInviteRoom is set and joinRoom otherwise. The queued request is emitted only while the
    /// SendSocketRequest loop started by Connect is running.
    /// </summary>
    public void InitConnecting()
    {
        if (InGameManagerTeenPatti.instance != null)
        {
            if (!GlobalGameManager.instance.IsPreviousTableAvailable() && GlobalGameManager.instance.GetGameMode() != GameMode.PLAY_WITH_FRIENDS)
            {
                InGameManagerUITeenPatti.instance.ShowSocketMessage("");
            }
            SetSocketState(SocketStateTeenPatti.Connecting);
            switch (GetSocketState())
            {
                case SocketStateTeenPatti.Connecting:
                    if (InGameManagerTeenPatti.instance != null)
                    {
                        SetSocketState(SocketStateTeenPatti.WaitingForOpponent);

                        if (GlobalGameManager.instance.GetGameMode() != GameMode.PLAY_WITH_FRIENDS)
                        {
                            if (GlobalGameManager.instance.IsJoinInviteRoom)
                            {
                                JoinInviteGame();
                            }
                            else
                            {
                                SendGameJoinRequest();
                            }

                        }
                    }
                    break;
                case SocketStateTeenPatti.ReConnecting:
                    RequestForMatchStatus();
                    break;
            }
        }
    }

    /// <summary>
    /// The repeating invoke no longer runs once the object is destroyed, so a queued leaveTable
    /// would otherwise never go out. SendLeaveMatchRequest is called first in every case, which
    /// also records LeavingTableId. When it queues a request and a manager exists,
    /// SendSocketRequest is called in a loop; each call removes one entry, so the loop ends once
    /// the list is empty. The manager is closed afterwards.
    /// </summary>
    private void OnDestroy()
    {
        if (SendLeaveMatchRequest() && socketManager != null)
        {
            while (socketRequest.Count > 0)
            {
                SendSocketRequest();
            }
        }
        if (socketManager != null)
        {
            socketManager.Close();
        }
    }
    #endregion UNITY CORE METHODS


    #region PUBLIC METHODS
    /// <summary>
    /// Full connection setup. ResetConnection clears both queues first. A fresh connect stops the
    /// drain loops and sets the state to NULL; a reconnect keeps them. The drain loops are then
    /// restarted if needed, and ReConnect builds and opens a new SocketManager.
    /// </summary>
    public void Connect(bool isReconnecting = false)
    {
        // Because both lists are cleared here, requests queued before Connect are dropped,
        // including those from an earlier InitConnecting.
        ResetConnection(isReconnecting);
        if (InGameManagerTeenPatti.instance != null)
        {
            if (!isReconnecting)
            {
                if (!GlobalGameManager.instance.IsPreviousTableAvailable() && GlobalGameManager.instance.GetGameMode() != GameMode.PLAY_WITH_FRIENDS)
                {
                    InGameManagerUITeenPatti.instance.ShowSocketMessage("");
                }
                // The state is set only when a game scene manager exists. In the main menu it
                // stays NULL after a fresh connect, and after a reconnect it keeps its previous
                // value.
                SetSocketState(SocketStateTeenPatti.Connecting);
            }
            else
            {
                if (!GlobalGameManager.instance.IsPreviousTableAvailable() && GlobalGameManager.instance.GetGameMode() != GameMode.PLAY_WITH_FRIENDS)
                {
                    InGameManagerUITeenPatti.instance.ShowSocketMessage("ReConnecting...");
                }
                SetSocketState(SocketStateTeenPatti.ReConnecting);
            }
        }

        // Connect(true) does not cancel the loops. The IsInvoking checks stop a second schedule
        // from being added, which would double the rate at which the queues drain.
        if (!IsInvoking("HandleSocketResponse"))
        {
            InvokeRepeating("HandleSocketResponse", RESPONSE_READ_DELAY, RESPONSE_READ_DELAY);
        }

        if (!IsInvoking("SendSocketRequest"))
        {
            InvokeRepeating("SendSocketRequest", REQUEST_SEND_DELAY, REQUEST_SEND_DELAY);
        }

        ReConnect();
    }

    /// <summary>
    /// Creates a new SocketManager with handshake query parameters, attaches every event handler
    /// and opens the connection. WaitForReconnect also calls it to retry, since the library's own
    /// reconnection is turned off.
    /// </summary>
    private void ReConnect()
    {
        socketManager = null;
        SocketOptions options = new SocketOptions();
        // TimeSpan(0, 0, 4) is 4 seconds, so a connect attempt gives up after 4 s.
        options.Timeout = new System.TimeSpan(0, 0, 4);
        // Automatic reconnection is off. Retries are made by WaitForReconnect and
        // WaitAndCheckSocketState, which build new managers.
        options.Reconnection = false;
        // With AutoConnect off, nothing connects until Open at the end, so all handlers are
        // attached before any event can arrive.
        options.AutoConnect = false;
        options.ReconnectionDelayMax = new System.TimeSpan(0, 0, 4);
        // Token and playerId are sent only on the handshake request, not on every later transport
        // request.
        options.QueryParamsOnlyForHandshake = true;

        Dictionary<string, string> initParam = new Dictionary<string, string>();
        // Authentication values come from PlayerDataManager, while most request payloads use
        // GlobalGameManager.USER_ID for the user id.
        initParam.Add("token", PlayerDataManager.GetPlayerGameDetails().userToken);
        initParam.Add("playerId", PlayerDataManager.GetPlayerGameDetails().userId);
        Debug.LogError("Connect called https://game.example:3014/");
        options.AdditionalQueryParams = new ObservableDictionary<string, string>(initParam);

        // The Socket.IO endpoint path is appended to the server base address.
        socketManager = new SocketManager(new System.Uri("https://game.example:3014/" + "socket.io/"), options);

        // Two handlers share the Connect event. The first only logs; OnServerConnect queues the
        // CONNECT entry that drives joining and login.
        socketManager.Socket.On<ConnectResponse>(SocketIOEventTypes.Connect, (resp) => { Debug.Log("Connected "); });
        socketManager.Socket.On<ConnectResponse>(SocketIOEventTypes.Connect, OnServerConnect);
        // A disconnect is queued as DISCONNECT, and HandleSocketResponse answers it by starting
        // the reconnect procedure.
        socketManager.Socket.On(SocketIOEventTypes.Disconnect, OnServerDisconnect);
        socketManager.Socket.On<object>(SocketIOEventTypes.Error, OnError);
        socketManager.Socket.On<object>("reconnect", OnReconnect);
        socketManager.Socket.On<object>("reconnecting", OnReconnecting);
        socketManager.Socket.On<object>("reconnect_attempt", OnReconnectAttempt);
        socketManager.Socket.On<object>("reconnect_failed", OnReconnectFailed);
        socketManager.Socket.On<object>("playerObject", OnPlayerObjectFound);
        // Timer events are typed as int. Their handlers turn the number into text, and
        // HandleSocketResponse wraps it, so 15 reaches the game manager as "[15]".
        socketManager.Socket.On<int>("startGameTimmer", OnStartGameTimerFound);
        socketManager.Socket.On<int>("cardDistributeTimmer", OnCardDistributeTimerFound);
        socketManager.Socket.On<int>("callTimmer", OnCallTimerFound);
        socketManager.Socket.On<object>("betData", OnBetDataFound);
        socketManager.Socket.On<int>("gameOverTimmer", OnGameOverTimerFound);
        socketManager.Socket.On<int>("nextRoundTimmer", OnNextRoundTimerFound);
        socketManager.Socket.On<object>("bonus", OnBonusFound);
        socketManager.Socket.On<object>("sendMessage", OnMessageFound);
        socketManager.Socket.On<object>("sideShowWinnerData", OnAcceptSideShowDataFound);
        socketManager.Socket.On<object>("sideShowRequest", OnSideShowMessageFound);
        socketManager.Socket.On<object>("sideShowRequestFromUser", OnAcceptCancleMessageFound);
        socketManager.Socket.On<object>("getPvtTable", OnPrivateRoomDetailsFound);
        socketManager.Socket.On<object>("tableCards", OnTableCardFound);
        socketManager.Socket.On<object>("exchangeCardRes", OnCardExchangeFound);
        socketManager.Socket.On<object>("userReconnect", OnReconnected);
        socketManager.Socket.On<object>("leaveTable", OnLeavePlayerFound);
        socketManager.Socket.On<object>("inviteFriendRes", OnInviteFriend);
        socketManager.Socket.On<object>("doLoginRes", OnLogin);
        socketManager.Socket.On<object>("lastBetData", OnLastBetData);
        socketManager.Socket.On<object>("notification", OnNotificationFound);
        socketManager.Socket.On<object>("updateEvent", OnUpdateEventFound);

        // Called last, once every handler is attached.
        socketManager.Open();
    }


    /// <summary>
    /// Runs on every CONNECT entry. It emits doLogin directly and starts its retry loop, then emits
    /// userReconnect for the table id kept by MainMenuSocketController.
    /// </summary>
    public void ResetLogin()
    {
        DOLogin();
        ReconnectData();
    }

    #endregion PUBLIC METHODS

    #region LISTENER METHODS
    /// <summary>
    /// Handles one queued event per call, oldest first. Before dispatch the payload is wrapped in
    /// brackets, so {"success":1} becomes [{"success":1}] and handlers index element 0. For CONNECT
    /// and DISCONNECT the data is null, and concatenation treats null as empty, giving "[]".
    /// </summary>
    void HandleSocketResponse()
    {
        if (socketResponse.Count > 0)
        {
            SocketResponseTeenPatti socketResponded = socketResponse[0];
            socketResponse.RemoveAt(0);
            socketResponded.data = "[" + socketResponded.data + "]";
            switch (socketResponded.eventType)
            {
                // A connect's meaning depends on the phase. Connecting means a first join, so the
                // state moves to WaitingForOpponent and a join is queued. ReConnecting queues
                // userReconnect for the current table.
                case SocketEvetnsTeenPatti.CONNECT:
                    

                    switch (GetSocketState())
                    {
                        case SocketStateTeenPatti.Connecting:
                            if (InGameManagerTeenPatti.instance != null)
                            {
                                SetSocketState(SocketStateTeenPatti.WaitingForOpponent);

                                if (GlobalGameManager.instance.GetGameMode() != GameMode.PLAY_WITH_FRIENDS)
                                {
                                    if (GlobalGameManager.instance.IsJoinInviteRoom)
                                    {
                                        JoinInviteGame();
                                    }
                                    else
                                    {
                                        SendGameJoinRequest();
                                    }
                                }
                            }
                            break;
                        case SocketStateTeenPatti.ReConnecting:
                            RequestForMatchStatus();
                            break;
                    }
                    // Runs whatever the state is, including NULL in the main menu, so each new
                    // connection logs in again.
                    ResetLogin();

                    break;
                // StartReconnectProcedure ignores this while a WaitForReconnect loop is already
                // running, so repeated disconnects do not stack loops.
                case SocketEvetnsTeenPatti.DISCONNECT:
                    StartReconnectProcedure();
                    break;
                case SocketEvetnsTeenPatti.RECONNECT_ATTEMPT:
                    break;
                case SocketEvetnsTeenPatti.ON_MATCH_HISTORY_FOUND:
                    break;
                // After a reconnect, the player object tells the client which phase to resume. The
                // state is restored from the game manager's own flags before the object is passed
                // on.
                case SocketEvetnsTeenPatti.PLAYER_OBJECT:
                    if (InGameManagerTeenPatti.instance != null)
                    {
                        if (GetSocketState() == SocketStateTeenPatti.ReConnecting)
                        {
                            if (InGameManagerTeenPatti.instance.isWaitingForOpponent)
                            {
                                SetSocketState(SocketStateTeenPatti.WaitingForOpponent);
                            }
                            else
                            {
                                SetSocketState(SocketStateTeenPatti.Game_Running);
                            }
                            // Checked after the waiting/running choice, so a finished game always
                            // ends in WaitingForOpponent with StopToReset called, whichever branch
                            // ran above.
                            if (InGameManagerTeenPatti.instance.isGameOver)
                            {
                                SetSocketState(SocketStateTeenPatti.WaitingForOpponent);
                                InGameManagerTeenPatti.instance.StopToReset();
                            }
                        }
                        InGameManagerTeenPatti.instance.OnPlayerObjectFound(socketResponded.data);
                    }
                    else
                    {
                        Debug.LogError("Null reference exception found IngameManager is null... ");
                    }
                    break;
                case SocketEvetnsTeenPatti.ON_GAME_OVER_TIMER_FOUND:
                    InGameManagerTeenPatti.instance.OnGameOverCountDownFound(socketResponded.data);
                    break;
                case SocketEvetnsTeenPatti.ON_NEXT_ROUND_TIMER_FOUND:
                    InGameManagerTeenPatti.instance.OnNextMatchCountDownFound(socketResponded.data);
                    break;
                // A turn timer means a hand is in progress. If this client has not yet distributed
                // cards and CanAllowMeToPlay is false, the card-distribution step runs with the
                // flag true before the turn countdown. Reversing the two calls would start the
                // countdown on an undealt table.
                case SocketEvetnsTeenPatti.ON_CALL_TIMER_FOUND:
                    NeedToReset = true;
                    SetSocketState(SocketStateTeenPatti.Game_Running);
                    if (!InGameManagerTeenPatti.instance.isCardDistributed && !InGameManagerTeenPatti.instance.CanAllowMeToPlay())
                    {
                        InGameManagerTeenPatti.instance.OnCardDistributerTimerFound(socketResponded.data, true);
                    }
                    InGameManagerTeenPatti.instance.OnTurnCountDownFound(socketResponded.data);
                    break;
                case SocketEvetnsTeenPatti.ON_GAME_START_TIMER_FOUND:
                    NeedToReset = true;
                    InGameManagerTeenPatti.instance.OnGameStartTimeFound(socketResponded.data);
                    break;
                case SocketEvetnsTeenPatti.ON_BONUS_FOUND:
                    InGameManagerTeenPatti.instance.OnBonusDataFound(socketResponded.data);
                    break;
                case SocketEvetnsTeenPatti.ON_BET_DATA_FOUND:
                    InGameManagerTeenPatti.instance.OnBetDataFound(socketResponded.data);
                    break;
                case SocketEvetnsTeenPatti.ON_CARD_DISTRIBUTE_TIMER_FOUND:
                    NeedToReset = true;
                    InGameManagerTeenPatti.instance.OnCardDistributerTimerFound(socketResponded.data, false);
                    break;
                case SocketEvetnsTeenPatti.ON_MESSAGE_FOUND:
                    ChatManager.OnChatMessageDataFound(socketResponded.data);
                    break;

                case SocketEvetnsTeenPatti.ON_SIDE_SHOW_MESSAGE_FOUND:
                    InGameManagerTeenPatti.instance.OnSideShowMessageFound(socketResponded.data);
                    break;

                case SocketEvetnsTeenPatti.ON_ACCEPT_CANCEL_MESSAGE:
                    InGameManagerTeenPatti.instance.OnSideShowResultMessageFound(socketResponded.data);
                    break;
                case SocketEvetnsTeenPatti.ON_SIDE_SHOW_DATA_FOUND:
                    InGameManagerTeenPatti.instance.OnSideShowAceept_CancleData(socketResponded.data);
                    break;
                // The payload is parsed before the branch. With the main menu present the raw data
                // goes to MainMenuSocketController. Otherwise [{"success":0}] returns the game
                // scene to the main menu, and any other success value clears NeedToReset.
                // int.Parse throws if "success" is missing or not numeric.
                case SocketEvetnsTeenPatti.ON_RECONNECTED:
                    JsonData socketRespo = JsonMapper.ToObject(socketResponded.data);
                    if (MainMenuController.instance != null)
                    {
                        MainMenuSocketController.instance.OnReconnectedData(socketResponded.data);
                    }
                    else if(int.Parse(socketRespo[0]["success"].ToString()) == 0 )
                    {
                        if (InGameManagerTeenPatti.instance != null)
                            InGameManagerUITeenPatti.instance.GoToMainMenu(true);
                    }
                    else
                    {
                        NeedToReset = false;
                    }
                    break;
                // Forwarded only when the game manager exists; otherwise the event is logged and
                // dropped.
                case SocketEvetnsTeenPatti.ON_LEAVE_PLAYER_FOUND:
                    if (InGameManagerTeenPatti.instance != null)
                    {
                        InGameManagerTeenPatti.instance.OnLeavedPlayerFound(socketResponded.data);
                    }
                    else
                    {
                        Debug.LogError("Null reference exception found playWithFriendsManager is null in socketController");
                    }
                    break;
                // Table cards are forwarded only in card-exchange games; in any other mode the
                // event is logged and discarded.
                case SocketEvetnsTeenPatti.ON_TABLE_CARDS_FOUND:
                    if (InGameManagerTeenPatti.instance != null && GlobalGameManager.instance.isCardExchange)
                    {
                        InGameManagerTeenPatti.instance.OnTableCardFound(socketResponded.data);
                    }
                    else
                    {
                        Debug.LogError("Null reference exception found playWithFriendsManager is null in socketController");
                    }
                    break;
                // The exchange payload is not passed on; the call only signals that an exchange
                // response arrived.
                case SocketEvetnsTeenPatti.ON_CARD_EXCHANGE:
                    if (InGameManagerTeenPatti.instance != null && GlobalGameManager.instance.isCardExchange)
                    {
                        InGameManagerTeenPatti.instance.OnCardExchangeFound();
                    }
                    else
                    {
                        Debug.LogError("Null reference exception found playWithFriendsManager is null in socketController");
                    }
                    break;
                case SocketEvetnsTeenPatti.ON_LOGIN:
                    // Element 0 is the original payload, because the data was wrapped in brackets
                    // before the switch.
                    JsonData ress = JsonMapper.ToObject(socketResponded.data);
                    string responseData = ress[0].ToJson();
                    // Any login response whose JSON text contains "success" counts as success and stops
                    // the retry coroutine.
                    if (responseData.Contains("success"))//if login is success no need to retry
                    {
                        IsSuccess = true;
                        StopCoroutine("waitForLogin");
                    }
                    break;
                case SocketEvetnsTeenPatti.ON_LAST_BETDATA:
                    InGameManagerTeenPatti.instance.OnLastBetDataFound(socketResponded.data);
                    break;
                case SocketEvetnsTeenPatti.ON_INVITE_FRIEND:
                    JsonData inviteRes = JsonMapper.ToObject(socketResponded.data);
                    // int.Parse throws FormatException if "success" is absent or not an integer
                    // string, and that exception ends this tick's handling.
                    int success = int.Parse(inviteRes[0]["success"].ToString());
                    break;
                // Acted on only while the main menu exists and the type text contains
                // "inviteFriend". The sender's table id and room data are stored on
                // GlobalGameManager, where JoinInviteGame later reads InviteTableId.
                case SocketEvetnsTeenPatti.NOTIFICATION:
                    JsonData notifyRes = JsonMapper.ToObject(socketResponded.data);
                    if (MainMenuController.instance != null)
                    {
                        if (notifyRes[0]["type"].ToString().Contains("inviteFriend"))
                        {
                            string userName = notifyRes[0]["data"]["senderName"].ToString();
                            GlobalGameManager.instance.InviteTableId = notifyRes[0]["data"]["tableId"].ToString();
                            // roomData arrives as JSON text inside the notification and is
                            // deserialized separately with Newtonsoft.
                            RoomDataTeenPatti roomData = JsonConvert.DeserializeObject<RoomDataTeenPatti>(notifyRes[0]["data"]["roomData"].ToString());
                            string tableBootAmount = roomData.minLimit.ToString();

                            string gameName = "";
                            // gameMode 0 gives "Classic". gameMode 3 gives "T3P" when noOfCards is
                            // 3 and "T4P" otherwise, so gameMode 3 with 4 cards shows "T4P". Any
                            // other mode leaves the name empty.
                            switch (roomData.gameMode)
                            {
                                case 0:
                                    gameName = "Classic";
                                    break;
                                case 3:
                                    if (roomData.noOfCards == 3)
                                    {
                                        gameName = "T3P";
                                    }
                                    else
                                    {
                                        gameName = "T4P";
                                    }
                                    break;
                            }

                            string message = userName + " sent you " + gameName + "table request. Please accept to join table."
                            + "\n" + "Table Boot Amount : " + tableBootAmount;
                            // The room data is stored before the prompt appears, so accepting the
                            // request finds the invited room's details already set.
                            GlobalGameManager.instance.SetTeenPattiRoomData(roomData);
                            CustomToastMessage.instance.ShowGameRequest(true, message);
                        }
                    }
                    break;
                // Queued event types with no case here, such as ON_UPDATE_EVENT and
                // ON_PRIVATE_ROOM_DETAILS_FOUND, are logged with their payload and discarded.
                default:
                    Debug.LogError("UnHandlled EventType Found in response eventType = " + socketResponded.eventType + "   responseStructure = " + socketResponded.data);
                    break;

            }
        }
    }
    #endregion LISTENER METHODS

    #region LOGIN METHODS
    /// <summary>
    /// The login payload is serialized with Newtonsoft and decoded back with BestHTTP's JSON
    /// parser, giving an object graph Emit can send. It is emitted at once rather than queued, so
    /// it goes out even when the drain loop is stopped.
    /// </summary>
    public void DOLogin()
    {
        object loginData = BestHTTP.JSON.Json.Decode(JsonConvert.SerializeObject(new SLoginData
        {
            userId = GlobalGameManager.USER_ID + "",
            deviceId = SystemInfo.deviceUniqueIdentifier + ""
        }));
        socketManager.Socket.Emit("doLogin", loginData);
        // Started by name so that StopCoroutine("waitForLogin") in the ON_LOGIN handler can stop
        // it.
        StartCoroutine("waitForLogin");// reconnection functionality to get in the game if response is not found from server side
    }

    /// <summary>
    /// Until a login response sets IsSuccess, this waits 4 s of real time, unaffected by timeScale,
    /// then calls DOLogin. That call emits again and starts a new copy of this coroutine, so
    /// retries chain every 4 s until the response handler stops them.
    /// </summary>
    IEnumerator waitForLogin()
    {
        if (!IsSuccess)
        {
            yield return new WaitForSecondsRealtime(4f);
            DOLogin();
        }
        else
        {
            StopCoroutine("waitForLogin");
            yield break;
        }
    }
    #endregion LOGIN METHODS

    #region REQUEST METHODS
    /// <summary>
    /// Emits at most one queued request per call. Plain data takes priority over JSON data. A
    /// request with neither is removed without being sent. Every builder in this class sets
    /// plainDataToBeSend to null and fills jsonDataToBeSend.
    /// </summary>
    void SendSocketRequest()
    {
        if (socketRequest.Count > 0)
        {
            SocketRequestTeenPatti socketRequester = socketRequest[0];
            socketRequest.RemoveAt(0);

            if (socketRequester.plainDataToBeSend != null)
            {
                 socketManager.Socket.Emit(socketRequester.emitEvent, socketRequester.plainDataToBeSend);
               
            }
            else if (socketRequester.jsonDataToBeSend != null)
            {
                 socketManager.Socket.Emit(socketRequester.emitEvent, socketRequester.jsonDataToBeSend);
               
            }
        }
    }
    #endregion REQUEST METHODS

    #region LISTENER METHODS

    /// <summary>
    /// Each listener below follows the same pattern: LitJson serializes the received object back to
    /// text, the text is tagged with an event type, and the result is appended to socketResponse.
    /// All real handling waits for HandleSocketResponse on the main loop.
    /// </summary>
    void OnPlayerObjectFound(object args)
    {
        string data = JsonMapper.ToJson(args);
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.PLAYER_OBJECT;
        socketResponder.data = data;
        socketResponse.Add(socketResponder);
    }

    void OnOpenCardDataFound(object args)
    {
        string data = JsonMapper.ToJson(args);
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.ON_OPEN_CARD_DATA_FOUND;
        socketResponder.data = data;
        socketResponse.Add(socketResponder);
    }

    void OnOpenCardTimerFound(object args)
    {
        string data = JsonMapper.ToJson(args);
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.ON_OPEN_CARD_TIMER_FOUND;
        socketResponder.data = data;
        socketResponse.Add(socketResponder);
    }

    /// <summary>
    /// Integer timers are turned into their decimal text, so 10 becomes "10" and later "[10]".
    /// </summary>
    void OnNextRoundTimerFound(int args)
    {
        string data = args + "";
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.ON_NEXT_ROUND_TIMER_FOUND;
        socketResponder.data = data;
        socketResponse.Add(socketResponder);
    }

    void OnBonusFound(object args)
    {
        string data = JsonMapper.ToJson(args);
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.ON_BONUS_FOUND;
        socketResponder.data = data;
        socketResponse.Add(socketResponder);
    }

    void OnGameOverTimerFound(int args)
    {
        string data = args + "";
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.ON_GAME_OVER_TIMER_FOUND;
        socketResponder.data = data;
        socketResponse.Add(socketResponder);
    }
    void OnCallTimerFound(int args)
    {
        string data = args + "";
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.ON_CALL_TIMER_FOUND;
        socketResponder.data = data;
        socketResponse.Add(socketResponder);
    }

    void OnStartGameTimerFound(int args)
    {
        string data = args + "";
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.ON_GAME_START_TIMER_FOUND;
        socketResponder.data = data;
        socketResponse.Add(socketResponder);
    }
    void OnRoundNoFound(object args)
    {
        string data = JsonMapper.ToJson(args);
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.ON_ROUND_NO_FOUND;
        socketResponder.data = data;
        socketResponse.Add(socketResponder);
    }
    void OnPotDataFound(object args)
    {
        string data = JsonMapper.ToJson(args);
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.ON_POT_DATA_FOUND;
        socketResponder.data = data;
        socketResponse.Add(socketResponder);
    }

    void OnResultDataFound(object args)
    {
        string data = JsonMapper.ToJson(args);
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.ON_RESULT_FOUND;
        socketResponder.data = data;
        socketResponse.Add(socketResponder);
    }

    void OnTableCardFound(object args)
    {
        string data = JsonMapper.ToJson(args);
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.ON_TABLE_CARDS_FOUND;
        socketResponder.data = data;
        socketResponse.Add(socketResponder);
    }

    void OnCardExchangeFound(object args)
    {
        string data = JsonMapper.ToJson(args);
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.ON_CARD_EXCHANGE;
        socketResponder.data = data;
        socketResponse.Add(socketResponder);
    }

    void OnBetDataFound(object args)
    {
        string data = JsonMapper.ToJson(args);
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.ON_BET_DATA_FOUND;
        socketResponder.data = data;
        socketResponse.Add(socketResponder);
    }

    void OnCardDistributeTimerFound(int args)
    {
        string data = args + "";
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.ON_CARD_DISTRIBUTE_TIMER_FOUND;
        socketResponder.data = data;
        socketResponse.Add(socketResponder);
    }
    void OnMessageFound(object args)
    {
        string data = JsonMapper.ToJson(args);
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.ON_MESSAGE_FOUND;
        socketResponder.data = data;
        socketResponse.Add(socketResponder);
    }

    void OnSideShowMessageFound(object args)
    {
        string data = JsonMapper.ToJson(args);
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.ON_SIDE_SHOW_MESSAGE_FOUND;
        socketResponder.data = data;
        socketResponse.Add(socketResponder);
    }

    void OnAcceptCancleMessageFound(object args)
    {
        string data = JsonMapper.ToJson(args);
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.ON_ACCEPT_CANCEL_MESSAGE;
        socketResponder.data = data;
        socketResponse.Add(socketResponder);
    }

    void OnAcceptSideShowDataFound(object args)
    {
        string data = JsonMapper.ToJson(args);
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.ON_SIDE_SHOW_DATA_FOUND;
        socketResponder.data = data;
        socketResponse.Add(socketResponder);
    }

    void OnPrivateRoomDetailsFound(object args)
    {
        string data = JsonMapper.ToJson(args);
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.ON_PRIVATE_ROOM_DETAILS_FOUND;
        socketResponder.data = data;
        socketResponse.Add(socketResponder);
    }
    void OnReconnected(object args)
    {
        string data = JsonMapper.ToJson(args);
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.ON_RECONNECTED;
        socketResponder.data = data;
        socketResponse.Add(socketResponder);
    }

    void OnLeavePlayerFound(object args)
    {
        string data = JsonMapper.ToJson(args);
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.ON_LEAVE_PLAYER_FOUND;
        socketResponder.data = data;
        socketResponse.Add(socketResponder);
    }

    void OnInviteFriend(object args)
    {
        string data = JsonMapper.ToJson(args);
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.ON_INVITE_FRIEND;
        socketResponder.data = data;
        socketResponse.Add(socketResponder);
    }
    void OnLogin(object args)
    {
        string data = JsonMapper.ToJson(args);
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.ON_LOGIN;
        socketResponder.data = data;
        socketResponse.Add(socketResponder);
    }

    void OnLastBetData(object args)
    {
        string data = JsonMapper.ToJson(args);
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.ON_LAST_BETDATA;
        socketResponder.data = data;
        socketResponse.Add(socketResponder);
    }

    void MatchHistory(object args)
    {
        string data = JsonMapper.ToJson(args);
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.ON_MATCH_HISTORY_FOUND;
        socketResponder.data = data;
        socketResponse.Add(socketResponder);
    }
    /// <summary>
    /// No data is attached, so HandleSocketResponse sees null and wraps it to "[]".
    /// </summary>
    void OnServerConnect(object args)
    {
        Debug.LogError("OnServerConnect called ");
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.CONNECT;
        socketResponse.Add(socketResponder);
    }




    /// <summary>
    /// Queued like any other event, so reconnection starts on the next handling tick instead of
    /// inside the library callback.
    /// </summary>
    void OnServerDisconnect()
    {
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.DISCONNECT;
        socketResponse.Add(socketResponder);
    }

    void OnNotificationFound(object args)
    {
        string data = JsonMapper.ToJson(args);
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.NOTIFICATION;
        socketResponder.data = data;
        socketResponse.Add(socketResponder);
    }

    void OnUpdateEventFound(object args)
    {
        string data = JsonMapper.ToJson(args);
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.ON_UPDATE_EVENT;
        socketResponder.data = data;
        socketResponse.Add(socketResponder);
    }
    void OnError(object args)
    {
    }

    void OnReconnect(object args)
    {
    }
    void OnReconnecting(object args)
    {
    }

    /// <summary>
    /// The RECONNECT_ATTEMPT entry is taken from the queue and matched by an empty case, so it has
    /// no effect on state.
    /// </summary>
    void OnReconnectAttempt(object args)
    {
        SocketResponseTeenPatti socketResponder = new SocketResponseTeenPatti();
        socketResponder.eventType = SocketEvetnsTeenPatti.RECONNECT_ATTEMPT;
        socketResponse.Add(socketResponder);
    }

    void OnReconnectFailed(object args)
    {
    }

    #endregion LISTENER METHODS


    #region GameServerRequests
    /// <summary>
    /// Each Send method follows the same pattern: build the JSON text, decode it with BestHTTP into
    /// an object for Emit, keep the text in requestDataStructure and append the request. It is
    /// emitted on a later SendSocketRequest tick, not at once.
    /// </summary>
    public void SendIncreaseBet(double betAmount)
    {
        string plainRequestData = JsonMapper.ToJson(new { tableId = TABLE_ID, userId = GlobalGameManager.USER_ID + "", coins = betAmount });
        object jsonRequestData = BestHTTP.JSON.Json.Decode(plainRequestData);
        SocketRequestTeenPatti socketRequester = new SocketRequestTeenPatti();
        socketRequester.emitEvent = "increaseBet";
        socketRequester.plainDataToBeSend = null;
        socketRequester.jsonDataToBeSend = jsonRequestData;
        socketRequester.requestDataStructure = plainRequestData;
        socketRequest.Add(socketRequester);
    }

    /// <summary>
    /// The payload is built by string concatenation with oldTableId fixed at "0". For user 42 in
    /// room 7 it reads {"userId":"42","roomId":"7","oldTableId":"0"}. userId comes from
    /// PlayerDataManager here, while JoinInviteGame uses GlobalGameManager.USER_ID.
    /// </summary>
    public void SendGameJoinRequest()
    {
        Debug.LogError("Join room called ");
        string plainRequestData = "";
        string oldTableId = "0";
        
        plainRequestData = "{\"userId\":\"" +
                PlayerDataManager.GetPlayerGameDetails().userId + "\",\"roomId\":\"" +
                GlobalGameManager.instance.GetTeenPattiRoomDetails().teenPattiRoomId + "\",\"oldTableId\":\"" +
                oldTableId + "\"}";
        object jsonRequestData = BestHTTP.JSON.Json.Decode(plainRequestData);
        SocketRequestTeenPatti socketRequester = new SocketRequestTeenPatti();
        socketRequester.emitEvent = "joinRoom";
        socketRequester.plainDataToBeSend = null;
        socketRequester.jsonDataToBeSend = jsonRequestData;
        socketRequester.requestDataStructure = plainRequestData;
        socketRequest.Add(socketRequester);
        Debug.LogError("Game joining request " + plainRequestData);
    }
    /// <summary>
    /// Joins the table an invite named. InviteTableId is filled when an inviteFriend notification
    /// is handled.
    /// </summary>
    public void JoinInviteGame()
    {
        string plainRequestData = "";
        plainRequestData = "{\"userId\":\"" +
                GlobalGameManager.USER_ID + "\",\"roomId\":\"" + 
                GlobalGameManager.instance.GetTeenPattiRoomDetails().teenPattiRoomId + "\",\"tableId\":\"" +
                GlobalGameManager.instance.InviteTableId + "\"}";
        object jsonRequestData = BestHTTP.JSON.Json.Decode(plainRequestData);
        SocketRequestTeenPatti socketRequester = new SocketRequestTeenPatti();
        socketRequester.emitEvent = "joinInviteRoom";
        socketRequester.plainDataToBeSend = null;
        socketRequester.jsonDataToBeSend = jsonRequestData;
        socketRequester.requestDataStructure = plainRequestData;
        socketRequest.Add(socketRequester);
    }
    /// <summary>
    /// The fold payload holds only the user and table ids, and TABLE_ID is sent even when empty.
    /// </summary>
    public void SendFoldRequest()
    {
        string plainRequestData = JsonMapper.ToJson(new FoldData() { userId = GlobalGameManager.USER_ID + "", tableId = TABLE_ID });
        object jsonRequestData = BestHTTP.JSON.Json.Decode(plainRequestData);
        SocketRequestTeenPatti socketRequester = new SocketRequestTeenPatti();
        socketRequester.emitEvent = "foldCard";
        socketRequester.plainDataToBeSend = null;
        socketRequester.jsonDataToBeSend = jsonRequestData;
        socketRequester.requestDataStructure = plainRequestData;
        socketRequest.Add(socketRequester);
      
    }

    public void SendCardSeenRequest()
    {
        string plainRequestData = JsonMapper.ToJson(new CardSeenData() { userId = GlobalGameManager.USER_ID + "", tableId = TABLE_ID });
        object jsonRequestData = BestHTTP.JSON.Json.Decode(plainRequestData);
        SocketRequestTeenPatti socketRequester = new SocketRequestTeenPatti();
        socketRequester.emitEvent = "seenCards";
        socketRequester.plainDataToBeSend = null;
        socketRequester.jsonDataToBeSend = jsonRequestData;
        socketRequester.requestDataStructure = plainRequestData;
        socketRequest.Add(socketRequester);
    }

    /// <summary>
    /// The bet amount is sent as a string in coins, for example 50 becomes "50".
    /// </summary>
    public void SendShowCardRequest(int betAmount)
    {
        string plainRequestData = JsonMapper.ToJson(new CardSeenData() { userId = GlobalGameManager.USER_ID + "", tableId = TABLE_ID, coins = betAmount+"" });
        object jsonRequestData = BestHTTP.JSON.Json.Decode(plainRequestData);
        SocketRequestTeenPatti socketRequester = new SocketRequestTeenPatti();
        socketRequester.emitEvent = "showCards";
        socketRequester.plainDataToBeSend = null;
        socketRequester.jsonDataToBeSend = jsonRequestData;
        socketRequester.requestDataStructure = plainRequestData;
        socketRequest.Add(socketRequester);
      
    }

    /// <summary>
    /// The bet is sent as takeBet with coins as a number, and the payload holds only user, table
    /// and amount.
    /// </summary>
    public void SendBetData(double betAmount, string type)
    {
        string plainRequestData = JsonMapper.ToJson(new BetData1() { userId = GlobalGameManager.USER_ID + "", tableId = TABLE_ID, coins = betAmount });
        object jsonRequestData = BestHTTP.JSON.Json.Decode(plainRequestData);
        SocketRequestTeenPatti socketRequester = new SocketRequestTeenPatti();
        socketRequester.emitEvent = "takeBet";
        socketRequester.plainDataToBeSend = null;
        socketRequester.jsonDataToBeSend = jsonRequestData;
        socketRequester.requestDataStructure = plainRequestData;
        socketRequest.Add(socketRequester);
    }

    /// <summary>
    /// Both ids are sent as strings. The message text is built from local player names, so both
    /// users must be known to InGameManagerTeenPatti when this runs.
    /// </summary>
    public void SendSideShowRequest(int sideShowUserId, double betAmount,string type)
    {
        SideShowRequestData sharedData = new SideShowRequestData();
        sharedData.userId = GlobalGameManager.USER_ID + "";
        sharedData.tableId = TABLE_ID;
        sharedData.sideShowUserId = sideShowUserId + "";
        sharedData.coins = betAmount;
        sharedData.type = type + "";
        sharedData.showingMessage = InGameManagerTeenPatti.instance.GetPlayerName(sharedData.userId) + " sent side show request to " + InGameManagerTeenPatti.instance.GetPlayerName(sharedData.sideShowUserId);
        string plainRequestData = JsonMapper.ToJson(sharedData);
        object jsonRequestData = BestHTTP.JSON.Json.Decode(plainRequestData);
        SocketRequestTeenPatti socketRequester = new SocketRequestTeenPatti();
        socketRequester.emitEvent = "sideShowRequest";
        socketRequester.plainDataToBeSend = null;
        socketRequester.jsonDataToBeSend = jsonRequestData;
        socketRequester.requestDataStructure = plainRequestData;
        socketRequest.Add(socketRequester);
    }

    /// <summary>
    /// Only the exact text "Yes" produces the accepted message. Any other value, including "yes",
    /// produces the cancelled one, and a null isAccept is sent as an empty string.
    /// </summary>
    public void AcceptSideShowRequest(string isAccept,int sideShowUserId1)
    {
        AcceptSideShowRequestData sharedData = new AcceptSideShowRequestData();
        sharedData.userId = GlobalGameManager.USER_ID + "";
        sharedData.tableId = TABLE_ID;
        sharedData.isAccept = isAccept + "";
        if (isAccept == "Yes")
        {
            sharedData.showingMessage = InGameManagerTeenPatti.instance.GetPlayerName(sharedData.userId) + " accepted side show request";
        }
        else
        {
            sharedData.showingMessage = InGameManagerTeenPatti.instance.GetPlayerName(sharedData.userId) + " cancelled side show request";
        }
        string plainRequestData = JsonMapper.ToJson(sharedData);
        object jsonRequestData = BestHTTP.JSON.Json.Decode(plainRequestData);
        SocketRequestTeenPatti socketRequester = new SocketRequestTeenPatti();
        socketRequester.emitEvent = "sideShowRequestFromUser";
        socketRequester.plainDataToBeSend = null;
        socketRequester.jsonDataToBeSend = jsonRequestData;
        socketRequester.requestDataStructure = plainRequestData;
        socketRequest.Add(socketRequester);
    }

    /// <summary>
    /// Returns whether a leave was queued, which OnDestroy uses to decide whether to flush the
    /// queue. LeavingTableId is recorded at once, although the request goes out on a later tick.
    /// </summary>
    public bool SendLeaveMatchRequest()
    {
        if (!string.IsNullOrEmpty(TABLE_ID))
        {
            FoldData user = new FoldData();
            user.userId = GlobalGameManager.USER_ID + "";
            user.tableId = TABLE_ID;
            GlobalGameManager.instance.LeavingTableId = TABLE_ID;
            string plainRequestData = JsonMapper.ToJson(user);
            object jsonRequestData = BestHTTP.JSON.Json.Decode(plainRequestData);
            SocketRequestTeenPatti socketRequester = new SocketRequestTeenPatti();
            socketRequester.emitEvent = "leaveTable";
            socketRequester.plainDataToBeSend = null;
            socketRequester.jsonDataToBeSend = jsonRequestData;
            socketRequester.requestDataStructure = plainRequestData;
            socketRequest.Add(socketRequester);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Two leaves can result. The current TABLE_ID is queued, while tblId is emitted at once. With
    /// TABLE_ID "12" and tblId "34", the leave for 34 goes out first and the one for 12 on the next
    /// tick, and LeavingTableId ends as "34" because it is set last.
    /// </summary>
    public void LeaveFromMenu(string tblId)
    {
        if (!string.IsNullOrEmpty(tblId))
        {
            SendLeaveMatchRequest();
            FoldData user = new FoldData();
            user.userId = GlobalGameManager.USER_ID + "";
            user.tableId = tblId;
            GlobalGameManager.instance.LeavingTableId = tblId;
            string plainRequestData = JsonMapper.ToJson(user);
            object jsonRequestData = BestHTTP.JSON.Json.Decode(plainRequestData);
            socketManager.Socket.Emit("leaveTable", jsonRequestData);
        }
    }

    /// <summary>
    /// Returns false and queues nothing when there is no table; otherwise a startMatch request goes
    /// into the queue.
    /// </summary>
    public bool SendStartPrivateMatch()
    {
        if (!string.IsNullOrEmpty(TABLE_ID))
        {
            string plainRequestData =
                JsonMapper.ToJson(
                    new FoldData() { userId = GlobalGameManager.USER_ID + "", tableId = TABLE_ID });
            object jsonRequestData = BestHTTP.JSON.Json.Decode(plainRequestData);
            SocketRequestTeenPatti socketRequester = new SocketRequestTeenPatti();
            socketRequester.emitEvent = "startMatch";
            socketRequester.plainDataToBeSend = null;
            socketRequester.jsonDataToBeSend = jsonRequestData;
            socketRequester.requestDataStructure = plainRequestData;
            socketRequest.Add(socketRequester);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sender and receiver ids are sent as strings, and nothing is queued while TABLE_ID is empty.
    /// </summary>
    public void SendChatMessage(int receiverId, string title, string desc)
    {
        if(!string.IsNullOrEmpty(TABLE_ID))
        {
            string plainRequestData = JsonMapper.ToJson(new SendMessageDataTeenPatti() { from = GlobalGameManager.USER_ID +"", to=receiverId+"" ,title=title, desc=desc, tableId=TABLE_ID});
            object jsonRequestData = BestHTTP.JSON.Json.Decode(plainRequestData);
            SocketRequestTeenPatti socketRequester = new SocketRequestTeenPatti();
            socketRequester.emitEvent = "sendMessage";
            socketRequester.plainDataToBeSend = null;
            socketRequester.jsonDataToBeSend = jsonRequestData;
            socketRequester.requestDataStructure = plainRequestData;
            socketRequest.Add(socketRequester);
        } 
    }

    /// <summary>
    /// The deck name goes in exchangeFrom and the bet amount is sent as a string.
    /// </summary>
    public void SendExchangeCardData(string deckname,string cardName,int betAmount)
    {
        string plainRequestData = JsonMapper.ToJson(new ExchangeCardData() { userId = GlobalGameManager.USER_ID + "", tableId = TABLE_ID, card=cardName, exchangeFrom=deckname, coins=betAmount+"" });
        object jsonRequestData = BestHTTP.JSON.Json.Decode(plainRequestData);
        SocketRequestTeenPatti socketRequester = new SocketRequestTeenPatti();
        socketRequester.emitEvent = "exchangeCard";
        socketRequester.plainDataToBeSend =null;
        socketRequester.jsonDataToBeSend = jsonRequestData;
        socketRequester.requestDataStructure = plainRequestData;
        socketRequest.Add(socketRequester);
    }

    public void SendPrivateTableJoinRequest(JoinPrivateTableData data)
    {
        string plainRequestData = JsonMapper.ToJson(data);
        object jsonRequestData = BestHTTP.JSON.Json.Decode(plainRequestData);
        SocketRequestTeenPatti socketRequester = new SocketRequestTeenPatti();
        socketRequester.emitEvent = "joinPvtTable";
        socketRequester.plainDataToBeSend = null;
        socketRequester.jsonDataToBeSend = jsonRequestData;
        socketRequester.requestDataStructure = plainRequestData;
        socketRequest.Add(socketRequester);
    }

    /// <summary>
    /// The current room details are serialized to JSON text and sent as a string field. A null
    /// TABLE_ID is sent as an empty string.
    /// </summary>
    public void SendInviteGamePlay(string userId)
    {
        string plainRequestData = JsonMapper.ToJson(new { userId = userId, tableId = TABLE_ID ?? "" , userName = GlobalGameManager.instance.GetPlayerPersonalDetails().userName, roomData = JsonMapper.ToJson(GlobalGameManager.instance.GetTeenPattiRoomDetails()) });
        object jsonRequestData = BestHTTP.JSON.Json.Decode(plainRequestData);
        SocketRequestTeenPatti socketRequester = new SocketRequestTeenPatti();
        socketRequester.emitEvent = "inviteFriend";
        socketRequester.plainDataToBeSend = null;
        socketRequester.jsonDataToBeSend = jsonRequestData;
        socketRequester.requestDataStructure = plainRequestData;
        socketRequest.Add(socketRequester);
    }

    /// <summary>
    /// Only one private-room wait loop may run. While isRunningSocketStateRoutine is set, further
    /// calls are logged and ignored.
    /// </summary>
    public void RequestForRoom(bool isJoiner, string roomCode)
    {
        if (!isRunningSocketStateRoutine)
        {
            StartCoroutine(WaitAndCheckSocketState(isJoiner, roomCode));
        }
        else
        {
            Debug.LogError("Cannot run same coroutine multiple times =  WaitAndCheckSocketState ");
        }
    }

    /// <summary>
    /// Polls every 0.5 s until the socket is open, then queues getPvtTable with the room code
    /// (joiner) or createPvtTable with the current room id (creator). The loop has no upper bound
    /// on attempts; the flag is cleared one frame after the request is queued.
    /// </summary>
    private IEnumerator WaitAndCheckSocketState(bool isJoiner, string roomCode)
    {
        isRunningSocketStateRoutine = true;
        int counter = 0;
        while (true)
        {
            Debug.LogError("Request for room..22222... " + counter);
            if (socketManager != null && socketManager.Socket.IsOpen)
            {
                Debug.LogError("Request for room..... ");
                if (isJoiner)
                {
                    string plainRequestData = "{\"joinRoomId\":\"" + roomCode + "\"}";
                    object jsonRequestData = BestHTTP.JSON.Json.Decode(plainRequestData);
                    SocketRequestTeenPatti socketRequester = new SocketRequestTeenPatti();
                    socketRequester.emitEvent = "getPvtTable";
                    socketRequester.plainDataToBeSend = null;
                    socketRequester.jsonDataToBeSend = jsonRequestData;
                    socketRequester.requestDataStructure = plainRequestData;
                    socketRequest.Add(socketRequester);
                }
                else
                {
                    Debug.LogError("Request for room...1111.. ");
                    string plainRequestData = JsonMapper.ToJson(new RoomCodeRequestData() { roomId = GlobalGameManager.instance.GetTeenPattiRoomDetails().teenPattiRoomId +"", userId= GlobalGameManager.USER_ID + "" });
                    object jsonRequestData = BestHTTP.JSON.Json.Decode(plainRequestData);
                    SocketRequestTeenPatti socketRequester = new SocketRequestTeenPatti();
                    socketRequester.emitEvent = "createPvtTable";
                    socketRequester.plainDataToBeSend = null;
                    socketRequester.jsonDataToBeSend = jsonRequestData;
                    socketRequester.requestDataStructure = plainRequestData;
                    socketRequest.Add(socketRequester);
                   
                }

               
                break;
            }
            else
            {
                counter++;
                Debug.LogError("Request for room..333... " + counter);
                // Every fifth failed poll runs a full Connect, so with counter at 5, 10, 15 a
                // fresh connection is started about every 2.5 s. Connect clears both queues, and
                // the room request is queued only afterwards.
                if (counter % 5 == 0)
                {
                    Connect();
                }
            }
            yield return new WaitForSeconds(0.5f);
        }
        yield return new WaitForEndOfFrame();
        isRunningSocketStateRoutine = false;
        
    }
    #endregion GameServerRequests

    #region PRIVATE METHODS
    //Public Member Functions

    public SocketStateTeenPatti GetSocketState()
    {
        return socketState;
    }
    public void SetSocketState(SocketStateTeenPatti state)
    {
        socketState = state;
    }

    /// <summary>
    /// An empty id (the table was left) is saved too; only a real id is parsed into the room details
    /// and stores the match details.
    /// </summary>
    public void SetTableId(string tableIdToAssign)
    {
        TABLE_ID = tableIdToAssign;
        PlayerPrefsData.SaveData(PrefsKey.TableId, tableIdToAssign);
        if(tableIdToAssign.Length > 0)
        {
            // A real id is also written into teenPattiRoomId. int.Parse throws on non-numeric
            // text, and then the match details are not saved.
            GlobalGameManager.instance.GetTeenPattiRoomDetails().teenPattiRoomId = int.Parse(tableIdToAssign);
            PlayerPrefsData.SaveData(PrefsKey.PreviousMatchDetails, JsonUtility.ToJson(GlobalGameManager.instance.GetTeenPattiRoomDetails()));
        }
    }

    public string GetTableID()
    {
        return TABLE_ID;
    }

    /// <summary>
    /// Closes the manager only when its socket is open, and always clears both queues. A fresh
    /// reset also stops the drain loops and returns the state to NULL. A reconnect keeps the loops
    /// and the current state so a running game can resume.
    /// </summary>
    public void ResetConnection(bool isReconnecting = false)
    {
        if (socketManager != null && socketManager.Socket.IsOpen)
            socketManager.Close();

        socketRequest.Clear();
        socketResponse.Clear();

        if (!isReconnecting)
        {
            if (IsInvoking("HandleSocketResponse"))
                CancelInvoke("HandleSocketResponse");

            if (IsInvoking("SendSocketRequest"))
                CancelInvoke("SendSocketRequest");
            SetSocketState(SocketStateTeenPatti.NULL);
            
        }
    }

    /// <summary>
    /// Set for the whole run of WaitForReconnect, so StartReconnectProcedure does not start a
    /// second loop while one is running.
    /// </summary>
    private bool isPreocedureRunning = false;
    /// <summary>
    /// Set for the whole run of WaitAndCheckSocketState, so RequestForRoom does not start a second
    /// copy.
    /// </summary>
    bool isRunningSocketStateRoutine = false;

    private void StartReconnectProcedure()
    {
        if (!isPreocedureRunning )
        {
            StartCoroutine(WaitForReconnect());
        }
    }

    /// <summary>
    /// Rebuilds the connection at once, then checks once per second for up to 30 s. A new manager
    /// is built whenever the counter is a multiple of 5; the counter is 0 after the first second,
    /// so rebuilds happen at 0, 1, 6, 11, 16, 21 and 26 s. If the socket is still closed after the
    /// loop, a Retry/Cancel dialog is shown.
    /// </summary>
    IEnumerator WaitForReconnect()
    {
        isPreocedureRunning = true;
        ReConnect();
        // The state is set after ReConnect, so the CONNECT entry for the new socket takes the
        // ReConnecting branch and queues userReconnect.
        SetSocketState(SocketStateTeenPatti.ReConnecting);
        int counter = 0;
        int maxCount = 30;
        int reInitialisationCount = 5;

        while (counter < maxCount)
        {
            yield return new WaitForSeconds(1f);

            if (socketManager.Socket.IsOpen)
            {
                counter = maxCount;
                break;
            }
            else
            {
                if (counter % reInitialisationCount == 0)
                {
                    ReConnect();
                }
            }
            counter++;
        }

        // In the game scene, Retry restarts this coroutine and Cancel returns to the main menu. In
        // the menu, Retry restarts it and Cancel does nothing.
        if (!socketManager.Socket.IsOpen)
        {
            if (InGameManagerTeenPatti.instance != null)
            {
                InGameManagerUITeenPatti.instance.ShowMessage("ReConnect Attempt failed, please check your network connection", () => { StartCoroutine(WaitForReconnect()); }, () => { InGameManagerUITeenPatti.instance.GoToMainMenu(true); }, "Retry", "Cancel");
            }
            else
            { 
                MainMenuController.instance.ShowMessage("ReConnect Attempt failed, please check your network connection", () => { StartCoroutine(WaitForReconnect()); }, () => {  }, "Retry", "Cancel");
            }
        }
        isPreocedureRunning = false;
    }


    /// <summary>
    /// Queues userReconnect for the current table. The server's reply is handled as ON_RECONNECTED.
    /// </summary>
    private void RequestForMatchStatus()
    {

        string plainRequestData = JsonMapper.ToJson(new ReconnectDataTeenPatti(){userId= GlobalGameManager.USER_ID + "",tableId = TABLE_ID});
        object jsonRequestData = BestHTTP.JSON.Json.Decode(plainRequestData);
        SocketRequestTeenPatti socketRequester = new SocketRequestTeenPatti();
        socketRequester.emitEvent = "userReconnect";
        socketRequester.plainDataToBeSend = null;
        socketRequester.jsonDataToBeSend = jsonRequestData;
        socketRequester.requestDataStructure = plainRequestData;
        socketRequest.Add(socketRequester);
    }

    /// <summary>
    /// Emitted at once, not queued, with the table id kept by MainMenuSocketController and
    /// isYesOrNo fixed to "Yes".
    /// </summary>
    private void ReconnectData()
    {
        
        object data = BestHTTP.JSON.Json.Decode(JsonMapper.ToJson(new ReconnectDataTeenPatti()
        {
            userId = GlobalGameManager.USER_ID + "",
            tableId = MainMenuSocketController.instance.preTableId,
            isYesOrNo = "Yes"
        }));

        socketManager.Socket.Emit("userReconnect", data);
        
    }

    /// <summary>
    /// Every 3 s, but only while a game is running, it closes the socket when WebServices reports
    /// no internet. The loop never exits on its own and stops only with the component.
    /// </summary>
    IEnumerator WaitAndCheckInternetConnection()
    {
        while(true)
        {
            yield return new WaitForSeconds(3f);
            if (GetSocketState() == SocketStateTeenPatti.Game_Running)
            {
                if (!WebServices.instance.IsInternetAvailable())
                {
                    if (socketManager != null)
                    {
                        socketManager.Close();
                    }
                }
            }
        }
    }
    #endregion PRIVATE METHODS

    /// <summary>
    /// Only a resume in a scene without InGameManagerTeenPatti clears the queues and closes the
    /// socket. In the game scene a resume only reads the game mode.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (InGameManagerTeenPatti.instance != null)
        {
            if (!pause)
            {
                GlobalGameManager.instance.GetGameMode();
            }
        }
        else
        {
            if (!pause)
            {
                StartCoroutine(ClearAndRecon());
            }
        }
    }

    /// <summary>
    /// Drops pending requests and unhandled events and closes the current manager, then yields one
    /// frame.
    /// </summary>
    IEnumerator ClearAndRecon()
    {
        socketRequest.Clear();
        socketResponse.Clear();
        if (socketManager != null)
            socketManager.Close();
        yield return null;
    }
}
