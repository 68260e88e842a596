/*
 * Request bodies the Rummy client serializes. Each is a Serializable class whose public fields are
 * named as the server reads them, filled by a constructor. Two classes carry the same three ids in
 * different constructor orders. The generic ones let one shape carry ids or values of any type.
 */
using System.Collections.Generic;

namespace Rummy
{
    // The bodies the client sends; the server stand-in reads the same field names.
    [System.Serializable]
    public class JoinRequest
    {
        public string roomId;
        public int playersCount;
        /// <summary>
        /// entryFee is a float, so fractional fees such as 12.5 are sent as they are.
        /// </summary>
        public float entryFee;
        public string userId;
        public string userName;
        public string tableId;
        /// <summary>
        /// Stored as the reference given, so later changes to the caller's list show up in an
        /// unsent request.
        /// </summary>
        public List<string> runningTableIds;

        public JoinRequest(string roomId, int playersCount, float entryFee, string userId, string userName, string tableId, List<string> runningTableIds)
        {
            this.roomId = roomId;
            this.playersCount = playersCount;
            this.entryFee = entryFee;
            this.userId = userId;
            this.userName = userName;
            this.tableId = tableId;
            this.runningTableIds = runningTableIds;
        }
    }

    [System.Serializable]
    public class TournamentJoinRequest
    {
        /// <summary>
        /// A tournament join carries only the room id.
        /// </summary>
        public string roomId;

        public TournamentJoinRequest(string roomId)
        {
            this.roomId = roomId;
        }
    }

    [System.Serializable]
    public class ReconnectRequest
    {
        public string tableId;
        public string userId;
        public string roomId;

        /// <summary>
        /// tableId comes first here but userId first in reconnectionRequest; all three are strings,
        /// so swapped arguments compile without error.
        /// </summary>
        public ReconnectRequest(string tableId, string userId, string roomId)
        {
            this.tableId = tableId;
            this.userId = userId;
            this.roomId = roomId;
        }
    }

    // Written with LitJson, which takes public fields.
    [System.Serializable]
    public class reconnectionRequest
    {
        public string userId;
        public string tableId;
        public string roomId;

        /// <summary>
        /// Order is userId, tableId, roomId, unlike ReconnectRequest's tableId, userId, roomId.
        /// </summary>
        public reconnectionRequest(string userId, string tableId, string roomId)
        {
            this.userId = userId;
            this.tableId = tableId;
            this.roomId = roomId;
        }
    }

    [System.Serializable]
    public class SendRejoinRequestModel
    {
        public string userId;
        public string tableId;
        /// <summary>
        /// The only non-string field, sent with the user and table ids.
        /// </summary>
        public int rejoinPoint;

        public SendRejoinRequestModel(string userId, string tableId, int rejoinPoint)
        {
            this.userId = userId;
            this.tableId = tableId;
            this.rejoinPoint = rejoinPoint;
        }
    }

    // splitRequestType: 1 accepts the split, 2 declines it.
    [System.Serializable]
    public class SendSplitRequestModel
    {
        public string userId;
        public string tableId;
        /// <summary>
        /// An int, so other values than 1 and 2 are not stopped here.
        /// </summary>
        public int splitRequestType;

        public SendSplitRequestModel(string userId, string tableId, int splitRequestType)
        {
            this.userId = userId;
            this.tableId = tableId;
            this.splitRequestType = splitRequestType;
        }
    }

    /// <summary>
    /// Carries userId and tableId with independent types T1 and T2.
    /// </summary>
    [System.Serializable]
    public class ai<T1, T2>
    {
        public T1 userId;
        public T2 tableId;

        public ai(T1 userId, T2 tableId)
        {
            this.userId = userId;
            this.tableId = tableId;
        }
    }

    [System.Serializable]
    public class UGSData<T>
    {
        /// <summary>
        /// Only a table id, of type T.
        /// </summary>
        public T tableId;

        public UGSData(T tableId)
        {
            this.tableId = tableId;
        }
    }

    [System.Serializable]
    public class ParameterRequest<T>
    {
        /// <summary>
        /// Wraps a single value under the field name value.
        /// </summary>
        public T value;

        public ParameterRequest(T value)
        {
            this.value = value;
        }
    }

    [System.Serializable]
    public class UserDataRequest<T>
    {
        /// <summary>
        /// Wraps the payload under the field name data.
        /// </summary>
        public T data;

        public UserDataRequest(T data)
        {
            this.data = data;
        }
    }
}
