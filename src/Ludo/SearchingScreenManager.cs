/*
 * Drives the searching screen shown while players gather for a match. It picks a layout by player
 * count, puts the local player in slot 0, and fills the other slots from player lists pushed in by
 * the server or replayed from InGameManager's cached response. In friends mode it polls the socket
 * each second and closes itself once the game is running. When the app resumes, a single tracked
 * coroutine waits two seconds, and any incoming player list or timer update cancels it. If nothing
 * cancels it, the coroutine refetches the user details and either starts a socket reconnect to the
 * last room or returns to the main menu.
 */
using BestHTTP;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

namespace Ludo
{
    public class SearchingScreenManager : MonoBehaviour, BackClickHandller
    {
        public static SearchingScreenManager instance;
        public Text remainingTime;
        public TextScript messageField;
        public Transform[] searchingPlayerTransform;

        private MatchDetails matchDetails;
        private Transform currentTransform;
        private PlayerDetails[] playersDetailsInMatch;

        /// <summary>
        /// The number of entries in the most recent server player list, including the local player.
        /// </summary>
        private int _numberOfPlayersInRoom;
        /// <summary>
        /// The running wait-and-reconnect coroutine, kept so that a new start or a cancel can stop
        /// it first.
        /// </summary>
        private IEnumerator _leaveRoutine;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            matchDetails = GlobalGameManager.instance.GetMatchDetails();
            // Sized to the match's player count; server entry i is written to slot i.
            playersDetailsInMatch = new PlayerDetails[matchDetails.numberOfPlayers];
            Init();
            if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.ONLINE)
            {
                ShowMessage("Connecting....");
            }

            else
            {
                ShowMessage("Waiting for opponent");
            }
            ShowRemainingTime("00");
            InGameUiManager.instance.DestroyGameHidePanel();
            if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.PlAY_WITH_FRIENDS)
            {
                // Only friends mode polls here; the poll stops itself once the socket reports
                // Game_Running.
                InvokeRepeating("CheckMatchIsStartedOrNot", 1, 1);
            }
            string lastResponse = InGameManager.instance.lastPlayerObjectResponse;
            // Replays a player list that arrived before this screen existed, but only if it is
            // longer than 10 characters.
            if (!string.IsNullOrEmpty(lastResponse) && lastResponse.Length > 10)
            {
                JsonData players = JsonUtility.ParseIntoJsonObject(lastResponse);
                OnServerResponseFound(players);
            }
        }

        private void OnApplicationPause(bool pause)
        {
            if (!pause)
            {
                ToggleWaitOrReconnectRoutine(true);
            }
        }

        /// <summary>
        /// Stops any running wait routine first, so at most one runs; true starts a fresh one and
        /// false only clears the handle.
        /// </summary>
        public void ToggleWaitOrReconnectRoutine(bool isShow)
        {
            if (_leaveRoutine != null)
            {
                StopCoroutine(_leaveRoutine);
            }

            if (isShow)
            {
                _leaveRoutine = WaitAndLeaveOrSendRejoinRequest();
                StartCoroutine(_leaveRoutine);
            }
            else
            {
                _leaveRoutine = null;
            }
        }

        private IEnumerator WaitAndLeaveOrSendRejoinRequest()
        {
            ScreenUtility.ShowScreen(InGameScreens.LoadingScreen);
            // A player list or timer update arriving during these two seconds calls
            // ToggleWaitOrReconnectRoutine(false), which cancels the rest of the routine.
            yield return new WaitForSeconds(2.0f);
            ScreenUtility.DestroyScreen(InGameScreens.LoadingScreen);
            if (InGameManager.instance != null)
            {
                PlayerDataManager.FetchLudoUserDetails((bool m_isSuccess, PlayerGameDetails m_PlayerData, string m_errorMessage) =>
                {
                    // The fetch replies later, so InGameManager is checked again before it is
                    // used.
                    if (InGameManager.instance != null)
                    {
                        if (m_isSuccess)
                        {
                            string lastRoomId;
                            // A reconnect starts only when the fetch succeeds and a last room id
                            // exists; either failure loads the main menu.
                            if (PlayerDataManager.GetPlayerGameDetails().IsLastRoomIdFound(out lastRoomId))
                            {
                                Debug.Log("Starting Reconnect Procedure---------");
                                SocketController.instance.SetTableId(lastRoomId);
                                SocketController.instance.StartReconnectProcedure();
                            }
                            else
                            {
                                InGameManager.instance.LoadMainMenu();
                            }
                        }
                        else
                        {
                            InGameManager.instance.LoadMainMenu();
                        }
                    }
                });
            }
        }

        private void CheckMatchIsStartedOrNot()
        { 
            if (SocketController.instance.GetSocketState() == SocketState.Game_Running)
            {
                CancelInvoke("CheckMatchIsStartedOrNot");
                ScreenUtility.DestroyScreen(InGameScreens.SearchingScreen);
            }
        }

        private void Init()
        {
            for (int i = 0; i < searchingPlayerTransform.Length; i++)
            {
                searchingPlayerTransform[i].gameObject.SetActive(false);
            }
            // The layout index is the player count minus 2, so 2 players use layout 0 and 4
            // players use layout 2; the count must be at least 2.
            searchingPlayerTransform[matchDetails.numberOfPlayers - 2].gameObject.SetActive(true);
            currentTransform = searchingPlayerTransform[matchDetails.numberOfPlayers - 2];

            // Opponent slots start at 1 and show a loading indicator until a name fills them.
            for (int i = 1; i < matchDetails.numberOfPlayers; i++)
            {
                currentTransform.Find(i + "/Loading").gameObject.SetActive(true);
            }
            ShowUserDetails();
            // Slot 0 always shows the local player's name, and its loader is switched off.
            currentTransform.Find("0/Name").gameObject.GetComponent<Text>().text = PlayerDataManager.GetPlayerGameDetails().userName;
            currentTransform.Find("0/Loading").gameObject.SetActive(false);
        }

        public int GetNumberOfOnlinePlayersInRoom()
        {
            return _numberOfPlayersInRoom;
        }

        public void OnServerResponseFound(JsonData data)
        {
            ToggleWaitOrReconnectRoutine(false);
            _numberOfPlayersInRoom = data.Count;

            for (int i = 0; i < data.Count; i++)
            {
                PlayerDetails player = new PlayerDetails();
                player.userId = data[i]["userId"].ToString();
                player.userName = data[i]["userName"].ToString();
                player.profileImage = UtilityScript.LoadLocalSprite(data[i]["image"].ToString());
                // The list may hold at most numberOfPlayers entries, because each entry is written
                // to the array at its own index.
                playersDetailsInMatch[i] = player;
            }
            ShowUserDetails();
        }

        /// <summary>
        /// Opponents fill slots from 1 upward, and the local player is skipped by userId; for 2
        /// players with [local, null], slot 1 reads "Searching..." with its loader on.
        /// </summary>
        private void ShowUserDetails()
        {
            int index = 1;

            for (int i = 0; i < playersDetailsInMatch.Length; i++)
            {
                if (playersDetailsInMatch[i] != null)
                {
                    if (playersDetailsInMatch[i].userId != PlayerDataManager.GetPlayerGameDetails().userId)
                    {
                        currentTransform.Find(index + "/Name").gameObject.GetComponent<Text>().text = playersDetailsInMatch[i].userName;
                        currentTransform.Find(index + "/Loading").gameObject.SetActive(false);
                        index++;
                    }
                }
                else
                {
                    if(currentTransform!=null)
                    { 
                    currentTransform.Find(index + "/Name").gameObject.GetComponent<Text>().text = "Searching...";
                    currentTransform.Find(index + "/Loading").gameObject.SetActive(true);
                    }
                }
            }
        }

        public void showUserProfile()
        {
        }

        public void OnClickedOnBackButton()
        {
            SoundManager.instance.PlaySound(Sounds.Click);
            if (InGameUiManager.instance != null)
            {
                InGameManager.instance.LoadMainMenu();
            }
        }

        public void ShowMessage(string messageToShow)
        {
            if (messageField != null)
            {
                messageField.GetText().text = messageToShow;
            }
        }

        public PlayerDetails[] GetPlayerDetailsInMatch()
        {
            return playersDetailsInMatch;
        }

        public void ShowRemainingTime(string timeToShow)
        {
            ToggleWaitOrReconnectRoutine(false);
            // Only seconds are shown, after a fixed "00:" prefix; for example, "07" is displayed
            // as "00:07".
            remainingTime.text = "00:" + timeToShow;
        }
    }
}
