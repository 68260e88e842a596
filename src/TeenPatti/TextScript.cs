/*
 * Uppercases a Text label on start, swapping any text that contains "Rummy" for "TeenPatti Rules"
 * while TeenPatti is being played.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TeenPatti
{
    public class TextScript : MonoBehaviour
    {
        string str;
        void Start()
        {
            str = GetComponent<Text>().text;
            if (GlobalGameManager.instance.isPlayingTeenPatti && str.Contains("Rummy"))
            {
                // The whole string is replaced, so "Rummy Rules" ends up as "TEENPATTI RULES".
                str = "TeenPatti Rules";
            }

            GetComponent<Text>().text = str.ToUpper();
        }
    }
}
