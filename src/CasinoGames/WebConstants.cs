/*
 * Holds the fixed strings and numbers used to reach the game server: the HTTP API paths built on
 * one base, socket addresses for several games, time limits and socket event names. GetApiUrl maps
 * a request key to a full API address, and GetSocketResponseEvent maps a response enum to the
 * event name the server sends. The nested GameStates and SocketEmits hold the names of game phases
 * and of outgoing emits. Both lookups return an empty string for a key they do not map, so callers
 * must handle that.
 */
using System;
using UnityEngine;

namespace CasinoGames
{
    /// <summary>
    /// This class contains server URLs and shared constants
    /// </summary>
    public static class WebConstants
    {
        public const string BASE_URL = "https://www.gameserver.example";
        public const string API_URL = "https://www.gameserver.example:3000";
        /// <summary>
        /// The general socket address; GetSocketURL builds the connection URI from it.
        /// </summary>
        public const string SOCKET_URL = "https://www.gameserver.example:3001";
        public const string RUMMY_SOCKET_URL = "https://www.gameserver.example:3013";
        public const string LUDO_SOCKET_URL = "https://www.gameserver.example:3012";
        public const string TEEN_PATTI_SOCKET_URL = "https://www.gameserver.example:3014/";
        public const string BUNDLE_URL = "https://www.bundlehost.example/roulette/gamescenes";

        /// <summary>
        /// All of these limits are in seconds.
        /// </summary>
        public const int MAX_API_WAITING_TIME = 10; // in seconds
        public const int MAX_WAITING_TIME_TO_DOWNLOAD_IMAGE = 120;//seconds
        public const int RESEND_OTP_COUNT_DOWN = 5; // in seconds
        public const int INTERNET_CHECK_DELAY = 2; // in seconds
        public const float DATA_SEND_BUFFER_TIME = 2f;  // in seconds
        /// <summary>
        /// Message text shown to the player when the account or its betting is blocked.
        /// </summary>
        public const string ACCOUNT_BLOCK_OR_BET_BLOCK_TEXT = "Your account is blocked please contact to your agent or distributor";

        public static Uri GetSocketURL()
        {
            // Appends "/socket.io/", the path a Socket.IO server listens on by default; the Uri
            // constructor throws if the result is not a valid address.
            return new Uri(SOCKET_URL + "/socket.io/");
        }

        /// <summary>
        /// Return API URL based on WebRequestKey
        /// </summary>
        public static string GetApiUrl(WebRequestKey keyName)
        {
            // Each key maps to one path on the API host, so adding a request key needs a new case
            // here.
            switch (keyName)
            {
                case WebRequestKey.Login:
                    return API_URL + "/auth/login";
                case WebRequestKey.GetRoomDetails:
                    return API_URL + "/game/getRoomsDetails";
                case WebRequestKey.ChangePassword:
                    return API_URL + "/auth/changePassword";
                case WebRequestKey.GetSettings:
                    return API_URL + "/game/getSetting";
                case WebRequestKey.GetUserDetails:
                    return API_URL + "/auth/getUserDetails";
                case WebRequestKey.GetNumberHistory:
                    return API_URL + "/game/getGameResults";
                case WebRequestKey.TakeBet:
                    return API_URL + "/game/takeBet";
                // Uses the same endpoint as GetNumberHistory.
                case WebRequestKey.GetQuizHistory:
                    return API_URL + "/game/getGameResults";
                case WebRequestKey.ResultHistory:
                    return API_URL + "/game/resultHistory";
                case WebRequestKey.Support:
                    return API_URL + "/game/addSupport";
                case WebRequestKey.GetReports:
                    return API_URL + "/game/resultHistorySum";
                case WebRequestKey.ClaimTickets:
                    return API_URL + "/game/getGameResultUniqueIdClaim";
                case WebRequestKey.GetListOfTickets:
                    return API_URL + "/game/getGameResultUniqueId";
                case WebRequestKey.GetAdvanceBetTickets:
                    return API_URL + "/game/getAdvanceBetHistory";
                case WebRequestKey.GetPlayerProgressData:
                    return API_URL + "/auth/getPlayerProgress";
                case WebRequestKey.SetPlayerProgressData:
                    return API_URL + "/auth/updatePlayerProgress";
                case WebRequestKey.SetLudoPlayerProgressData:
                    return API_URL + "/ludo/updateLudoPlayerProgress";
                case WebRequestKey.GetLudoPlayerProgressData:
                    return API_URL + "/ludo/getLudoPlayerProgress";
                case WebRequestKey.Logout:
                    return API_URL + "/auth/logout";
                case WebRequestKey.GetServerDateTime:
                    return API_URL + "/game/getServerDateTime";
				// Concatenation gives the same form as the other cases.
				case WebRequestKey.GetGameLossEntries:
					return API_URL + "/game/" + "getGameLossEntries";

				// Unmapped keys return an empty string without logging, unlike the socket event
				// lookup below.
				default:
                    return "";
            }
        }

        public static string GetSocketResponseEvent(SocketResponseEvents responseEvent)
        {
            switch (responseEvent)
            {
                // Returned strings must match the server's event names exactly, including case.
                case SocketResponseEvents.TABLE_MESSAGE:
                    return "tableMessage";
                case SocketResponseEvents.PLAYER_OBJECT:
                    return "playerObj";
                case SocketResponseEvents.ON_BET_RESPONSE_FOUND:
                    return "submitBetRes";
                case SocketResponseEvents.CLAIM_TICKET_REPONSE:
                    return "claimTicketRes";
                case SocketResponseEvents.RELOGIN_RESPONSE:
                    return "loginAgainRes";
                case SocketResponseEvents.ON_RECONNECTED:
                    return "reJoinGameRes";
                case SocketResponseEvents.ON_JOININNING_MESSAGE_FOUND:
                    return "joinGameRes";
                case SocketResponseEvents.LEAVE_TABLE:
                    return "leaveRoomRes";
                case SocketResponseEvents.CONNECT:
                    return "connect";
                case SocketResponseEvents.DISCONNECT:
                    return "disconnect";
                case SocketResponseEvents.ON_SETTINGS_CHANGED_FROM_ADMIN:
                    return "updateEvent";
                case SocketResponseEvents.TAKE_BET_RESPONSE:
                    return "takeBetRes";
                // Separate from "updateEvent" above; the two names differ only by the hyphen and
                // the case of one letter, and they map to distinct enum values.
                case SocketResponseEvents.UPDATE_EVENT:
                    return "update-event";
                case SocketResponseEvents.LOGIN:
                    return "loginRes";
                case SocketResponseEvents.CANCEL_BET:
                    return "cancleBetRes";
                default:
                    // Logs the unmapped value and returns an empty string, so no valid event name
                    // comes back.
                    Debug.LogError("Unhadled request event found = " + responseEvent);
                    return "";
            }
        }
        /// <summary>
        /// Names of game phases as plain strings; the text of BET_LOCK differs from its constant
        /// name.
        /// </summary>
        public struct GameStates
        {
            public const string BET_LOCK = "stopbetting";
            public const string RESULT = "result";
            public const string BETTING = "betting";
            public const string LastQuiz = "lastQuiz";

        }

        /// <summary>
        /// Names of outgoing socket events; many of them pair with a response name above that adds
        /// "Res", such as "submitBet" with "submitBetRes".
        /// </summary>
        public struct SocketEmits
        {
            public const string Login = "login";
            public const string JoinGame = "joinGame";
            public const string ReJoin = "reJoinGame";
            public const string LeaveTable = "leaveRoom";
            public const string SubmitBet = "submitBet";
            public const string SubmitManualMode = "submitManualBet";
            public const string SubmitBetFinal = "submitBetFinal";
            public const string SubmitBetForSpinWheel = "spinWheel";
            public const string TakeBet = "takeBet";
            public const string CancelBet = "cancleBet";
            public const string ClaimTicket = "claimTicket";
            public const string LoginAgain = "loginAgain";
        }
    }
}
