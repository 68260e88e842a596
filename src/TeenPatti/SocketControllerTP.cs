/*
 * Keeps one Socket.IO connection for a Teen Patti table. It builds the manager with the player's
 * token and id as handshake query values and registers one handler per server event. Each handler
 * only queues the event and its payload text. A repeating invoke then removes one queued item
 * every 0.2 s, wraps its text in square brackets and routes it by event type to the in-game
 * manager, chat, main menu or toast popup. The socketState field is set by the connect, reconnect
 * and reconnected paths, and it decides what a later CONNECT event does: send a join request, ask
 * for the match status, or log in again and send a reconnect request. Outgoing requests are built
 * from small serializable classes, turned into JSON and emitted only while the socket is open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BestHTTP.SocketIO3;
using BestHTTP.SocketIO3.Events;
using BestHTTP.JSON;
using Newtonsoft.Json;
using System;
using JsonConvert = Newtonsoft.Json.JsonConvert;
using LitJson;

namespace TeenPatti
{
    /// <summary>
    /// Unity component used as a singleton. Awake stores the newest instance in the static field,
    /// so a second copy would replace the first as the target of static calls.
    /// </summary>
    public class SocketControllerTP : MonoBehaviour
    {
        /// <summary>
        /// Four seconds. WaitAndReconnectIfResponseNotFound waits this long. OnPongResponseFound
        /// subtracts 2.3 from it, giving a 1.7 s timeout.
        /// </summary>
        private const float MAX_WAITING_TIME_FOR_SOCKET_RESPONSE = 4f;
        /// <summary>
        /// CheckLastResponseTime starts a reconnect once this many seconds pass without a dequeued
        /// response or pong.
        /// </summary>
        private const float MAX_TIME_TO_SEND_RECONNECT_REQUEST = 7f;

        public static SocketControllerTP instance;
        public static int ONLINE_PLAYERS_COUNT;

        /// <summary>
        /// Interval of the repeating queue drain. Each tick handles at most one response, so at
        /// most five per second are processed.
        /// </summary>
        private const float RESPONSE_READ_DELAY = 0.2f;
        /// <summary>
        /// Sent as playerType in the match-status request that follows a reconnect.
        /// </summary>
        private const string PLAYER_TYPE = "Real";

        private SocketManager socketManager;

        /// <summary>
        /// Serialized so it shows in the Inspector. It is the value GetSocketState returns and the
        /// CONNECT branch switches on.
        /// </summary>
        [SerializeField] SocketStateTeenPatti socketState;
        /// <summary>
        /// Refreshed when HandleSocketResponse removes an item and when a pong arrives.
        /// CheckLastResponseTime compares against it.
        /// </summary>
        float _lastResponseTime;
       /// <summary>
       /// First-in first-out queue. Socket callbacks append to it and HandleSocketResponse removes
       /// from index 0. ResetSocketState and DisconnectSocket clear it, so any pending items are
       /// dropped unprocessed.
       /// </summary>
       List<SocketResponse> socketResponse = new List<SocketResponse>();
        /// <summary>
        /// Set to true by the game-start, card-distribute and call timers. Set to false by a
        /// successful ON_RECONNECTED.
        /// </summary>
        public bool NeedToReset = true;

        /// <summary>
        /// Empty until SetTableId is called. While it is empty, SendLeaveMatchRequest and
        /// RequestForMatchStatus return without sending; the other senders send it as it is.
        /// </summary>
        string TABLE_ID = "";
        long requestId;

        float lastTimeWhenPongResponseFound;
        void Awake()
        {
            // Assigned in Awake rather than Start so other components can reach the instance from
            // their own Start.
            instance = this;
        }

        void Start()
        {
            // Connect, called two lines below, overwrites this NULL state with Connecting straight
            // away.
            SetSocketState(SocketStateTeenPatti.NULL);
            // Starts the two-second internet check loop, which runs for the lifetime of this
            // component.
            StartCoroutine(WaitAndCheckInternetConnection());
            Connect();
        }


        /// <summary>
        /// The leave request is sent before Close because SendToSocketServer only emits while the
        /// socket is open. With no table id it sends nothing.
        /// </summary>
        private void OnDestroy()
        {
            SendLeaveMatchRequest();

            if (socketManager != null)
            {
                Debug.LogError("Socket cloase in OnDestroy");
                socketManager.Close();
            }
        }
        /// <summary>
        /// The callback is empty, so calling this only makes sure a connection exists or is being
        /// retried.
        /// </summary>
        public void JoinTable()
        {
            ConnectSocket((isAlreadyConnected) => {
            });
        }
        

        /// <summary>
        /// The callback gets true when the socket was already open and false when it had to be
        /// opened first.
        /// </summary>
        public void ConnectSocket(Action<bool> callBack)
        {
            StartCoroutine(WaitAndConnectToSocketServer(callBack));
        }

        /// <summary>
        /// While the socket is not open, Connect runs every 2 seconds. Each call builds a new
        /// SocketManager through ReConnect. The callback fires once, after the loop sees an open
        /// socket.
        /// </summary>
        IEnumerator WaitAndConnectToSocketServer(Action<bool> callBack)
        {
            if (socketManager != null && socketManager.Socket.IsOpen)
            {
                callBack?.Invoke(true);
            }
            else
            {
                while (socketManager == null || !socketManager.Socket.IsOpen)
                {
                    Connect();

                    yield return new WaitForSeconds(2);
                }

                callBack?.Invoke(false);
            }

            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// Setting Connecting first makes the next CONNECT event take the join branch in
        /// HandleSocketResponse. The IsInvoking check keeps repeated Connect calls from stacking
        /// several queue drains.
        /// </summary>
        void Connect()
        {
            SetSocketState(SocketStateTeenPatti.Connecting);

            if (!IsInvoking(nameof(HandleSocketResponse)))
            {
                InvokeRepeating(nameof(HandleSocketResponse), RESPONSE_READ_DELAY, RESPONSE_READ_DELAY);
            }

            ReConnect();
        }

        /// <summary>
        /// Replaces the manager with a new one. Reconnection and AutoConnect are off, so the Open
        /// call at the end is the only thing that starts a connection. Reconnecting is handled by
        /// WaitForReconnect instead.
        /// </summary>
        void ReConnect()
        {
            socketManager = null;
            var options = new SocketOptions
            {
                Timeout = new System.TimeSpan(0, 0, 4),
                Reconnection = false,
                AutoConnect = false,
                ReconnectionDelayMax = new System.TimeSpan(0, 0, 4),
                QueryParamsOnlyForHandshake = true,
                AdditionalQueryParams = new PlatformSupport.Collections.ObjectModel.ObservableDictionary<string, string>(new Dictionary<string, string>() {
                { "token", PlayerDataManager.GetPlayerGameDetails().userToken },
                { "playerId", PlayerDataManager.GetPlayerGameDetails().userId } })
            };

            socketManager = new SocketManager(new System.Uri("https://www.game-server.example:3014/socket.io/"), options);

            //For Connection
            socketManager.Socket.On<ConnectResponse>(SocketIOEventTypes.Connect, (resp) =>
            {
                OnSocketResponseFound(SocketEvetnsTeenPatti.CONNECT, "");
            });

            // A disconnect is queued like any other event, and its handler starts the reconnect
            // procedure.
            socketManager.Socket.On("disconnect", () =>
            {
                Debug.Log("DisConnect Reason = ");
                OnSocketResponseFound(SocketEvetnsTeenPatti.DISCONNECT, "");
            });

            // Events passed true carry a bare integer, such as a countdown. All the others carry a
            // JSON object.
            ListenToSocket(SocketEvetnsTeenPatti.PLAYER_OBJECT);
            ListenToSocket(SocketEvetnsTeenPatti.ON_GAME_START_TIMER_FOUND, true);
            ListenToSocket(SocketEvetnsTeenPatti.ON_CARD_DISTRIBUTE_TIMER_FOUND, true);
            ListenToSocket(SocketEvetnsTeenPatti.ON_CALL_TIMER_FOUND, true);
            ListenToSocket(SocketEvetnsTeenPatti.ON_BET_DATA_FOUND);
            ListenToSocket(SocketEvetnsTeenPatti.ON_GAME_OVER_TIMER_FOUND, true);
            ListenToSocket(SocketEvetnsTeenPatti.ON_NEXT_ROUND_TIMER_FOUND, true);
            ListenToSocket(SocketEvetnsTeenPatti.ON_BONUS_FOUND);
            ListenToSocket(SocketEvetnsTeenPatti.ON_MESSAGE_FOUND);
            ListenToSocket(SocketEvetnsTeenPatti.ON_SIDE_SHOW_DATA_FOUND);
            ListenToSocket(SocketEvetnsTeenPatti.ON_SIDE_SHOW_MESSAGE_FOUND);
            ListenToSocket(SocketEvetnsTeenPatti.ON_ACCEPT_CANCEL_MESSAGE);
            ListenToSocket(SocketEvetnsTeenPatti.ON_PRIVATE_ROOM_DETAILS_FOUND, true);
            ListenToSocket(SocketEvetnsTeenPatti.ON_TABLE_CARDS_FOUND);
            ListenToSocket(SocketEvetnsTeenPatti.ON_RECONNECTED);
            ListenToSocket(SocketEvetnsTeenPatti.ON_LEAVE_PLAYER_FOUND);
            ListenToSocket(SocketEvetnsTeenPatti.ON_INVITE_FRIEND);
            ListenToSocket(SocketEvetnsTeenPatti.ON_LAST_BETDATA);
            ListenToSocket(SocketEvetnsTeenPatti.NOTIFICATION);
            ListenToSocket(SocketEvetnsTeenPatti.ON_UPDATE_EVENT);
           
            // Open runs only after every handler is registered, so no event arrives before its
            // listener exists.
            socketManager.Open();
        }

        /// <summary>
        /// The string form of the event name comes from GameConstants. With m_isString the payload
        /// is read as an int and turned into text, for example 15 becomes "15" and later "[15]".
        /// Otherwise the object is re-encoded to JSON text with BestHTTP's encoder.
        /// </summary>
        void ListenToSocket(SocketEvetnsTeenPatti eventName, bool m_isString = false)
        {
            string m_Event = GameConstants.GetEvent(eventName);

            if (m_isString)
            {
                socketManager.Socket.On<int>(m_Event, (responseObject) =>
                {
                    OnSocketResponseFound(eventName, responseObject.ToString());
                });
            }
            else
            {
                socketManager.Socket.On<object>(m_Event, (responseObject) =>
                {
                    string data = BestHTTP.JSON.Json.Encode(responseObject);

                    OnSocketResponseFound(eventName, data);
                });
            }

        }

        /// <summary>
        /// Logs in green and queues the event. Nothing is handled here; HandleSocketResponse does
        /// the work on its next tick.
        /// </summary>
        private void OnSocketResponseFound(SocketEvetnsTeenPatti eventName, string responseText)
        {
            Debug.Log(UIUtility.ColorRichText("Socket Response  Event = " + eventName.ToString() + "     ResponseData = " + responseText, "#45FF00")); 
            
            socketResponse.Add(new SocketResponse(eventName, responseText));
        }

        /// <summary>
        /// Counts as activity for CheckLastResponseTime and replaces any pending timeout with one
        /// due in 1.7 s.
        /// </summary>
        private void OnPongResponseFound(string args)
        {
            _lastResponseTime = Time.time;
            CancelInvoke(nameof(OnPongResponseTimeOut));
            Invoke(nameof(OnPongResponseTimeOut), MAX_WAITING_TIME_FOR_SOCKET_RESPONSE - 2.3f);
            lastTimeWhenPongResponseFound = Time.time;

        }

        /// <summary>
        /// Records only the time when the timeout fired; it starts nothing.
        /// </summary>
        private void OnPongResponseTimeOut()
        {
            lastTimeWhenPongResponseFound = Time.time;
        }

        /// <summary>
        /// Example: last response at 10.0 s, check at 17.0 s. The gap of 7 is not below the 7 s
        /// limit, so a reconnect starts.
        /// </summary>
        public void CheckLastResponseTime()
        {
            if (Time.time - _lastResponseTime >= MAX_TIME_TO_SEND_RECONNECT_REQUEST)
            {
                StartReconnectProcedure();
            }
        }

        /// <summary>
        /// Runs every 0.2 s from the repeating invoke set up in Connect. It handles the oldest
        /// queued item only, so events are processed in the order they arrived.
        /// </summary>
        void HandleSocketResponse()
        {
            if (socketResponse.Count > 0)
            {
                _lastResponseTime = Time.time;
                SocketResponse currentData = socketResponse[0];
                socketResponse.RemoveAt(0);

                // Wrapping makes every payload a one-element JSON array, and the handlers read
                // element 0. For example {"success":1} becomes [{"success":1}], and the empty
                // CONNECT payload becomes [].
                currentData.data = "[" + currentData.data + "]";

                switch (currentData.eventType)
                {
                    case SocketEvetnsTeenPatti.RECONNECT_ATTEMPT:
                        {
                            break;
                        }
                   
                    case SocketEvetnsTeenPatti.ON_MATCH_HISTORY_FOUND:
                        {
                            break;
                        }
                    // The result depends on the state at the moment CONNECT is dequeued.
                    // Connecting leads to a join, ReConnecting to a match-status request, and any
                    // other state to a fresh login plus reconnect request.
                    case SocketEvetnsTeenPatti.CONNECT:

                        switch (GetSocketState())
                        {
                            case SocketStateTeenPatti.Connecting:
                                {
                                    // If no in-game manager exists, the state stays Connecting and
                                    // no join is sent.
                                    if (InGameManagerTeenPatti.instance != null)
                                    {
                                        SetSocketState(SocketStateTeenPatti.WaitingForOpponent);
                                        // In play-with-friends mode no join request is sent from
                                        // here.
                                        if (GlobalGameManager.instance.GetGameMode() != GameMode.PLAY_WITH_FRIENDS)
                                        {
                                            SendGameJoinRequest();
                                        }
                                    }                                        
                                }
                                break;

                            case SocketStateTeenPatti.ReConnecting:
                                RequestForMatchStatus();
                                break;
                            default:
                                {
                                    ResetLogin();
                                }
                                break;
                        }

                        break;
                    case SocketEvetnsTeenPatti.DISCONNECT:
                        {
                            StartReconnectProcedure();
                        }
                        break;
                    // During a reconnect, the state is restored from the in-game manager's flags
                    // before the player object is forwarded. In every other state the object is
                    // only forwarded.
                    case SocketEvetnsTeenPatti.PLAYER_OBJECT:
                        {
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

                                    // Checked after the waiting/running choice so that a finished
                                    // game overrides it and the manager is told to stop.
                                    if (InGameManagerTeenPatti.instance.isGameOver)
                                    {
                                        SetSocketState(SocketStateTeenPatti.WaitingForOpponent);
                                        InGameManagerTeenPatti.instance.StopToReset();
                                    }
                                }
                                InGameManagerTeenPatti.instance.OnPlayerObjectFound(currentData.data);
                            }
                            else
                            {
                                Debug.LogError("Null reference exception found IngameManager is null... ");
                            }
                        }
                        break;
                    case SocketEvetnsTeenPatti.ON_GAME_OVER_TIMER_FOUND:
                        {
                            InGameManagerTeenPatti.instance.OnGameOverCountDownFound(currentData.data);
                        }
                        break;

                    // A turn timer means a round is running. If this player's object exists but
                    // cards were not dealt, for example after joining or reconnecting mid-round,
                    // dealing is replayed with the true flag and the view refreshed before the
                    // turn countdown is applied.
                    case SocketEvetnsTeenPatti.ON_CALL_TIMER_FOUND:
                        {
                            NeedToReset = true;
                            SetSocketState(SocketStateTeenPatti.Game_Running);

                            Debug.LogError("isCardDistributed " + InGameManagerTeenPatti.instance.isCardDistributed.ToString());
                            if (InGameManagerTeenPatti.instance.GetMyPlayerObject() != null && !InGameManagerTeenPatti.instance.isCardDistributed)
                            {
                                InGameManagerTeenPatti.instance.OnCardDistributerTimerFound(currentData.data,true);
                                InGameManagerTeenPatti.instance.UpdateRunningGame();
                            }

                            InGameManagerTeenPatti.instance.OnTurnCountDownFound(currentData.data);
                        }
                        break;
                    case SocketEvetnsTeenPatti.ON_GAME_START_TIMER_FOUND:
                        {
                            NeedToReset = true;
                            InGameManagerTeenPatti.instance.OnGameStartTimeFound(currentData.data);
                        }
                        break;
                    case SocketEvetnsTeenPatti.ON_BONUS_FOUND:
                        {
                            InGameManagerTeenPatti.instance.OnBonusDataFound(currentData.data);
                        }
                        break;
                    case SocketEvetnsTeenPatti.ON_BET_DATA_FOUND:
                        {
                            InGameManagerTeenPatti.instance.OnBetDataFound(currentData.data);
                        }
                        break;
                    // The false flag marks a normal deal, as opposed to the replay in the
                    // call-timer branch.
                    case SocketEvetnsTeenPatti.ON_CARD_DISTRIBUTE_TIMER_FOUND:
                        {
                            NeedToReset = true;
                            InGameManagerTeenPatti.instance.OnCardDistributerTimerFound(currentData.data, false);                            
                        }
                        break;

                    case SocketEvetnsTeenPatti.ON_MESSAGE_FOUND:
                        {
                            ChatManager.OnChatMessageDataFound(currentData.data);
                        }
                        break;

                    case SocketEvetnsTeenPatti.ON_SIDE_SHOW_MESSAGE_FOUND:
                        {
                            InGameManagerTeenPatti.instance.OnSideShowMessageFound(currentData.data);
                        }
                        break;
                    case SocketEvetnsTeenPatti.ON_ACCEPT_CANCEL_MESSAGE:
                        {
                            InGameManagerTeenPatti.instance.OnSideShowResultMessageFound(currentData.data);
                        }
                        break;

                    case SocketEvetnsTeenPatti.ON_SIDE_SHOW_DATA_FOUND:
                        {
                            InGameManagerTeenPatti.instance.OnSideShowAceept_CancleData(currentData.data);
                        }
                        break;
                    // Clearing isCardDistributed lets the next call timer replay the deal.
                    case SocketEvetnsTeenPatti.ON_RECONNECTED:
                        {
                            InGameManagerTeenPatti.instance.isCardDistributed = false;
                            // With the main menu present, the data goes to the menu's socket
                            // controller instead. Otherwise success is read from element 0, and
                            // int.Parse throws if that value is not an integer.
                            JsonData reconnectResponeceObject = LitJson.JsonMapper.ToObject(currentData.data);

                            if (MainMenuController.instance != null)
                            {
                                MainMenuSocketController.instance.OnReconnectedData(currentData.data);
                            }
                            else
                            {
                                // A success of 0 means the table could not be rejoined, so the
                                // game returns to the main menu.
                                if (int.Parse(reconnectResponeceObject[0]["success"].ToString()) == 0)
                                {
                                    if (InGameManagerTeenPatti.instance != null)
                                    {
                                        InGameManagerUITeenPatti.instance.GoToMainMenu(true);
                                    }
                                }
                                else
                                {
                                    if (InGameManagerTeenPatti.instance != null)
                                    {
                                        // Clearing the flag allows a later disconnect to start a
                                        // new reconnect procedure. A ReConnecting state moves to
                                        // WaitingForOpponent.
                                        isPreocedureRunning = false;
                                        if (GetSocketState() == SocketStateTeenPatti.ReConnecting)
                                        {
                                            SetSocketState(SocketStateTeenPatti.WaitingForOpponent);
                                        }
                                        InGameManagerTeenPatti.instance.StopReset();
                                    }
                                    NeedToReset = false;
                                }
                            }
                        }
                        break;

                    case SocketEvetnsTeenPatti.ON_LEAVE_PLAYER_FOUND:
                        {
                            if (InGameManagerTeenPatti.instance != null)
                            {
                                InGameManagerTeenPatti.instance.OnLeavedPlayerFound(currentData.data);
                            }
                            else
                            {
                                Debug.LogError("Null reference exception found playWithFriendsManager is null in socketController");
                            }
                        }
                        break;
                    case SocketEvetnsTeenPatti.ON_TABLE_CARDS_FOUND:
                        {
                            if (InGameManagerTeenPatti.instance != null)
                            {
                                InGameManagerTeenPatti.instance.OnTableCardFound(currentData.data);
                            }
                            else
                            {
                                Debug.LogError("Null reference exception found playWithFriendsManager is null in socketController");
                            }
                        }
                        break;
                    // Forwarded only when the in-game manager exists and card exchange is enabled
                    // globally. Otherwise it is logged.
                    case SocketEvetnsTeenPatti.ON_CARD_EXCHANGE:
                        {
                            if (InGameManagerTeenPatti.instance != null && GlobalGameManager.instance.isCardExchange)
                            {
                                InGameManagerTeenPatti.instance.OnCardExchangeFound();
                            }
                            else
                            {
                                Debug.LogError("Null reference exception found playWithFriendsManager is null in socketController");
                            }
                        }
                        break;
                    // Success is detected by the word "success" appearing anywhere in element 0's
                    // text. It sets the flag that waitForLogin checks before sending login again.
                    case SocketEvetnsTeenPatti.ON_LOGIN:
                        {
                            JsonData loginResponeceObject = LitJson.JsonMapper.ToObject(currentData.data);
                            if (loginResponeceObject[0].ToString().Contains("success"))
                            {
                                IsSuccess = true;
                                StopCoroutine("waitForLogin");
                            }
                        }
                        break;
                    case SocketEvetnsTeenPatti.ON_LAST_BETDATA:
                        {
                            InGameManagerTeenPatti.instance.OnLastBetDataFound(currentData.data);
                        }
                        break;
                    case SocketEvetnsTeenPatti.ON_INVITE_FRIEND:
                        {
                            JsonData responeceObject = LitJson.JsonMapper.ToObject(currentData.data);

                            int.Parse(responeceObject[0]["success"].ToString());
                        }
                        break;
                    // Acts only while the main menu is open and the type contains "inviteFriend".
                    // It stores the invite's table id and room data, then shows an accept prompt
                    // through the toast popup.
                    case SocketEvetnsTeenPatti.NOTIFICATION:
                        {
                            JsonData responeceObject = LitJson.JsonMapper.ToObject(currentData.data);

                            if (MainMenuController.instance != null){
                                
                                if(responeceObject[0]["type"].ToString().Contains("inviteFriend")){
                                    string senderName = responeceObject[0]["data"]["senderName"].ToString();
                                    GlobalGameManager.instance.InviteTableId = responeceObject[0]["data"]["tableId"].ToString();

                                    RoomDataTeenPatti roomData = Newtonsoft.Json.JsonConvert.DeserializeObject <RoomDataTeenPatti>(responeceObject[0]["data"]["roomData"].ToString());
                                    string bootAmount = roomData.minLimit.ToString();
                                    string tableType = "";
                                    // gameMode 0 is labelled Classic. Mode 3 is labelled T3P for
                                    // three cards and T4P for any other card count. Other modes
                                    // leave the label empty. For example, mode 3 with noOfCards 4
                                    // and minLimit 100 gives T4P and a boot amount of 100.
                                    switch(roomData.gameMode){
                                        case 0:
                                        tableType = "Classic";
                                        break;
                                        case 3:
                                        if(roomData.noOfCards == 3)
                                        {
                                            tableType = "T3P";
                                        }
                                        else
                                        {
                                            tableType = "T4P";
                                        }
                                        
                                        break;
                                    }
                                    string message = senderName + " sent you "+tableType+"table request. Please accept to join table.\nTable Boot Amount : " + bootAmount;

                                    GlobalGameManager.instance.SetTeenPattiRoomData(roomData);
                                    CustomToastMessage.instance.ShowGameRequest(true,message);
                                }
                            }
                        }
                        
                        break;
                    // Any event type without its own case is logged with its wrapped payload.
                    default:
                        {
                            Debug.LogError("UnHandlled EventType Found in response eventType = " + currentData.eventType.ToString() + "   responseStructure = " + currentData.data);
                        }
                        break;
                }
            }


        }

        /// <summary>
        /// oldTableId is fixed at "0". The JSON is built by concatenation, decoded into an object
        /// and turned back into text, and SendToSocketServer decodes it once more before emitting.
        /// </summary>
        public void SendGameJoinRequest()
        {
            string oldTableId = "0";


            var request = Json.Decode(
                "{\"userId\":\"" + PlayerDataManager.GetPlayerGameDetails().userId + "\",\"roomId\":\""
                    + GlobalGameManager.instance.GetTeenPattiRoomDetails().teenPattiRoomId.ToString() + "\",\"oldTableId\":\"" + oldTableId + "\"}");

            SendToSocketServer(SocketRequestEvents.JoinRoom, Utility.ParseIntoString(request));
        }


        /// <summary>
        /// Unlike the other senders, the user id comes from PlayerDataManager rather than
        /// GlobalGameManager.USER_ID.
        /// </summary>
        public void SendIncreaseBet(double betAmount)
        {
            var requestClassStructure = new
            {
                tableId = TABLE_ID,
                userId = PlayerDataManager.GetPlayerGameDetails().userId,
                coins = betAmount
            };

            var jsonToSend = JsonMapper.ToJson(requestClassStructure);

            var request = Json.Decode(jsonToSend);

            SendToSocketServer(SocketRequestEvents.IncreaseBet, Utility.ParseIntoString(request));
        }

        /// <summary>
        /// Sends only the table and user ids. FoldData is also reused for the leave requests below.
        /// </summary>
        public void SendFoldRequest()
        {
            FoldData data = new FoldData();

            data.userId = GlobalGameManager.USER_ID.ToString(); 
            data.tableId = TABLE_ID;

            var jsonToSend = JsonMapper.ToJson(data);

            var request = Json.Decode(jsonToSend);
            SendToSocketServer(SocketRequestEvents.FoldCard, Utility.ParseIntoString(request));

        }

        /// <summary>
        /// coins is left unset in this request; SendShowCardRequest fills it with the same data
        /// class.
        /// </summary>
        public void SendCardSeenRequest()
        {
            var data = new CardSeenData();
            data.userId = GlobalGameManager.USER_ID.ToString(); 
            data.tableId = TABLE_ID;

            var jsonToSend = JsonMapper.ToJson(data);

            var request = Json.Decode(jsonToSend);
            SendToSocketServer(SocketRequestEvents.SeenCards, Utility.ParseIntoString(request));

        }

        /// <summary>
        /// The integer bet is sent as text in coins.
        /// </summary>
        public void SendShowCardRequest(int betAmount)
        {
            var data = new CardSeenData();
            data.userId = GlobalGameManager.USER_ID.ToString(); 
            data.tableId = TABLE_ID;
            data.coins = betAmount.ToString();

            var jsonToSend = JsonMapper.ToJson(data);

            var request = Json.Decode(jsonToSend);
            SendToSocketServer(SocketRequestEvents.ShowCards, Utility.ParseIntoString(request));

        }

        public void SendBetData(double betAmount, string type)
        {
            var data = new BetDataTeenPatti();
            data.userId = GlobalGameManager.USER_ID.ToString();
            data.tableId = TABLE_ID;
            data.coins = betAmount;

            var jsonToSend = JsonMapper.ToJson(data);

            var request = Json.Decode(jsonToSend);
            SendToSocketServer(SocketRequestEvents.SendBet, Utility.ParseIntoString(request));
        }

        /// <summary>
        /// showingMessage is built on this side from player names looked up by id, so the server
        /// receives readable text together with the ids.
        /// </summary>
        public void SendSideShowRequest(int sideShowUserId, double betAmount, string type)
        {
            SideShowRequestData data = new SideShowRequestData();
            data.userId = GlobalGameManager.USER_ID.ToString();
            data.tableId = TABLE_ID;
            data.sideShowUserId = sideShowUserId.ToString();
            data.coins = betAmount;
            data.type = type;
            data.showingMessage = InGameManagerTeenPatti.instance.GetPlayerName(data.userId) + " sent side show request to " + InGameManagerTeenPatti.instance.GetPlayerName(data.sideShowUserId);

            var jsonToSend = JsonMapper.ToJson(data);
            var request = Json.Decode(jsonToSend);
            SendToSocketServer(SocketRequestEvents.SideShowRequest, Utility.ParseIntoString(request));
        }

        /// <summary>
        /// Only the exact string "Yes" gives the accepted text. Any other value, including "yes",
        /// gives the cancelled text.
        /// </summary>
        public void AcceptSideShowRequest(string isAccept,int sideShowUserId1)
        {
            AcceptSideShowRequestData data = new AcceptSideShowRequestData();
            data.userId= GlobalGameManager.USER_ID.ToString();
            data.tableId = TABLE_ID;
            data.isAccept = isAccept;
            if(isAccept == "Yes"){
                data.showingMessage = InGameManagerTeenPatti.instance.GetPlayerName(data.userId) + " accepted side show request";                
            }else{
                data.showingMessage = InGameManagerTeenPatti.instance.GetPlayerName(data.userId) + " cancelled side show request";
            }
            var jsonToSend = JsonMapper.ToJson(data);

            var request = Json.Decode(jsonToSend);
            SendToSocketServer(SocketRequestEvents.SideShowRequestFromUser, Utility.ParseIntoString(request));
        }

        /// <summary>
        /// Returns false and sends nothing when no table is set. True means the request was passed
        /// to SendToSocketServer, which still drops it if the socket is closed. LeavingTableId is
        /// recorded before sending.
        /// </summary>
        public bool SendLeaveMatchRequest()
        {
            Debug.LogError("Table Leave called ");
            if (string.IsNullOrEmpty(TABLE_ID))
            {
                return false;
            }

            FoldData data = new FoldData();
            data.userId = GlobalGameManager.USER_ID.ToString();
            data.tableId = TABLE_ID;
            GlobalGameManager.instance.LeavingTableId = TABLE_ID;

                var jsonToSend = JsonMapper.ToJson(data);

                var request = Json.Decode(jsonToSend);
                SendToSocketServer(SocketRequestEvents.LeaveTable, Utility.ParseIntoString(request));
     

            return true;
        }

        /// <summary>
        /// First leaves the current table, if any, then sends a menu leave for tblId. Both steps
        /// write LeavingTableId, so it ends holding tblId.
        /// </summary>
        public void LeaveFromMenu(string tblId)
        {
            if (string.IsNullOrEmpty(tblId))
            {
                return;
            }
            instance.SendLeaveMatchRequest();
            FoldData data = new FoldData();
            data.userId = GlobalGameManager.USER_ID.ToString();
            data.tableId = tblId;
            GlobalGameManager.instance.LeavingTableId = tblId;

            var jsonToSend = JsonMapper.ToJson(data);

            var request = Json.Decode(jsonToSend);
            SendToSocketServer(SocketRequestEvents.LeaveForMenu, Utility.ParseIntoString(request));

        }

        /// <summary>
        /// Serialized with Newtonsoft rather than LitJson. Each call starts a waitForLogin
        /// coroutine, which can call this method again.
        /// </summary>
        public void DOLogin()
        {
            SLoginData LoginData = new SLoginData();

            LoginData.userId = GlobalGameManager.USER_ID.ToString();
            LoginData.deviceId = SystemInfo.deviceUniqueIdentifier;

            var jsonToSend = JsonConvert.SerializeObject(LoginData);

            var request = Json.Decode(jsonToSend);
            SendToSocketServer(SocketRequestEvents.Login, Utility.ParseIntoString(request));

            StartCoroutine(waitForLogin());
        }

        /// <summary>
        /// Asks the server to rejoin the previous table id held by MainMenuSocketController, with
        /// the answer fixed to "Yes".
        /// </summary>
        void ReconnectData()
        {

            ReconnectDataTeenPatti ReconnectData = new ReconnectDataTeenPatti();
            ReconnectData.userId = GlobalGameManager.USER_ID.ToString();
            ReconnectData.tableId = MainMenuSocketController.instance.preTableId;
            ReconnectData.isYesOrNo = "Yes";
            var jsonToSend = JsonMapper.ToJson(ReconnectData);

            var request = Json.Decode(jsonToSend);
            SendToSocketServer(SocketRequestEvents.UserReconnect, Utility.ParseIntoString(request));

        }

        /// <summary>
        /// Used by the CONNECT branch for states other than Connecting and ReConnecting. It sends
        /// the login and the reconnect request back to back without waiting for the login reply.
        /// </summary>
        public void ResetLogin()
        {
            DOLogin();
            ReconnectData();
        }

        /// <summary>
        /// Set only by the ON_LOGIN handler and not reset in this class. Once it is true, later
        /// waitForLogin runs end without sending login again.
        /// </summary>
        private bool IsSuccess;
        /// <summary>
        /// The flag is read before the 4 s realtime wait. A login that succeeds during the wait
        /// still leads to one more DOLogin, whose own coroutine then sees the flag and stops.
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
                StopCoroutine(waitForLogin());
            }
        }

        /// <summary>
        /// Runs the Connecting branch at once, without waiting for a CONNECT event. The state is
        /// set to Connecting just before the switch, so only that case is taken here.
        /// </summary>
        public void InitConnecting()
        {
            if (InGameManagerTeenPatti.instance != null)
            {
                if (!GlobalGameManager.instance.IsPreviousTableAvailable() && GlobalGameManager.instance.GetGameMode() != GameMode.PLAY_WITH_FRIENDS)
                {
                    // The socket message is shown only when there is no previous table to return
                    // to and the mode is not play-with-friends.
                    InGameManagerUITeenPatti.instance.ShowSocketMessage("");
                }

                SetSocketState(SocketStateTeenPatti.Connecting);
                switch (GetSocketState())
                {
                    case SocketStateTeenPatti.Connecting:
                        {
                            if (InGameManagerTeenPatti.instance != null)
                            {
                                SetSocketState(SocketStateTeenPatti.WaitingForOpponent);
                                if (GlobalGameManager.instance.GetGameMode() != GameMode.PLAY_WITH_FRIENDS)
                                {
                                    SendGameJoinRequest();
                                }
                            }

                        }
                        break;

                    case SocketStateTeenPatti.ReConnecting:
                        RequestForMatchStatus();
                        break;
                    default:
                        {

                        }
                        break;
                }
            }

        }

        /// <summary>
        /// Holds the running popup coroutine so that it can be stopped later.
        /// </summary>
        IEnumerator _previousMatchEndRoutine;

        /// <summary>
        /// Showing always stops the current routine first, so at most one copy runs.
        /// </summary>
        void TogglePreviousMatchEndPopUpRoutine(bool ishow)
        {
            if (ishow)
            {
                TogglePreviousMatchEndPopUpRoutine(false);
                _previousMatchEndRoutine = WaitAndShowPreviousMatchEndedPopUp();
                StartCoroutine(_previousMatchEndRoutine);
            }
            else
            {
                if (_previousMatchEndRoutine != null)
                {
                    StopCoroutine(_previousMatchEndRoutine);
                    _previousMatchEndRoutine = null;
                }
            }
        }

        /// <summary>
        /// Loops at most three times, one second apart, and stops the routine through the toggle
        /// depending on which managers exist.
        /// </summary>
        private IEnumerator WaitAndShowPreviousMatchEndedPopUp()
        {
            for (int i = 0; i < 3; i++)
            {
                if (InGameManagerTeenPatti.instance != null)
                {
                    if (InGameManagerUITeenPatti.instance != null)
                    {
                        TogglePreviousMatchEndPopUpRoutine(false);
                    }
                    else if (InGameManagerTeenPatti.instance == null)
                    {
                        InGameManagerUITeenPatti.instance.GoToMainMenu(true);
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

        private IEnumerator _diceRollWaitingRoutine;
        private IEnumerator _tokenMoveWaitingRoutine;
        public void ToggleSocketResponseWaitingRoutine(bool m_isShow, SocketRequestEvents m_RequestEvent)
        {
        }

        /// <summary>
        /// Waits the full response timeout, then starts the reconnect procedure. That procedure's
        /// guard flag prevents a second one from overlapping.
        /// </summary>
        IEnumerator WaitAndReconnectIfResponseNotFound()
        {
            yield return new WaitForSeconds(MAX_WAITING_TIME_FOR_SOCKET_RESPONSE);
            StartReconnectProcedure();
        }

        /// <summary>
        /// Drops the request without notice when there is no manager or the socket is closed. The
        /// text is decoded into an object so that it is emitted as a JSON object rather than a
        /// string. The default "{}" sends an empty object.
        /// </summary>
        public void SendToSocketServer(SocketRequestEvents requestType, string dataToSend = "{}")
        {
            if (socketManager != null && socketManager.Socket.IsOpen)
            {
                socketManager.Socket.Emit(GameConstants.GetEvent(requestType), Json.Decode(dataToSend));
            }
        }

        /// <summary>
        /// Sends only the device id. DOLogin also sends the user id.
        /// </summary>
        void SendLoginRequest()
        {
            var request = new { deviceId = SystemInfo.deviceUniqueIdentifier };
            SendToSocketServer(SocketRequestEvents.Login, Utility.ParseIntoString(request));
        }


        /// <summary>
        /// Guards StartReconnectProcedure against overlapping runs. It is cleared at the end of
        /// WaitForReconnect and by a successful ON_RECONNECTED.
        /// </summary>
        bool isPreocedureRunning;

        /// <summary>
        /// Does nothing for a player who is not logged in.
        /// </summary>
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
        /// Sets ReConnecting, so the CONNECT event that follows triggers a match-status request. It
        /// then polls once a second for up to 10 seconds. While closed, it rebuilds the manager
        /// whenever the counter is a multiple of 3: counters 0, 3, 6 and 9, after seconds 1, 4, 7
        /// and 10.
        /// </summary>
        private IEnumerator WaitForReconnect()
        {
            isPreocedureRunning = true;

            SetSocketState(SocketStateTeenPatti.ReConnecting);
            ReConnect();

            int counter = 0;
            int maxCount = 10;
            int reInitialisationCount = 3;

            while (counter < maxCount)
            {
                yield return new WaitForSeconds(1f);
                if (socketManager.Socket.IsOpen)
                {
                    // Setting the counter to the maximum, followed by the increment below, ends
                    // the loop on the first open check.
                    counter = maxCount;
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

            // If still closed in game, the player chooses Retry, which reruns this procedure, or
            // Cancel, which returns to the main menu. Outside the game it retries at once.
            if (!socketManager.Socket.IsOpen)
            {
                if (InGameManagerTeenPatti.instance != null)
                {
                    InGameManagerUITeenPatti.instance.ShowMessage("ReConnect Attempt failed, please check your network connection.", () =>
                    {
                        StartCoroutine(WaitForReconnect());
                    }, () =>
                    {
                        InGameManagerUITeenPatti.instance.GoToMainMenu(true);
                    }, "Retry", "Cancel");
                }
                else
                {
                    StartCoroutine(WaitForReconnect());
                }
            }
            isPreocedureRunning = false;
        }

        /// <summary>
        /// Needs both a table id and an in-game manager. Otherwise nothing is sent.
        /// </summary>
        public void RequestForMatchStatus()
        {
            if (string.IsNullOrEmpty(TABLE_ID) || InGameManagerTeenPatti.instance == null)
            {
                return;
            }

            var request = new
            {
                playerType = PLAYER_TYPE,
                tableId = TABLE_ID,
                playerId = PlayerDataManager.GetPlayerGameDetails().userId
            };

            SendToSocketServer(SocketRequestEvents.SendReconnectRequest, Utility.ParseIntoString(request));
        }

        /// <summary>
        /// Every 2 seconds, closes the manager if the device reports no internet connection.
        /// Reopening is left to the connect and reconnect paths.
        /// </summary>
        IEnumerator WaitAndCheckInternetConnection()
        {
            while (true)
            {
                yield return new WaitForSeconds(2f);
                if (!WebServices.instance.IsInternetAvailable())
                {
                    if (socketManager != null)
                    {
                        Debug.LogError("Socket Disconnected");
                        socketManager.Close();
                    }
                }
            }
        }




        public void OnResumeGame()
        {
            StartCoroutine(WaitAndShowLoadingScreen());
        }

        private IEnumerator WaitAndShowLoadingScreen()
        {
            yield return new WaitForSeconds(3f);
        }

        public SocketStateTeenPatti GetSocketState()
        {
            return socketState;
        }

        public void SetSocketState(SocketStateTeenPatti state)
        {
            socketState = state;
        }

        /// <summary>
        /// Drops queued responses and sets Connecting, so the next CONNECT sends a join request
        /// again.
        /// </summary>
        public void ResetSocketState()
        {
            socketResponse.Clear();
            SetSocketState(SocketStateTeenPatti.Connecting);
        }

        /// <summary>
        /// The queue is cleared even when the socket is not open, so no stale events are handled
        /// after this.
        /// </summary>
        public void DisconnectSocket()
        {
            socketResponse.Clear();
            if (socketManager != null && socketManager.Socket.IsOpen)
            {
                Debug.LogError("Socket Disconnect");
                socketManager.Close();
            }
        }

        /// <summary>
        /// Must be called before the table-scoped senders. They all read TABLE_ID when they build
        /// their request.
        /// </summary>
        public void SetTableId(string tableId)
        {
            TABLE_ID = tableId;
        }



        /// <summary>
        /// Sends the quiz answer without a user id, only the table id and the option.
        /// </summary>
        public void SubmitQuizAns(string m_option)
        {
            var data = new { tableId = TABLE_ID, option = m_option };

            SendToSocketServer(SocketRequestEvents.SubmitQuizAns, Utility.ParseIntoString(data));
        }
    }

    /// <summary>
    /// One queued server event. HandleSocketResponse replaces data in place with its
    /// bracket-wrapped form before routing it.
    /// </summary>
    [System.Serializable]
    public class SocketResponse
    {
        public SocketEvetnsTeenPatti eventType;
        public string data;

        public SocketResponse(SocketEvetnsTeenPatti eventType, string data)
        {
            this.eventType = eventType;
            this.data = data;
        }

        /// <summary>
        /// Parameterless constructor, used when the type is created by serialization.
        /// </summary>
        public SocketResponse()
        {

        }
    }

    [System.Serializable]
    public class SocketRequestTeenPatti
    {
        public object jsonDataToBeSend;
        public string plainDataToBeSend;
        public string emitEvent;
        public string requestDataStructure;
    }



    /// <summary>
    /// Used for the fold request and both leave requests.
    /// </summary>
    [System.Serializable]
    public class FoldData
    {
        public string tableId;
        public string userId;
    }

    /// <summary>
    /// Shared by the seen and show requests. coins is text and is left null for the seen request.
    /// </summary>
    [System.Serializable]
    public class CardSeenData
    {
        public string tableId;
        public string userId;
        public string coins;
    }

    [System.Serializable]
    public class ShowCardData
    {
        public string tableId;
        public string userId;
    }


    /// <summary>
    /// coins is a double, as passed to SendBetData.
    /// </summary>
    [System.Serializable]
    public class BetDataTeenPatti
    {
        public string tableId;
        public string userId;
        public double coins;
        public string type;

    }
    /// <summary>
    /// isYesOrNo is set to "Yes" in ReconnectData.
    /// </summary>
    [System.Serializable]
    public class ReconnectDataTeenPatti
    {
        public string tableId;
        public string userId;
        public string isYesOrNo;
    }

    [System.Serializable]
    public class SendMessageDataTeenPatti
    {
        public string tableId;
        public string from;
        public string to;
        public string title;
        public string desc;
    }

    [System.Serializable]
    public class ExchangeCardData
    {
      public string tableId;
      public string userId;
      public string card;
      public string exchangeFrom;
      public string coins;
    }

    [System.Serializable]
    public class RematchData{
        public string isBuyIn;
        public string userId;
        public string tableId;
        public string coins;
    }
}
