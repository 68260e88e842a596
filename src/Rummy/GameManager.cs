/*
 * Central singleton for the rummy client: on startup it keeps the screen awake, switches the
 * stored music setting off, loads saved card groupings from PlayerPrefs and opens the main menu.
 * During play it holds the list of running tables, each a GameData, and the other methods here
 * read that list. Adding a table skips duplicate socket table ids, posts the list to the server
 * and prunes card groupings of tables no longer running. Switching tables shows one table by
 * raising its canvas sorting order. Room details are fetched from the web service once and cached
 * until a refetch is asked for, and the serializable types below carry this state to PlayerPrefs
 * and the server.
 */
using LitJson;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Rummy {
    public class GameManager : MonoBehaviour
    {
        public LastRoomDetils LastRoomId;
        [SerializeField]
        private GameObject calenderPrefab;
        /// <summary>
        /// Set in Awake, so other components must not read it before this object has awoken; a
        /// later GameManager overwrites it.
        /// </summary>
        public static GameManager instance;
        public static bool IsGamePlayed;
        public static double balanceOnResultScreen;
        [SerializeField]
        private List<GameData> runningGamesList = new List<GameData>();
        [SerializeField]
        private List<CardGroupingData> cardGroupingData = new List<CardGroupingData>();         
        public static long currentOnlinePlayers;

        public bool IsFirstTimeLoadingMainMenu = true;

        public bool Is_Promotion_Showed = false;

        /// <summary>
        /// Cached room list from DownloadRoomsDetails; null until the first successful fetch.
        /// </summary>
        private List<RoomData> _roomsList;
        private DefaultScreenData _defaultScreenData = new DefaultScreenData();        

        /// <summary>
        /// Indexed by the stored TableSpriteIndex pref, so a saved index outside 0..Length-1 makes
        /// GetCurrentTableSprite throw.
        /// </summary>
        public Sprite[] tableSprites;



        private void Awake()
        {
            instance = this;
            // Keeps the device from dimming or locking while tables are open.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            GameConstants.ResolutionDetails.LoadScreenFactors(new Vector2(Screen.width, Screen.height));
            // Rewrites any stored settings with music forced off, so each launch starts with music
            // disabled whatever the player saved earlier.
            if (PlayerPrefs.HasKey(PrefsKeys.Settings.ToString()))
            {
                SettingsData m_setting = JsonUtility.ParseIntoObject<SettingsData>(PlayerPrefs.GetString(PrefsKeys.Settings.ToString()));
                if (m_setting != null)
                {
                    m_setting.music = false;
                }
                PlayerPrefs.SetString(PrefsKeys.Settings.ToString(), JsonUtility.ParseIntoString(m_setting));
            }
        }

        private void Start ()
        {
            GameConstants.LAT_LONG_LOCATION = "18.5204,73.8567";

            SceneManager.instance.LoadScene(Scenes.MainMenu);

            // A missing key and an empty stored string both give an empty list rather than null.
            if (!PlayerPrefs.HasKey(PrefsKeys.CardGroupingData.ToString()))
            {
                cardGroupingData = new List<CardGroupingData>();
            }
            else
            {
                string dataString = PlayerPrefs.GetString(PrefsKeys.CardGroupingData.ToString());
                if (!string.IsNullOrEmpty(dataString))
                {
                    cardGroupingData = JsonConvert.DeserializeObject<List<CardGroupingData>>(dataString);
                }
                else
                {
                    cardGroupingData = new List<CardGroupingData>();
                }
            }

            StartCoroutine(WaitAndChangeOrientation());
        }

        /// <summary>
        /// Polls the accelerometer once a second, after a one-second start delay, with no exit.
        /// When acceleration.y exceeds 0.3 the landscape side flips: LandscapeLeft becomes
        /// LandscapeRight, and any other orientation becomes LandscapeLeft. The flip repeats every
        /// second while the device stays tilted that way.
        /// </summary>
        IEnumerator WaitAndChangeOrientation()
        {
            yield return new WaitForSeconds(1);

            while (true)
            {
                if (Input.acceleration.y > 0.3f)
                {
                    if (Screen.orientation == ScreenOrientation.LandscapeLeft)
                    {
                        Screen.orientation = ScreenOrientation.LandscapeRight;
                    }
                    else
                    {
                        Screen.orientation = ScreenOrientation.LandscapeLeft;
                    }
                }
                yield return new WaitForSeconds(1);                                
            }
        }        

        /// <summary>
        /// Parses a socket event and refetches the user's details only when its eventType contains
        /// user, compared in lower case, so User or USER also match.
        /// </summary>
        public void OnAdminValuesChanged(string socketResponse)
        {
            var jsonObj = JsonUtility.ParseIntoJsonObject(socketResponse);
            
            
            if (jsonObj["eventType"].ToString().ToLower().Contains("user"))
            {
                PlayerDataManager.FetchRummyUserDetails(null);
            }
        }

        /// <summary>
        /// fetches the user balance again after a short delay
        /// </summary>
        public void FetchUserBalanceToCheckWinOrRefundAmount()
        {
            StartCoroutine(WaitAndFetchUserBalance());
        }

        /// <summary>
        /// Waits two seconds, then refetches with a null callback, so nothing here acts on the
        /// result.
        /// </summary>
        private IEnumerator WaitAndFetchUserBalance()
        {
            yield return new WaitForSeconds(2);

            PlayerDataManager.FetchRummyUserDetails(null);
        }

        public DefaultScreenData GetDefaultScreenData()
        {
            return _defaultScreenData;
        }



        /// <summary>
        /// True as soon as any running table has a live in-game manager; a null or empty list gives
        /// false.
        /// </summary>
        public bool IsInGameSceneOpen()
        {
            if (runningGamesList != null && runningGamesList.Count > 0)
            {
                for (int i = 0; i < runningGamesList.Count; i++)
                {
                    if(runningGamesList[i] != null && runningGamesList[i].gameInstances != null && runningGamesList[i].gameInstances.InGame.inGameManager != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Stored in PlayerPrefs, so the chosen table background persists across launches; the
        /// index is not range-checked here.
        /// </summary>
        public void SetCurrentTableSpriteIndex(int index)
        {
            PlayerPrefsData.SaveData(PrefsKey.TableSpriteIndex, index);
        }
        public Sprite GetCurrentTableSprite()
        {
            return tableSprites[PlayerPrefsData.GetInt(PrefsKey.TableSpriteIndex, 0)];
        }

        public int GetCurrentTableSpriteIndex()
        {
            return PlayerPrefsData.GetInt(PrefsKey.TableSpriteIndex, 0);
        }

        /// <summary>
        /// Call when server connection is closed or due to some anomaly
        /// </summary>
        public void CloseAllRunningTables()
        {
            // Asks each table that still has an in-game manager to destroy its scene and skips the
            // rest; the list itself is not cleared here.
            if (runningGamesList != null && runningGamesList.Count > 0)
            {
                for (int i = 0; i < runningGamesList.Count; i++)
                {
                    if (runningGamesList[i] != null && runningGamesList[i].gameInstances != null && runningGamesList[i].gameInstances.InGame.inGameManager != null)
                    {
                        runningGamesList[i].gameInstances.InGame.inGameManager.DestroyScene();
                    }
                }
            }
        }

        /// <summary>
        /// Collects the non-empty socket table ids in list order and returns an empty list, never
        /// null.
        /// </summary>
        public List<string> GetListOfRunningGamesId()
        {
            List<string> gameIdsList = new List<string>();
            if (runningGamesList != null)
            {
                for (int i = 0; i < runningGamesList.Count; i++)
                {
                    if (runningGamesList[i] != null && !string.IsNullOrEmpty(runningGamesList[i]._socketTableId))
                    {
                        gameIdsList.Add(runningGamesList[i]._socketTableId);
                    }
                }
            }
            return gameIdsList;
        }

        public void SaveRunningTableDetails()
        {
            // Wraps a copy of the running list in UserGameDetails and posts it with a null
            // callback, so the result of the post is ignored.
            string m_jsonData = JsonUtility.ParseIntoString(new UserDataRequest<UserGameDetails>(new UserGameDetails(runningGamesList)));
            WebServicesUtility.Send_Post_Request(m_jsonData, WebRequestKey.SetPlayerProgressData, (Action<ResponseData>)null);
        }

        /// <summary>
        /// to remove cards record of games which are not running
        /// </summary>
        public void UpdateCardGroupingRecords()
        {
            // Drops grouping records whose tableID matches no running table. After RemoveAt the
            // index steps back so the element that slid into that slot is checked too: with
            // records A, B, C and A stale, removing A at index 0 moves B to 0, and index -1 then
            // ++ revisits 0. The list is saved to PlayerPrefs even when nothing was removed.
            for (int index = 0; index < cardGroupingData.Count; index++)
            {
                bool isGamesFound = false;
                for (int j = 0; j < runningGamesList.Count; j++)
                {
                    if(cardGroupingData[index].tableID == runningGamesList[j].GetSocketTableId())
                    {
                        isGamesFound = true;
                        break;
                    }
                }

                if(!isGamesFound)
                {
                    cardGroupingData.RemoveAt(index);
                    index -= 1;
                }
            }

            PlayerPrefs.SetString(PrefsKeys.CardGroupingData.ToString(), JsonUtility.ParseIntoString(cardGroupingData));
        }

        public List<CardGroupingData.CardGroup> GetCardGroupingData(string tableId)
        {
            // Returns the first record for the table, or null when there is none, so callers must
            // handle null.
            CardGroupingData cardGroup =  cardGroupingData.Where(x => x.tableID == tableId).FirstOrDefault();

            if(cardGroup != null)
            {
                return cardGroup.cardGroup;
            }
            return null;
        }

        /// <summary>
        /// Replaces the groups of an existing record in place or appends a new record, then saves
        /// the whole list.
        /// </summary>
        public void StoreCardGroupingData(List<Card> cards, string tableId)
        {
            CardGroupingData cardGroup = cardGroupingData.Where(x => x.tableID == tableId).FirstOrDefault();
            
            if(cardGroup != null)
            {
                cardGroup.SetCardGroupData(cards);
            }
            else
            {
                cardGroupingData.Add(new CardGroupingData(tableId, cards));
            }

            PlayerPrefs.SetString(PrefsKeys.CardGroupingData.ToString(), JsonUtility.ParseIntoString(cardGroupingData));
        }

        /// <summary>
        /// to check tables before we adding otherwise in case of reconnection data will be doubled
        /// </summary>
        /// <param name="gameData"></param>
        public void AddGame(ref GameData gameData)
        {
            // Returns early on a matching socket id, so neither the server save nor the grouping
            // cleanup runs for a duplicate. Ids are compared by string equality, so two tables
            // that both have a null id count as the same table.
            for (int i = 0; i < runningGamesList.Count; i++)
            {
                if (runningGamesList[i].GetSocketTableId() == gameData.GetSocketTableId())
                {
                    return;
                }
            }
            runningGamesList.Add(gameData);

            SaveRunningTableDetails();

            UpdateCardGroupingRecords();
        }

        /// <summary>
        /// Removes by reference and leaves grouping records alone; isWrite decides whether the
        /// server copy is updated.
        /// </summary>
        public void RemoveGame(ref GameData gameData, bool isWrite)
        {
            runningGamesList.Remove(gameData);

            if (isWrite)
            {
                SaveRunningTableDetails();
            }
        }

        /// <summary>
        /// to check if table is present then only show
        /// </summary>
        /// <param name="socketTableId"></param>
        /// <returns></returns>
        public bool SwitchTable(string socketTableId)
        {            
            bool isTableFound = false;

            // Every table is reassigned: sorting order 1 and visible for the match, 0 and hidden
            // for all others, so only the match draws on top. If no id matches, every table ends
            // hidden and false is returned.
            for (int i = 0; i < runningGamesList.Count; i++)
            {
                if (runningGamesList[i].GetSocketTableId() == socketTableId)
                {
                    runningGamesList[i].isTableVisible = true;
                    runningGamesList[i].canvas.sortingOrder = 1;
                    isTableFound = true;
                }
                else
                {
                    runningGamesList[i].isTableVisible = false;
                    runningGamesList[i].canvas.sortingOrder = 0;
                }
            }
            return isTableFound;
        }
        /// <summary>
        /// Puts every table back to sorting order 0 and marks it hidden. StartNewGame calls this
        /// before spawning a new table.
        /// </summary>
        public void HideAllGames()
        {
            for (int i = 0; i < runningGamesList.Count; i++)
            {
                runningGamesList[i].isTableVisible = false;
                runningGamesList[i].canvas.sortingOrder = 0;
            }
        }

        /// <summary>
        /// Brings the last list entry, the most recently added table, to the front. With no tables
        /// nothing changes and false is returned.
        /// </summary>
        public bool SwitchToOtherTable()
        {
            if (runningGamesList.Count > 0)
            {
                SwitchTable(runningGamesList[runningGamesList.Count - 1].GetSocketTableId());
                return true;
            }
            return false;
        }

        /// <summary>
        /// A table counts as the same only when room id, player count and entry amount all match;
        /// null is passed to GetPlayersCount on both sides.
        /// </summary>
        public bool IsPlayingToThisTable(RoomData roomData)
        {
            for (int i = 0; i < runningGamesList.Count; i++)
            {
                if (runningGamesList[i].roomData.roomId == roomData.roomId && runningGamesList[i].roomData.GetPlayersCount(null) == roomData.GetPlayersCount(null) && runningGamesList[i].roomData.GetEntryAmount() == roomData.GetEntryAmount())
                {
                   return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sums the entry amount of each running table. For example, tables with entries 10 and 25
        /// give 35, and no tables give 0.
        /// </summary>
        public float GetTotalAmountInvestedInGame()
        {
            float totalEntryAmount = 0;
            for (int i = 0; i < runningGamesList.Count; i++)
            {
                totalEntryAmount += runningGamesList[i].roomData.GetEntryAmount();
            }
            return totalEntryAmount;
        }

        public List<GameData> GetAllGames()
        {
            return runningGamesList;
        }

        public void CloseApplication()
        {
            StartCoroutine(WaitAndCloseApplication());
        }

        /// <summary>
        /// Calls Application.Quit again every 0.3 seconds until the application actually exits; the
        /// loop has no other way out.
        /// </summary>
        private IEnumerator WaitAndCloseApplication()
        {
            while(true)
            {
                Application.Quit();
                yield return new WaitForSeconds(0.3f);
            }
        }

        /// <summary>
        /// Spawns the calendar prefab under parentRect and passes it the date limits and callback;
        /// the caller receives the instance.
        /// </summary>
        public GameObject ShowCalender(Transform parentRect, DateTime maxDate, Action<DateTime, bool> callBack, DateTime? minDate = null)
        {
            var item = Instantiate(calenderPrefab, parentRect);
            item.GetComponent<CalenderPicker.Calender>().ShowDatePicker(maxDate, callBack, minDate);

            return item;
        }

        #region Getting All The Rooms
        /// <summary>
        /// to get rooms for entry amounts and player count
        /// </summary>
        /// <param name="m_CallBack"></param>
        public void DownloadRoomsDetails(bool isFetchAgain, Action<bool,string, List<RoomData>> m_CallBack)
        {
            int gameId = 2;//for rummy
            // Serves the cache without a request when no refetch is asked for and the cache holds
            // rooms; an empty cached list still triggers a request.
            if (!isFetchAgain && _roomsList != null && _roomsList.Count > 0)
            {                
                m_CallBack?.Invoke(true, "", _roomsList);
                return;
            }


            WebServicesUtility.Send_Post_Request(JsonUtility.ParseIntoString(new ParameterRequest<int>(gameId)), WebRequestKey.GetRoomDetails, (ResponseData m_responseData) =>
            {
                string msg;
                // A failed response reports false with the message from IsResponseFound and a null
                // list. A server-side failure reports the parsed message instead, and only a
                // successful parse replaces the cache.
                if (!m_responseData.IsResponseFound(out msg))
                {                    
                    m_CallBack?.Invoke(false, msg, null);
                    return;
                }

                JsonData m_json_data = JsonUtility.ParseIntoJsonObject(m_responseData.data);

                if (JsonUtility.IsSuccess(m_json_data))
                {
                    _roomsList = JsonUtility.ParseIntoObject<List<RoomData>>(JsonUtility.ExtractData(m_json_data).ToJson());

                    m_CallBack?.Invoke(true, "", _roomsList);
                }
                else
                {
                    m_CallBack?.Invoke(false, JsonUtility.GetMessage(m_json_data), null);
                }
            });
        }
        #endregion
    }

/// <summary>
/// Pairs a user id with the running-games payload.
/// </summary>
[Serializable]
public class PlayerProgressData
{
    public string userId;
    public UserGameDetails data;    
}

[Serializable]
public class UserGameDetails
{
    public List<GameData> runningGames;

    public UserGameDetails()
    {

    }
    /// <summary>
    /// Copies the list, so later adds and removes on the running list leave this snapshot
    /// unchanged; the GameData entries themselves are shared.
    /// </summary>
    public UserGameDetails(List<GameData> games)
    {
        runningGames = new List<GameData>(games);
    }
}

[Serializable]
public class GameData
{
    public RoomData roomData;
    public int roundNo;
    /// <summary>
    /// Runtime scene references are marked NonSerialized so that serializers honouring the
    /// attribute leave them out.
    /// </summary>
    [NonSerialized]
    public GameInstance gameInstances;
    [NonSerialized]
    public GameObject sceneObject;
    [NonSerialized]
    public List<PlayerScript> players;
    [NonSerialized]
    public bool isTableVisible = false;
    [NonSerialized]
    public Canvas canvas;
    public bool IsReconnecting = false;

    /// <summary>
    /// The id every lookup in GameManager compares against; it is public so it serializes, with
    /// Set/Get wrappers for code.
    /// </summary>
    public string _socketTableId;
    public bool IsAvoidMovingOnTop = false;

    public List<CardGroupingData> cardroupingData = new List<CardGroupingData>();
    public CountDown countDown = new CountDown();

    public List<PlayerDetails> playerDetails = new List<PlayerDetails>();

    public GameData(RoomData room)
    {
        roomData = room;    
    }
    public GameData()
    {

    }

    public void SetSocketTableId(string id)
    {
        _socketTableId = id;
    }

    public string GetSocketTableId()
    {
        return _socketTableId;
    }

    /// <summary>
    /// Copies room data through its own Clone and copies the grouping and player lists into new
    /// lists that hold the same elements. countDown and IsAvoidMovingOnTop are not copied, so the
    /// clone gets their defaults, and runtime references stay null.
    /// </summary>
    public GameData Clone()
    {
        GameData data = new GameData();
        data.roomData = roomData.Clone();
        data.roundNo = roundNo;        
        data.cardroupingData = new List<CardGroupingData>(cardroupingData);
        data.IsReconnecting = IsReconnecting;
        data._socketTableId = _socketTableId;
        data.playerDetails = new List<PlayerDetails>(playerDetails);
        return data;
    }

    [Serializable]
    public class CountDown
    {
        public int currentCountDown;
        public int maxCountDown;

        public void SetCountDown(int currentCountDown, int maxCountDown)
        {
            this.currentCountDown = currentCountDown;
            this.maxCountDown = maxCountDown;
        }

        public CountDown(int currentCountDown, int maxCountDown)
        {
            this.currentCountDown = currentCountDown;
            this.maxCountDown = maxCountDown;
        }

        public CountDown()
        {

        }
    }

    [Serializable]
    public class PlayerDetails
    {
        public string userId;
        public int rejoinCount;

        public PlayerDetails(string m_userId, int m_rejoinCount)
        {
            userId = m_userId;
            rejoinCount = m_rejoinCount;
        }

        public PlayerDetails()
        {

        }
    }
}

/// <summary>
/// Stores, per table, each card's server card index together with the group it sits in.
/// </summary>
[Serializable]
public class CardGroupingData
{
    public string tableID;
    public List<CardGroup> cardGroup = new List<CardGroup>();

    /// <summary>
    /// Clears and rebuilds from the given cards in order, so the record reflects only the latest
    /// call.
    /// </summary>
    public void SetCardGroupData(List<Card> m_cards)
    {
        cardGroup.Clear();
        for (int i = 0; i < m_cards.Count; i++)
        {
            cardGroup.Add(new CardGroup(m_cards[i]));
        }
    }

    public CardGroupingData(string m_tableId, List<Card> m_userCars)
    {
        tableID = m_tableId;
        SetCardGroupData(m_userCars);
    }

    public CardGroupingData()
    {

    }

    [Serializable]
    public class CardGroup
    {
        public long cardID;
        public int groupID;

        public CardGroup(Card card)
        {
            cardID = card.GetCardData().GetServerCardObject().cardIndex;
            groupID = card.GetGroupId();
        }

        public CardGroup()
        {

        }
    }
}

/// <summary>
/// Parallel arrays: roomIds[i] belongs to gameMode[i], so both need the same length.
/// </summary>
[Serializable]
public class LastRoomDetils
{
    public GameMode[] gameMode;
    public string[] roomIds;

    /// <summary>
    /// Sets every slot whose mode matches; an unknown mode changes nothing.
    /// </summary>
    public void SetRoomId(GameMode m_gameMode, string id)
    {
        for (int i = 0; i < gameMode.Length; i++)
        {
            if (gameMode[i] == m_gameMode)
            {
                roomIds[i] = id;
            }
        }
    }
    /// <summary>
    /// Returns the first match, or the string 0 when the mode is absent.
    /// </summary>
    public string GetRoomId(GameMode m_gameMode)
    {
        for (int i = 0; i < gameMode.Length; i++)
        {
            if (gameMode[i] == m_gameMode)
            {
                return roomIds[i];
            }
        }
        return "0";
    }
}



/// <summary>
/// Cycles focus over a list of UI selectables; the selection is only applied on WebGL.
/// </summary>
[Serializable]
public class NavigationController
{
    public List<Selectable> selectables = new List<Selectable>();

    int currentSelectedIndex = 0;
    public void SelectDefault()
    {
        currentSelectedIndex = 0;
        SelectCurrent();
    }

    /// <summary>
    /// Advances at most Count steps, wrapping to 0, and stops at the first selectable that is
    /// active in the hierarchy. For example, with three items, current 0 and item 1 inactive, it
    /// tries 1 and then stops at 2. If none is active, Count steps bring it back to where it
    /// started, and that item is selected.
    /// </summary>
    public void SelectNext()
    {
        for (int i = 0; i < selectables.Count; i++)
        {
            currentSelectedIndex++;
            if (currentSelectedIndex >= selectables.Count)
            {
                currentSelectedIndex = 0;
            }
            if (currentSelectedIndex >= 0 && currentSelectedIndex < selectables.Count && selectables[currentSelectedIndex].gameObject.activeInHierarchy)
            {
                break;
            }
        }
        SelectCurrent();
    }

    private void SelectCurrent()
    {
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            if (currentSelectedIndex >= 0 && currentSelectedIndex < selectables.Count)
            {
                selectables[currentSelectedIndex].Select();
            }
        }
    }
}

/// <summary>
/// Stored as JSON under the Settings pref; the defaults are sound effects and vibration on, music
/// off.
/// </summary>
[Serializable]
public class SettingsData
{
    public bool sfx;
    public bool vibrations;
    public int tableSelctedIndex;
    public bool music;

    public SettingsData()
    {
        sfx = vibrations = true;
        music = false;
    }
}

/// <summary>
/// need to store for some conditions
/// </summary>
[System.Serializable]
public class GameConfig
{
    public bool isRecordFetched = false;
}

/// <summary>
/// Tells the main menu which screen to open on its next load and whether to return to a table.
/// </summary>
[System.Serializable]
public class DefaultScreenData
{
    public MainMenuScreens mainMenuScreenToOpenAtStartUp;
    public bool isComeBackToInGame;
    public string inGameTableId;

    public bool IsOpenDefaultScreen = false;

    public void SetDefaultScreen(MainMenuScreens m_screenName, bool m_isComeBackToInGame = false, string m_tableId = "")
    {
        IsOpenDefaultScreen = true;

        mainMenuScreenToOpenAtStartUp = m_screenName;
        isComeBackToInGame = m_isComeBackToInGame;
        inGameTableId = m_tableId;
    }

    /// <summary>
    /// Clears only the flag; the screen, return flag and table id keep their last values until the
    /// next SetDefaultScreen.
    /// </summary>
    public void Reset()
    {
        IsOpenDefaultScreen = false;
    }
}
}
