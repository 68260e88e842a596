/*
 * Runs the side-show request popup. On Start it shows the name for the id stored in the local
 * player's isSideShowUserId. Each button sends a "Yes" or "No" reply with the local user id
 * through SocketControllerTP and then closes the popup.
 */
using UnityEngine;

using UnityEngine.UI;





namespace TeenPatti

{
    public class SideShowScript : MonoBehaviour

    {


        public Text txtUserName;

        void Start()

        {

            txtUserName.text = InGameManagerTeenPatti.instance.GetPlayerName(InGameManagerTeenPatti.instance.GetMyPlayerObject().GetPlayerData().isSideShowUserId);

        }

        public void AcceptRequest()
        {
            SoundManager.instance.PlayClickSound();
            global::SocketControllerTP.instance.AcceptSideShowRequest("Yes", GlobalGameManager.USER_ID);
            InGameManagerUITeenPatti.instance.ToggleScreen(InGameScreensTeenPatti.SideShowPopUp, false);

        }
        public void CancleRequest()
        {
            SoundManager.instance.PlayClickSound();
            global::SocketControllerTP.instance.AcceptSideShowRequest("No", GlobalGameManager.USER_ID);
            InGameManagerUITeenPatti.instance.ToggleScreen(InGameScreensTeenPatti.SideShowPopUp, false);


        }




    }

}
