/*
 * Keeps app-wide state for the client: the room list, the selected room, the server clock, the
 * draw-slot configuration and the one scene prefab spawned at a time. Start spawns the main menu
 * scene and fetches rooms and settings, and socket events later trigger the same fetches or a
 * balance refresh. Each fetch is a coroutine that posts through WebServices and, on a failed or
 * unsuccessful response, starts itself again after a delay that grows by 0.1 s up to about one
 * second. Results go to MainMenuController when it exists and otherwise to the in-game managers,
 * so the live screen decides how a change is handled.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TormeZo;
using UnityEngine;

namespace CasinoGames
{
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake to the newest instance, and other classes reach this manager through it.
        /// </summary>
        public static GameManager instance;
        public const string BETTING_BLOCK_TEXT = "You cannot submit bet please contact with admin";
        public const string ACCOUNT_BLOCK_TEXT = "Your account is blocked by admin, please contact with admin to unlock your account";

        [SerializeField]
        private List<RoomData> _roomData = new List<RoomData>();

        [SerializeField]
        private RoomData _currentRoomData = new RoomData();

        [SerializeField]
        private List<SceneData> _scenePrefabList;

        private GameObject _lastSpawnScene;

        public Scenes _currentScene;

        [SerializeField]
        private Camera _cam;

        [SerializeField]
        private GameObject timerPrefab;

        public bool isShowLoginScreenAtStartup = false;

        [SerializeField]
        private GameObject quizHistoryPerfab;

        public bool IsChangePassword;


        /// <summary>
        /// Holds the server clock from the last settings fetch, paired with _serverTimeStoreTime,
        /// the realtimeSinceStartup value at that moment. GetServerTime extrapolates from this
        /// pair.
        /// </summary>
        private DateTime _serverTime;

        private float _serverTimeStoreTime;

        private AdvanceDrawConfigTime _advanceDrawConfig;

        [SerializeField]
        private GameObject _assetBundleDownloader;

        public int RESOCKET_LOGIN_INTERVAL;

        [SerializeField]
        private List<SoundData> _sounds;

        [SerializeField]
        private AudioClip[] _numberSounds;

        private void Awake()
        {
            instance = this;
            // -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen from dimming or
            // sleeping.
            Screen.sleepTimeout = -1;
            GameConstants.currentPlatform = Application.platform;
        }

        /// <summary>
        /// Sound data is handed over before the first scene spawns, and the main menu is spawned
        /// before the room and settings requests go out.
        /// </summary>
        private void Start()
        {
            SoundManager.instance.SetSoundData(_sounds, _numberSounds);
            LoadScene(Scenes.MainMenu);
            DownloadRoomDetails();
            DownloadSettingsDetails();
            DownloadAssetBundleData();
        }

        private void DownloadAssetBundleData()
        {
            
        }

        public AdvanceDrawConfigTime GetAdvanceDrawConfig()
        {
            return _advanceDrawConfig;
        }

        /// <summary>
        /// Appends the bundle's scenes only when it holds more entries than the current list, and
        /// existing entries stay. Because LoadScene takes the first match for a scene name, an
        /// earlier prefab wins over a later duplicate.
        /// </summary>
        public void SetDownloadedAssetBundleData(List<SceneData> m_SceneData)
        {
            if(_scenePrefabList.Count < m_SceneData.Count)
            {
                _scenePrefabList.AddRange(m_SceneData);
            }
        }

        /// <summary>
        /// Expects a JSON array and reads the event name from its first element. "rooms" and
        /// "settings" trigger their fetch, while the user and block events refresh the balance and
        /// then let the main menu recheck whether the account is blocked. Any other name is
        /// ignored.
        /// </summary>
        public void OnGameSettingsChangedFromAdmin(string socketResponse)
        {
            string eventName = LitJson.JsonMapper.ToObject(socketResponse)[0]["event"].ToString();
            if (eventName == "rooms")
            {
                DownloadRoomDetails();
            }
            else if (eventName == "settings")
            {
                DownloadSettingsDetails();
            }
            else if(eventName == "user" || eventName == "distributorblockbet" || eventName=="subdistributorblockbet" || eventName == "agentblockbet")
            {
                PlayerDataManager.FetchUserBalance((double coins, bool isSuccess) =>
                {
                    if (MainMenuController.instance != null)
                    {
                        MainMenuController.instance.CheckIfUserAccountBlock();
                    }
                });
            }
        }
        public void ShowQuizHistory(Transform m_container, string m_roomId)
        {
            GameObject quizHistoryUi = Instantiate(quizHistoryPerfab, m_container);
            quizHistoryUi.GetComponent<QuizHistoryUiManager>().FetchQuizHistory(m_roomId);
        }

        public void OnLoginSuccess()
        {
            DownloadSettingsDetails();
        }

        /// <summary>
        /// Unlike the admin handler, the payload here is a single JSON object, and names are
        /// matched by lowercase substring in order. Anything containing "user" or "distributor"
        /// refreshes the balance first, so a name such as "userroom" never reaches the room branch.
        /// </summary>
        public void OnSocketValueChanged(string responseData)
        {
            string eventName = LitJson.JsonMapper.ToObject(responseData)["event"].ToString().ToLower();
            if(eventName.Contains("user") || eventName.Contains("distributor"))
            {
                PlayerDataManager.FetchUserBalance((double bala, bool isSuccess) =>
                {
                    if (MainMenuController.instance != null)
                    {
                        MainMenuController.instance.CheckIfUserAccountBlock();
                    }
                });
            }else if(eventName.Contains("room"))
            {
                DownloadRoomDetails();
            }else if(eventName.Contains("settings"))
            {
                DownloadSettingsDetails();
            }
        }

        public void DownloadSettingsDetails()
        {
            StartCoroutine(WaitAndDownloadSettings());
        }
        public void DownloadRoomDetails()
        {
            StartCoroutine(WaitAndDownloadRoomDetails());
        }

        /// <summary>
        /// Extrapolates from the last server timestamp using the local real-time clock. If the
        /// server reported T when realtimeSinceStartup was 50 and it is now 80, the result is T
        /// plus 30 seconds. Before the first settings response, both fields hold their default
        /// values.
        /// </summary>
        public DateTime GetServerTime()
        {
            float timeSpend = Time.realtimeSinceStartup - _serverTimeStoreTime;
            return _serverTime.AddSeconds(timeSpend);
        }

        /// <summary>
        /// waitingTime is raised before the request is sent, so the callback's retry uses the
        /// larger value. Delays therefore run 0, 0.1, 0.2 and so on, stop growing at about one
        /// second, and retries continue without limit.
        /// </summary>
        IEnumerator WaitAndDownloadSettings(float waitingTime = 0)
        {
            yield return new WaitForSeconds(waitingTime);
            if (waitingTime < 1)
            {
                waitingTime += 0.1f;
            }
            WebServices.instance.SendWebRequest(RequestParameters.PostRequest(WebRequestKey.GetSettings, "{}",  new Action<ResponseData>((ResponseData responseData) =>
            {
                string responseMessage;
                if (responseData.IsResponseFound(out responseMessage))
                {
                    JsonData receivedData = JsonMapper.ToObject(responseData.response);
                    if (receivedData["success"].ToString() == "1")
                    {
                        string latestAPKExeVersion = "";
                        string latestDownloadUrl = "";

                        // The server time is captured on each successful response, before the
                        // version and maintenance checks run.
                        _serverTime = DateTime.Parse(receivedData["dateTime"].ToString());
                        _serverTimeStoreTime = Time.realtimeSinceStartup;
                        latestAPKExeVersion = receivedData["data"]["roulleteExeVersion"].ToString();
                        latestDownloadUrl = receivedData["data"]["roulleteExe"].ToString();

                        // An outdated build opens the download screen with the new version and
                        // link, then returns, so the maintenance check is skipped for this
                        // response. This branch is only taken when the main menu is present.
                        if (!CommonUtility.IsAppUpToDate(latestAPKExeVersion) && MainMenuController.instance != null)
                        {
                            UpdateAppParameters appParams = new UpdateAppParameters(latestAPKExeVersion, latestDownloadUrl);
                            MainMenuController.instance.ToggleScreen(MainMenuScreens.AppDownload, true, false, appParams);
                            return;
                        }
                        // In the main menu, maintenance shows its message and closes the app once
                        // OK is pressed. In a game, it only sets the in-game settings fields.
                        if (receivedData["data"]["maintainance"].ToString() == "1")
                        {
                            if (MainMenuController.instance != null)
                            {
                                MainMenuController.instance.ShowMessage(receivedData["data"]["maintainanceMsg"].ToString(), () => { CloseApplicationInLoop(); }, "Ok");
                            }
                            else
                            {
                                if (InGameManager.instance != null)
                                {
                                    InGameManager.instance.settingsData.isAppUnderMaintenance = true;
                                    InGameManager.instance.settingsData.maintenanceModeDesc = receivedData["data"]["maintainanceMsg"].ToString();
                                }
                            }
                        }
                    }
                    else
                    {
                        StartCoroutine(WaitAndDownloadSettings(waitingTime));
                    }
                }
                else
                {
                    StartCoroutine(WaitAndDownloadSettings(waitingTime));
                }
            })));
            yield return new WaitForEndOfFrame();
        }

        public void CloseApplicationInLoop()
        {
            StartCoroutine(WaitAndCloseApplication());
        }

        /// <summary>
        /// Calls Application.Quit once per second, starting after the current frame ends, until the
        /// process exits.
        /// </summary>
        IEnumerator WaitAndCloseApplication()
        {
            yield return new WaitForEndOfFrame();
            while (true)
            {
                CloseApplication();
                yield return new WaitForSeconds(1);
            }
        }

        /// <summary>
        /// Uses the same growing-delay retry as the settings fetch. A failed response whose message
        /// contains "no record found" is treated as an empty room list rather than triggering a
        /// retry.
        /// </summary>
        IEnumerator WaitAndDownloadRoomDetails(float waitingTime = 0)
        {
            yield return new WaitForSeconds(waitingTime);
            if(waitingTime < 1)
            {
                waitingTime += 0.1f;
            }
            WebServices.instance.SendWebRequest(RequestParameters.PostRequest(WebRequestKey.GetRoomDetails,"{}", new Action<ResponseData>((ResponseData responseData) =>
            {
                 string responseMessage;
                 if (responseData.IsResponseFound(out responseMessage))
                 {
                    JsonData receivedData = JsonMapper.ToObject(responseData.response);
                     if (JsonUtility.IsSuccess(receivedData))
                        {
                            List<RoomData> newRoomInfo = JsonUtility.ParseIntoObject<List<RoomData>>(JsonUtility.ExtractData(receivedData).ToJson());
                        SetRoomData(newRoomInfo);
                        // The draw-slot configuration is rebuilt on each successful fetch from the
                        // top-level "startTime" and "slot" fields.
                        _advanceDrawConfig = new AdvanceDrawConfigTime();
                        _advanceDrawConfig.slotStartTime = DateTime.Parse(receivedData["startTime"].ToString());
                        _advanceDrawConfig.TIME_DIFFERENCE = int.Parse(receivedData["slot"].ToString());
                     }
                     else
                     {
                        if (JsonUtility.GetMessage(receivedData).ToLower().Contains("no record found"))
                        {
                            SetRoomData(new List<RoomData>());
                        }
                        else
                        {
                            StartCoroutine(WaitAndDownloadRoomDetails(waitingTime));
                        }                   
                     }
                 }
                 else
                 {
                     StartCoroutine(WaitAndDownloadRoomDetails(waitingTime));
                 }
             })));
            yield return new WaitForEndOfFrame();
        }
        public void SetCurrentRoomData(RoomData m_roomData)
        {
            _currentRoomData = m_roomData;
        }

        public RoomData GetCurrentRoomData()
        {
            return _currentRoomData;
        }
        /// <summary>
        /// Copies each room's gameType into subType, stores the list as given and notifies
        /// whichever controller is live. In a game, the current room must appear in the new list
        /// with IsRoomActive true, and its game type must be allowed by availableRoomIds, where -1
        /// allows every type. Otherwise a message sends the player back to the main menu, and a
        /// current room missing from the list counts as inactive.
        /// </summary>
        private void SetRoomData(List<RoomData> m_roomData)
        {
            if (m_roomData != null)
            {
                for (int i = 0; i < m_roomData.Count; i++)
                {
                    m_roomData[i].subType = m_roomData[i].gameType;
                }
            }
            _roomData = m_roomData;
            if (MainMenuController.instance != null)
            {
                MainMenuController.instance.OnRoomDetailsDownloaded(_roomData);
            }else if(InGameManager.instance != null)
            {
                bool isRoomActive = false;
                List<int> availableRoom = PlayerDataManager.GetPlayerGameDetails().availableRoomIds;
                bool isAll = availableRoom.Contains(-1);
                for (int i = 0; i < _roomData.Count; i++)
                {
                    if (_roomData[i].roulleteRoomId == GetCurrentRoomData().roulleteRoomId)
                    {
                        isRoomActive = _roomData[i].IsRoomActive();
                    }
                }
                if (isRoomActive && (!isAll && !availableRoom.Contains((int)GetCurrentRoomData().gameType)))
                {
                    isRoomActive = false;
                }
                if (!isRoomActive)
                {
                    InGameUiManager.instance.ShowMessage("This room does not exist", () => 
                    {
                        InGameManager.instance.LoadMainMenu();
                    }, "Ok");
                }
            }
        }

        public List<RoomData> GetDownloadedRooms()
        {
            return _roomData;
        }

        /// <summary>
        /// The two roulette-type scenes tell the sound manager to skip its one-time audio. The
        /// previous scene object is destroyed only when a prefab for the new scene exists; an
        /// unknown scene logs an error and leaves both the spawned scene and _currentScene
        /// unchanged.
        /// </summary>
        public void LoadScene(Scenes sceneName)
        {
            if(sceneName == Scenes.AmericanRoulette || sceneName == Scenes.FunTarget)
            {
                SoundManager.instance.AvoidOnceAudio();
            }
            
            SceneData sceneToSpawn = _scenePrefabList.Where(x => x.sceneName == sceneName).FirstOrDefault();
            if(sceneToSpawn != null)
            {
                if(_lastSpawnScene != null)
                Destroy(_lastSpawnScene);
                AdjustCameraAccordingToScene(sceneName);
                _lastSpawnScene = Instantiate(sceneToSpawn.scenePrefab, Vector3.zero, Quaternion.identity);
                _currentScene = sceneName;
            }
            else
            {
                Debug.LogError("Null Reference exception found");
            }
        }

        /// <summary>
        /// Every scene gets a perspective camera, because the scene argument does not affect the
        /// result.
        /// </summary>
        private void AdjustCameraAccordingToScene(Scenes sceneName)
        {
            if(_cam != null)
            {
                _cam.orthographic = false;
            }
        }

        public Scenes GetCurrentScene()
        {
            return _currentScene;
        }

        /// <summary>
        /// True only while the Spin2WinProTimer scene is current.
        /// </summary>
        public bool IsRotateFirst()
        {
            return GetCurrentScene() == Scenes.Spin2WinProTimer;
        }

        public void CloseApplication()
        {
            Application.Quit();
        }

        /// <summary>
        /// Spawns a new timer at the world origin on each call and returns its TimerScript. The
        /// result is null if the prefab lacks that component, and the caller owns the spawned
        /// object.
        /// </summary>
        public TimerScript SpawnTimer()
        {
            GameObject obj = Instantiate(timerPrefab,Vector3.zero,Quaternion.identity);
            TimerScript timer = obj.GetComponent<TimerScript>();
            return timer;
        }

        /// <summary>
        /// Pairs a scene name with the prefab that LoadScene instantiates for it.
        /// </summary>
        [Serializable]
        public class SceneData
        {
            public Scenes sceneName;
            public GameObject scenePrefab;

            public SceneData(GameObject gm, Scenes sc)
            {
                sceneName = sc;
                scenePrefab = gm;
            }
        }
    }
}
