/*
 * Keeps one scene-wide manager that loads saved player, settings and progress data from
 * PlayerPrefs, sizes the camera to the screen and swaps whole game screens by instantiating
 * prefabs. Start runs in a fixed order: capture the camera size, adjust it, restore or create
 * saved data in Initialise, then load the main menu prefab. Other classes reach it through the
 * static instance and read or replace the personal details, settings, progress, room and login
 * data it holds. Each setter also writes its value to PlayerPrefs, and OnApplicationQuit flushes
 * all of them. The remaining classes are serializable holders for settings, progress, club, level
 * and daily reward data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
using LitJson;
using System.Text.RegularExpressions;


namespace TeenPatti

{

    public class GlobalGameManager : MonoBehaviour
    {


        /// <summary>
        /// Overwritten in Start with four characters cut from a fixed server address, so an
        /// inspector value does not last past Start.
        /// </summary>
        [SerializeField]
        private string GAME_PORT = "";

        [SerializeField]
        private LoginType loginType;


        [SerializeField]
        private PlayerPersonalDetails playerPersonalDetails = new PlayerPersonalDetails();


        [SerializeField]
        private SettingsData settingsData = new SettingsData();

        [SerializeField]
        private PlayerProgressData playerProgressData = new PlayerProgressData();




        #region private paramenters

        [SerializeField]
        private string whatsappNumber;
        public string WhatsAppNumber
        {
            get { return whatsappNumber; }
        }

        [SerializeField]
        private string supportEmailID;
        public string SupportEmailID
        {
            get { return supportEmailID; }
        }

        #endregion



        /// <summary>
        /// Assigned in Awake; if two managers exist, the one whose Awake runs last is the one other
        /// classes reach.
        /// </summary>
        public static GlobalGameManager instance;



        /// <summary>
        /// Indexed by the integer value of GameScenes in LoadScene, so the array order must follow
        /// the enum order and cover every scene that is loaded.
        /// </summary>
        public GameObject[] gameScensPrefabs;
        public Sprite[] tableSprites;


        /// <summary>
        /// Set by CalculateCameraAdjustAmount to 1.44 times the screen's shortfall from a 1.5
        /// height-to-width ratio; it is negative on screens taller than that ratio.
        /// </summary>
        public float cameraPosAdjustAmount;


        public int lastRoomIndex = 0;


        /// <summary>
        /// The live screen instance; LoadScene schedules it for destruction before replacing it.
        /// </summary>
        private GameObject previousScene;


        [SerializeField]
        private GameScenes currentScene;


        public static bool isFirstTimeLoading = true;
        public static bool IsRoomJoiner = false;
        public static float INITITAL_CAM_SIZE = 7f;
        public static int USER_ID = 0;

        [SerializeField]
        private GameMode gameMode;

        /// <summary>
        /// Set from outside through TogglePreviousMatchStatus; MainMenuSocketController clears it
        /// on start and when a reconnect reply is not a success.
        /// </summary>
        private bool isPreviousMatchAvailable = false;


        /// <summary>
        /// Loaded before the first frame update
        /// </summary>
        void Awake()
        {


            instance = this;

            // Clears the saved settings on launch unless the player chose to stay logged in.
            // Initialise then takes its default branch unless the Settings key is written again between Awake and Start.
            if (!GetStayLoggedIn())
                PlayerPrefs.DeleteKey(PrefsKey.Settings.ToString());
        }


        void Start()
        {

            LoadCountryCode();

            Input.multiTouchEnabled = false;
            // Substring keeps the four characters just before the address's last character, which
            // are the port digits ahead of the trailing slash.
            GAME_PORT = "https://game-server.example:3014/".Substring("https://game-server.example:3014/".Length - 5, 4); // For live server

            // Read before CalculateCameraAdjustAmount changes the camera, so this static keeps the
            // size set in the scene, not the adjusted one.
            INITITAL_CAM_SIZE = Camera.main.orthographicSize;

            Screen.fullScreen = true;


            CalculateCameraAdjustAmount();

            isFirstTimeLoading = true;


            Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;


            // Runs before the main menu is instantiated, so the menu finds personal details and
            // settings already restored.
            Initialise();


            LoadScene(GameScenes.MainMenu);

            isPlayingTeenPatti = true;              // Make default to teenpatti.... 

        }



        public void Initialise()
        {

            // Sized to the SettingsType count; in the restore branch this array is replaced by
            // whatever length the saved JSON holds.
            settingsData.settings = new bool[System.Enum.GetNames(typeof(SettingsType)).Length];


            // The saved settings and the stay-logged-in flag are both required; if either is
            // missing, the method falls through to guest defaults.
            if (PlayerPrefsData.HasKey(PrefsKey.Settings) && GetStayLoggedIn())
            {
                settingsData = JsonUtility.FromJson<SettingsData>(PlayerPrefsData.GetString(PrefsKey.Settings, ""));
                playerPersonalDetails = JsonUtility.FromJson<PlayerPersonalDetails>(PlayerPrefsData.GetString(PrefsKey.PersonalDetails, ""));
            }
            else
            {

                 playerPersonalDetails.userName = "Guest";


                for (int i = 0; i < settingsData.settings.Length; i++)
                {
                    settingsData.settings[i] = true;
                }

                // Each point string is reset to "000"; the array length comes from
                // PlayerPersonalDetails itself.
                for (int i = 0; i < playerPersonalDetails.gamePoints.Length; i++)
                {
                    playerPersonalDetails.gamePoints[i] = "000";
                }

                // The defaults are written and flushed at once, so the next launch finds the
                // Settings key.
                PlayerPrefsData.SaveData(PrefsKey.PersonalDetails, JsonUtility.ToJson(playerPersonalDetails));
                PlayerPrefsData.SaveData(PrefsKey.Settings, JsonUtility.ToJson(settingsData));
                PlayerPrefsData.SaveAll();

            }

            // int.Parse throws if the stored user id is null or not a whole number, which ends
            // Initialise and, when called from Start, skips loading the main menu.
            USER_ID = int.Parse(PlayerDataManager.GetPlayerGameDetails().userId);

        }

        public void LoadCountryCode()
        {
        }

        /// <summary>
        /// Will Calculate Camera Adjustment amount according to screen size
        /// </summary>
        void CalculateCameraAdjustAmount()
        {
            float minMumCameraHeightForMobile = 1.5f;                   // this is our baseline camera height... (this is the minmum screen height on which our game is optimised) 
            float cameraSizeIncreaseRatio = 2.97f;                       // this is an experimental number ... ratio = (currentIncreaseHeight )/(currentHeightRattio) -- same goes for next number
            float cameraPositionIncreaseRatio = 1.44f;

            // Example: a screen 1080 high and 1920 wide gives a ratio of 0.5625, so heightRatio is
            // 0.9375, the camera size grows by 2.97 × 0.9375 ≈ 2.78 and cameraPosAdjustAmount is
            // 1.35. A ratio above 1.5 makes both values negative and shrinks the camera. The float
            // cast keeps the division from truncating to an integer.
            float heightRatio = minMumCameraHeightForMobile - Screen.height / (float)Screen.width;
            float cameraSizeIncreaseAmount = cameraSizeIncreaseRatio * heightRatio;

            cameraPosAdjustAmount = cameraPositionIncreaseRatio * heightRatio;


            Camera.main.orthographicSize += cameraSizeIncreaseAmount;
        }

        public void LoadScene(GameScenes gameScene)
        {


            // Nothing is destroyed on the first call; after that, the outgoing screen stays alive
            // for one more second alongside the new one.
            if (previousScene != null)
            {
                WaitAndDestroyOldScreen(previousScene);
            }



            // The cast enum value picks the prefab; a value past the end of the array throws
            // IndexOutOfRangeException before previousScene and currentScene are updated.
            previousScene = Instantiate(gameScensPrefabs[(int)gameScene], Vector3.zero, Quaternion.identity);

            currentScene = gameScene;
        }

        void WaitAndDestroyOldScreen(GameObject gm)
        {
            if (gm != null)
            {
                // Destroyed after a one-second delay; the cleanup coroutine waits two seconds, so
                // the old screen is already gone when unused assets are unloaded.
                Destroy(gm, 1);
            }
            else
            {
                Debug.LogError("Null reference exception found gm is null in GlobalGameManager.WaitAndDestroyOldScreen ");
            }
            StartCoroutine(CollectGarbages());
        }

        /// <summary>
        /// Two seconds apart, it unloads assets no longer referenced and then forces a managed
        /// garbage collection. Each screen change starts its own run, so rapid changes overlap.
        /// </summary>
        IEnumerator CollectGarbages()
        {
            yield return new WaitForSeconds(2);
            Resources.UnloadUnusedAssets();
            yield return new WaitForSeconds(2);
            System.GC.Collect();
        }

        void OnApplicationQuit()
        {
            SaveAllData();
        }


        public void SetStayLoggedIn(bool isStay)
        {

            // Stored as 1 or 0 because PlayerPrefs has no bool type.
            PlayerPrefsData.SaveData(PrefsKey.StayLoggedIn, isStay ? 1 : 0);
        }

        public bool GetStayLoggedIn()
        {
            // A missing key means false; otherwise only a stored 1 counts as true.
            if (!PlayerPrefsData.HasKey(PrefsKey.StayLoggedIn))
            {
                return false;
            }
            else
            {
                return PlayerPrefsData.GetInt(PrefsKey.StayLoggedIn, 0) == 1;
            }
        }




        #region Storing all data





        private void SaveAllData()
        {

            SetPlayerPersonalDetails(playerPersonalDetails);
            // SetSettingsData may swap in an all-false array, if the cached one is too short,
            // before saving.
            SetSettingsData(settingsData);
            SetPlayerProgressData(playerProgressData);


            PlayerPrefsData.SaveAll();
        }







        public GameScenes GetSceneName()
        {
            return currentScene;
        }

        public GameMode GetGameMode()
        {
            return gameMode;
        }

        public void SetGameMode(GameMode gameModeToBeAssign)
        {
            gameMode = gameModeToBeAssign;
        }



        public string privateRoomCode = "";

        public string InviteTableId = "";
        public List<string> ListOfCountryCode = new List<string>();
        public List<string> ListOfCountry = new List<string>();

        public List<string> DummyListOfCountry= new List<string>();


        [SerializeField]
        private RoomDataTeenPatti currentTeenPattiRoomDetails;

        public AllClubData allClubData = new AllClubData();

        public Sprite defaultUserProfileSprite;
        public Texture2D defaultUserProfileTexture;


        public static Texture2D playerProfileImage = null;

        public bool isShowGameModeScreen = false;
        public bool isSwitchingTable = false;
        public bool isPlayingTeenPatti;

        public bool isPlayingVIP = false;

        public bool isCardExchange = false;
        public bool IsJoinInviteRoom = false;

        public TextAsset countryCodeFile;


        public double minmumRoomBalance = 200;

        public bool isFreeMode;
        public bool isUpdateLater;
        public bool IsRateAskOnce;
        public bool isReconnecting = true;
        public int lastLevelNumber;


        public string LeavingTableId = "";


        public void SetTeenPattiRoomData(RoomDataTeenPatti room)
        {
            currentTeenPattiRoomDetails = room;

        }

        public RoomDataTeenPatti GetTeenPattiRoomDetails()
        {
            return currentTeenPattiRoomDetails;
        }








        public PlayerPersonalDetails GetPlayerPersonalDetails()
        {
            return playerPersonalDetails;
        }

        public void SetPlayerPersonalDetails(PlayerPersonalDetails playerDetails)
        {
            playerPersonalDetails = playerDetails;
            PlayerPrefsData.SaveData(PrefsKey.PersonalDetails, JsonUtility.ToJson(playerPersonalDetails));
        }





        #region Player Progress


        public PlayerProgressData GetPlayerPrgressData()
        {
            return playerProgressData;
        }

        public void SetPlayerProgressData(PlayerProgressData datToAssign, bool isReflectToServer = false)
        {
            playerProgressData = datToAssign;
            // Serialized with JsonUtility here, while PlayerPrefsData.GetPlayerProgressData reads
            // it back with LitJson by the field names totalMatches and winMatches.
            PlayerPrefsData.SaveData(PrefsKey.PlayerProgressData, JsonUtility.ToJson(datToAssign));
            if (isReflectToServer)
            {
                SetPlayerProgressRequestData obj = new SetPlayerProgressRequestData();
                obj.userId = USER_ID.ToString();
                obj.playerProgress = JsonMapper.ToJson(playerProgressData);
            }
        }



        #endregion




        public SettingsData GetSettingsData()
        {
            return settingsData;
        }

        public void SetSettingsData(SettingsData settings)
        {
            //Storing value according to current keys... 

            int key_Length = System.Enum.GetNames(typeof(SettingsType)).Length;

            // Example: with four SettingsType values, a saved array of three entries is replaced
            // by four false entries, dropping the saved ones; a longer array is kept as it is.
            if (settings.settings == null || settings.settings.Length < key_Length)
            {
                Debug.LogError("Null Reference exception storing null value... settingsLength" + (settings.settings == null ? 0 : settings.settings.Length)+"    "+key_Length);
                settings.settings = new bool[key_Length];
            }

            settingsData = settings;
            PlayerPrefsData.SaveData(PrefsKey.Settings, JsonUtility.ToJson(settingsData));

        }

        public void LogOut()
        {
            Debug.Log("Enter in logout method");
            // Zero in the UserId key and in USER_ID marks that no user is signed in; the stored
            // login type is left unchanged.
            PlayerPrefsData.SaveData(PrefsKey.UserId, 0);
            playerPersonalDetails.password = string.Empty;
            playerPersonalDetails.emailId = string.Empty;
            playerPersonalDetails.mobileNo = string.Empty;
            playerPersonalDetails.password = string.Empty;
            playerPersonalDetails.userName = "Guest";

            playerPersonalDetails.IsOtpVerified = false;
            USER_ID = 0;

            for (int i = 0; i < playerPersonalDetails.gamePoints.Length; i++)
            {
                playerPersonalDetails.gamePoints[i] = "000";
            }
            // Progress is saved unchanged; personal details are saved with the cleared fields.
            SetPlayerProgressData(playerProgressData);
            SetPlayerPersonalDetails(playerPersonalDetails);
            // The profile image falls back to the default texture, and the menu, when loaded,
            // redraws with it.
            playerProfileImage = defaultUserProfileTexture;
            if (MainMenuController.instance != null)
            {
                MainMenuController.instance.UpdateUserProfile();
            }

        }


        public bool ValidateLoginType()
        {
            if (GetLoginType() == LoginType.Guest)
            {
                // Returns true at once while the popup stays open; choosing Link logs out and
                // Cancel does nothing. MainMenuController.instance must exist.
                MainMenuController.instance.ShowMessage("You are using Guest account. Please link your account with Facebook.",()=> { LogOut(); }, () => {  }, "Link", "Cancel");
                return true;
            }
            return false;
        }





        public void TogglePreviousMatchStatus(bool isMatchAvailable)
        {
            isPreviousMatchAvailable = isMatchAvailable;
        }


        public bool IsPreviousTableAvailable()
        {
            return isPreviousMatchAvailable;

        }




        public string GetServerPort()
        {


            return GAME_PORT;
        }


        public string GetDeviceId()
        {
            // Keeps only letters, digits, dots and underscores from the platform device id.
            return Regex.Replace(SystemInfo.deviceUniqueIdentifier, @"[^0-9a-zA-Z\._]", "");
        }




        public void SetLoginType(LoginType type)
        {
            loginType = type;
            PlayerPrefsData.SaveData(PrefsKey.LoginType, (int)type);
        }

        public LoginType GetLoginType()
        {
            // Always reread from PlayerPrefs, overwriting the inspector field; a missing key
            // yields the enum value 0.
            loginType = (LoginType)PlayerPrefsData.GetInt(PrefsKey.LoginType, 0);
            return loginType;
        }


        #endregion


        #region  Switch Table


        public void SwitchTableLoadScene()
        {

            // Reloads the gameplay scene even when it is already current. The old table instance
            // is destroyed a second later; the new table joins as a fresh one.
            isSwitchingTable = false;
            LoadScene(GameScenes.GamePlayTeenPatti);

            Debug.Log(" Switched Scene ....... ");


        }




        #endregion
    }




    /// <summary>
    /// One flag per SettingsType, indexed by the enum value; Initialise sets every flag to true by
    /// default.
    /// </summary>
    [System.Serializable]
    public class SettingsData
    {
        public bool[] settings;

    }


    /// <summary>
    /// Two arrays indexed by GameType value, built to that enum's length by
    /// PlayerPrefsData.GetPlayerProgressData.
    /// </summary>
    [System.Serializable]
    public class PlayerProgressData
    {
        public int[] winMatches;
        public int[] totalMatches;
    }






    /// <summary>
    /// All club data
    /// </summary>
    /// 

    [System.Serializable]
    public class Datum
    {

        /// <summary>
        /// Unity's serializer and JsonUtility handle public fields only, so of these members only
        /// clubId and clubName are written or shown in the inspector.
        /// </summary>
        public int ownerId { get; set; }
        public int clubId;
        public string clubName;
        public int clubPercent { get; set; }
        public int clubAmount { get; set; }
        public int withdrawBalance { get; set; }
        public int adminAmount { get; set; }
        public string status { get; set; }
        public DateTime created { get; set; }
        public DateTime modified { get; set; }
    }

    [System.Serializable]
    public class AllClubData
    {

        public List<Datum> data;
        public bool status { get; set; }
        public string success { get; set; }
    }









    /// <summary>
    /// All level Data
    /// </summary>

    [System.Serializable]
    public class Level
    {

        public int palyerLevelId;
        public int playerLevel;
        /// <summary>
        /// As with club data, only the plain fields here are handled by Unity's serializer and
        /// JsonUtility; the get/set properties are skipped.
        /// </summary>
        public int playPoint { get; set; }
        public int winPoint { get; set; }
        public int gamePoint;
        public int chipsReward;
        public int avgGame { get; set; }
        public int avgHours { get; set; }
        public int status { get; set; }
        public DateTime created { get; set; }
        public DateTime modified { get; set; }
    }

    [System.Serializable]
    public class AllLevelsData
    {

        public List<Level> data;
        public bool status { get; set; }
        public string message { get; set; }
    }








    /// <summary>
    /// Daily Reward
    /// </summary>

    [System.Serializable]
    public class RewardData
    {
        public int rewardId { get; set; }
        public string title { get; set; }
        public int coins { get; set; }
        public int status { get; set; }
        public int day { get; set; }
        public DateTime created { get; set; }
        public DateTime modified { get; set; }
        public string isClaimed { get; set; }
    }

    [System.Serializable]
    public class DailyReward
    {

        public RewardData data;
        public bool status { get; set; }
        public string message { get; set; }
    }





}
