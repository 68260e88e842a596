using System;
using System.Collections;
using UnityEngine.Networking;

namespace CasinoGames
{
    [Serializable]
    public class APIDetails
    {
        public WebRequestKey requestKey;
        public UnityWebRequest webRequest;
        public IEnumerator routine;

        public APIDetails(WebRequestKey m_requestKey, UnityWebRequest m_webRequest, IEnumerator m_routine)
        {
            requestKey = m_requestKey;
            webRequest = m_webRequest;
            routine = m_routine;
        }
    }
}
