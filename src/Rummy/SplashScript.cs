/*
 * Runs at startup before the main scene. It waits for network reachability, asks the user to
 * enable location until the location service runs, records the coordinates in
 * GameConstants.LAT_LONG_LOCATION, then loads the Main scene. Messages go through one reusable
 * MessageUI panel, whose button hides it and runs the callback given with the latest message. Each
 * wait polls about once a second.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Rummy
{
    public class SplashScript : MonoBehaviour
    {
        [Serializable]
        public class MessageUI
        {
            public GameObject screenObject;
            public Text text;
            public Button button;
            private Action _callBack;

            public void Init()
            {
                // Clearing listeners first keeps a repeated Init from stacking handlers, so one
                // tap runs the callback once.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() =>
                {
                    screenObject.SetActive(false);
                    _callBack?.Invoke();
                });
            }

            public void SHowUI(string str, Action callBack)
            {
                screenObject.SetActive(true);
                text.text = str;
                // Replaces the earlier callback, so only the latest message's callback runs on
                // tap.
                _callBack = callBack;
            }
        }

        [SerializeField] private MessageUI _messageUI;

        [SerializeField] private GameObject _loadingScreen;

        private void Start()
        {
            _messageUI.Init();
            StartCoroutine(WaitAndFetchLocationDetails());
        }

        public bool IsInternetAvailable()
        {
            // Reachability only tells whether a network route exists, not whether a server
            // answers.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                return false;
            }

            return true;
        }

        private IEnumerator WaitAndFetchLocationDetails()
        {
            bool isInternetAvailable = IsInternetAvailable();

            while (!isInternetAvailable)
            {
                isInternetAvailable = IsInternetAvailable();

                // The callback is empty, so the loop ends only when reachability changes. Nothing
                // in the loop hides the panel.
                _messageUI.SHowUI("Please check your internet connection and try again", () => { });

                yield return new WaitForSeconds(1f);
            }

            LocationService locationService = Input.location;

            bool isLocationFound = false;

            _loadingScreen.SetActive(true);

            while (!isLocationFound)
            {
                // Start service before querying location
                locationService.Start();

                yield return new WaitForSeconds(1f);

                // This flag is captured by the button callback, and WaitUntil checks it every
                // frame. When location is off, the coroutine resumes only after the user taps.
                bool isWait = true;

                if (!locationService.isEnabledByUser)
                {
                    _loadingScreen.SetActive(false);
                    _messageUI.SHowUI("Please enable location", () =>
                    {
                        _loadingScreen.SetActive(true);
                        isWait = false;
                    });
                }
                else
                {
                    // This only confirms that the user has location enabled. Whether the service
                    // actually runs is awaited below.
                    isLocationFound = true;
                    isWait = false;
                }

                yield return new WaitUntil(() =>
                {
                    return !isWait;
                });
            }


            // Start service before querying location
            locationService.Start();

            _loadingScreen.SetActive(true);

            // Wait until service is running
            while (locationService.status != LocationServiceStatus.Running)
            {
                // On failure the user must tap before the service is stopped and restarted, and
                // the loop then polls again.
                if (locationService.status == LocationServiceStatus.Failed)
                {
                    bool isRetryWait = true;
                    _loadingScreen.SetActive(false);
                    _messageUI.SHowUI("Please enable location", () =>
                    {
                        _loadingScreen.SetActive(true);
                        isRetryWait = false;
                    });
                    yield return new WaitUntil(() => !isRetryWait);
                    locationService.Stop();
                    locationService.Start();
                }

                yield return new WaitForSeconds(1f);
            }

            // Once the service reports Running, the next line stores latitude and longitude from
            // lastData joined by a comma.
            _loadingScreen.SetActive(false);

            // Access granted and location value could be retrieved
            GameConstants.LAT_LONG_LOCATION = locationService.lastData.latitude + "," + locationService.lastData.longitude;


            // Connectivity is checked again after the location wait.
            isInternetAvailable = IsInternetAvailable();

            while (!isInternetAvailable)
            {
                isInternetAvailable = IsInternetAvailable();

                _messageUI.SHowUI("Please check your internet connection and try again", () => { });

                yield return new WaitForSeconds(1f);
            }


            bool isSuccess = false;

            // A call that returns without throwing counts as success, and a throw retries after a
            // one-second pause. The one-second pause also happens after a success.
            while (!isSuccess)
            {
                isSuccess = false;
                try
                {
                    GetAddress(locationService.lastData.latitude, locationService.lastData.longitude);
                    isSuccess = true;
                }
                catch
                {
                    isSuccess = false;
                }

                yield return new WaitForSeconds(1f);
            }

            // Stop service if there is no need to query location updates continuously
            locationService.Stop();

            _loadingScreen.SetActive(true);
            // Loads by name, so a scene called Main must be in the build. The loading screen shown
            // just before stays up during loading.
            UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
            yield return new WaitForEndOfFrame();
        }

        private void GetAddress(double latitude, double longitude)
        {
        }
    }
}
