/*
 * Wraps PlayerPrefs with static helpers keyed by the name of a PrefsKey enum value, and rebuilds
 * player progress from a server reply or the saved copy.
 */
using UnityEngine;
using LitJson;
namespace TeenPatti

{
    public class PlayerPrefsData : MonoBehaviour
    {
        private const int ENCRIPTION_KEY = 10;
        public static void SaveData(PrefsKey prefsKey, string data)
        {
            PlayerPrefs.SetString(prefsKey.ToString(), data);
        }

        public static void SaveData(PrefsKey prefsKey, int data)
        {
            PlayerPrefs.SetInt(prefsKey.ToString(), data);
        }

        public static string GetString(PrefsKey prefsKey, string deraultValue = "")
        {
            return PlayerPrefs.GetString(prefsKey.ToString(), deraultValue);
        }

        public static int GetInt(PrefsKey prefsKey, int deraultValue = 0)
        {
            return PlayerPrefs.GetInt(prefsKey.ToString(), deraultValue);
        }

        public static bool HasKey(PrefsKey prefsKey)
        {
            return PlayerPrefs.HasKey(prefsKey.ToString());
        }

        public static void SaveAll()
        {
            PlayerPrefs.Save();
        }





        /// <summary>
        /// Example: with three GameType values and {"totalMatches":[5,2],"winMatches":[3,1]},
        /// totalMatches becomes [5,2,0] and winMatches becomes [3,1,0].
        /// </summary>
        public static PlayerProgressData GetPlayerProgressData(string serverResponse = "")
        {
            
            PlayerProgressData obj = new PlayerProgressData();

            string _progressString = serverResponse;
            // An empty reply falls back to the saved copy; a null reply throws on Length.
            if(_progressString.Length <= 0)
            {

                _progressString = GetString(PrefsKey.PlayerProgressData, "");
            }


            int totalGameType = System.Enum.GetNames(typeof(GameType)).Length;
            obj.totalMatches = new int[totalGameType];
            obj.winMatches = new int[totalGameType];


            if (_progressString.Length > 0)
            {
                JsonData progressDataFromLocal = JsonMapper.ToObject(_progressString);
                // The loop length comes from totalMatches alone; more entries than there are
                // GameType values, or a shorter winMatches list, makes the loop throw.
                int len = progressDataFromLocal["totalMatches"].Count;
                for (int i = 0; i < len; i++)
                {
                    obj.totalMatches[i] = int.Parse(progressDataFromLocal["totalMatches"][i].ToString());
                    obj.winMatches[i] = int.Parse(progressDataFromLocal["winMatches"][i].ToString());
                }
            }
            else
            {
                for (int i = 0; i < totalGameType; i++)
                {
                    obj.totalMatches[i] = obj.winMatches[i] = 0; 
                }

                // With nothing stored, an all-zero record is saved so later calls find the key.
                SaveData(PrefsKey.PlayerProgressData, JsonMapper.ToJson(obj));
            }

            return obj;
        }


    }
}
