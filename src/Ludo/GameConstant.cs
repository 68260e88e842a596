/*
 * Holds the game's constants: timings, counts, colors, server addresses and the event names sent
 * over the socket. Socket events and web requests are named by enums, and private dictionaries map
 * those enums to event names or full URLs. The GetEvent and GetURL extension methods read those
 * dictionaries, logging an error and returning an empty string for any key without an entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ludo {
    public static class GameConstant {

        /// <summary>
        /// Tokens per player.
        /// </summary>
        public const int TOTAL_TOKENS = 4;
        public const float TOKEN_FORWARD_SPEED = 0.2f;

        public const float TOKEN_BACKWARD_SPEED = 0.02f;
        public const float TOKEN_SCALE_SPEED = 0.2f;

        /// <summary>
        /// Works out to 0.03 seconds.
        /// </summary>
        public const float DICE_ANIMATION_DELAY = 3f / (float)100f;
        public const float LOADING_DELAY_AFTER_MINIMIZE = 3;
        public const int USER_TURN_TIME = 20; //in seconds

        /// <summary>
        /// Pause before passing the turn, longer offline than online.
        /// </summary>
        public const float TURN_SWITCH_DELAY_OFFLINE = 0.5F;
        public const float TURN_SWITCH_DELAY_ONLINE = 0.1F;
        public const float POS_VALIDATE_DELAY = 0.1F;
        public const float BUFFER_TIME_TO_SEND_DATA = 3F;//Time to wait untill UI move animation get finised
        public const float RECONNECT_DELAY = 3F;

        public const int TOKEN_DEFAULT_LAYER_INDEX = 10;
        /// <summary>
        /// Squares on the shared main loop. AIManager wraps distances at this value and treats
        /// TOTAL_GLOBAL_POS + 5, which is 57, as the final home-lane position.
        /// </summary>
        public const int TOTAL_GLOBAL_POS = 52;

        /// <summary>
        /// Tags ChatManager sends with each message, one for text and one for an emoji index.
        /// </summary>
        public const string MESSAGE_IDENTIFIER_TEXT = "m";
        public const string EMOJI_IDENTIFIER_TEXT = "e";


        public const float OUT_ANIMATION_TIME = 0.5f;//Animation curves
        public const float IN_ANIMATION_TIME = 0.4f;//Animation curves

        public const float NEXT_SCREEN_COME_DELAY = 0.2f;
        public const float SPLASH_SCREEN_DELAY = 8f;
        public const float MESSAGE_POPUP_ACTIVE_DURATION = 3;
        public const float GIFT_ICON_ACTIVE_DURATION = 2;
        public const int MAX_WAITING_TIME_TO_DOWNLOAD_IMAGE = 240; //In seconds

        public const int MAX_API_WAITING_TIME = 10;
        public const string DEFAULT_ERROR = "Server response not found";

        /// <summary>
        /// Hex RGB strings, one per player color.
        /// </summary>
        public struct ColorCode {
            public const string LightGreen = "#45FF00";
            public const string SkyBlue = "#53A2FF";//Color name format is of this color code {Yellow, SkyBlue, Pink, LightGreen}
            public const string Yellow = "#FFEC00";
            public const string Pink = "#F17FFF";
        }

        //Base Url to get all socket games details
        public const string BASE_URL = "https://www.game-server.example";
        /// <summary>
        /// Private; it is reached only through GetInvitationLink and the URLS table.
        /// </summary>
        private const string API_URL = "https://www.game-server.example:3000";
        public const string SOCKET_BASE_URL = "https://www.game-server.example:3012";

        public const float NETWORK_CHECK_DELAY = 2f;

        //Api calling parameters
        public const int API_RETRY_LIMIT = 2;
        public const int API_TIME_OUT_LIMIT = 10;

        

        /// <summary>
        /// Maps each response enum to the event name received from the server. Some names, such as
        /// sendMessage and onlinePlayerCount, appear in both this table and the request table.
        /// </summary>
        private static readonly Dictionary<SocketResponseEvents, string> Socket_Response_Events = new Dictionary<SocketResponseEvents, string> {
            //init
            {SocketResponseEvents.PLAY_GAME, "playerObject" },
            { SocketResponseEvents.SINGLE_PLAYER_OBJECT,"singlePlayerObj"},
            {SocketResponseEvents.MATCH_MAKING_COUNT_DOWN, "startRoundWaiting" },
            {SocketResponseEvents.ROLL_DICE_COUNT_DOWN, "rollDiceTimer" },
            {SocketResponseEvents.ON_DICE_RESULT_FOUND, "diceResult" },
            {SocketResponseEvents.ON_TOKEN_MOVE_EVENT_FOUND, "moveTokenResult" },
            {SocketResponseEvents.ON_RECONNECTED, "userReconnectMsg" },
            {SocketResponseEvents.ON_MESSAGE_FOUND, "sendMessage" },
            {SocketResponseEvents.ON_ROOM_DETAILS_FOUND, "getPrivateRoomDetails" },
            {SocketResponseEvents.IS_BOT_WINNER, "isBotWinner" },
            {SocketResponseEvents.ONLINE_PLAYER_COUNT, "onlinePlayerCount" },
            {SocketResponseEvents.ON_ADMIN_VALUE_CHANGED, "updateEvent"},
            {SocketResponseEvents.QUIZ, "quiz"},
            {SocketResponseEvents.ON_GAME_OVER_COUNT_DOWN_FOUND, "gameOverTime"},
            {SocketResponseEvents.ON_QUIZ_RESULT_FOUND, "submitQuizAnsRes"}

        };

        /// <summary>
        /// Maps each request enum to the event name emitted to the server.
        /// </summary>
        private static readonly Dictionary<SocketRequestEvents, string> Socket_Request_Events = new Dictionary<SocketRequestEvents, string>
        {
            //Init
            { SocketRequestEvents.Login, "doLogin" },
            { SocketRequestEvents.JoinRoom, "joinRoom" },
            { SocketRequestEvents.RollDice , "diceRoll" },
            { SocketRequestEvents.MoveToken , "moveToken" },
            { SocketRequestEvents.LeaveTable , "leftFromTable" },
            { SocketRequestEvents.SendMessage , "sendMessage" },
            { SocketRequestEvents.CreatePrivateRoom , "createPrivateRoom" },
            { SocketRequestEvents.GetPrivateRoomDetails , "getPrivateRoomDetails" },
            { SocketRequestEvents.JoinPrivateRoom, "joinPrivateRoom" },
            { SocketRequestEvents.SendReconnectRequest , "userReconnect" },
            { SocketRequestEvents.OnlinePlayers , "onlinePlayerCount" },
              { SocketRequestEvents.SubmitQuizAns , "submitQuizAns" },
        };

        /// <summary>
        /// Appends the referral code, unchanged, to a fixed invite path under API_URL.
        /// </summary>
        public static string GetInvitationLink(string m_refferralCode) {
            return API_URL + "/auth/inviteUsers/" + m_refferralCode;
        }

        /// <summary>
        /// Extension on WebRequestKey, so callers write key.GetURL(). An unknown key yields an
        /// empty string rather than an exception.
        /// </summary>
        public static string GetURL(this WebRequestKey requestKey) {
            if (URLS.ContainsKey(requestKey)) {
                return URLS[requestKey];
            } else {
                Debug.LogError("Unhandled API key found = " + requestKey);
                return "";
            }
        }

        //Socket Events
        public static string GetEvent(this SocketResponseEvents eventName) {
            if (Socket_Response_Events.ContainsKey(eventName)) {
                return Socket_Response_Events[eventName];
            } else {
                Debug.LogError("Unhandled socket response event found = " + eventName);
                return "";
            }
        }

        /// <summary>
        /// Same lookup as above, applied to the request table.
        /// </summary>
        public static string GetEvent(this SocketRequestEvents eventName) {
            if (Socket_Request_Events.ContainsKey(eventName)) {
                return Socket_Request_Events[eventName];
            } else {
                Debug.LogError("Unhandled socket response event found = " + eventName);
                return "";
            }
        }



        /// <summary>
        /// Built once at static initialization by joining API_URL with each endpoint path.
        /// </summary>
        private static readonly Dictionary<WebRequestKey, string> URLS = new Dictionary<WebRequestKey, string>
{
        {WebRequestKey.GetUserDetails,   API_URL + "/user/getUserDetails"},
        {WebRequestKey.GetRoomDetails, API_URL + "/ludo/getLudoRoomsDetails"},
        {WebRequestKey.GetSettings, API_URL + "/game/getSettings"},
        {WebRequestKey.SetLudoPlayerProgressData, API_URL + "/user/playerProgressSet"},
        {WebRequestKey.GetLudoPlayerProgressData, API_URL + "/user/playerProgressGet"}
};


    }
    
}
