/*
 * Runs the main menu scene. Start picks the splash, login, change-password or lobby screen and
 * fits the canvas to the device's aspect ratio. Each room tile carries two flags: an admin flag
 * set from downloaded room data and a user flag set from the player's available room ids. A retry
 * coroutine keeps fetching the balance until a reply reports success, then refreshes the header
 * and the rooms. A room click checks the password-changed flag, stores the room on GameManager and
 * loads the scene mapped from its sub type. Screens are switched through ToggleScreen, which walks
 * the serialized screens list in order.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CasinoGames
{
    public class MainMenuController : MonoBehaviour
    {
        #region VARIABLES
        /// <summary>
        /// Pairs a screen id with the GameObject to activate; ToggleScreen and ShowMessage both act
        /// on the first entry with a matching id.
        /// </summary>
        [Serializable]
        public class Screens
        {
            public MainMenuScreens screenName;
            public GameObject screenObject;
        }

        [Serializable]
        public class UserData
        {
            public Text userName;
            public Text balanceText;

            /// <summary>
            /// Overwrites both labels on every call, formatting the balance through
            /// UIUtility.MakeString.
            /// </summary>
            public void UpdateData(PlayerGameDetails pData)
            {
                userName.text = "Welcome, " + pData.userName;
                balanceText.text = UIUtility.MakeString(pData.totalWallet);
            }
        }

        /// <summary>
        /// Assigned in Awake without any check, so the last MainMenuController to wake is the one
        /// reachable here.
        /// </summary>
        public static MainMenuController instance;
        [SerializeField] private Canvas _canvas;
        [SerializeField] private GameObject _rootObject;
        [SerializeField] List<Screens> screens;
        [SerializeField] private UserData _userData;
        [SerializeField] private List<RoomUiData> allRooms;
        [SerializeField] private GameObject loadingScreen;
        /// <summary>
        /// Seconds the splash screen stays up when Start decides to show it.
        /// </summary>
        public float _splashScreenDuration = 3;
        /// <summary>
        /// Lets FetchUserRecords run only one retry loop at a time; cleared in the success callback
        /// and again when the loop exits.
        /// </summary>
        bool isRoutineRunning;
        #endregion

        #region UNITY_CALLBACK

        private void Awake()
        {
            instance = this;
        }
        void Start()
        {
            // The splash shows unless the pref equals 1, and a missing key reads as 0. When it is
            // 1 it is reset to 0, so only the next Start skips the splash.
            if (PlayerPrefs.GetInt("SplashScreenShow") != 1)
            {
                StartCoroutine(WaitAndHideSplashScreen(_splashScreenDuration));
            }
            else
            {
                PlayerPrefs.SetInt("SplashScreenShow", 0);
            }

            // Stays visible until OnRoomDetailsDownloaded hides it.
            loadingScreen.SetActive(true);

            // Every tile starts admin-inactive, so no room shows as active before room data is
            // applied.
            for (int i = 0; i < allRooms.Count; i++)
            {
                allRooms[i].SetAdminActiveStatus(false);
            }

            SoundManager.instance.ToggleAudio(true);
            Camera.main.orthographic = false;
            AdjustCanvas();

            // Rooms that GameManager already holds from an earlier download are applied right
            // away.
            if (GameManager.instance.GetDownloadedRooms() != null && GameManager.instance.GetDownloadedRooms().Count > 0)
            {
                OnRoomDetailsDownloaded(GameManager.instance.GetDownloadedRooms());
            }

            // The login request from GameManager is cleared here, so it affects this Start only.
            if (!PlayerDataManager.IS_LOGED_IN || GameManager.instance.isShowLoginScreenAtStartup)
            {
                ToggleScreen(MainMenuScreens.Login, true, true);
                GameManager.instance.isShowLoginScreenAtStartup = false;
            }
            else
            {
                // In this branch no screens are closed, because the change-password call does not
                // pass isCloseOtherScreens.
                if (GameManager.instance.IsChangePassword)
                {
                    GameManager.instance.IsChangePassword = false;
                    OpenChangePasswordScreen();
                }
                else
                    ToggleScreen(MainMenuScreens.Lobby, true, true);

                _userData.UpdateData(PlayerDataManager.GetPlayerGameDetails());
                FetchUserRecords();

            }
        }

        /// <summary>
        /// Only Start runs this. It shows the splash on top of other screens and hides it after the
        /// given seconds.
        /// </summary>
        IEnumerator WaitAndHideSplashScreen(float time)
        {
            ToggleScreen(MainMenuScreens.SplashScreen, true);
            yield return new WaitForSeconds(time);
            ToggleScreen(MainMenuScreens.SplashScreen, false);
        }

        public void OpenChangePasswordScreen()
        {
            ToggleScreen(MainMenuScreens.ChangePassword, true);
        }

        public void FetchUserRecords()
        {
            if (!isRoutineRunning)
                StartCoroutine(WaitAndFetchUserRecords());
        }

        /// <summary>
        /// Each pass calls FetchUserBalance, waits until its callback fires and then for the end of
        /// the frame. It repeats until a callback reports success, so failed tries follow each
        /// other about a frame apart. If a callback never fires, WaitUntil never finishes and
        /// isRoutineRunning stays true, so FetchUserRecords starts nothing new.
        /// </summary>
        private IEnumerator WaitAndFetchUserRecords()
        {
            bool isSuccess = false;
            isRoutineRunning = true;
            while (!isSuccess)
            {
                bool isResponseFound = false;
                PlayerDataManager.FetchUserBalance((updatedBalalance,m_isSuccess) =>
                {
                    isResponseFound = true;
                    isSuccess = m_isSuccess;
                    if (m_isSuccess)
                    {
                        isRoutineRunning = false;
                        _userData.UpdateData(PlayerDataManager.GetPlayerGameDetails());
                        UpdateRooms();
                    }
                });
                yield return new WaitUntil(() => isResponseFound);
                yield return new WaitForEndOfFrame();
            }
            isRoutineRunning = false;
            yield return new WaitForEndOfFrame();
        }

        public void UpdateRooms()
        {
            var availableRooms = PlayerDataManager.GetPlayerGameDetails().availableRoomIds;
            // An id of -1 makes every room user-active. Otherwise a room is active only if its
            // gameType cast to int is in the list; for example, with ids {2, 5} only tiles whose
            // gameType is 2 or 5 turn on.
            bool isAllRoomIsAvailable = availableRooms.Contains(-1);

            for (int i = 0; i < allRooms.Count; i++)
            {
                allRooms[i].SetUserActiveStatus(isAllRoomIsAvailable ? true : availableRooms.Contains((int)allRooms[i].gameType));
            }
        }
        /// <summary>
        /// Only x is rescaled, by the device aspect over the fixed reference factor; y and z are
        /// copied from the canvas scale. With a canvas x of 1, a 16:9 screen (1.7778) gives about
        /// 0.9995 and a 4:3 screen (1.3333) gives about 0.7496.
        /// </summary>
        private void AdjustCanvas()
        {
            _canvas.worldCamera = Camera.main;
            var tempData = _canvas.transform.localScale;
            float orignalScaleFactor = 1.7786459f;
            float deviceScaleFactor = (float)Screen.width / (float)Screen.height;
            float temp1 = tempData.x / orignalScaleFactor;
            tempData.x = temp1 * deviceScaleFactor;
            _rootObject.transform.localScale = tempData;
        }

        /// <summary>
        /// The lobby replaces all screens first. If the password was never changed, the
        /// change-password screen then opens on top of it, and the rooms are refreshed from the
        /// details just loaded.
        /// </summary>
        public void OnLoginSuccess()
        {
            SocketController.instance.Init();
            ToggleScreen(MainMenuScreens.Lobby, true, true);
            _userData.UpdateData(PlayerDataManager.GetPlayerGameDetails());
            if (!PlayerDataManager.GetPlayerGameDetails().IsPasswordChanged())
            {
                ToggleScreen(MainMenuScreens.ChangePassword, true);
            }
            UpdateRooms();
        }
        #endregion

        #region APPLICATION_CALLBACK

        /// <summary>
        /// Only on resume does it re-download room details and refresh the balance, with no
        /// callback; pausing does nothing.
        /// </summary>
        public void OnApplicationPause(bool pause)
        {
            if (!pause)
            {
                GameManager.instance.DownloadRoomDetails();
                PlayerDataManager.FetchUserBalance(null);
            }
        }

        /// <summary>
        /// Both a 2-second timer and the logout request can call CloseApplication. The app closes
        /// even if the logout reply is slow or never arrives, and the other path may call it again.
        /// </summary>
        public void OnClickOnCloseButton()
        {
            StartCoroutine(WaitAndCloseApplication());

            WebServices.instance.SendWebRequest(
                RequestParameters.PostRequest(WebRequestKey.Logout, "{}",
                (ResponseData responseData) => {
                    GameManager.instance.CloseApplication();
                })
            );
        }
        private IEnumerator WaitAndCloseApplication()
        {
            yield return new WaitForSeconds(2);
            GameManager.instance.CloseApplication();
        }

        #endregion

        #region NORMAL_CALLBACK
        /// <summary>
        /// Hides the loading screen, clears every admin flag, then enables the first tile whose
        /// GetGameType equals each active entry's subType and binds its click. Inactive or
        /// unmatched entries leave tiles off. Two active entries with the same subType call
        /// AssignClickListner on the same tile once each.
        /// </summary>
        public void OnRoomDetailsDownloaded(List<RoomData> roomData)
        {
            loadingScreen.SetActive(false);

            for (int i = 0; i < allRooms.Count; i++)
            {
                allRooms[i].SetAdminActiveStatus(false);
            }

            for (int i = 0; i < roomData.Count; i++)
            {
                RoomData roomInfo = roomData[i];
                if (roomInfo.IsRoomActive())
                {
                    var currentRoom = allRooms.Where(x => x.GetGameType() == roomInfo.subType).FirstOrDefault();

                    if (currentRoom != null)
                    {
                        currentRoom.SetAdminActiveStatus(true);
                        currentRoom.AssignClickListner(OnClickOnRoom, roomInfo);
                    }
                }
            }
        }

        public void OnClickOnRoom(RoomData roomData)
        {
            SoundManager.instance.ToggleAudio(true);

            // This gate runs before any GameManager state is touched; the popup's Ok button opens
            // the change-password screen.
            if (!PlayerDataManager.GetPlayerGameDetails().IsPasswordChanged())
            {
                ShowMessage("Please change your password first to continue", () => {
                    ToggleScreen(MainMenuScreens.ChangePassword, true);
                }, "Ok");
                return;
            }

            GameManager.instance.SetCurrentRoomData(roomData);
            PlayerDataManager.FetchUserBalance(null);
            // isGreenTable is cleared on every room click that passes the gate, through the data
            // just stored by SetCurrentRoomData.
            GameManager.instance.GetCurrentRoomData().isGreenTable = false;
            switch (roomData.subType)
            {
                case GameTypes.FunTargetTimer:
                    GameManager.instance.LoadScene(Scenes.FunTargetTimer);
                    break;
                case GameTypes.FunTarget:
                    GameManager.instance.LoadScene(Scenes.FunTarget);
                    break;
                case GameTypes.Ping_Pong:
                    GameManager.instance.LoadScene(Scenes.PingPong);
                    break;
                case GameTypes.Spin2WinProTimer:
                    GameManager.instance.LoadScene(Scenes.Spin2WinProTimer);
                    break;
                case GameTypes.AmericanRoulette:
                    GameManager.instance.LoadScene(Scenes.AmericanRoulette);
                    break;
                case GameTypes.AB_Spin:
                    GameManager.instance.LoadScene(Scenes.AB_Spin);
                    break;
                case GameTypes.RouletteTimer:
                    GameManager.instance.LoadScene(Scenes.RouletteTimer);
                    break;
                // Manual mode shares the RouletteTimer scene and differs only by the isManualMode
                // flag set first.
                case GameTypes.RouletteTimerManualMode:
                    GameManager.instance.GetCurrentRoomData().isManualMode = true;
                    GameManager.instance.LoadScene(Scenes.RouletteTimer);
                    break;
                case GameTypes.FunCasino:
                    GameManager.instance.LoadScene(Scenes.FunCasino);
                    break;
                case GameTypes.Win100:
                    GameManager.instance.LoadScene(Scenes.Win100);
                    break;
                case GameTypes.AndarBahar:
                    Debug.Log("Enter in andar bahar case ");
                    GameManager.instance.LoadScene(Scenes.AndarBahar);
                    break;
                case GameTypes.DragonVsTiger:
                    GameManager.instance.LoadScene(Scenes.DragonVsTiger);
                    break;
                case GameTypes.HorseGame:
                    GameManager.instance.LoadScene(Scenes.HorseGame);
                    break;
                case GameTypes.CarRaceGame:
                    GameManager.instance.LoadScene(Scenes.CarRaceGame);
                    break;
                case GameTypes.BullRace:
                    GameManager.instance.LoadScene(Scenes.BullRace);
                    break;
                case GameTypes.SuperOver:
                    GameManager.instance.LoadScene(Scenes.SuperOver);
                    break;
                // These three load by scene name through SceneManager directly instead of
                // GameManager.LoadScene.
                case GameTypes.Ludo:
                    SceneManager.LoadScene("Ludo");
                    break;
                case GameTypes.Rummy:
                    SceneManager.LoadScene("Rummy");
                    break;
                case GameTypes.TeenPatti:
                    SceneManager.LoadScene("GameScene");
                    break;
                // An unmapped sub type loads nothing; the log prints roomData.gameType, not the
                // subType the switch tested.
                default:
                    Debug.LogError("Unhandled request found = " + roomData.gameType.ToString());
                    break;
            }
        }

        /// <summary>
        /// Loads the same scene as the TeenPatti room case but skips the password gate and the room
        /// setup.
        /// </summary>
        public void OnClickOnTeenPatti()
        {
            SceneManager.LoadScene("GameScene");
        }
        #endregion

        #region COMMON_METHODS
        /// <summary>
        /// Entries before the match are hidden when isCloseOtherScreens is set, but the loop stops
        /// at the match, so later entries keep their state. For example, with [Login, Lobby,
        /// Message], ToggleScreen(Lobby, true, true) hides Login, shows Lobby and leaves Message
        /// alone. With no match and the flag set, every screen is hidden. AppDownload forwards
        /// parameters to DownloadApp even when it is being hidden.
        /// </summary>
        public void ToggleScreen(MainMenuScreens screenName, bool isShow, bool isCloseOtherScreens = false, object parameters = null)
        {
            for (int i = 0; i < screens.Count; i++)
            {
                if (screens[i].screenName == screenName)
                {
                    screens[i].screenObject.SetActive(isShow);

                    if (screenName == MainMenuScreens.AppDownload)
                    {
                        screens[i].screenObject.GetComponent<AppUpdateManager>().DownloadApp(parameters);
                    }

                    break;
                }

                if (isCloseOtherScreens)
                    screens[i].screenObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shows a single-button popup; if there is no Message entry or its object is null, nothing
        /// is shown and callBack never runs.
        /// </summary>
        public void ShowMessage(string message, Action callBack = null, string okButtonText = "Ok")
        {
            var screen = screens.Where(x => x.screenName == MainMenuScreens.Message).FirstOrDefault();
            if (screen != null && screen.screenObject != null)
            {
                screen.screenObject.SetActive(true);
                screen.screenObject.GetComponent<MessageScript>().ShowSingleButtonPopUp(message, callBack, okButtonText);
            }

        }

        /// <summary>
        /// Same lookup as the single-button version, but shows a Yes/No popup with a callback for
        /// each button.
        /// </summary>
        public void ShowMessage(string message, Action yesButton, Action noButton, string yesButtonText = "Yes", string noButtonText = "No")
        {
            var screen = screens.Where(x => x.screenName == MainMenuScreens.Message).FirstOrDefault();
            if (screen != null && screen.screenObject != null)
            {
                screen.screenObject.SetActive(true);
                screen.screenObject.GetComponent<MessageScript>().ShowDualButtonPopUp(message, yesButton, noButton, yesButtonText, noButtonText);
            }
        }

        /// <summary>
        /// Refreshes the rooms first. For a blocked account it shows a popup whose Ok calls
        /// CloseApplicationInLoop and returns true at once, without waiting for the click.
        /// </summary>
        public bool CheckIfUserAccountBlock()
        {
            UpdateRooms();
            if (PlayerDataManager.GetPlayerGameDetails().isAccountBlock)
            {
                ShowMessage("Your account is blocked by admin, please contact with admin to unlock your account", () =>
                {
                    GameManager.instance.CloseApplicationInLoop();
                });
                return true;
            }

            return false;
        }

        #endregion
    }
}
