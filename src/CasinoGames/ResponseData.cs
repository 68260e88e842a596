using System;
using UnityEngine;

namespace CasinoGames
{
    [Serializable]
    public class ResponseData
    {
        public WebRequestKey requestKey;
        public string response;
        public string errorMessage;
        public Texture2D downloadedTexture;

        public ResponseData(WebRequestKey m_requestKey, string m_response, string m_errorMessage)
        {
            requestKey = m_requestKey;
            response = m_response;
            errorMessage = m_errorMessage;
        }

        /// <summary>
        /// Found only with no error and a non-empty body; otherwise the error, or DEFAULT_ERROR when there is
        /// none, is handed back.
        /// </summary>
        public bool IsResponseFound(out string m_errorMessage)
        {
            m_errorMessage = errorMessage;
            if (string.IsNullOrEmpty(errorMessage) && !string.IsNullOrEmpty(response))
            {
                return true;
            }
            if (string.IsNullOrEmpty(m_errorMessage))
            {
                m_errorMessage = WebServices.DEFAULT_ERROR;
            }
            return false;
        }
    }
}
