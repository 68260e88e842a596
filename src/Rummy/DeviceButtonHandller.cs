/*
 * Polls every frame for the Escape key, which Unity also reports for the Android back button, and
 * calls OnBackKeyHit.
 */
using UnityEngine;

namespace Rummy
{
    public class DeviceButtonHandller : MonoBehaviour
    {
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackKeyHit();
            }
        }

        void OnBackKeyHit()
        {
        }

        public delegate void OnDeviceBackKeyPressed();
    }
}
