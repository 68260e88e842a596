/*
 * Holds shared constants for the Teen Patti game: hex color strings, card layout and animation
 * timings, network timing, server addresses, and two tables that map socket enums to event-name
 * strings. The GetEvent extension methods read those tables, so
 * SocketRequestEvents.JoinRoom.GetEvent() returns "joinRoom". An enum value missing from its table
 * logs an error and yields an empty string. TURN_TIME, BLIND_LIMIT and GAME_URLS are static fields
 * rather than const, so they can be changed at runtime.
 */
using ImageDownloader;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TeenPatti
{
    public static class GameConstants
    {
        /// <summary>
        /// Hex strings with a leading #, the form that ColorUtility.TryParseHtmlString and
        /// TextMeshPro color tags accept.
        /// </summary>
        public struct ColorCode
        {
            public const string LightGreen = "#45FF00";
            public const string SkyBlue = "#53A2FF";
            public const string Yellow = "#FFEC00";
            public const string Pink = "#F17FFF";
        }
        public struct CardGroupConstants
        {
            public const int ANGLE_DIFFERENCE = 4;
            public const int VERTICAL_DIFFERENCE = 10;
            public const float CARD_SPACING_FACTOR = 0.2f;
        }
        /// <summary>
        /// The move duration and lift amount apply to a single card, while the two TOTAL values
        /// cover a whole toss or deal sequence.
        /// </summary>
        public struct Animations
        {
            public const float CARD_MOVE_DURATION = 0.3f;
            public const float SELECTED_CARD_UP_MOVE_AMOUNT = 40f;
            public const float TOSS_ANIMATION_DURATION = 2f;
            public const float TOSS_TOTAL_ANIMATION_TIME = 5f;
            public const float CARD_DISTRIBUTION_TOTAL_ANIMATION_TIME = 4f;
        }
        /// <summary>
        /// Animation time 
        /// </summary>
        public static int TURN_TIME = 20;
        /// <summary>
        /// const values are copied into calling code when it is compiled, unlike the static fields
        /// here, which are read at runtime.
        /// </summary>
        public const float CARD_ANIMATION_DURATION = 0.4f;
        public const float BET_PLACE_ANIMATION_DURATION = 0.7f;
        public const float LOCAL_BET_ANIMATION_DURATION = 0.7f;
        public const float UI_ANIMATION_TIME = 0.3f;
        public const float SPLASH_SCREEN_DURATION = 3.0f;
        /// <summary>
        /// A zero duration means any wait or tween based on it finishes immediately.
        /// </summary>
        public const float OUT_ANIMATION_TIME = 0f;
        public const float IN_ANIMATION_TIME = 0.4f;
        public const float NEXT_SCREEN_COME_DELAY = 0.2f;
        /// <summary>
        /// Static rather than const, so other code can assign a different limit at runtime.
        /// </summary>
        public static int BLIND_LIMIT = 4;

        /// <summary>
        /// Time buffer for game end timer (Actual TurnTime + BufferTime)
        /// </summary>
        public const int BUFFER_TIME = 0;

        public const string APP_ID = "YOUR_APP_ID";
        public const string GAME_PLATFORM = "custom";
        public const string FACEBOOK_LOGIN_TYPE = "Facebook";
        public const float API_TIME_OUT_LIMIT = 20.0f;
        /// <summary>
        /// Kept as an int count next to the float timeout above; their use lies with the callers.
        /// </summary>
        public const int API_RETRY_LIMIT = 1;
        public const int INTERNET_CHECK_INTERVAL = 3;
        public const float PROGRESS_BAR_UPDATE_DELAY = 0.1f;
        public const float MAX_WAITING_TIME_TO_START_RECONNECT_PROTOCOl = 4.0f;
        public const float NETWORK_CHECK_DELAY = 2f;
		/// <summary>
		/// Of the three server addresses, only TEENPATTI_BASE_URL ends with a slash, so paths
		/// joined to the other two need their own leading slash, as in GAME_URLS.
		/// </summary>
		public const string BASE_URL = "https://www.games.example";

        public const string COMMON_API_URL = 
			"https://www.games.example:3000";
        public const string TEENPATTI_BASE_URL = 
			"https://www.games.example:3014/";
        /// <summary>
        /// Built during type initialization from COMMON_API_URL, so it holds one full endpoint
        /// address.
        /// </summary>
        public static string[] GAME_URLS = new string[1] { COMMON_API_URL + "/teenpatti/getTeenPattiRoomsDetails" };

        /// <summary>
        /// The values are the literal event names returned by GetEvent, so changing a spelling here
        /// changes the name the socket code uses.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<SocketEvetnsTeenPatti, string> Socket_Response_Events = new Dictionary<SocketEvetnsTeenPatti, string>()
        {
            {SocketEvetnsTeenPatti.PLAYER_OBJECT,                  "playerObject"},
            {SocketEvetnsTeenPatti.ON_GAME_START_TIMER_FOUND,      "startGameTimmer"},
            {SocketEvetnsTeenPatti.ON_CARD_DISTRIBUTE_TIMER_FOUND, "cardDistributeTimmer"},
            {SocketEvetnsTeenPatti.ON_CALL_TIMER_FOUND,            "callTimmer"},
            {SocketEvetnsTeenPatti.ON_BET_DATA_FOUND,              "betData"},
            {SocketEvetnsTeenPatti.ON_GAME_OVER_TIMER_FOUND,       "gameOverTimmer"},
            {SocketEvetnsTeenPatti.ON_NEXT_ROUND_TIMER_FOUND,      "nextRoundTimmer"},
            {SocketEvetnsTeenPatti.ON_BONUS_FOUND,                 "bonus"},
            {SocketEvetnsTeenPatti.ON_MESSAGE_FOUND,               "sendMessage"},
            {SocketEvetnsTeenPatti.ON_SIDE_SHOW_DATA_FOUND,        "sideShowWinnerData"},
            {SocketEvetnsTeenPatti.ON_SIDE_SHOW_MESSAGE_FOUND,     "sideShowRequest"},
            {SocketEvetnsTeenPatti.ON_ACCEPT_CANCEL_MESSAGE,       "sideShowRequestFromUser"},
            {SocketEvetnsTeenPatti.ON_PRIVATE_ROOM_DETAILS_FOUND,  "getPvtTable"},
            {SocketEvetnsTeenPatti.ON_TABLE_CARDS_FOUND,           "tableCards"},
            {SocketEvetnsTeenPatti.ON_CARD_EXCHANGE,               "exchangeCardRes"},
            {SocketEvetnsTeenPatti.ON_RECONNECTED,                 "userReconnect"},
            {SocketEvetnsTeenPatti.ON_LEAVE_PLAYER_FOUND,          "leaveTable"},
            {SocketEvetnsTeenPatti.ON_INVITE_FRIEND,               "inviteFriendRes"},
            {SocketEvetnsTeenPatti.ON_LOGIN,                       "doLoginRes"},
            {SocketEvetnsTeenPatti.ON_LAST_BETDATA,                "lastBetData"},
            { SocketEvetnsTeenPatti.NOTIFICATION,                   "notification"},
            {SocketEvetnsTeenPatti.ON_UPDATE_EVENT,                "updateEvent"},
        };

        /// <summary>
        /// Several keys share a name: LeaveTable and LeaveForMenu both give "leaveTable", and
        /// UserReconnect and SendReconnectRequest both give "userReconnect", so callers can keep
        /// their intents apart while the same event is sent.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<SocketRequestEvents, string> Socket_Request_Events = new Dictionary<SocketRequestEvents, string>()
        {
            {SocketRequestEvents.Login,                      "doLogin"},
            {SocketRequestEvents.JoinRoom,                   "joinRoom"},
            {SocketRequestEvents.IncreaseBet,                "increaseBet"},
            {SocketRequestEvents.FoldCard,                   "foldCard"},
            {SocketRequestEvents.SeenCards,                  "seenCards"},
            {SocketRequestEvents.ShowCards,                  "showCards"},
            {SocketRequestEvents.SendBet,                    "takeBet" },
            {SocketRequestEvents.SideShowRequest,            "sideShowRequest"},
            {SocketRequestEvents.SideShowRequestFromUser,    "sideShowRequestFromUser"},
            {SocketRequestEvents.LeaveTable,                 "leaveTable"},
            {SocketRequestEvents.LeaveForMenu,               "leaveTable"},
            {SocketRequestEvents.UserReconnect,              "userReconnect"},
            {SocketRequestEvents.SendReconnectRequest,       "userReconnect"},
            {SocketRequestEvents.OnlinePlayers,              "onlinePlayerCount"},
            {SocketRequestEvents.SubmitQuizAns,              "submitQuizAns"},
        };

        /// <summary>
        /// Extension method: a known value returns its table string, for example ON_BET_DATA_FOUND
        /// gives "betData"; an unknown one logs and returns "".
        /// </summary>
        public static string GetEvent(this SocketEvetnsTeenPatti eventName)
        {
            if (Socket_Response_Events.ContainsKey(eventName))
                return Socket_Response_Events[eventName];

            Debug.LogError("Unhandled socket response event found = " + eventName.ToString());
            return "";
        }

        /// <summary>
        /// Request overload with the same lookup and fallback; it logs the same message text as the
        /// response overload.
        /// </summary>
        public static string GetEvent(this SocketRequestEvents eventName)
        {
            if (Socket_Request_Events.ContainsKey(eventName))
                return Socket_Request_Events[eventName];

            Debug.LogError("Unhandled socket response event found = " + eventName.ToString());
            return "";
        }
    }
}
