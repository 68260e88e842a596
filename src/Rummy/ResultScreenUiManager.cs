/*
 * Runs the end-of-round result screen for a rummy table. It parses the server's result JSON, puts
 * the local player first and the winner next, and fills one row per player with points, amounts
 * and card groups. For pool games it also works out whether a rejoin or a split may be offered.
 * Countdown values arrive through ShowCountDown and are stored, so ShowResult's button checks use
 * the latest countdown. One shared Flags object carries state between server updates, button
 * clicks and OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using System.Linq;
using Newtonsoft.Json;

namespace Rummy
{
    public class ResultScreenUiManager : MonoBehaviour, BackClickHandller
    {
        #region PRIVATE_MEMBERS
        /// <summary>
        /// Scale applied to every card in a result row, so those cards show at 40% of the card
        /// prefab's size; Start uses 1.5 for the wild joker card instead.
        /// </summary>
        private const float CARD_SCALE = 0.4f;
        /// <summary>
        /// Plays two roles: ShowCountDown subtracts it from the countdown shown in the split
        /// window, and at or below it the split window and split button are hidden. Example: a
        /// countdown of 10 shows "7 Sec remaining for split".
        /// </summary>
        private const int SPLIT_BUTTON_HIDE_BUFFER_TIME = 3;     // Split button will hide 3 sec before the Game Will Start

        /// <summary>
        /// Starts as Null; the first ShowCountDown call fixes it, and later it changes only when a
        /// game-over countdown arrives.
        /// </summary>
        private CountDownType countDownType = CountDownType.Null;
        /// <summary>
        /// Filled from the screen parameters in Start; nearly every method dereferences it, so the
        /// screen must be opened with parameters that carry a game instance.
        /// </summary>
        private GameInstance _gameInstance = null;

        [SerializeField]
        private SplitUI _splitUI = null;
        [SerializeField]
        private GameObject splitButton = null;      // Button to enable split window
        [SerializeField]
        private GameObject reJoinButton = null;
        [SerializeField]
        private Transform container = null;
        [SerializeField]
        private Sprite winnerStripSprite = null;
        [SerializeField]
        private Text countDownText = null;
        [SerializeField]
        private Text headingText = null;
        [SerializeField]
        private ScrollRect scrollRect = null;
        [SerializeField]
        private GameObject waitingMessage = null;

        private GameType _gameType;
        private GameMode _gameMode;
        /// <summary>
        /// Holds the last availability result in which the local player was eligible; its
        /// rejoinPoint is quoted in the rejoin popup and sent with the rejoin request.
        /// </summary>
        private RejoinData _rejoinData = new RejoinData();
        /// <summary>
        /// Last countdown value stored by ShowCountDown. It starts at 0, so a result that arrives
        /// before any countdown hides both buttons and does not auto-open the split window.
        /// </summary>
        private int _remainingCountDown = 0;

        [SerializeField]
        private GameObject _leaveTableButton = null;

        /// <summary>
        /// Records whether the countdown in progress leads to the next round or to the end of the
        /// game; ShowCountDown uses it to tell when a game-over countdown first replaces a round
        /// countdown.
        /// </summary>
        public enum CountDownType
        {
            NextMatchStart,
            GameOver,
            Null,
        }

        /// <summary>
        /// Inspector-wired references for the split window; it keeps no state beyond these objects
        /// and reads its flags from the caller.
        /// </summary>
        [System.Serializable]
        public class SplitUI
        {
            public GameObject screenObject = null;
            public GameObject playerPrefab = null;
            public GameObject bottomUIParent = null;
            public Transform container = null;
            public Text splitTimerText = null;
            public Text winAmountText = null;

            public void ToggleUI(bool isShow)
            {
                screenObject.SetActive(isShow);
            }

            public bool IsScreenActive()
            {
                return screenObject.activeInHierarchy;
            }

            /// <summary>
            /// Callers pass the countdown minus the hide buffer, so in the last three seconds the
            /// raw value goes negative and is shown as 0 here.
            /// </summary>
            public void ShowRemainingCountDown(Flags flags, int timeRemaining)
            {
                if (timeRemaining < 0)
                {
                    timeRemaining = 0;
                }
                if (flags.isGameOver)
                {
                    splitTimerText.text = "Game will end in " + timeRemaining.ToString() + " sec";
                }
                else
                {
                    splitTimerText.text = timeRemaining.ToString() + " Sec remaining for split";
                }
            }

            /// <summary>
            /// Showing the Split Window 
            /// </summary>
            /// <param name="resultData"></param>
            /// <param name="m_maxPoint"></param>
            public void ShowDetails(List<ResultData> resultData, Flags flags, int m_maxPoint, int remainingCountDown)
            {
                // Cleared on every rebuild so an earlier congratulation text does not stay on
                // screen after the request states change.
                winAmountText.text = "";
                // Once the local player has answered, the accept and decline buttons stay hidden
                // for every later update.
                bottomUIParent.SetActive(!flags.isClickedOnSplit);
                // Rows are rebuilt from scratch on each call, so this runs for every result
                // update.
                UtilityScript.DestroyAllChild(container);
                bool _isRequestComing = false;
                // Starts true and is cleared by any listed player whose request is not accepted
                // (type 1). It stays true only when every player under the limit has accepted.
                bool _isIamWinner = true;
                double m_myTotalSplitAmount = 0;
                for (int i = 0; i < resultData.Count; i++)
                {
                    // Players at or over the pool limit are out of the split; if this player is one
                    // of them the split window is closed entirely.
                    if (resultData[i].totalPoints >= m_maxPoint)      // Checking Player is in Danger or no, if not then don't show Split Window
                    {
                        if (resultData[i].userId == PlayerDataManager.GetPlayerGameDetails().userId)
                        {
                            ToggleUI(false);                        // Hiding UI
                            return;
                        }
                        continue;
                    }

                    if (resultData[i].userId == PlayerDataManager.GetPlayerGameDetails().userId)
                    {
                        // Kept for the congratulation text, which is written after the loop has
                        // seen every player.
                        m_myTotalSplitAmount = resultData[i].splitAmount;
                        if (!flags.isClickedOnSplit)
                        {
                            // The buttons are shown only while the local player's own request type
                            // is 0, meaning no answer has been recorded for them yet.
                            ToggleBottomUI(resultData[i].splitRequestType == 0);    // If I am not submitted split request
                        }
                    }

                    GameObject m_newObj = Instantiate(playerPrefab, container);
                    m_newObj.transform.Find("Name").GetComponent<Text>().text = resultData[i].name;
                    m_newObj.transform.Find("Score").GetComponent<Text>().text = resultData[i].totalPoints.ToString() ?? "";
                    m_newObj.transform.Find("WinAmt").GetComponent<Text>().text = UtilityScript.MakeString(resultData[i].splitAmount);

                    // Request type codes: 1 shows the accept mark, 2 shows the reject mark, and
                    // any other value shows neither.
                    if (resultData[i].splitRequestType == 1)                                // This is for Accepted
                    {
                        _isRequestComing = true;
                        m_newObj.transform.Find("Accept").gameObject.SetActive(true);
                        m_newObj.transform.Find("Reject").gameObject.SetActive(false);
                    }
                    else if (resultData[i].splitRequestType == 2)                           // This is for Declined
                    {
                        _isIamWinner = false;
                        m_newObj.transform.Find("Accept").gameObject.SetActive(false);
                        m_newObj.transform.Find("Reject").gameObject.SetActive(true);
                    }
                    else
                    {
                        _isIamWinner = false;
                        m_newObj.transform.Find("Accept").gameObject.SetActive(false);
                        m_newObj.transform.Find("Reject").gameObject.SetActive(false);
                    }
                }

                // Showing the Split window only while more than 3 seconds are left
                if (remainingCountDown > SPLIT_BUTTON_HIDE_BUFFER_TIME && _isRequestComing && !flags.isSplitWindowClosed)
                {
                    ToggleUI(true);
                }

                // An empty list also leaves this true, and the text then reports the zero amount.
                // Example: three players under the limit, all with type 1, hide the buttons and
                // show the local player's splitAmount.
                if (_isIamWinner)
                {
                    ToggleBottomUI(false);              // Hiding buttons if all accepted this request
                    winAmountText.text = "Congratulations!!! you won " + "₹" + " " + UtilityScript.MakeString(m_myTotalSplitAmount);
                }
            }

            public void ToggleBottomUI(bool isShow)
            {
                bottomUIParent.SetActive(isShow);
            }
        }

        /// <summary>
        /// Shared state for the whole screen. isHeadingUpdated and IsWinningMessageShown are set
        /// once and never reset here, so the heading and the win popup are produced only once per
        /// screen instance.
        /// </summary>
        [System.Serializable]
        public class Flags
        {
            public bool IsAnyoneRejoined = false;
            public bool isGameOver = false;
            public bool isTableResetedForNextRound = false;
            public bool isHeadingUpdated = false;
            /// <summary>
            /// Set by ParseServerResponse in pool games when the local player's total reaches the
            /// pool limit; OnDestroy reads it to show the elimination popup.
            /// </summary>
            public bool isIamOut = false;
            public bool IsClickedOnRejoin = false;
            public bool isClickedOnSplit = false;
            public bool isSplitWindowClosed = false;
            public bool IsWinningMessageShown = false;
            /// <summary>
            /// Only read and cleared in this class; while false, ShowResult skips the row rebuild
            /// whenever the row count matches the incoming player count.
            /// </summary>
            public bool IsLocalDataShowing = false;
        }

        [System.Serializable]
        public class RejoinData
        {
            /// <summary>
            /// True when at least one player has reached the limit and someone else is still in the
            /// safe range.
            /// </summary>
            public bool isRejoinAvailableForAnyPlayer = false;
            public bool isIamEligibaleForRejoin = false;
            /// <summary>
            /// One more than the highest safe player's total; a player who rejoins starts with this
            /// score.
            /// </summary>
            public int rejoinPoint = 0;
        }

        private Flags _flags = new Flags();
        #endregion


        #region BUILT_IN_FUNCTIONS
        /// <summary>
        /// Runs once when the screen is created. It must run before ShowResult or ShowCountDown,
        /// because those depend on _gameInstance, _gameType and _gameMode, which are set here.
        /// </summary>
        private void Start()
        {
            _flags.IsAnyoneRejoined = false;

            // Stays visible until the first ShowResult call hides it.
            waitingMessage.SetActive(true);

            PlayerDataManager.FetchRummyUserDetails(null);

            _splitUI.ToggleUI(false);

            GameManager.IsGamePlayed = true;
            // Captures the balance at the moment the result screen opens, before the profile
            // refresh requested above can change it.
            GameManager.balanceOnResultScreen = PlayerDataManager.GetPlayerGameDetails().GetTotalBalance();

            // Getting GameInstance
            if (UtilityScript.GetScreenParameters(gameObject, out ScreenParameters m_parameters))
            {
                _gameInstance = m_parameters._gameInstances;
            }

            // Assigning this object in Game instance
            _gameType = _gameInstance.InGame.inGameManager.GetGameData().roomData.type;
            _gameMode = _gameInstance.InGame.inGameManager.GetGameData().roomData.gameMode;

            // Registers this screen on InGame; OnDestroy clears the registration by passing null.
            _gameInstance.InGame.SetResultScreenUiManager(this);

            _gameInstance.InGame.inGameManager.Flags().IsResultShown = true;
            _gameInstance.InGame.inGameUiManager.GetInteractionButtons().HideAllButtons();
            countDownText.text = "";
            // Shows the round's wild joker at 1.5 scale under the popup's CardPos node.
            Transform m_pos = transform.Find("Panel/Popup/Bottom/CardPos");
            Card m_item = Instantiate(PrefabsContainer.Prefabs.inGame.ChildPrefab.card, m_pos).GetComponent<Card>();
            m_item.transform.localScale = Vector3.one * 1.5f;
            m_item.transform.localPosition = Vector3.zero;
            m_item.Init(_gameInstance.InGame.inGameManager.GetWildJoker(), null, _gameInstance.InGame.inGameManager.GetWildJoker().rank);

            if (_gameInstance.InGame.inGameManager.MyPlayer != null)
            {
                _gameInstance.InGame.inGameManager.MyPlayer.ToggleTurnEndSound(false);      // Hiding the Turn End on Timer Complete Sound;
            }

            _gameInstance.InGame.inGameUiManager.CheckIfEmojiLayerIsOverlapping();

            // The leave button is shown again only by a game-over countdown in Point games.
            ToggleLeaveTableButton(false);      // Hiding the leave table button

            _gameInstance.InGame.inGameManager.Flags().IsIamSubmittingCards = false;

        }

        // Calls when this Prefab destroyed
        private void OnDestroy()
        {
            // The elimination popup appears only for a pool player who went over the limit, did
            // not rejoin, and is not at a game-over result.
            if (!_flags.isGameOver && _flags.isIamOut && !_flags.IsClickedOnRejoin)
            {
                _gameInstance.InGame.inGameUiManager.ShowSingleButtonPopUP("You are eliminated", () =>
                {
                    _gameInstance.InGame.inGameManager.LoadMainMenu();
                }, "Go to lobby");
            }

            _gameInstance.InGame.SetResultScreenUiManager(null);
            _gameInstance.InGame.inGameUiManager.CheckIfEmojiLayerIsOverlapping();

            // Guarded by isTableResetedForNextRound, so a reset already done by the back button is
            // not repeated here.
            ResetTableForNextRound();
            PlayerDataManager.FetchRummyUserDetails(null);      // Updating User Profile

            // Removes any message popup still open, such as a pending rejoin confirmation.
            _gameInstance.InGame.inGameUiManager.DestroyScreen(InGameScreens.Message);
        }

        private void ResetTableForNextRound()
        {
            // No reset after game over, and at most one reset per screen, whichever of back button
            // or destroy comes first.
            if (_flags.isGameOver || _flags.isTableResetedForNextRound) return;

            _gameInstance.InGame.inGameManager.ResetTableForNextRound();
            _flags.isTableResetedForNextRound = true;
        }
        #endregion


        #region RESULT_UI_FUNCTIONS
        public void ToggleLeaveTableButton(bool isShow)
        {
            _leaveTableButton.SetActive(isShow);
        }

        /// <summary>
        /// Result Ui On Click Event
        /// </summary>
        /// <param name="eventName"></param>
        public void HandleClickEvent(string eventName)
        {
            SoundController.PlaySound(SoundType.Click);

            switch (eventName)
            {
                // Called when player clicked on Split Button
                case "split":
                    {
                        _splitUI.ToggleUI(true);        // Showing Popup
                        break;
                    }

                // Called when clicked on Rejoin
                case "rejoin":
                    {
                        // Checking player having sufficient amount to join this game and contining this game
                        if (_gameInstance.InGame.inGameManager.GetGameData().roomData.GetEntryAmount() < PlayerDataManager.GetPlayerGameDetails().GetTotalBalance())
                        {
                            // Marks the confirmation as open so CheckRejoinAndSplitAvailability
                            // can close it if the rejoin button disappears while the popup is up.
                            isRejoinMessageShowing = true;
                            _gameInstance.InGame.inGameUiManager.ShowDoubleButtonPopUP("Are you sure you wants to Re-Join to this table? you will lose " + UtilityScript.MakeString(_gameInstance.InGame.inGameManager.GetGameData().roomData.entryFee) + " coins and you will begin with " + _rejoinData.rejoinPoint.ToString() + " score.",
                                 () =>
                                 {
                                     // Set before sending, so later result updates hide the rejoin
                                     // and split buttons and OnDestroy skips the elimination
                                     // popup.
                                     _flags.IsClickedOnRejoin = true;
                                     SendRejoinRequestModel _requestModel = new SendRejoinRequestModel(PlayerDataManager.GetPlayerGameDetails().userId, _gameInstance.InGame.inGameManager.GetGameData().GetSocketTableId(), _rejoinData.rejoinPoint);
                                     _gameInstance.InGame.socketController.SendToSocketServer(RequestEvents.REJOIN_REQUEST, JsonUtility.ParseIntoString(_requestModel));
                                     _gameInstance.InGame.socketController.SendMessage(MessageKey.Rejoin, _rejoinData.rejoinPoint.ToString());
                                     isRejoinMessageShowing = false;
                                 }, () =>
                                 {
                                     isRejoinMessageShowing = false;
                                 }, "Yes", "No");
                        }
                        else
                        {
                            _gameInstance.InGame.inGameUiManager.ShowDoubleButtonPopUP("You don't have sufficient amount to Re-Join", null, null, "Yes", "No");
                        }
                        break;
                    }

                // Called when Player Accepted the request
                case "splitYes":
                    {
                        ConfirmSplit(true);
                        break;
                    }

                // Called when payer declined the request
                case "splitNo":
                    {
                        ConfirmSplit(false);
                        break;
                    }

                case "splitCancel":
                    {
                        _splitUI.ToggleUI(false);
                        // Prevents ShowDetails from opening the window again on later result
                        // updates.
                        _flags.isSplitWindowClosed = true;
                        break;
                    }

                case "leaveTable":
                    {
                        ToggleLeaveTableButton(false);      // Hiding the leave table button
                        _gameInstance.InGame.inGameManager.LoadMainMenu();
                        break;
                    }

                case "rePlay":
                    {
                        ToggleLeaveTableButton(false);      // Hiding the leave table button
                        CheckAppMaintenanceStatus();
                        break;
                    }

                default:
                    {
                        Debug.LogError("Unhandled event name found = " + eventName);
                        break;
                    }
            }
        }


        // Called when we click RePlay button
        private void CheckAppMaintenanceStatus()
        {
        }

        /// <summary>
        /// Called when split is done on Yes or No
        /// </summary>
        /// <param name="m_isAccepted">Is player Yes or not</param>
        private void ConfirmSplit(bool m_isAccepted)  // Confirm Split Result to the server
        {
            _flags.isClickedOnSplit = true;
            SendSplitRequestModel _requestModel = new SendSplitRequestModel(PlayerDataManager.GetPlayerGameDetails().userId, _gameInstance.InGame.inGameManager.GetGameData().GetSocketTableId(), m_isAccepted ? 1 : 2);
            _gameInstance.InGame.socketController.SendToSocketServer(RequestEvents.SPLIT_REQUEST, JsonUtility.ParseIntoString(_requestModel));
        }

        public void OnClickedOnBackButton()
        {
            // Back closes the split window first, then leaves at game over, and otherwise only
            // hides the result screen.
            if (_splitUI.IsScreenActive())       // If Split ui active then first closing it then result
            {
                _splitUI.ToggleUI(false);
                _flags.isSplitWindowClosed = true;
            }
            else if (_flags.isGameOver)
            {
                _gameInstance.InGame.inGameManager.LoadMainMenu();
            }
            else
            {
                // Scaling to zero hides the screen without destroying it, so countdown updates
                // keep arriving; a later game-over countdown restores the scale.
                transform.localScale = Vector3.zero;
                ResetTableForNextRound();
            }
        }
        #endregion


        #region API_REQ_RES_FUNCTIONS
        /// <summary>
        /// Showing the Remaining COUNTDOWN Timer
        /// </summary>
        /// <param name="remainigCountDown"></param>
        public void ShowCountDown(int remainigCountDown, bool isGameOver)
        {
            _flags.isGameOver = isGameOver;
            _remainingCountDown = remainigCountDown;

            // The split window's timer runs 3 seconds behind this countdown, matching the point at
            // which the window is hidden below.
            _splitUI.ShowRemainingCountDown(_flags, remainigCountDown - SPLIT_BUTTON_HIDE_BUFFER_TIME);       // Showing coundown in split window

            if (isGameOver)
            {
                // At game over the leave-table button is shown only for Point games and hidden for
                // every other type.
                ToggleLeaveTableButton(_gameType == GameType.Point);            // Then show the leave table button other wise disable it
            }

            if (countDownType == CountDownType.Null)
            {
                countDownType = isGameOver ? CountDownType.GameOver : CountDownType.NextMatchStart;
            }
            else if (isGameOver && countDownType != CountDownType.GameOver)
            {
                // Reached only when a game-over countdown replaces an earlier round countdown. It
                // also brings back a screen that the back button had shrunk to zero.
                countDownType = isGameOver ? CountDownType.GameOver : CountDownType.NextMatchStart;

                if (transform.localScale.x == 0) transform.localScale = Vector3.one;
            }

            if (isGameOver)
            {
                // For Deal games, game over means the next match follows, so the text differs from
                // other types.
                if (_gameType == GameType.Deal)
                {
                    countDownText.text = "Next match starting in " + remainigCountDown.ToString();
                }
                else
                {
                    countDownText.text = "Game will over in " + remainigCountDown.ToString();
                }
            }
            else
            {
                countDownText.text = "Next round will start in " + remainigCountDown.ToString();
            }


            // Destroy takes effect after the current frame, so the split hiding below still runs
            // on this call; destruction then triggers OnDestroy.
            if (remainigCountDown <= 0)
            {
                Destroy(gameObject);
            }

            // Hiding Split Window
            if (remainigCountDown <= SPLIT_BUTTON_HIDE_BUFFER_TIME)
            {
                _splitUI.ToggleUI(false);
            }
        }

        /// <summary>
        /// Parsing the data into object
        /// </summary>
        /// <param name="data">data from the server</param>
        /// <returns></returns>
        private List<ResultData> ParseServerResponse(JsonData data)
        {
            List<ResultData> m_parsedList = JsonUtility.ParseIntoObject<List<ResultData>>(data[0].ToJson());

            for (int j = 0; j < data[0].Count; j++)
            {
                if (data[0][j]["cardGroup"] != null && data[0][j]["cardGroup"].Count > 0)
                {
                    // The index check guards the cardGroup assignment in case the parsed list is
                    // shorter than the raw array.
                    if (m_parsedList.Count > j)
                    {
                        m_parsedList[j].cardGroup = JsonUtility.ParseIntoObject<ResultStatus>(data[0][j]["cardGroup"].ToJson());
                    }
                }
                if (m_parsedList[j].userId == PlayerDataManager.GetPlayerGameDetails().userId && _gameType == GameType.Pool)
                {
                    // Pool elimination rule: a total at or above gameOrPoint means out. Example:
                    // limit 101 and total 101 sets isIamOut.
                    _flags.isIamOut = m_parsedList[j].totalPoints >= _gameInstance.InGame.inGameManager.GetGameData().roomData.gameOrPoint;
                }
            }
            // The order produced is: local player first, then the winner, then the rest in turn
            // order, then anyone missing from the turn order in server order. Example: turn order
            // A, B, Me, C with winner C gives Me, C, A, B.
            if (m_parsedList != null && m_parsedList.Count > 0)
            {
                List<ResultData> m_orderedResultDataList = new List<ResultData>();
                List<string> m_turnOrder = _gameInstance.InGame.inGameManager.GetTurnOrder();
                int m_myUserIndex = -1;
                int winnerIndex = -1;

                for (int i = 0; i < m_turnOrder.Count; i++)
                {
                    for (int j = 0; j < m_parsedList.Count; j++)
                    {
                        if (m_parsedList[j].userId == m_turnOrder[i])
                        {
                            // The local-player check comes before the winner check, so when the
                            // local player won they take slot 0 and winnerIndex stays -1.
                            if (m_parsedList[j].userId == PlayerDataManager.GetPlayerGameDetails().userId)
                            {
                                m_myUserIndex = j;
                            }
                            else if (m_parsedList[j].isWinner)
                                winnerIndex = j;
                            else
                            {
                                m_orderedResultDataList.Add(m_parsedList[j]);
                            }
                            // Only the first result matching each turn-order id is used.
                            break;
                        }
                    }
                }
                
                if (m_myUserIndex >= 0)
                {
                    m_orderedResultDataList.Insert(0, m_parsedList[m_myUserIndex]);
                }
                if (winnerIndex >= 0)
                {
                    if (m_myUserIndex >= 0)
                        m_orderedResultDataList.Insert(1, m_parsedList[winnerIndex]);
                    else
                        m_orderedResultDataList.Insert(0, m_parsedList[winnerIndex]);
                }

                // Appends players whose ids were not in the turn order, so no server row is
                // dropped from the display.
                for (int i = 0; i < m_parsedList.Count; i++)
                {
                    string idToCompare = m_parsedList[i].userId;
                    bool condition = m_orderedResultDataList.Any(x => x.userId == idToCompare);
                    if (!condition)
                    {
                        m_orderedResultDataList.Add(m_parsedList[i]);
                    }
                }
                return m_orderedResultDataList;
            }
            return m_parsedList;
        }

        /// <summary>
        /// For pool rounds that are not over, merges each player's rejoin count into the saved
        /// table details by userId. It also records whether anyone, or the local player, has
        /// rejoined.
        /// </summary>
        private void SaveRejoinCountData(List<ResultData> resultData)
        {
            GameData _gameData = _gameInstance.InGame.inGameManager.GetGameData();
            if (_flags.isGameOver || _gameData.roomData.type != GameType.Pool)
            {
                return;
            }

            bool isAnySaveNeeded = false;

            if (_gameData.playerDetails == null)
            {
                _gameData.playerDetails = new List<GameData.PlayerDetails>();
            }

            for (int i = 0; i < resultData.Count; i++)
            {
                // Saving rejoin data
                if (resultData[i]._isReJoin)
                {
                    _flags.IsAnyoneRejoined = true;

                    if (resultData[i].userId == PlayerDataManager.GetPlayerGameDetails().userId)
                    {
                        // A rejoin reported by the server counts as the local player's own click,
                        // which hides the rejoin and split buttons.
                        _flags.IsClickedOnRejoin = true;       // If any one rejoined then hiding rejoin button
                    }
                }

                bool isPlayerFound = false;
                // There is no break, so every saved entry with this userId is updated.
                for (int j = 0; j < _gameData.playerDetails.Count; j++)
                {
                    // If count is different then save it
                    if (_gameData.playerDetails[j].userId == resultData[i].userId)
                    {
                        if (_gameData.playerDetails[j].rejoinCount != resultData[i].rejoinCount)
                        {
                            isAnySaveNeeded = true;
                        }
                        _gameData.playerDetails[j].rejoinCount = resultData[i].rejoinCount;
                        isPlayerFound = true;
                    }
                }

                if (!isPlayerFound)
                {
                    _gameData.playerDetails.Add(new GameData.PlayerDetails(resultData[i].userId, resultData[i].rejoinCount));
                    isAnySaveNeeded = true;
                }
            }

            if (isAnySaveNeeded)
            {
                // The table is written out only when a count changed or a new player was added,
                // which avoids a save on every result update.
                GameManager.instance.SaveRunningTableDetails();         // Saving the game data if any save needed
            }
        }

        /// <summary>
        /// Checking whether everyone is dropped or not
        /// Player only can be dropped in middle or first drop
        /// </summary>
        /// <param name="m_resultData"></param>
        /// <returns></returns>
        private bool IsAllDropped(List<ResultData> m_resultData)
        {
            int m_droppedCount = 0;
            for (int i = 0; i < m_resultData.Count; i++)
            {
                if (m_resultData[i].isFirstDrop || m_resultData[i].isMiddleDrop)
                {
                    m_droppedCount++;
                }
            }

            return m_droppedCount == m_resultData.Count - 1;      // Returning whether everyone is dropped or not , means everyone is dropped only winner left
        }

        /// <summary>
        /// Waiting 3 sec and showing message for the tournament mode
        /// </summary>
        /// <param name="m_isWon"></param>
        /// <returns></returns>
        private IEnumerator WaitAndShowTournamentMessage(bool isWon)
        {
            yield return new WaitForSeconds(3);

            string m_message = "You won this tournament round.\nWait for tournament result";
            if (!isWon)
            {
                m_message = "You lost this tournament round.\nWait for tournament result";
            }
            else
            {
                GameManager.instance.GetDefaultScreenData().SetDefaultScreen(MainMenuScreens.Tournament);
            }

            // Showing message about the Tournament Result data
            _gameInstance.InGame.inGameUiManager.ShowDoubleButtonPopUP(m_message, () =>
            {
                _gameInstance.InGame.inGameManager.LoadMainMenu();
            }, () =>
            {

            }, "Goto Tournaments", "Cancel");

            _gameInstance.InGame.inGameUiManager.ShowDoubleButtonPopUP(m_message, () =>
            {
                _gameInstance.InGame.inGameManager.LoadMainMenu();
            }, () =>
            {

            }, "Goto Tournaments", "Cancel");
        }


        /// <summary>
        /// Showing the Result Data on Result Screen
        /// </summary>
        /// <param name="m_data"></param>
        public void ShowResult(string socketResponse)
        {
            waitingMessage.SetActive(false);

            JsonData _data = JsonMapper.ToObject(socketResponse);
            List<ResultData> _resultList = ParseServerResponse(_data);
            SaveRejoinCountData(_resultList);
            // When all but the winner dropped, every row's cards are left uninitialised and laid
            // out as a pack.
            bool m_isAllDrop = IsAllDropped(_resultList); // Checking everyone dropped ,if yes then showing the simple drop on every cards

            // Showing split screen data
            if (_gameType == GameType.Pool)
            {
                // _remainingCountDown comes from the last ShowCountDown call, so the split window
                // auto-opens only after a countdown above 3 has arrived.
                _splitUI.ShowDetails(_resultList, _flags, (int)_gameInstance.InGame.inGameManager.GetGameData().roomData.gameOrPoint, _remainingCountDown);
            }

            CheckRejoinAndSplitAvailability(_resultList);       // Checking availability of Rejoin and Split

            // check result data is same as locally shown data
            if (!_flags.IsLocalDataShowing && _data[0].Count == container.transform.childCount)
            {
                return;
            }

            _flags.IsLocalDataShowing = false;
            _gameInstance.InGame.inGameManager.ShowResultData(_resultList);

            UtilityScript.DestroyAllChild(container);

            // Showing Actual Data
            bool isBack = true;         // This is for Smoothness
            bool isPractice = _gameMode == GameMode.Practice;
            // Height comes from the row prefab and width from the container, so every row
            // stretches to the container's width.
            Vector2 m_cardSize = UtilityScript.GetSize(PrefabsContainer.Prefabs.inGame.ChildPrefab.result.playerUI.GetComponent<RectTransform>());
            m_cardSize.x = UtilityScript.GetSize(container.GetComponent<RectTransform>()).x;
            for (int i = 0; i < _resultList.Count; i++)
            {
                // The heading is built from the first row only once per screen. Pool headings show
                // round - 1, so a row reporting round 3 shows "R-2".
                if (!_flags.isHeadingUpdated)
                {
                    // Setting Game Type, Round, Player and Table Id into the Heading
                    GameData m_gameData = _gameInstance.InGame.inGameManager.GetGameData();
                    if (_gameType == GameType.Deal)
                    {
                        headingText.text = _gameType.ToString() + " " + m_gameData.roomData.GetPointOrEntry().ToString() + " : PL-" + m_gameData.roomData.GetPlayersCount().ToString() + " : ID-" + m_gameData.GetSocketTableId();
                    }
                    else
                    {
                        headingText.text = _gameType.ToString() + " " + m_gameData.roomData.gameOrPoint.ToString() + " : R-" + (_resultList[i].round - 1).ToString() + " : PL-" + m_gameData.roomData.GetPlayersCount().ToString() + " : ID-" + m_gameData.GetSocketTableId(); ;
                    }
                    _flags.isHeadingUpdated = true;

                    // For stopping the same rejoin call
                    _gameInstance.InGame.inGameUiManager.lastRoundNumber = _resultList[i].round.ToString();
                }

                GameObject m_newObj = Instantiate(PrefabsContainer.Prefabs.inGame.ChildPrefab.result.playerUI, container.transform);
                m_newObj.GetComponent<RectTransform>().sizeDelta = m_cardSize;
                m_newObj.transform.Find("Name").GetComponent<Text>().text = _resultList[i].name;
                m_newObj.transform.Find("Point").GetComponent<Text>().text = _resultList[i].gamePoints.ToString() ?? "";

                if (_resultList[i].userId == PlayerDataManager.GetPlayerGameDetails().userId)
                {
                    // The local player's row uses the winner strip sprite whether or not that
                    // player won.
                    m_newObj.GetComponent<Image>().sprite = winnerStripSprite;
                }

                if (_gameType == GameType.Deal)
                {
                    m_newObj.transform.Find("TotalScore").GetComponent<Text>().text = "--";
                }
                else
                {
                    m_newObj.transform.Find("TotalScore").GetComponent<Text>().text = _resultList[i].totalPoints.ToString() ?? "";
                }

                // Before game over in paid modes, amounts show "--"; the winner and loser branches
                // below overwrite this at game over.
                if (!_flags.isGameOver && !isPractice)
                {
                    m_newObj.transform.Find("WinAmount").GetComponent<Text>().text = "--";
                }

                Text m_resultText = m_newObj.transform.Find("Result").GetComponent<Text>();

                bool isDropped = false;
                if (_resultList[i].isWinner)
                {
                    m_resultText.text = "";
                    m_resultText.transform.Find("WinCup").gameObject.SetActive(true);
                    if (_flags.isGameOver && !isPractice)
                    {
                        m_newObj.transform.Find("WinAmount").GetComponent<Text>().text = "+" + UtilityScript.MakeString(_resultList[i].winningAmount);
                    }

                    // Showing message about the Game Result data 
                    if (_flags.isGameOver && !_flags.IsWinningMessageShown && _resultList[i].userId == PlayerDataManager.GetPlayerGameDetails().userId)
                    {
                        if (_gameMode == GameMode.Tournament)
                        {
                            StartCoroutine(WaitAndShowTournamentMessage(true));
                        }
                        else if (_gameMode != GameMode.Practice && _gameType != GameType.Deal)
                        {
                            _gameInstance.InGame.inGameUiManager.ShowSingleButtonPopUP("Congratulations! You have won ₹ " + UtilityScript.MakeString(_resultList[i].winningAmount), null);
                        }

                        _flags.IsWinningMessageShown = true;
                    }
                }
                else
                {
                    // Showing message about the Game Result data
                    if (_flags.isGameOver && !_flags.IsWinningMessageShown && _resultList[i].userId == PlayerDataManager.GetPlayerGameDetails().userId)
                    {
                        if (_gameMode == GameMode.Tournament)
                        {
                            StartCoroutine(WaitAndShowTournamentMessage(false));
                        }

                        _flags.IsWinningMessageShown = true;
                    }


                    isBack = !isBack;
                    // Drop labels depend on game type; Deal shows a generic "Dropped" for both
                    // kinds.
                    if (_resultList[i].isFirstDrop)
                    {
                        if (_gameType == GameType.Deal)
                            m_resultText.text = "Dropped";
                        else
                            m_resultText.text = "FirstDrop";

                        isDropped = true;
                    }
                    else if (_resultList[i].isMiddleDrop)
                    {
                        if (_gameType == GameType.Deal)
                            m_resultText.text = "Dropped";
                        else
                            m_resultText.text = "MiddleDrop";

                        isDropped = true;
                    }
                    else if (_resultList[i].cardGroup != null && _resultList[i].cardGroup.result != null && _resultList[i].cardGroup.result.Length > 0)
                    {
                        m_resultText.text = _resultList[i].cardGroup.result;
                    }
                    else
                    {
                        m_resultText.text = "Lost";
                    }
                    m_resultText.transform.Find("WinCup").gameObject.SetActive(false);
                    if (_flags.isGameOver && !isPractice)
                    {
                        // A loser's amount is multiplied by the entries paid, the first one and
                        // one more for each rejoin. Example: amount 100 with 2 rejoins shows -300.
                        double losingAmount = _resultList[i].winningAmount;
                        if (_resultList[i].rejoinCount > 0)
                        {
                            losingAmount = losingAmount * (_resultList[i].rejoinCount + 1);
                        }
                        m_newObj.transform.Find("WinAmount").GetComponent<Text>().text = "-" + UtilityScript.MakeString(losingAmount);
                    }
                }

                RectTransform m_container = m_newObj.transform.Find("CardContainer").GetComponent<RectTransform>();
                Rank m_gameJoker = _gameInstance.InGame.inGameManager.GetWildJoker().rank;

                if (_resultList[i].cards != null && _resultList[i].cards.Count > 0)
                {
                    List<Card> m_cards = new List<Card>();
                    int m_length = _resultList[i].cards.Count;
                    // At most 13 cards are drawn per row, and any extra in the response are only
                    // logged.
                    if (m_length > 13)
                    {
                        Debug.LogError("More than 13 cards found in result response ");
                        m_length = 13;
                    }

                    for (int j = 0; j < m_length; j++)
                    {
                        ServerCardObject m_cardID = _resultList[i].cards[j];
                        CardData m_card = new CardData(m_cardID);
                        Card m_item = Instantiate(PrefabsContainer.Prefabs.inGame.ChildPrefab.card, m_container).GetComponent<Card>();
                        m_item.transform.localScale = Vector3.one * CARD_SCALE;
                        // Cards of dropped players are created but left uninitialised; the isPack
                        // option below lays them out as a pack.
                        if (!isDropped && !m_isAllDrop)
                        {
                            m_item.Init(m_card, null, m_gameJoker);
                        }
                        m_cards.Add(m_item);
                    }

                    // Cards are aligned only when a cardGroup was parsed, and the practice "Free"
                    // label is also set only in this branch.
                    if (_resultList[i].cardGroup != null)
                    {
                        List<List<Card>> m_groups = new List<List<Card>>();
                        if (!isDropped && !m_isAllDrop)
                        {
                            // Splits the flat card list into the server's groups; a dropped hand
                            // stays as one group.
                            m_groups = UtilityScript.MakeGroup(m_cards, _resultList[i].cardGroup.groups);
                        }
                        else
                        {
                            m_groups.Add(m_cards);
                        }

                        if (isPractice)
                        {
                            m_newObj.transform.Find("WinAmount").GetComponent<Text>().text = "Free";
                        }

                        CardAlignmentParameters m_cardAlignParameters = new CardAlignmentParameters();

                        m_cardAlignParameters.cards = m_groups;
                        m_cardAlignParameters.container = m_container;
                        m_cardAlignParameters.numberOfCards = m_cards.Count;
                        m_cardAlignParameters.canvas = _gameInstance.InGame.inGameUiManager.GetCanvas();
                        m_cardAlignParameters.OnAnimationEnded = null;
                        // Places the cards directly at their positions without animating and
                        // without group strips.
                        m_cardAlignParameters.isDirectChangePos = true;
                        m_cardAlignParameters.isCreateStrip = false;
                        m_cardAlignParameters.stripLayer = _gameInstance.InGame.inGameUiManager.GetAllGameLayers().stripsLayer;
                        m_cardAlignParameters.isPack = isDropped || m_isAllDrop;
                        m_cardAlignParameters.isResultScreen = true;

                        CardAnimationController.instance.AlignCardGroups(m_cardAlignParameters);
                    }
                }
            }

            // Adjusting Scroll Rect 
            StartCoroutine(WaitAndAdjustScrollRect());
        }

        /// <summary>
        /// Showing the button to enable the Split Button and Rejoin
        /// </summary>
        /// <param name="resultData"></param>
        private void CheckRejoinAndSplitAvailability(List<ResultData> resultData)
        {
            reJoinButton.SetActive(false);
            splitButton.SetActive(false);

            if (_gameMode == GameMode.Tournament)
            {
                return;
            }

            RejoinData _data = GetRejoinAvailability(resultData);

            // Showing Rejoin button until 10 Sec
            if (_remainingCountDown > 10)
            {
                reJoinButton.SetActive(_data.isIamEligibaleForRejoin);
                if (_data.isIamEligibaleForRejoin)
                {
                    _rejoinData = _data;
                }
            }

            // Showing Split Button until 3 Sec
            if (_remainingCountDown > SPLIT_BUTTON_HIDE_BUFFER_TIME && CanShowSplitButton(resultData))
            {
                // If Rejoin not available or Udner time of 10 sec then showing split button
                if (!_data.isRejoinAvailableForAnyPlayer || _remainingCountDown < 10)
                {
                    splitButton.SetActive(true);
                }
               
            }

            // If the rejoin button vanished while its confirmation popup was open, the popup is
            // closed so an out-of-date rejoin cannot be confirmed.
            if(isRejoinMessageShowing && !reJoinButton.activeInHierarchy)
            {
                isRejoinMessageShowing = false;
                _gameInstance.InGame.inGameUiManager.DestroyScreen(InGameScreens.Message);
            }
        }

        private bool isRejoinMessageShowing = false;

        /// <summary>
        /// Works only for pool tables with more than two results and no prior rejoin, split click
        /// or game over. Players are sorted into safe (at or below the rejoin range), blocking
        /// (between the range and the limit) or out (at or above the limit).
        /// </summary>
        private RejoinData GetRejoinAvailability(List<ResultData> resultData)
        {
            RejoinData m_currentRejoinData = new RejoinData();
            GameData _gameData = _gameInstance.InGame.inGameManager.GetGameData();

            if (_flags.isGameOver || _flags.IsClickedOnRejoin || _flags.isClickedOnSplit || resultData.Count <= 2 || _gameData.roomData.type != GameType.Pool)
            {
                m_currentRejoinData.isRejoinAvailableForAnyPlayer = false;
                return m_currentRejoinData;
            }

            // Example: limit 101 and first drop 20 give a range of 79. Scores 40, 79 and 105
            // (local player) make the local player eligible with rejoin point 80.
            int rejoinRange = (int)_gameData.roomData.gameOrPoint - _gameData.roomData.firstDropPoint - 2;
            int drangerPoint = (int)_gameData.roomData.gameOrPoint;
            bool isSomeOneIsSafe = false;
            m_currentRejoinData.rejoinPoint = 0;

            for (int i = 0; i < resultData.Count; i++)
            {
                // Checking  Player score is in danger range or not
                if (resultData[i].totalPoints > rejoinRange && resultData[i].totalPoints < drangerPoint)
                {
                    m_currentRejoinData.isIamEligibaleForRejoin = false;
                    m_currentRejoinData.isRejoinAvailableForAnyPlayer = false;
                    return m_currentRejoinData;
                }
                else if (resultData[i].totalPoints <= rejoinRange)
                {
                    // There is some player in safe range
                    isSomeOneIsSafe = true;
                    if (resultData[i].totalPoints + 1 > m_currentRejoinData.rejoinPoint)
                    {
                        m_currentRejoinData.rejoinPoint = resultData[i].totalPoints + 1;       // Increasing 1 points with the maximum point
                    }
                }
                else if (resultData[i].totalPoints >= drangerPoint)
                {
                    // Enabling Rejoin button if someone is in danger
                    m_currentRejoinData.isRejoinAvailableForAnyPlayer = true;

                    if (resultData[i].userId == PlayerDataManager.GetPlayerGameDetails().userId)
                    {
                        // I am in danger
                        m_currentRejoinData.isIamEligibaleForRejoin = true;     
                    }
                }
            }

            // no one is safe
            if (!isSomeOneIsSafe)
            {
                // Without at least one safe player there is no score to rejoin at, so rejoin is
                // switched off entirely.
                m_currentRejoinData.isRejoinAvailableForAnyPlayer = m_currentRejoinData.isIamEligibaleForRejoin = false;
            }

            return m_currentRejoinData;
        }

        /// <summary>
        /// For pool tables with more than 2 players and no rejoin, split click or game over, this
        /// is false when the local player is out. It also needs enough joins and a small enough
        /// deduction total relative to the join count.
        /// </summary>
        private bool CanShowSplitButton(List<ResultData> resultData)
        {
            GameData _gameData = _gameInstance.InGame.inGameManager.GetGameData();
            if (_flags.IsAnyoneRejoined || _flags.isGameOver || _flags.IsClickedOnRejoin || _gameData.roomData.type != GameType.Pool || _gameData.roomData.players == 2)
            {
                return false;
            }

            int maximumPoint = (int)_gameData.roomData.gameOrPoint;
            int firstDropPoint = _gameData.roomData.firstDropPoint;
            int toatlDeductionPoint = 0;

            int totalInDanger = 0;

            if (_gameData.playerDetails == null)
            {
                _gameData.playerDetails = new List<GameData.PlayerDetails>();
            }

            for (int i = 0; i < resultData.Count; i++)
            {
                if (resultData[i].totalPoints >= maximumPoint)
                {
                    if (resultData[i].userId == PlayerDataManager.GetPlayerGameDetails().userId)
                    {
                        return false;
                    }
                }
                else
                {
                    totalInDanger++;
                    // Counts how many first drops this player could still absorb before reaching
                    // the limit; the int cast truncates. Example: limit 101, first drop 20 and
                    // total 30 give 70 / 20 = 3.5, counted as 3.
                    int temp_deductionPoints = (int)((float)(maximumPoint - 1 - resultData[i].totalPoints) / (float)firstDropPoint);
                    toatlDeductionPoint += temp_deductionPoints;
                }
            }

            // Checking in 4 player list how many player have joined
            if (_gameData.playerDetails.Count >= 4 && totalInDanger >= 4 || (_gameData.playerDetails.Count == 3 && totalInDanger >= 3))
            {
                return false;
            }

            // Getting total number of joined count
            int m_rejoinCountData = 0;
            for (int i = 0; i < _gameData.playerDetails.Count; i++)
            {
                m_rejoinCountData = m_rejoinCountData + _gameData.playerDetails[i].rejoinCount;
            }
            // Each rejoin counts as an extra entry. Example: 3 players with one rejoin give 4
            // entries.
            int totalJoinCount = _gameData.playerDetails.Count + m_rejoinCountData;

            // If all player in danger then not showing button
            if (totalJoinCount <= 2)
            {
                return false;
            }

            // Dividing completel amount into total players
            double toatlAmount = _gameData.roomData.entryFee * totalJoinCount;
            // Removing admin commision
            double poolAmount = toatlAmount - (toatlAmount * _gameData.roomData.adminCommission) / 100;


            // Calculating each shared money
            double toatlSplitData = (poolAmount / totalJoinCount) * toatlDeductionPoint;
            // With a positive pool this comes down to total deductions being fewer than total
            // entries. Example: 4 entries allow the button only when deductions sum to 3 or less.
            return toatlSplitData < poolAmount;      // We need less amount left then pool amount , if it is less then showing the split button

        }

        /// <summary>
        /// Wait for the end of frame and adjust scroll rect
        /// </summary>
        /// <returns></returns>
        private IEnumerator WaitAndAdjustScrollRect()
        {
            // Waiting for the end of frame lets the layout include the rows built this frame
            // before the view is scrolled to the top.
            yield return new WaitForEndOfFrame();
            scrollRect.verticalNormalizedPosition = 1;
        }
        #endregion
    }
}
