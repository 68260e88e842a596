/*
 * Sends HTTP requests to the game backend with UnityWebRequest and hands each result to a callback
 * as a ResponseData. SendWebRequest builds the request from RequestParameters and starts
 * WaitForServerResponse. That coroutine checks reachability, adds the token and location headers,
 * sends the request, and maps failures to user-facing messages. When a reply says the JWT expired,
 * UpdateUserToken fetches a new token, and the same parameters are sent again so that the retried
 * request answers the caller's callback. SendSocketAPIRequest separately posts raw JSON to a URL
 * chosen by game mode and request key, and returns only the response text.
 */
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

namespace Rummy
{
    public class WebServices : MonoBehaviour
    {
        /// <summary>
        /// Singleton set in Awake; the WebServicesUtility helpers call through it, so it must exist
        /// before any request is sent.
        /// </summary>
        public static WebServices instance;
        /// <summary>
        /// Replaces empty, non-JSON, timeout and unknown-error failures, and ResponseData also
        /// falls back to it.
        /// </summary>
        public const string DEFAULT_ERROR = "oh no! You don't seem to be online. We are trying to connect you.";
        public const string No_Internet_Error = "Internet connection not available";
        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Sends the body as raw UTF-8 JSON with a bearer token, a location header and a 4-second
        /// timeout. The callback receives the response text whatever the outcome, so it may be
        /// empty after a failure.
        /// </summary>
        public void SendSocketAPIRequest(string m_requestData, GameMode m_mode, WebRequestKey m_webRequest, System.Action<string> callBack = null)
        {
            UnityWebRequest webRequest = UnityWebRequest.PostWwwForm(GameConstants.GetSocketAPIURL(m_mode, m_webRequest), m_requestData);
            webRequest = UnityWebRequest.PostWwwForm(GameConstants.GetSocketAPIURL(m_mode, m_webRequest), UnityWebRequest.kHttpVerbPOST);
            // The body is encoded as UTF-8.
            webRequest.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(m_requestData.ToCharArray()));
            webRequest.uploadHandler.contentType = "application/json";
            webRequest.SetRequestHeader("Authorization", "Bearer " + PlayerDataManager.GetPlayerGameDetails().userToken);
            webRequest.SetRequestHeader("location", GameConstants.LAT_LONG_LOCATION);
            webRequest.timeout = 4;
            StartCoroutine(WaitAndSendSocketAPIRequest(webRequest, m_webRequest, callBack));
        }
        System.Collections.IEnumerator WaitAndSendSocketAPIRequest(UnityWebRequest webRequest, WebRequestKey m_requestKey, System.Action<string> callBack = null)
        {
            yield return webRequest.SendWebRequest();
            callBack?.Invoke(webRequest.downloadHandler.text);
        }
        /// <summary>
        /// This method is used to send server request and returns web request details like the send routine and webRequest
        /// </summary>
        /// <param name="requestParameters"></param>
        /// <returns></returns>
        public APIDetails SendWebRequest(RequestParameters requestParameters)
        {           
            APIRequests request = new APIRequests(requestParameters);
            request.requestParameters = requestParameters;
            // The coroutine object is created before the UnityWebRequest exists. This works
            // because its body does not run until StartCoroutine, and by then request.webRequest
            // has been assigned below.
            System.Collections.IEnumerator sendRequest = WaitForServerResponse(request);
            UnityWebRequest webRequest = null;
            if (request.requestMethod == WebRequestMethod.Post)
            {
                if (request.requestData == null)
                {
                    // A null Post body is sent as an empty JSON object.
                    request.requestData = "{}";
                }
                webRequest = UnityWebRequest.PostWwwForm(request.url, UnityWebRequest.kHttpVerbPOST);
                webRequest.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(((string)request.requestData).ToCharArray()));
                webRequest.uploadHandler.contentType = "application/json";
            }
            else if (request.requestMethod == WebRequestMethod.Get)
            {
                webRequest = UnityWebRequest.Get(request.url);
            }
            else if (request.requestMethod == WebRequestMethod.GetTexture)
            {
                webRequest = UnityWebRequestTexture.GetTexture(request.url);
            }
            else
            {
                // Every other method, PostWithFormData included, sends requestData cast to
                // WWWForm, so it must be one.
                webRequest = UnityWebRequest.Post(request.url, (WWWForm)request.requestData);
            }
            // Timeout in seconds from the parameters: 10 normally and 120 for texture downloads.
            webRequest.timeout = requestParameters.timeOut;
            // The returned APIDetails lets the caller stop the routine or abort the request.
            APIDetails apiDetails = new APIDetails(request.requestKey, webRequest, sendRequest);
            request.webRequest = webRequest;
            StartCoroutine(sendRequest);
            return apiDetails;
        }
        /// <summary>
        /// used to check is interNet is available or request is successfully sent to server
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        System.Collections.IEnumerator WaitForServerResponse(APIRequests request)
        {
            // Without device reachability the request is never sent, and the callback gets
            // No_Internet_Error at once.
            if (IsInternetAvailable() == false)
            {
                request.callbackMethod?.Invoke(new ResponseData(request.requestKey, "", No_Internet_Error, null));
                yield break;
            }

            // Login, Registration and GenerateToken are sent without the Authorization header.
            // DownloadTexture uses the Login key, so texture downloads skip it too.
            if (IsTokenRequire(request.requestKey))
            {
                request.webRequest.SetRequestHeader("Authorization", "Bearer " + PlayerDataManager.GetPlayerGameDetails().userToken);
            }
            request.webRequest.SetRequestHeader("location", GameConstants.LAT_LONG_LOCATION);
            yield return request.webRequest.SendWebRequest();
            JsonData jData;
            // The JSON parsed here is reused as jData in the final response and stays null when
            // the body is empty or not JSON. On an expired token the original callback is not
            // called from here: after a successful refresh the same parameters go through
            // SendWebRequest again; otherwise the callback gets "Login session expired".
            if (CheckIfTokenExpired(request.webRequest.downloadHandler.text, out jData))
            {
                Debug.Log("Token expired for " + request.requestKey.ToString());
                UpdateUserToken((m_isSuccess) =>
                {
                    if(m_isSuccess)
                    {
                        SendWebRequest(request.requestParameters);
                    }
                    else
                    {
                        request.callbackMethod?.Invoke(new ResponseData(request.requestKey, "", "Login session expired", null));
                    }
                });
                yield break;
            }

            if (request.callbackMethod != null)
            {
                string error = "";
                // Texture requests never carry error text; success shows only as a non-null
                // downloadedTexture.
                if (request.requestMethod == WebRequestMethod.GetTexture)
                {
                    ResponseData response = new ResponseData(request.requestKey, "", error, null);
                    if (request.webRequest.isNetworkError == false && request.webRequest.isHttpError == false)
                    {
                        response.downloadedTexture = ((DownloadHandlerTexture)request.webRequest.downloadHandler).texture;
                    }
                    else
                    {
                        response.downloadedTexture = null;
                    }
                    request.callbackMethod?.Invoke(response);
                }
                else
                {
                    // Error precedence: an empty body uses the request's error text or
                    // DEFAULT_ERROR, a non-JSON body uses DEFAULT_ERROR, and timeout or
                    // unknown-error texts are then replaced by DEFAULT_ERROR. The body text is
                    // passed along even when an error is set.
                    if (string.IsNullOrEmpty(request.webRequest.downloadHandler.text))
                    {
                        if (string.IsNullOrEmpty(request.webRequest.error) == false)
                        {
                            error = request.webRequest.error;
                        }
                        else
                        {
                            error = DEFAULT_ERROR;
                        }
                    }
                    else if (JsonUtility.IsValidJson(request.webRequest.downloadHandler.text) == false)
                    {
                        error = DEFAULT_ERROR;
                    }
                    if (error.ToLower().Contains("request timeout") || error.ToLower().Contains("unknown error"))
                    {
                        error = DEFAULT_ERROR;
                    }
                    request.callbackMethod?.Invoke(new ResponseData(request.requestKey, request.webRequest.downloadHandler.text, error, jData));
                }
            }
            // Disposed after the callback returns, so callbacks must copy what they need instead
            // of keeping the UnityWebRequest. The early exits above return before this point.
            request.webRequest.Dispose();
            request.webRequest = null;
        }

        bool IsTokenRequire(WebRequestKey m_requestKey)
        {
            if (m_requestKey == WebRequestKey.Login ||
                            m_requestKey == WebRequestKey.Registration ||
                            m_requestKey == WebRequestKey.GenerateToken)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Posts an empty JSON body to GenerateToken. Only a success reply with a non-empty token
        /// updates and saves the player data and reports true; every other outcome reports false.
        /// </summary>
        public void UpdateUserToken(System.Action<bool> callBack)
        {
            "{}".Send_Post_Request(WebRequestKey.GenerateToken, (ResponseData m_ResponseData) =>
            {
                string errorMessage;
                if (m_ResponseData.IsResponseFound(out errorMessage))
                {
                    JsonData jData = JsonUtility.ParseIntoJsonObject(m_ResponseData.data);
                    if (JsonUtility.IsSuccess(jData))
                    {
                        string token = jData["token"].ToString();
                        if (string.IsNullOrEmpty(token) == false)
                        {
                            PlayerDataManager.GetPlayerGameDetails().userToken = token;
                            PlayerDataManager.SetPlayerData(PlayerDataManager.GetPlayerGameDetails());
                            callBack?.Invoke(true);
                            return;
                        }
                    }
                }
                callBack?.Invoke(false);
            });
        }
        /// <summary>
        /// Expiry is detected by a case-insensitive "jwt expi" in the message field, and the parsed
        /// object is returned through jsonData for reuse.
        /// </summary>
        bool CheckIfTokenExpired(string response, out JsonData jsonData)
        {
            jsonData = null;
            if (string.IsNullOrEmpty(response) == false && JsonUtility.IsValidJson(response))
            {
                jsonData = JsonUtility.ParseIntoJsonObject(response);
                string message = JsonUtility.GetMessage(jsonData);
                if (message.ToLower().Contains("jwt expi"))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// used to check if device internet is available or not
        /// </summary>
        /// <returns></returns>
        public bool IsInternetAvailable()
        {
            // Reflects only whether the device has a usable network, not whether the server
            // answers.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                return false;
            }
            return true;
        }


    }
}
