/*
 * Checks, when the main menu starts, whether a previous table is still open; if the server reports
 * a successful reconnect, it sends a leave request for that table.
 */
using UnityEngine;
using LitJson;
namespace TeenPatti
{
    public class MainMenuSocketController : MonoBehaviour
    {

        public static MainMenuSocketController instance;
        public string preTableId= "";



        void Awake()
        {


            instance = this;
        }


        // Start is called before the first frame update
        void Start()
        {
            // Read here so that OnReconnectedData can later leave or forget this table.
            preTableId = PlayerPrefsData.GetString(PrefsKey.TableId, "");
            GlobalGameManager.instance.TogglePreviousMatchStatus(false);
            if (!GlobalGameManager.isFirstTimeLoading)           // activated when coming to previous tables... 
            {
                global::SocketControllerTP.instance.ResetLogin();
            }

        }



        public void OnReconnectedData(string responseText)
        {
            // A success reply acts only when previous match details are stored; the table id is
            // copied to LeavingTableId before the leave request is sent.
            if (responseText.Contains("Reconnect Success"))
            {
                if (PlayerPrefsData.GetString(PrefsKey.PreviousMatchDetails, "").Length < 1)
                {
                    Debug.LogError("Something went wrong previous table is exist but match details are not stored");
                    return;
                }
                GlobalGameManager.instance.LeavingTableId=preTableId;
                SendLeaveMatchRequest(preTableId);
                Debug.LogError("Previous table true ");
            }
            else
            {
                // Unity's null check is false for a destroyed component, so a reply that arrives
                // after this object is gone changes nothing; otherwise the stored table id is
                // cleared.
                if (this != null)
                {
                    GlobalGameManager.instance.TogglePreviousMatchStatus(false);
                    PlayerPrefsData.SaveData(PrefsKey.TableId, "");
                }
            }
        }


        public void SendLeaveMatchRequest(string tblId)
        {
            Debug.Log("Calling Leave Table:::::::::::");

            global::SocketControllerTP.instance.LeaveFromMenu(tblId);

        }
    }

}
