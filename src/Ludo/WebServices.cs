/*
 * Runs this game's HTTP POSTs as coroutines on the single WebServices instance and reports every
 * outcome through one ResponseData. The instance must have run Awake before WebServicesUtility is
 * used. A request fails early without a network, otherwise sends the JSON body with the player's
 * token as a Bearer header. Whatever the path, the callback runs once.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace Ludo
{
    // Runs this game's HTTP requests (JSON bodies, the player's token) and tells whether a network is there.
    public class WebServices : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; the last WebServices to wake replaces any earlier one.
        /// </summary>
        public static WebServices instance;

        private void Awake()
        {
            instance = this;
        }

        public bool IsInternetAvailable()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        public IEnumerator SendPostRequest(string body, WebRequestKey requestKey, Action<ResponseData> callBack)
        {
            ResponseData responseData = new ResponseData();
            responseData.requestKey = requestKey;
            if (!IsInternetAvailable())
            {
                // No request is sent; the callback gets only this error, with data left null.
                responseData.errorMessage = "No internet connection";
                callBack?.Invoke(responseData);
                yield break;
            }
            UploadHandlerRaw uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body));
            uploadHandler.contentType = "application/json";
            using (UnityWebRequest request = new UnityWebRequest(requestKey.GetURL(), "POST", new DownloadHandlerBuffer(), uploadHandler))
            {
                // The token is read from the cached player details at send time, so an empty token
                // still sends "Bearer " alone.
                request.SetRequestHeader("Authorization", "Bearer " + PlayerDataManager.GetPlayerGameDetails().userToken);
                request.timeout = GameConstant.API_TIME_OUT_LIMIT;
                yield return request.SendWebRequest();
                // Success is judged by the body alone: a non-empty body counts even with an HTTP
                // error status.
                responseData.data = request.downloadHandler.text;
                if (string.IsNullOrEmpty(responseData.data))
                    responseData.errorMessage = string.IsNullOrEmpty(request.error) ? GameConstant.DEFAULT_ERROR : request.error;
            }
            // Called after the using block, so the request is already disposed and only
            // responseData carries its result.
            callBack?.Invoke(responseData);
        }
    }

    public static class WebServicesUtility
    {
        public static void Send_Post_Request(string body, WebRequestKey requestKey, Action<ResponseData> callBack)
        {
            WebServices.instance.StartCoroutine(WebServices.instance.SendPostRequest(body, requestKey, callBack));
        }
    }

    public class ResponseData
    {
        public WebRequestKey requestKey;
        public string data;
        public string errorMessage;

        // A reply counts when a body came back; otherwise the message says why not.
        public bool IsResponseFound(out string message)
        {
            message = errorMessage;
            // Success is the absence of an error message; data itself is not checked.
            return string.IsNullOrEmpty(errorMessage);
        }
    }

    public class RoomData
    {
        public string roomId;
        public float entryFee;
        public float commision;
    }
}
