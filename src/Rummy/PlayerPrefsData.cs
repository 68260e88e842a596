using UnityEngine;

namespace Rummy {
    public class PlayerPrefsData : MonoBehaviour {
        /// <summary>
        /// 0 - off
        /// 10 - on
        /// </summary>
        private const int ENCRIPTION_KEY = 10;

        /// <summary>
        /// Keys are stored under the enum member's name, so renaming a PrefsKey member makes
        /// earlier saved values unreachable.
        /// </summary>
        public static void SaveData(PrefsKey prefsKey, string data) {
            PlayerPrefs.SetString(prefsKey.ToString(), data);
        }

        public static void SaveData(PrefsKey prefsKey, int data) {
            PlayerPrefs.SetInt(prefsKey.ToString(), data);
        }

        /// <summary>
        /// Method overlodiong for retreiving string data
        /// </summary>
        /// <param name="prefsKey"></param>
        /// <returns></returns>
        public static string GetString(PrefsKey prefsKey, string deraultValue = "") {
            return PlayerPrefs.GetString(prefsKey.ToString(), deraultValue);
        }

        /// <summary>
        /// Method overlodiong for retreiving int data
        /// </summary>
        /// <param name="prefsKey"></param>
        /// <returns></returns>
        public static int GetInt(PrefsKey prefsKey, int deraultValue = 0) {
            return PlayerPrefs.GetInt(prefsKey.ToString(), deraultValue);
        }

        /// <summary>
        /// To check if any prefs key data found
        /// </summary>
        /// <param name="prefsKey"></param>
        /// <returns></returns>
        public static bool HasKey(PrefsKey prefsKey) {
            return PlayerPrefs.HasKey(prefsKey.ToString());
        }

        /// <summary>
        /// Writes pending prefs to disk right away instead of waiting for a normal exit.
        /// </summary>
        public static void SaveAll() {
            PlayerPrefs.Save();
        }
    }
}
