// Ludo's socket payloads (SocketController imports them with `using static Utilities;`). The server stand-in reads
// the same field names.
public static class Utilities
{
    /// <summary>
    /// Declared order makes Quick 0 and Classic 1 when cast to int.
    /// </summary>
    public enum IN_GAME_MODE
    {
        Quick,
        Classic
    }

    /// <summary>
    /// Plain payload classes: public fields named as the server reads them, each filled once by its
    /// constructor.
    /// </summary>
    public static class JsonHelper
    {
        public class DeviceUniqueIdentifier
        {
            public string deviceId;
            public DeviceUniqueIdentifier(string deviceId) { this.deviceId = deviceId; }
        }

        public class JoinTableData
        {
            /// <summary>
            /// Every field is a string, counts, flags and amounts included (players, isPrivate,
            /// betValue), so callers must format them to text before building this.
            /// </summary>
            public string roomId, players, playerType, gameMode, isPrivate, tokenColor, gameType, betValue;
            public JoinTableData(string roomId, string players, string playerType, string gameMode, string isPrivate, string tokenColor, string gameType, string betValue)
            {
                this.roomId = roomId; this.players = players; this.playerType = playerType; this.gameMode = gameMode;
                this.isPrivate = isPrivate; this.tokenColor = tokenColor; this.gameType = gameType; this.betValue = betValue;
            }
        }

        public class SentDiceEvent
        {
            /// <summary>
            /// diceNumber is the only non-string field.
            /// </summary>
            public string rollDice, playerType, tableId, requestId;
            public int diceNumber;
            public SentDiceEvent(string rollDice, string playerType, int diceNumber, string tableId, string requestId)
            {
                // The constructor takes diceNumber third, between playerType and tableId, not in
                // field order; arguments are positional.
                this.rollDice = rollDice; this.playerType = playerType; this.diceNumber = diceNumber; this.tableId = tableId; this.requestId = requestId;
            }
        }

        public class TokenMoveData
        {
            public string playerType, tableId, tokenStatus, requestId;
            /// <summary>
            /// tokenIndex is the only int; the constructor takes it fourth, after tokenStatus.
            /// </summary>
            public int tokenIndex;
            public TokenMoveData(string playerType, string tableId, string tokenStatus, int tokenIndex, string requestId)
            {
                this.playerType = playerType; this.tableId = tableId; this.tokenStatus = tokenStatus; this.tokenIndex = tokenIndex; this.requestId = requestId;
            }
        }

        public class LeaveTABLE
        {
            /// <summary>
            /// Leaving needs only the table id.
            /// </summary>
            public string tableId;
            public LeaveTABLE(string tableId) { this.tableId = tableId; }
        }

        public class SendMessageEvent
        {
            public string tableId, from, to, title, desc, playerType;
            /// <summary>
            /// All six are strings, assigned in the constructor's parameter order.
            /// </summary>
            public SendMessageEvent(string tableId, string from, string to, string title, string desc, string playerType)
            {
                this.tableId = tableId; this.from = from; this.to = to; this.title = title; this.desc = desc; this.playerType = playerType;
            }
        }

        public class CreateRoomRequest
        {
            /// <summary>
            /// JoinTableData's fields without tokenColor and gameType; roomId comes last in this
            /// constructor but first in JoinTableData's.
            /// </summary>
            public string players, playerType, gameMode, isPrivate, betValue, roomId;
            public CreateRoomRequest(string players, string playerType, string gameMode, string isPrivate, string betValue, string roomId)
            {
                this.players = players; this.playerType = playerType; this.gameMode = gameMode; this.isPrivate = isPrivate; this.betValue = betValue; this.roomId = roomId;
            }
        }

        public class JoinPrivateRoomData
        {
            /// <summary>
            /// CreateRoomRequest's six fields in the same order, followed by tokenColor, gameType,
            /// entryFee and tableId; entryFee is text here too.
            /// </summary>
            public string players, playerType, gameMode, isPrivate, betValue, roomId, tokenColor, gameType, entryFee, tableId;
            public JoinPrivateRoomData(string players, string playerType, string gameMode, string isPrivate, string betValue, string roomId, string tokenColor, string gameType, string entryFee, string tableId)
            {
                this.players = players; this.playerType = playerType; this.gameMode = gameMode; this.isPrivate = isPrivate; this.betValue = betValue;
                this.roomId = roomId; this.tokenColor = tokenColor; this.gameType = gameType; this.entryFee = entryFee; this.tableId = tableId;
            }
        }

        public class ReconnectRequest
        {
            /// <summary>
            /// This Ludo reconnect names the seat by playerType; Rummy's ReconnectRequest, a
            /// separate type, carries userId and roomId instead.
            /// </summary>
            public string playerType, tableId;
            public ReconnectRequest(string playerType, string tableId) { this.playerType = playerType; this.tableId = tableId; }
        }

        public class QuizAnswer
        {
            /// <summary>
            /// The answer is sent as a string together with its table.
            /// </summary>
            public string tableId, answer;
            public QuizAnswer(string tableId, string answer) { this.tableId = tableId; this.answer = answer; }
        }
    }
}
