/*
 * Data types that carry a request from the caller to WebServices and the result back, plus
 * extension methods that build and send them. RequestParameters holds what the caller specifies,
 * and APIRequests resolves it into a URL and method inside WebServices. ResponseData carries the
 * body, error text, parsed JSON or texture to the callback, and APIDetails gives the caller the
 * request and its coroutine. The WebServicesUtility helpers pick the method and key, then send
 * through WebServices.instance.
 */
using UnityEngine.Networking;
using System.Collections;
using LitJson;
using System;
using UnityEngine;
using Newtonsoft.Json;

namespace Rummy
{
    [System.Serializable]
    public class RequestParameters
    {
        public WebRequestKey webRequestKey;
        public System.Object requestData;
        public WebRequestMethod webRequestMethod;
        public Action<ResponseData> callBackMethod;
        /// <summary>
        /// In seconds; the four-argument constructor sets 10 for ordinary requests and 120 for
        /// texture downloads.
        /// </summary>
        public int timeOut = 10;
        /// <summary>
        /// Appended to the base URL resolved from the request key; ignored for texture downloads.
        /// </summary>
        public string param = "";
        /// <summary>
        /// Used as the full address only for GetTexture requests.
        /// </summary>
        public string URL = "";

        public RequestParameters()
        {
            timeOut = 10;
        }

        public RequestParameters(WebRequestKey m_webRequestKey, WebRequestMethod m_requestMethod, System.Object m_requestData, System.Action<ResponseData> m_callBack)
        {
            webRequestKey = m_webRequestKey;
            webRequestMethod = m_requestMethod;
            requestData = m_requestData;
            callBackMethod = m_callBack;
            if (m_requestMethod == WebRequestMethod.GetTexture)
            {
                timeOut = 120;
            }
            else
            {
                timeOut = 10;
            }
        }

        /// <summary>
        /// Returns the same object so it can be chained after the constructor, as DownloadTexture
        /// does.
        /// </summary>
        public RequestParameters SetURL(string m_url)
        {
            URL = m_url;
            return this;
        }
    }
    [System.Serializable]
    public class APIRequests
    {
        public object requestData;
        public string url;
        public WebRequestKey requestKey;
        public WebRequestMethod requestMethod;
        public Action<ResponseData> callbackMethod;
        public UnityWebRequest webRequest;
        public RequestParameters requestParameters;
        public APIRequests(RequestParameters requestParameters)
        {
            requestData = requestParameters.requestData;
            requestMethod = requestParameters.webRequestMethod;
            // Texture downloads use the given URL unchanged; every other method builds it from the
            // key's base URL plus param.
            if (requestParameters.webRequestMethod == WebRequestMethod.GetTexture)
            {
                url = requestParameters.URL;
            }
            else
            {
                url = GameConstants.GetUrl(requestParameters.webRequestKey) + requestParameters.param;
            }
            requestKey = requestParameters.webRequestKey;
            callbackMethod = requestParameters.callBackMethod;
        }
        public APIRequests()
        {

        }
    }
    [System.Serializable]
    public class ResponseData
    {
        public WebRequestKey requestKey;
        public string errorMessage;
        public string data;
        public Texture2D downloadedTexture;
        public JsonData jsonData;
        public ResponseData(WebRequestKey requestKey, string response, string message, JsonData m_jsonData)
        {
            this.requestKey = requestKey;
            errorMessage = message;
            data = response;
            jsonData = m_jsonData;
        }
        public ResponseData()
        {
        }
        /// <summary>
        /// True only when there is no error text and the body is non-empty. On failure the out
        /// value is the original message, which may be empty, while the errorMessage field itself
        /// is filled with DEFAULT_ERROR.
        /// </summary>
        public bool IsResponseFound(out string m_errorMessage)
        {
            m_errorMessage = errorMessage;
            if (string.IsNullOrEmpty(m_errorMessage) == true && string.IsNullOrEmpty(data) == false)
            {
                return true;
            }
            if (string.IsNullOrEmpty(errorMessage))
            {
                errorMessage = WebServices.DEFAULT_ERROR;
            }
            return false;
        }
        public Sprite GetDownloadedTextureAsSprite(string spriteName = "")
        {
            return UtilityScript.ConvertIntoSprite(downloadedTexture, spriteName);
        }
        /// <summary>
        /// parse response into json data and if already parsed then return same
        /// </summary>
        /// <returns></returns>
        public JsonData GetJson()
        {
            // Returns null when data is empty and nothing was parsed before.
            if (jsonData == null && string.IsNullOrEmpty(data) == false)
            {
                jsonData = JsonUtility.ParseIntoJsonObject(data);
            }
            return jsonData;
        }
    }
    [System.Serializable]
    public class APIDetails
    {
        public WebRequestKey requestKey;
        public UnityWebRequest webRequest;
        /// <summary>
        /// Coroutine that runs the request, kept so the caller can stop it.
        /// </summary>
        public IEnumerator routine;
        public APIDetails(WebRequestKey requestKey, UnityWebRequest webRequest, IEnumerator routine)
        {
            this.requestKey = requestKey;
            this.webRequest = webRequest;
            this.routine = routine;
        }
        public APIDetails()
        {
        }
    }
    public static class WebServicesUtility
    {
        /// <summary>
        /// Used to send request to server using request data
        /// </summary>
        /// <param name="m_requestData"></param>
        /// <param name="m_webRequestKey"></param>
        /// <returns></returns>
        public static APIDetails Send_Post_Request(this string m_requestData, WebRequestKey m_webRequestKey, System.Action<ResponseData> m_callBackMethod = null)
        {
            RequestParameters parameters = new RequestParameters(m_webRequestKey, WebRequestMethod.Post, m_requestData, m_callBackMethod);
            return WebServices.instance.SendWebRequest(parameters);
        }
        public static APIDetails Send_Post_Request(this WWWForm m_requestData, WebRequestKey m_webRequestKey, System.Action<ResponseData> m_callBackMethod = null)
        {
            // WebServices casts requestData back to WWWForm for PostWithFormData and sends it as
            // form data.
            RequestParameters parameters = new RequestParameters(m_webRequestKey, WebRequestMethod.PostWithFormData, m_requestData, m_callBackMethod);
            return WebServices.instance.SendWebRequest(parameters);
        }
        public static APIDetails Send_Get_Request(this WebRequestKey m_webRequestKey, System.Action<ResponseData> m_callBackMethod = null)
        {
            // Sends no body; the URL comes from the key alone.
            RequestParameters parameters = new RequestParameters(m_webRequestKey, WebRequestMethod.Get, null, m_callBackMethod);
            return WebServices.instance.SendWebRequest(parameters);
        }
        /// <summary>
        /// downloads texture from server through url
        /// </summary>
        /// <param name="m_url"></param>
        /// <returns></returns>
        public static APIDetails DownloadTexture(this string m_url, Action<ResponseData> m_callBackMethod = null)
        {
            // The Login key serves only as a label here, so no Authorization header is added, the
            // URL comes from SetURL, and the timeout is 120 seconds.
            RequestParameters parameters = new RequestParameters(WebRequestKey.Login, WebRequestMethod.GetTexture, null, m_callBackMethod).SetURL(m_url);
            return WebServices.instance.SendWebRequest(parameters);
        }
    }
}
