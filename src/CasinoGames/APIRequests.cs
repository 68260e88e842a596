using System;
using UnityEngine.Networking;

namespace CasinoGames
{
    [Serializable]
    public class APIRequests
    {
        public object requestData;
        public string url;
        public WebRequestKey requestKey;
        public WebRequestMethod requestMethod;
        public Action<ResponseData> callbackMethod;
        public UnityWebRequest webRequest;

        public APIRequests(RequestParameters requestParameters)
        {
            requestData = requestParameters.requestData;
            requestMethod = requestParameters.webRequestMethod;
            url = WebConstants.GetApiUrl(requestParameters.webRequestKey);
            requestKey = requestParameters.webRequestKey;
            callbackMethod = requestParameters.callBackMethod;
        }
    }
}
