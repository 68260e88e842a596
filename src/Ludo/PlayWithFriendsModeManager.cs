/*
 * Runs the play-with-friends lobby, where one player creates a private room and others join it by
 * code. On start, a room creator waits for the socket to reach WaitingForOpponent and then asks
 * for a new room. A joiner instead fetches the room list over HTTP to learn each room's
 * commission. Server room data arrives through OnRoomDataFound, which stores entry, player count,
 * mode and table id in the shared match details. It then computes the prize and shows the matching
 * panel. The balance-checked play buttons then send a private-room join request with the stored
 * room code.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using LitJson;
using System.Collections.Generic;


namespace Ludo
{
    public class PlayWithFriendsModeManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so a later instance replaces an earlier one.
        /// </summary>
        public static PlayWithFriendsModeManager instance;

        public GameObject[] screens;

        /// <summary>
        /// Replaced by a code typed on the join panel or by the tableId in OnRoomDataFound.
        /// </summary>
        private string roomCode = "R1434434HGL";
        private string winningAmount = "80";
        /// <summary>
        /// Used by both play buttons' balance checks; it stays 50 until OnRoomDataFound copies the
        /// room's entry in.
        /// </summary>
        private float entryAmount = 50;
        private float commission = 0.10f;
        /// <summary>
        /// Holds only rooms whose isPrivate field contains "No", as built in OnServerResponseFound;
        /// GetRoomCommision searches it by roomId.
        /// </summary>
        private List<RoomData> roomsList = new List<RoomData>();
        private MatchDetails matchDetails;

        private void Awake()
        {
            instance = this;
        }

        void Start()
        {
            // Creators go through the socket and never request the HTTP room list, so roomsList
            // stays empty on that path.
            matchDetails = GlobalGameManager.instance.GetMatchDetails();
            if (matchDetails.isRoomCreator)
            {
                StartCoroutine(WaitAndSendCreateRoomRequest());
            }
            else
            {
                ScreenUtility.ShowScreen(InGameScreens.LoadingScreen);
                WebServicesUtility.Send_Post_Request("{}", WebRequestKey.GetRoomDetails, OnServerResponseFound);
            }
        }

        /// <summary>
        /// Panels are picked by casting the enum to an index, so the screens array order must
        /// follow PlayWithFriendsScreens; every other panel is hidden first, leaving exactly one
        /// active for GetActiveScreen.
        /// </summary>
        private void ShowScreen(PlayWithFriendsScreens screenName)
        {
            for (int i = 0; i < screens.Length; i++)
            {
                screens[i].SetActive(false);
            }
            screens[(int)screenName].SetActive(true);
            switch (screenName)
            {
                case PlayWithFriendsScreens.RoomCode:
                    screens[(int)screenName].transform.Find("RoomCode/Text").gameObject.GetComponent<Text>().text = roomCode;
                    screens[(int)screenName].transform.Find("Entry/Text").gameObject.GetComponent<Text>().text = GlobalGameManager.instance.GetMatchDetails().entryAmount.ToString();
                    break;

                case PlayWithFriendsScreens.JoinRoom:
                    // The code field is cleared each time the join panel opens, so a previous
                    // entry is not submitted again.
                    screens[(int)screenName].transform.Find("RoomCode").GetComponent<InputField>().text = "";
                    break;

                case PlayWithFriendsScreens.RoomDetails:
                    // These values come from the match details, which OnRoomDataFound fills just
                    // before this panel is shown.
                    screens[(int)screenName].transform.Find("Coin/Text").gameObject.GetComponent<Text>().text = UtilityScript.MakeString(PlayerDataManager.GetPlayerGameDetails().GetTotalBalance());
                    screens[(int)screenName].transform.Find("Winning/Text").gameObject.GetComponent<Text>().text = UtilityScript.MakeString( GlobalGameManager.instance.GetMatchDetails().winnigAmount);
                    screens[(int)screenName].transform.Find("Entry/Text").gameObject.GetComponent<Text>().text = UtilityScript.MakeString(GlobalGameManager.instance.GetMatchDetails().entryAmount);
                    break;
            }
        }

        public void OnClickOnButton(string eventName)
        {
            SoundManager.instance.PlaySound(Sounds.Click);

            switch (eventName)
            {
                case "back":
                    OnClickOnBackKey();
                    break;

                case "join_room":
                    ShowScreen(PlayWithFriendsScreens.JoinRoom);
                    break;

                case "play_room_code":
                    // The balance is compared before any request is sent; with the default entry
                    // of 50, a total balance of 40 gets the recharge popup.
                    if (entryAmount > PlayerDataManager.GetPlayerGameDetails().GetTotalBalance())
                    {
                        MessageUtilities.ShowSingleButtonPopUP("You dont have sufficient balance to play, please recharge your account.", null, "OK", true);
                    }
                    else
                    {
                        ScreenUtility.ShowScreen(InGameScreens.SearchingScreen);
                        SocketController.instance.SendPrivateRoomJoiningRequst(roomCode);
                    }
                    break;

                case "submit_room_code":
                    // Reads the input from screens[1] directly, which assumes the join panel sits
                    // at index 1.
                    string roomCodeTosearch = screens[1].transform.Find("RoomCode").GetComponent<InputField>().text;
                    // An empty code only shows a toast; a non-empty one becomes roomCode before
                    // the socket lookup.
                    if (roomCodeTosearch.Length > 0)
                    {
                        roomCode = roomCodeTosearch;
                        ScreenUtility.ShowScreen(InGameScreens.LoadingScreen);
                        SocketController.instance.GetRoomDetails(roomCode);
                    }
                    else
                    {
                        MessageUtilities.ShowToast("Please enter room code");
                    }
                    break;

                case "play_details":
                    if (entryAmount > PlayerDataManager.GetPlayerGameDetails().GetTotalBalance())
                    {
                        MessageUtilities.ShowSingleButtonPopUP("You dont have sufficient balance to play, please recharge your account.", null, "OK", true);
                    }
                    else
                    {
                        SocketController.instance.SendPrivateRoomJoiningRequst(roomCode);
                        ScreenUtility.ShowScreen(InGameScreens.SearchingScreen);
                    }
                    break;
            }
        }

        //Create Room Related Method

        private IEnumerator WaitAndSendCreateRoomRequest()
        {
            // Sends the create request at once if the socket is already waiting for an opponent;
            // otherwise it polls once per second.
            ScreenUtility.ShowScreen(InGameScreens.LoadingScreen);
            if (SocketController.instance.GetSocketState() == SocketState.WaitingForOpponent)
            {
                SocketController.instance.SendCreateRoomRequest();
            }
            else
            {
                bool isConnectedToServer = false;
                int counter = 0;
                // The counter must exceed 30, so the failure popup appears after the 31st
                // one-second wait.
                int maxCounter = 30;
                while (!isConnectedToServer)
                {
                    yield return new WaitForSeconds(1);
                    counter++;
                    if (SocketController.instance.GetSocketState() == SocketState.WaitingForOpponent)
                    {
                        SocketController.instance.SendCreateRoomRequest();
                        isConnectedToServer = true;
                    }
                    else if (counter > maxCounter)
                    {
                        // The loop flag is also set on timeout, only to end the loop; no request
                        // has been sent at this point.
                        isConnectedToServer = true;
                        ScreenUtility.DestroyScreen(InGameScreens.LoadingScreen);
                        MessageUtilities.ShowDoubleButtonPopUP("Unable to connect to server please check your internet connection.", () =>
                        {
                            // "Yes" starts the whole coroutine again with a fresh counter, and
                            // "No" returns to the main menu.
                            StartCoroutine(WaitAndSendCreateRoomRequest());
                        }, () =>
                        {
                            InGameManager.instance.LoadMainMenu();
                        }, "Yes", "No", true);
                    }
                }
            }
            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// The stored commission is a percentage, so 10 becomes 0.10. The method returns 0.10 when
        /// no room id matches, including when the list is empty.
        /// </summary>
        private float GetRoomCommision(string roomId)
        {
            for (int i = 0; i < roomsList.Count; i++)
            {
                if (roomsList[i].roomId == roomId)
                {
                    return roomsList[i].commision / 100;
                }
            }
            return 0.10f;
        }

        public void OnRoomDataFound(string serverResponse)
        {
            ScreenUtility.DestroyScreen(InGameScreens.LoadingScreen);
            var jsonData = JsonMapper.ToObject(serverResponse);

            // Only the first array element is read, and success is detected by its text containing
            // "1".
            if (jsonData[0]["success"].ToString().Contains("1"))
            {
                GlobalGameManager.instance.GetMatchDetails().roomId = jsonData[0]["roomId"].ToString();
                GlobalGameManager.instance.GetMatchDetails().entryAmount = float.Parse(jsonData[0]["betValue"].ToString());
                GlobalGameManager.instance.GetMatchDetails().numberOfPlayers = int.Parse(jsonData[0]["players"].ToString());

                // Any gameMode text without "Classic" is treated as quick mode.
                if (jsonData[0]["gameMode"].ToString().Contains("Classic"))
                {
                    GlobalGameManager.instance.GetMatchDetails().isQuickMode = false;
                }
                else
                {
                    GlobalGameManager.instance.GetMatchDetails().isQuickMode = true;
                }
                roomCode = jsonData[0]["tableId"].ToString();
                // The table id is handed to the socket controller, and the same value is kept as
                // roomCode for the later join request.
                SocketController.instance.SetTableId(roomCode);

                entryAmount = GlobalGameManager.instance.GetMatchDetails().entryAmount;
                commission = GetRoomCommision(GlobalGameManager.instance.GetMatchDetails().roomId);
                // The pot is the entry times the player count, minus the commission; for example,
                // 50 × 4 = 200, and 200 − 200 × 0.10 = 180.
                float winAmount = ((float)entryAmount) * GlobalGameManager.instance.GetMatchDetails().numberOfPlayers;
                winAmount = winAmount - winAmount * commission;
                GlobalGameManager.instance.GetMatchDetails().winnigAmount = winAmount;

                // Creators see the room-code panel to share; joiners see the details panel with
                // the balance and prize.
                if (matchDetails.isRoomCreator)
                {
                    ShowScreen(PlayWithFriendsScreens.RoomCode);
                }
                else
                {
                    ShowScreen(PlayWithFriendsScreens.RoomDetails);
                }
            }
            else
            {
                MessageUtilities.ShowToast("Room details not found");
            }

            ScreenUtility.DestroyScreen(InGameScreens.LoadingScreen);
        }

        public void OnClickOnBackKey()
        {
            // Returns from the details panel to the previous panel, which is the code panel for
            // creators and the join panel for others; from any other panel it goes to the main
            // menu.
            if (GetActiveScreen() == PlayWithFriendsScreens.RoomDetails)
            {
                if (matchDetails.isRoomCreator)
                {
                    ShowScreen(PlayWithFriendsScreens.RoomCode);
                }
                else
                {
                    ShowScreen(PlayWithFriendsScreens.JoinRoom);
                }
            }
            else
            {
                InGameManager.instance.LoadMainMenu();
            }
        }

        /// <summary>
        /// Returns the first active panel's index as the enum value, or JoinRoom when none is
        /// active.
        /// </summary>
        private PlayWithFriendsScreens GetActiveScreen()
        {
            for (int i = 0; i < screens.Length; i++)
            {
                if (screens[i].activeInHierarchy)
                {
                    return (PlayWithFriendsScreens)i;
                }
            }
            return PlayWithFriendsScreens.JoinRoom;
        }

        /// <summary>
        /// Handles the HTTP room list; on success it builds roomsList and opens the join panel, and
        /// on a false status it shows a popup that leads to the main menu.
        /// </summary>
        public void OnServerResponseFound(ResponseData m_responseData)
        {
            ScreenUtility.DestroyScreen(InGameScreens.LoadingScreen);
            string message;
            if (!m_responseData.IsResponseFound(out message))
            {
                MessageUtilities.ShowSingleButtonPopUP(message, () =>
                {
                    InGameManager.instance.LoadMainMenu();
                }, "OK", true);
            }
            if (m_responseData.requestKey == WebRequestKey.GetRoomDetails)
            {
                JsonData responseData = JsonMapper.ToObject(m_responseData.data);
                // The status field is compared against the boolean true, not against a string.
                if (responseData["status"].Equals(true))
                {
                    for (int i = 0; i < responseData["result"].Count; i++)
                    {
                        if(responseData["result"][i]["isPrivate"].ToString().Contains("No"))
                        {
                            RoomData room = new RoomData();
                            room.roomId = responseData["result"][i]["roomId"].ToString();
                            room.entryFee = float.Parse( responseData["result"][i]["entryFee"].ToString());
                            // The commission is kept as the server's percentage; GetRoomCommision
                            // does the division by 100.
                            room.commision = float.Parse(responseData["result"][i]["commision"].ToString())*1.0f;
                            roomsList.Add(room);
                        }
                    }
                    ShowScreen(PlayWithFriendsScreens.JoinRoom);                    
                }
                else
                {
                    MessageUtilities.ShowSingleButtonPopUP("Server response not found", () =>
                    {
                        InGameManager.instance.LoadMainMenu();
                    }, "OK", true);
                }
            }
        }
    }
}
