/*
 * Holds a Unity UI Text component and replaces its displayed string.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Rummy {

    [System.Serializable]
    public class TableText {
        public Text text;
        public void SetText(string txt) {
            text.text = txt;
        }
    }
}
