/*
 * Central static configuration for the game: gameplay, animation and colour constants, server base
 * addresses, feature flags that can change at runtime, and lookup tables that turn enums into
 * socket event names and HTTP endpoints. The Get* lookup helpers share one pattern: they look the
 * key up, and on a miss they log through Debug.LogError and return an empty string instead of
 * throwing. ResolutionDetails holds screen-derived factors that LoadScreenFactors and
 * UpdateSafeArea recompute from the current screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Rummy
{
    public static class GameConstants 
    {
        /// <summary>
        /// The nested structs only group const values; they hold no instance state.
        /// </summary>
        public struct GamePlay
        {
            public const int MAXIMUM_CARD_FOR_GAME = 13;
            public const int MAXIMUM_GAMES_ALLLOWED_AT_SAME_TIME = 3;
            public const int MINIMUM_CARD_REQUIRE_FOR_GROUPING = 3;
            public const int MAXIMUM_POINT_FOR_SINGLE_CARD = 10;
           public const int  MAX_CARD_POINT = 80;
            public const int TURN_TIME_END_WARNING_TIME = 15;
            public const int MAXIMUM_GROUP_ALLOWED = 6;
            public const float MAX_GAP_BETWEEN_CARD_GROUPS = 0.035f;
        }
        
        public struct Animations
        {
            public const float CARD_MOVE_DURATION = 0.3f;
            public const float SELECTED_CARD_UP_MOVE_AMOUNT = 20;
            public const float TOSS_ANIMATION_DURATION = 2f;
            /// <summary>
            /// Derived at compile time: 2 + 3 = 5 seconds.
            /// </summary>
            public const float TOSS_TOTAL_ANIMATION_TIME = TOSS_ANIMATION_DURATION + 3f;
            public const float CARD_DISTRIBUTION_TOTAL_ANIMATION_TIME = 4f;
            public const float CARDD_PICK_ANIMATION_DURATION = 0.5f;
            public const float CARDD_THROW_ANIMATION_DURATION = 0.5f;
            public const float CARD_ALIGNMENT_DURATION = 0.5f;
            /// <summary>
            /// DOTween ease values; being const, they are baked into every caller at compile time.
            /// </summary>
            public const DG.Tweening.Ease CARD_PICK_EASE = DG.Tweening.Ease.InFlash;
            public const DG.Tweening.Ease CARD_THROW_EASE = DG.Tweening.Ease.OutFlash;
        }
        public struct ColorCode
        {
            /// <summary>
            /// Colour strings in #RRGGBB hex form.
            /// </summary>
            public const string LightGreen = "#45FF00";
            public const string SkyBlue = "#53A2FF";
            public const string Yellow = "#FFEC00";
            public const string Pink = "#F17FFF";
        }

        /// <summary>
        /// Every server address here is a compile-time constant, so mode routing in the socket
        /// helpers only chooses among them. The cash, practice and tournament game addresses
        /// currently hold the same value.
        /// </summary>
        public const string BASE_URL = "https://www.cardtables.example";
        public const string COMMON_API_URL = "https://www.cardtables.example:3000";
        public const string CASH_GAME_URL = "https://www.cardtables.example:3013";
        public const string PRACTICE_GAME_URL = "https://www.cardtables.example:3013";
        public const string TOURNAMENT_GAME_URL = "https://www.cardtables.example:3013";
        public const string PHP_BASE = "https://www.cardtables.example";
        public const string CASHFREE_PAYMENT_URL = "https://www.cardtables.example";
        public const string ACTIVE_OFFER_IMAGE_BASE_URL = "https://www.cardtables.example";
        public const string WEBSITE_LINK = "";
        public const string RESPONSIBLE_GAMING = "";
        public const string PRIVACY_POLICY = "";
        public const string TERMS_N_CONDITION = "";
        /// <summary>
        /// Unlike the const strings above, these statics can be reassigned at runtime, so
        /// GetAppShareLink returns whatever value is current.
        /// </summary>
        public static string APP_DOWNLOAD_LINK = "";
        public static string APP_SHARE_LINK = "";
        public static string GetAppShareLink() {
            return APP_SHARE_LINK;
        }
        public const int DATA_SEND_BUFFER_TIME = 3;
        public const int INTERNET_CHECK_DELAY = 2;
        public const int MAX_API_WAITING_TIME = 10;
        public const int MAX_WAITING_TIME_TO_DOWNLOAD_IMAGE = 120;
        public const float MAX_DIST_BETWEEN_CARDS = 0.039f;
        /// <summary>
        /// The non-const fields from here on are mutable globals. Any code can change these limits
        /// and flags while the game runs, and readers see the latest value.
        /// </summary>
        public static int MINIMUM_COINS_TO_DEPOSIT = 25;
        public static string WHATS_APP_SUPPPORT_NO ="+910000000000";
        public static int NO_PLAYER_FOUND_BONUS_PERCENT =0;
        public const string SUPPORT_MAIL = "support@cardtables.example";
        public const int MAX_DEPOSIT_AMT = 25002;
        public static bool IsBankPaymentEnabled = true;
        public static bool IsUPIPaymentEnabled = true;
        public static bool IsAdharValidateForGamePlay = true;
        public static bool IsAdharValidateForAddCash = true;
        public static string LAT_LONG_LOCATION = "";
        public static bool IsShowFakeOnlinePlayers = true;
        #region StateDetails
        /// <summary>
        /// Not initialised here, so both stay null until assigned elsewhere.
        /// </summary>
        public static string USER_STATE_NAME;
        public static string USER_COUNTRY_CODE;
        /// <summary>
        /// Keys are two-letter codes and values are lower-case full names; GetStateCode searches
        /// the values.
        /// </summary>
        public static readonly Dictionary<string, string> StateNames = new Dictionary<string, string>{
                { "an", "andaman and nicobar islands" },
                { "ap", "andhra pradesh" },
                { "ar", "arunachal pradesh" },
                { "as", "assam" },
                { "br", "bihar" },
                { "cg", "chhattisgarh" },
                { "ch", "chandigarh" },
                { "dn", "dadra and nagar haveli" },
                { "dd", "daman and diu" },
                { "dl", "delhi" },
                { "ga", "goa" },
                { "gj", "gujarat" },
                { "hr", "haryana" },
                { "hp", "himachal pradesh" },
                { "jk", "jammu and kashmir" },
                { "jh", "jharkhand" },
                { "ka", "karnataka" },
                { "kl", "kerala" },
                { "la", "ladakh" },
                { "ld", "lakshadweep" },
                { "mp", "madhya pradesh" },
                { "mh", "maharashtra" },
                { "mn", "manipur" },
                { "ml", "meghalaya" },
                { "mz", "mizoram" },
                { "nl", "nagaland" },
                { "or", "odisha" },
                { "py", "puducherry" },
                { "pb", "punjab" },
                { "rj", "rajasthan" },
                { "sk", "sikkim" },
                { "tn", "tamil nadu" },
                { "ts", "telangana" },
                { "tr", "tripura" },
                { "up", "uttar pradesh" },
                { "uk", "uttarakhand" },
                { "wb", "west bengal" }
        };
        #endregion

        #region ResolutionDetails

        /// <summary>
        /// Static holder for screen-dependent factors. The non-const fields start at neutral
        /// defaults and are overwritten by the two methods below.
        /// </summary>
        public static class ResolutionDetails {
            public static Vector2 HORIZONTAL_BASE_RESOLUTION = new Vector2(1280, 720);
            public static Vector2 VERTICAL_BASE_RESOLUTION = new Vector2(720, 1280);
            public static Vector2 HORIZONTAL_CURRENT_RESOLUTION;
            public static float HORIZONTAL_CANVAS_SCALER_VALUE=0;
            public static float VERTICAL_CANVAS_SCALER_VALUE=0;
            public static float SafeAreaFactor = 1;
            public static float CARD_GAP_FACTOR = 1;

            public static void UpdateSafeArea() {
              // Gives the left safe-area inset as a fraction of screen width, halved when
              // non-zero. Example: width 2400 with safeArea.x 120 gives 0.05, stored as 0.025;
              // with no inset it stays 0.
              SafeAreaFactor=  Screen.safeArea.x / Screen.width;
                if (SafeAreaFactor > 0f) {
                    SafeAreaFactor /= 2;
                }
            }
            public static void LoadScreenFactors(Vector2 currentResolution)
            {
                // Portrait input is swapped so all values are computed in landscape terms; for
                // example, 1080x2400 becomes 2400x1080.
                if (currentResolution.y > currentResolution.x) {
                    float tempValue = currentResolution.x;
                    currentResolution.x = currentResolution.y;
                    currentResolution.y = tempValue;
                }

                HORIZONTAL_CURRENT_RESOLUTION=currentResolution;

                // The base ratio is 1280/720, about 1.78 (16:9).
                float baseAspectRatio = HORIZONTAL_BASE_RESOLUTION.x / HORIZONTAL_BASE_RESOLUTION.y;
                float currentAspectRatio = currentResolution.x / currentResolution.y;
                // Screens at least as wide as 16:9 set the horizontal value to 1 and the vertical
                // to 0; narrower screens get the reverse.
                if (currentAspectRatio >= baseAspectRatio)
                {
                    HORIZONTAL_CANVAS_SCALER_VALUE = 1;
                    VERTICAL_CANVAS_SCALER_VALUE= 0;
                }
                else
                {
                    HORIZONTAL_CANVAS_SCALER_VALUE = 0;
                    VERTICAL_CANVAS_SCALER_VALUE=1;
                }
                // Example: 2400x1080 has a ratio of 2.22, giving 1.78/2.22 = 0.8. 1024x768 has a
                // ratio of 1.33, giving about 1.33. A 16:9 screen gives 1.
                CARD_GAP_FACTOR = baseAspectRatio / currentAspectRatio;
            }
        }

        #endregion

        #region SocketEventDetails
        /// <summary>
        /// Cash, PrivateTable and Tournament use the tournament base address, and Practice uses the
        /// practice one. Any other mode logs an error and also falls back to the tournament
        /// address. The result always ends in "/socket.io/".
        /// </summary>
        public static Uri Get_Socket_URL(GameMode mode) {
            if (mode == GameMode.Cash || mode == GameMode.PrivateTable)
            {
                return new Uri(TOURNAMENT_GAME_URL + "/socket.io/");
            }
            else if (mode == GameMode.Tournament)
            {
                return new Uri(TOURNAMENT_GAME_URL + "/socket.io/");
            }
            else if (mode == GameMode.Practice)
            {
                return new Uri(PRACTICE_GAME_URL + "/socket.io/");
            }
            Debug.LogError("Socket url not found for mode = " + mode);
            return new Uri(TOURNAMENT_GAME_URL + "/socket.io/");
        }
        /// <summary>
        /// Builds an HTTP endpoint from a mode-dependent base and a request path; for example,
        /// Practice with PickCard yields the practice base followed by "/getCard". A mode outside
        /// the four listed leaves the base empty, so only the path is returned.
        /// </summary>
        public static string GetSocketAPIURL(GameMode mode, WebRequestKey webRequest) {
            string url = "";
            if (mode == GameMode.Cash || mode == GameMode.PrivateTable)
            {
                url = TOURNAMENT_GAME_URL ;
            }
            else if (mode == GameMode.Practice)
            {
                url = PRACTICE_GAME_URL ;
            }
            else if (mode == GameMode.Tournament) {
                url = TOURNAMENT_GAME_URL;
            }

            if (webRequest == WebRequestKey.ShowCards)
            {
                return url + "/showCards";
            }
            else if (webRequest == WebRequestKey.SubmitCards)
            {
                return url + "/sendShowCards";
            }
            else if (webRequest == WebRequestKey.DropRound)
            {
                return url + "/dropRound";
            }
            else if (webRequest == WebRequestKey.DropInNextTurn)
            {
                return url + "/autoDrop";
            }
            else if (webRequest == WebRequestKey.PickCard)
            {
                return url + "/getCard";
            }
            else if (webRequest == WebRequestKey.Discard)
            {
                return url + "/dropCard";
            }
            else
            {
                // Any other request key, including those that exist in URLS, logs an error and
                // yields an empty string.
                Debug.LogError("Unahdled request found = " + mode + "  request = " + webRequest);
                return "";
            }
        }
        /// <summary>
        /// Maps response-event enums to the event names the client subscribes to with Socket.On.
        /// Several names also appear in the request table because the same event name is used in
        /// both directions.
        /// </summary>
        private static readonly Dictionary<SocketEvents, string> SOCKET_RESPONSE_EVENTS = new Dictionary<SocketEvents, string>
        {
            { SocketEvents.PLAYER_OBJECT, "playerObject" }, { SocketEvents.ON_TURN_CHANGE, "remainingCardsAndTurn" },
            { SocketEvents.MATCH_MAKING_COUNT_DOWN, "waitingCountdown" }, { SocketEvents.PLAYER_TURN_COUNT_DOWN, "cardDropTimeCount" },
            { SocketEvents.JOKER_CARD_DETAILS, "jocker" }, { SocketEvents.SHOW_CARD_TIME, "showCardTime" },
            { SocketEvents.TABLE_RESULT, "tableResults" }, { SocketEvents.NEXT_ROUND_COUNT_DOWN, "nextRoundTime" },
            { SocketEvents.GAME_OVER_COUNT_DOWN, "gameOverTime" }, { SocketEvents.DISCARDED_CARD_DATA, "getDiscardDetails" },
            { SocketEvents.BOTS_DETAILS, "getBotPoints" }, { SocketEvents.ON_RECONNECTED, "userReconnectMsg" },
            { SocketEvents.TOSS_DATA, "tosData" }, { SocketEvents.TOSS_TIMER, "tosTimer" },
            {SocketEvents.ON_CHAT_RESPONSE_FOUND,"sendMessage" },
            { SocketEvents.ON_RE_JOIN_SCCESS,"userReJoin" },
            { SocketEvents.ON_PRIVATE_ROOM_DETAILS_FOUND,"getPrivateRoomDetails" },
            {SocketEvents.ON_REMATCH_TIMER_FOUND,"rematchTimer" },
            {SocketEvents.ON_REMATCH_DETAILS_FOUND,"reMatchDetails"},
            {SocketEvents.ON_FORCE_LEFT_RESPONSE_FOUND,"forceLeft" },
            {SocketEvents.ON_LAST_ROUND_RESULT_FOUND,"oldMatchResult"},
            {SocketEvents.CHECK_CORRECT_SHOW_COUNT_DOWN,"showTime"},
            {SocketEvents.JOIN_ROOM_MESSAGE_FOUND,"joinRoomMessage" },
            {SocketEvents.MATCH_DETAILS_TEST,"getMatchData" },
            {SocketEvents.ONLINE_PLAYER_COUNT,"onlinePlayerCount" },
            {SocketEvents.SHUFFLE_CARDS,"shuffleCards" },
            {SocketEvents.ON_ADMIN_VALUES_CHANGED,"update-event" },
            {SocketEvents.PRIVATE_TABLE_START_RESP,"startPvtGameRes" }
         };
        /// <summary>
        /// Maps request enums to the event names passed to Socket.Emit.
        /// </summary>
        private static readonly Dictionary<RequestEvents, string> SOCKET_REQUEST_EVENTS = new Dictionary<RequestEvents, string>
        {
            {  RequestEvents.JOIN_ROOM, "joinRoom" },{  RequestEvents.JOIN_TOURNAMENT, "joinTournament" }, {  RequestEvents.PICK_CARD, "getCard" },
            { RequestEvents.DISCARD, "dropCard" }, { RequestEvents.LEAVE_TABLE, "leftFromTable" },
            { RequestEvents.SHOW_CARD, "showCards" }, { RequestEvents.SUBMIT_ALL_CARDS, "sendShowCards" },
            { RequestEvents.DROP_GAME, "dropRound" }, { RequestEvents.GET_DISCARDED_CARD_DETAILS, "getDiscardDetails" },
            { RequestEvents.RECONECT_REQUEST, "userReconnect" }, { RequestEvents.SEND_MESSAGE, "sendMessage" }
            , { RequestEvents.SPLIT_REQUEST, "splitRequest" }, {RequestEvents.REJOIN_REQUEST, "userReJoin" },
            {RequestEvents.ON_LAST_ROUND_RESULT_FOUND,"oldMatchResult" },
            {RequestEvents.GET_PRIVATE_TABLE_DETAILS,"getPrivateRoomDetails" },
            {
            RequestEvents.CREATE_PRIVATE_TABLE,"createPrivateRoom"
            }
            ,{
            RequestEvents.JOIN_PRIVATE_ROOM,"joinPrivateRoom"
            },{
            RequestEvents.DO_LOGIN,"doLogin"
            }
            ,{
            RequestEvents.START_PRIVATE_TABLE_GAME,"startPvtGame"
            }

         };
        public const string STATE_BANNED_TEXT = "Looks like you've logged in from a jurisdiction which doen't allow playing games on our site. If you need more information, please email our Customer Support Team at support@cardtables.example";

        /// <summary>
        /// A missing mapping returns an empty event name after logging, so a handler registered
        /// with it listens on "".
        /// </summary>
        public static string GetResponseEvent(SocketEvents eventName)
        {
            if (SOCKET_RESPONSE_EVENTS.ContainsKey(eventName))
            {
                return SOCKET_RESPONSE_EVENTS[eventName];
            }
            Debug.LogError("Unhandled socket response event found = " + eventName);
            return "";
        }

        /// <summary>
        /// Same miss behaviour as GetResponseEvent, applied to the names used for emitting.
        /// </summary>
        public static string GetRequestEvent(RequestEvents requestEvents)
        {
            if (SOCKET_REQUEST_EVENTS.ContainsKey(requestEvents))
            {
                return SOCKET_REQUEST_EVENTS[requestEvents];
            }
            Debug.LogError("Unhandled socket request event found = " + requestEvents);
            return "";
        }
        #endregion
        /// <summary>
        /// Fixed HTTP endpoints built once from COMMON_API_URL when the class is initialised;
        /// unlike the socket endpoints, they do not vary by game mode.
        /// </summary>
        public static readonly  Dictionary<WebRequestKey, string> URLS= new Dictionary<WebRequestKey, string>
        {
            {WebRequestKey.GetUserDetails,COMMON_API_URL+"/user/getUserDetails" },
            {WebRequestKey.SetPlayerProgressData,COMMON_API_URL+"/user/updatePlayerProgress" },
            {WebRequestKey.GetPlayerProgressData,COMMON_API_URL+"/user/getPlayerProgress" },
            {WebRequestKey.GetRoomDetails,COMMON_API_URL+"/rummy/getRummyRoomsDetails" },
            {WebRequestKey.UpdateSessionTables,COMMON_API_URL+"/updateGameTable" },
            {WebRequestKey.GenerateToken,COMMON_API_URL+"/user/generateToken" }
        };
        
        /// <summary>
        /// On a miss the logged message does not include the key, so the caller must be traced to
        /// find which one failed.
        /// </summary>
        public static string GetUrl(WebRequestKey m_webRequestKey) {
            if (URLS.ContainsKey(m_webRequestKey))
            {
                return URLS[m_webRequestKey];
            }
            Debug.LogError("Requested URL not found");
            return "";
        }
        /// <summary>
        /// Returns the code of the first entry whose full name contains the lower-cased input, so
        /// partial input works: "Kerala" or "kera" gives "kl". Input that matches several names,
        /// such as "pradesh", returns whichever matching entry the dictionary yields first. A null
        /// argument throws at ToLower, and no match returns an empty string.
        /// </summary>
        public static string GetStateCode(string m_countryName) {
            m_countryName = m_countryName.ToLower();
            foreach (KeyValuePair<string, string> entry in StateNames)
            {
                if (entry.Value.Contains(m_countryName))
                {
                    return entry.Key;
                }
            }

            return "";
        }
    }
  
}
