/*
 * Holds serializable request bodies for side-show replies, room codes, private-table joins and
 * logins. APIRequests holds one HTTP call: its payload bytes, the URL, the coroutines that run and
 * time it, a retry count, and the callbacks for the result and for progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace TeenPatti
{
    [Serializable]
    public class AcceptSideShowRequestData
    {
        public string userId;
        public string tableId;
        /// <summary>
        /// isAccept is declared as a string, not a bool, so it is serialized as text.
        /// </summary>
        public string isAccept;
        public string showingMessage;
    }

    [Serializable]
    public class RoomCodeRequestData
    {
        public string roomId;
        public string userId;
    }

    [Serializable]
    public class JoinPrivateTableData
    {
        public string joinRoomId;
        public string roomId;
        public string userId;
    }

    [Serializable]
    public class SLoginData
    {
        public string userId, deviceId;
    }

    [Serializable]
    public class APIRequests
    {
        public byte[] pdata;
        public string url;
        public bool isShowErrorMessage;
        public RequestType requestCode = RequestType.NONE;
        public IEnumerator requestMethod;
        public IEnumerator timerMethod;
        public int retryCount;
        public Action<RequestType, string, bool, string> callbackMethod;
        public Action<float, RequestType> progressCallBackMethod;
    }

}
