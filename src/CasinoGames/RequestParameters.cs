/*
 * Bundles what one web request needs: the request key, the payload, the HTTP method, the callback
 * that receives the ResponseData, and a timeout in seconds that starts at MAX_API_WAITING_TIME.
 */
using System;

namespace CasinoGames
{
    [Serializable]
    public class RequestParameters
    {
        public WebRequestKey webRequestKey;
        public object requestData;
        public WebRequestMethod webRequestMethod;
        public Action<ResponseData> callBackMethod;
        /// <summary>
        /// Seconds; WebServices raises it to 120 for textures.
        /// </summary>
        public int timeOut = WebConstants.MAX_API_WAITING_TIME;

        /// <summary>
        /// The timeout is not a constructor argument, so it keeps its field default until
        /// SetTimeOutTimer changes it.
        /// </summary>
        public RequestParameters(WebRequestKey m_webRequestKey, object m_requestData, WebRequestMethod m_requestMethod, Action<ResponseData> m_callBack)
        {
            webRequestKey = m_webRequestKey;
            requestData = m_requestData;
            webRequestMethod = m_requestMethod;
            callBackMethod = m_callBack;
        }

        /// <summary>
        /// A shortcut for the common case: the JSON text becomes requestData and the method is
        /// Post.
        /// </summary>
        public static RequestParameters PostRequest(WebRequestKey m_webRequestKey, string m_json, Action<ResponseData> m_callBack)
        {
            return new RequestParameters(m_webRequestKey, m_json, WebRequestMethod.Post, m_callBack);
        }

        public void SetTimeOutTimer(int m_timeOut)
        {
            timeOut = m_timeOut;
        }
    }
}
