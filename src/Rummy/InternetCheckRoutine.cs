/*
 * Polls the device's reachability every two seconds and raises connectionLostEvent on each poll
 * while no network is reachable, so listeners are called repeatedly during an outage rather than
 * once. Listeners attach through Register and UnRegister, and the static instance is set in Awake.
 */
using System.Collections;
using UnityEngine;

namespace Rummy {
    public class InternetCheckRoutine : MonoBehaviour {
        public static InternetCheckRoutine instance;

        // Declare event
        public delegate void OnInternetConnectionLost();

        public event OnInternetConnectionLost connectionLostEvent;

        private void Awake() {
            instance = this;
        }

        private void Start() {
            StartCoroutine(WaitAndCheckInternetConnection());
        }

        private IEnumerator WaitAndCheckInternetConnection() {
            int waitingTime = 2;
            while (true) {
                if (Application.internetReachability == NetworkReachability.NotReachable) {
                    // The null check is needed because invoking an event with no subscribers
                    // throws.
                    if (connectionLostEvent != null) {
                        connectionLostEvent();
                    }
                }
                yield return new WaitForSeconds(waitingTime);
            }
        }

        public void Register(OnInternetConnectionLost method) {
            connectionLostEvent += method;
        }

        public void UnRegister(OnInternetConnectionLost method) {
            connectionLostEvent -= method;
        }
    }
}
