using UnityEngine;

namespace TeenPatti
{
    public class WebServices : MonoBehaviour
    {
        public static WebServices instance;

        void Awake()
        {
            instance = this;
        }

        // Only says whether a network route exists, not whether the server answers.
        public bool IsInternetAvailable()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }
}
