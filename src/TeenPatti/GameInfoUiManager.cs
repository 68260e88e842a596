/*
 * Info panel that fills its labels with the current TeenPatti room's limits when it starts, and
 * destroys itself on back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TeenPatti
{
    public class GameInfoUiManager : MonoBehaviour
    {

        [Header("TeenPatti GameInfo...")]
        public Text bootAmountTxt;
        public Text maxBlindTxt;
        public Text chaalLimitTxt;
        public Text potLimitTxt;

        void Start()
        {
            RoomDataTeenPatti roomData = GlobalGameManager.instance.GetTeenPattiRoomDetails();
            // minLimit is shown as the boot amount and maxLimit as the chaal limit; the max blind
            // count is fixed at 4.
            bootAmountTxt.text = "₹ " + roomData.minLimit.ToString();
            maxBlindTxt.text = "4";
            chaalLimitTxt.text = "₹ " + roomData.maxLimit.ToString();
            potLimitTxt.text = "₹ " + roomData.potLimit.ToString();
        }

        public void OnClickOnBack()
        {
            SoundManager.instance.PlayClickSound();
            Destroy(gameObject);
        }
    }
}
