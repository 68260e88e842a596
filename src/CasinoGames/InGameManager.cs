/*
 * Runs one live table session for a betting game and links the socket messages, the countdown
 * timers, the result animations and the bet and balance UI. Start reads the current room, spawns a
 * bet timer and a result timer, and opens the table socket. OnTableMessageFound keeps only this
 * room's messages, stores the room details and game state, and branches on "stopbetting",
 * "betting" and "result"; a result leads through OnResultResponseFound to StartWheelRotation,
 * whose callback closes the round. Player objects refresh the wallet, win amount, last game id and
 * previous bets, and each timer tick reads those flags to lock betting and submit pending bets.
 * Leaving always goes through LoadMainMenu, which waits for the leave-match callback before it
 * loads the main menu.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Security.Cryptography;
using System.Collections.Concurrent;
using DG.Tweening;
using LitJson;
using System.Linq;

namespace CasinoGames
{
    public class InGameManager : MonoBehaviour
    {
        public const int EXTRA_TIME = 0;

        /// <summary>
        /// Set in Awake, so other components can reach this manager through it from their own
        /// Start; if several copies wake, the last one is kept.
        /// </summary>
        public static InGameManager instance;

        public SettingsData settingsData = new SettingsData();

        [SerializeField]
        private CountDownUiManager _countDownUiManagerScript;

        /// <summary>
        /// Seconds-remaining threshold: at or below it betting is closed and pending bets are
        /// submitted. It is also used for the place-your-bets popup margin.
        /// </summary>
        [SerializeField] private int betLockTime = default;

        /// <summary>
        /// Shared result record. Table and player messages fill it, and the same instance is handed
        /// to the animation controllers and read again in their end callback.
        /// </summary>
        [SerializeField] private ResultData _resultData = new ResultData();

        private TableRoomDetails _tableRoomDetails;

        /// <summary>
        /// Last state string the table sent. It is kept between messages that carry no game state,
        /// and the code compares it with "betting" and "result".
        /// </summary>
        private string _currentGameState = "";
        private string _betSubmissionGameId = "";

        /// <summary>
        /// Drives the betting countdown; its ticks arrive in OnCountDownFound.
        /// </summary>
        private TimerScript _timerObject;
        /// <summary>
        /// Drives the post-result wait; its ticks arrive in OnResultCountDownFound.
        /// </summary>
        private TimerScript _animationTimerScript;

        /// <summary>
        /// Read once in Start. When true, a positive win amount sets IsRewardAvailableToClaim, and
        /// the lock window neither resets old bets nor clears IsBetSubmited.
        /// </summary>
        private bool IS_TAKE_BET_MODE;

        public Scenes _currentScene;

        /// <summary>
        /// Mutable flags shared with other components through GetFlags; the countdown handler and
        /// the socket handlers read and write them every round.
        /// </summary>
        [SerializeField]
        private Flags _flags = new Flags();

        /// <summary>
        /// Rebuilt from each player object: totalBet is reset to 0 first, then refilled only when a
        /// bet block is present.
        /// </summary>
        private PreviousBetData _previousBetData = new PreviousBetData();
        private TableMessageData _currentTableMessage;
        /// <summary>
        /// Holds only entries whose totalBet is above zero, and is replaced whenever
        /// StoreMultiBetDat accepts a betArray.
        /// </summary>
        private List<MultiBetData> _multiBetdata = new List<MultiBetData>();

        [SerializeField]
        private TMP_Text _resultCountDownText;

        [SerializeField]
        private Text _pingPongDateTimeText;

        /// <summary>
        /// Hand id from the latest player object; it is used as the key of the local history entry
        /// added when an animation ends.
        /// </summary>
        public string lastHandId;

        private void Awake()
        {
            // Awake runs before any Start, so the instance is ready before Start connects the
            // socket and messages can arrive.
            instance = this;
        }

        // Start is called before the first frame update
        void Start()
        {
            // Take-bet mode and the scene are cached here, and the code reads the cached values
            // for the rest of the session.
            IS_TAKE_BET_MODE = GameManager.instance.GetCurrentRoomData().IsTakeBetMode();
            _currentScene = GameManager.instance.GetCurrentScene();

            _timerObject = GameManager.instance.SpawnTimer();
            // Parenting the spawned timers to this object means they are destroyed together with
            // this manager when the scene changes.
            _timerObject.transform.parent = transform;
            // Each tick of this timer calls OnCountDownFound with the processed remaining time.
            _timerObject.SetCallBackMethod(OnCountDownFound);

            _animationTimerScript = GameManager.instance.SpawnTimer();
            _animationTimerScript.transform.parent = transform;
            // Each tick of this timer calls OnResultCountDownFound.
            _animationTimerScript.SetCallBackMethod(OnResultCountDownFound);

            // From here on, table, player and bet messages arrive asynchronously through the
            // public On... handlers below.
            SocketController.instance.ConnectToTable();

            // Manual mode builds local room details with gameId "1" and opens betting at once,
            // since it does not wait for a table message to supply them.
            if (GameManager.instance.GetCurrentRoomData().isManualMode)
            {
                _tableRoomDetails = new TableRoomDetails();
                _tableRoomDetails.gameId = "1";
                _tableRoomDetails.gameType = GameManager.instance.GetCurrentRoomData().gameType;
                _tableRoomDetails.roulleteRoomId = GameManager.instance.GetCurrentRoomData().roulleteRoomId.ToString() ?? "";
                GetFlags().IsTimeAvailableToBet = true;

            }

            if (_pingPongDateTimeText != null)
            {
                // InvokeRepeating looks the method up by its name string, so renaming
                // UpdatePingPongDateTime breaks it silently; the first call comes after 0.1 s and
                // later calls every 1 s.
                InvokeRepeating("UpdatePingPongDateTime", 0.1f, 1);
            }

        }

        void UpdatePingPongDateTime()
        {
            if (_pingPongDateTimeText != null)
            {
                // Local time as day-month-year on a 12-hour clock with an AM/PM designator.
                _pingPongDateTimeText.text = DateTime.Now.ToString("dd-MM-yyyy - hh:mm:ss tt");
            }
        }

        /// <summary>
        /// Only these two scenes use multi-bet handling, which changes how submits, chip clearing
        /// and previous-bet restoring behave.
        /// </summary>
        public bool IsMultiBetActive()
        {
            if (_currentScene == Scenes.Spin2WinProTimer || _currentScene == Scenes.CarRaceGame)
            {
                return true;
            }
            return false;
        }

        public Flags GetFlags()
        {
            return _flags;
        }

        public PreviousBetData GetPreviousBet()
        {
            return _previousBetData;
        }

        public TableRoomDetails GetTableRoomDetails()
        {
            return _tableRoomDetails;
        }

        public ResultData GetResultData()
        {
            return _resultData;
        }

        public List<MultiBetData> GetMultiBets()
        {
            return _multiBetdata;
        }


        /// <summary>
        /// In the car race scene on Android, automatic submits fire only while this button is
        /// interactable.
        /// </summary>
        [SerializeField] private Button submitBetButton = default;


        #region COUNTDOWN


        /// <summary>
        /// Result-timer tick: while 3 or more seconds remain it shows a wait text, for example 5
        /// gives "Please wait 5  seconds", and below 3 it clears the text.
        /// </summary>
        public void OnResultCountDownFound(ProcessedTimeData m_processTimeData)
        {
            if (_resultCountDownText != null)
            {
                if (m_processTimeData.remainingTime >= 3)
                {
                    _resultCountDownText.text = "Please wait " + (m_processTimeData.remainingTime) + "  seconds";
                }
                else
                {
                    _resultCountDownText.text = "";
                }
            }
        }

        /// <summary>
        /// Bet-timer tick. It updates the countdown UI, sets the betting window, submits pending
        /// bets near the lock and refreshes the buttons. The steps run in order because each later
        /// check reads flags set by the earlier ones.
        /// </summary>
        public void OnCountDownFound(ProcessedTimeData m_processTimeData)
        {
            if (_resultCountDownText != null)
            {
                _resultCountDownText.text = "";
            }

            // The countdown UI is skipped only while a claimable reward exists for a game other
            // than the one the table is now running.
            if (GetFlags().IsRewardAvailableToClaim == false || GetResultData().lastGameId == GetTableRoomDetails().gameId)
            {
                _countDownUiManagerScript.UpdateCountDown(m_processTimeData);
            }

            // Result-countdown ticks only zero the quiz display and return before any betting
            // logic runs.
            if (m_processTimeData.isResultCountDown)
            {
                QuizUiManager.instance.OnCountDownUpdated(0);
                return;
            }


            if (GetFlags().IsRewardAvailableToClaim == false && QuizUiManager.instance != null)
            {
                QuizUiManager.instance.OnCountDownUpdated(m_processTimeData.remainingTime);
            }


            // With betLockTime 10, a tick of 11 leaves betting open and a tick of 10 closes it.
            _flags.IsTimeAvailableToBet = m_processTimeData.remainingTime > (betLockTime);

            // A background submit happens only on the tick showing exactly 2 seconds, and only if
            // nothing has been submitted and no reward is pending.
            if (GetFlags().IsRewardAvailableToClaim == false && GetFlags().IsBetSubmited == false && m_processTimeData.remainingTime == 2)
            {                
                if (_currentScene == Scenes.CarRaceGame && GameConstants.currentPlatform == RuntimePlatform.Android)
                {
                    if (submitBetButton.interactable)
                        BetHandller.instance.SubmitBetInBackground();
                }
                else
                {
                    BetHandller.instance.SubmitBetInBackground();
                }
            }

            // Lock window: SubmitBet(false, false) is called on every tick here while
            // IsBetSubmited stays false and no reward is pending.
            if (m_processTimeData.remainingTime <= betLockTime)
            {
                if (GetFlags().IsTimeAvailableToBet)
                {
                    GetFlags().IsTimeAvailableToBet = false;

                    if (_currentScene == Scenes.FunTarget)
                    {
                        BetHandller.instance.UpdateTableText(TableTextType.BetTimeOver);
                    }
                }

                if (GetFlags().IsRewardAvailableToClaim == false && GetFlags().IsBetSubmited == false)
                {
                    if (_currentScene == Scenes.CarRaceGame && GameConstants.currentPlatform == RuntimePlatform.Android)
                    {
                        if (submitBetButton.interactable)
                            BetHandller.instance.SubmitBet(false, false);
                    }
                    else
                    {
                        BetHandller.instance.SubmitBet(false, false);

                    }
                }

                // Outside take-bet mode, old bets are reset on every tick inside the lock window.
                if (IS_TAKE_BET_MODE == false)
                {
                    BetHandller.instance.ResetOldBet();
                }
                // The buttons are refreshed only on the tick that equals betLockTime exactly; a
                // tick sequence that skips that value gets no refresh from this line.
                if (m_processTimeData.remainingTime == betLockTime)
                {
                    BetHandller.instance.UpdateButtons();
                }
            }
            else
            {
                GetFlags().IsTimeAvailableToBet = true;

                // While betting is open outside take-bet mode, the submitted flag is cleared each
                // tick, so the next lock window submits again.
                if (IS_TAKE_BET_MODE == false)
                {
                    GetFlags().IsBetSubmited = false;
                }
            }


            // The first tick after entering or a successful reconnect refreshes the buttons once;
            // the flag is then cleared for all later ticks.
            if (GetFlags().IsJustEnterOrResume)
            {
                BetHandller.instance.UpdateButtons();
            }

            GetFlags().IsJustEnterOrResume = false;

        }

        #endregion //COUNTDOWN

        #region SOCKETS

        /// <summary>
        /// Table socket handler. It filters by room, requires a success value of at least 1, stores
        /// room details, state and quiz data, processes any player object, and then runs the branch
        /// for the current state.
        /// </summary>
        public void OnTableMessageFound(string resp)
        {
            JsonData data = JsonUtility.ParseIntoJsonObject(resp);

            // Messages for another room are dropped; the two room ids are compared in string form.
            if (data["roulleteRoomId"].ToString() != (GameManager.instance.GetCurrentRoomData().roulleteRoomId.ToString() ?? ""))
            {
                return;
            }

            if (JsonUtility.IsSuccessValueGreaterThanOrEqualsToOne(data))
            {
                // The message object is replaced every time, but room details and state are
                // overwritten only when the message carries them, so earlier values persist
                // otherwise.
                _currentTableMessage = JsonUtility.ParseIntoObject<TableMessageData>(JsonUtility.ExtractData(data).ToJson());

                if (_currentTableMessage != null)
                {

                    if (_currentTableMessage.roomDetails != null)
                    {
                        _tableRoomDetails = _currentTableMessage.roomDetails;
                    }

                    if (_currentTableMessage.gameState != null)
                    {
                        _currentGameState = _currentTableMessage.gameState.state;
                    }

                    if (_currentTableMessage.quizDetails != null && QuizUiManager.instance != null)
                    {
                        QuizUiManager.instance.UpdateQuizData(_currentTableMessage.quizDetails);
                    }



                }

                // The player object is handled before the state branches, so the wallet, win
                // amount and lastGameId they read are already current.
                if (JsonUtility.ExtractData(data).Keys.Contains("playerObj"))
                {
                    OnPlayerObjectFound(JsonUtility.ExtractData(data)["playerObj"].ToJson());
                }


                if (_currentTableMessage != null)
                {
                    // Stop-betting closes the round for input: it clears the win display outside
                    // take-bet mode, drops old bets, hides the info screen and win effects,
                    // fetches history and disables betting.
                    if (_currentTableMessage.gameState != null && _currentTableMessage.gameState.state == "stopbetting")
                    {

                        if (IS_TAKE_BET_MODE == false)
                        {
                            BetHandller.instance.GetBalanceUI().ShowWinAmount(0);
                        }

                        BetHandller.instance.ResetOldBet();

                        InGameUiManager.instance.ToggleScreen(InGameScreens.InfoScreen, false);
                        BetHandller.instance.UpdateTableText(TableTextType.BetTimeOver);

                        if (FunTargetTimerWheelController.instance != null)
                        {
                            FunTargetTimerWheelController.instance.ToggleWheelOverlay(false);
                        }

                        HistoryUiManager.instance.FetchHistory(false);
                        InGameUiManager.instance.StopWinningAnimationRoutine();
                        BetHandller.instance.ToggleWinNumberHightLightEffect(false);
                        GetFlags().IsTimeAvailableToBet = false;
                        BetHandller.instance.UpdateButtons();
                    }
                    else if (_currentTableMessage.time != null && _currentTableMessage.roomDetails != null && _currentGameState == "betting")
                    {

                        // A submitted flag with no player object, no win and no pending reward is
                        // treated as stale; the flag is cleared and old bets are reset by force.
                        if (_currentTableMessage.playerObj == null && GetResultData().winningAmount <= 0 && GetFlags().IsRewardAvailableToClaim == false && GetFlags().IsBetSubmited)
                        {
                            GetFlags().IsBetSubmited = false;
                            BetHandller.instance.ResetOldBetsForceFully();
                        }

                        if (FunTargetTimerWheelController.instance != null)
                        {
                            FunTargetTimerWheelController.instance.ToggleWheelOverlay(false);
                        }

                        HistoryUiManager.instance.FetchHistory(false);
                        InGameUiManager.instance.StopWinningAnimationRoutine();
                        // Syncs the bet timer with the server time; its ticks then drive
                        // OnCountDownFound.
                        _timerObject.UpdateCountDown(_currentTableMessage, false, 0);

                        if (GetFlags().IsRewardAvailableToClaim == false && GetFlags().IsTimeAvailableToBet)
                        {
                            BetHandller.instance.ToggleBetting(true);
                        }

                        // The popup appears only early in the round: with betLockTime 10 it shows
                        // only when more than 15 seconds remain.
                        if (_currentTableMessage.time.remainingTime > betLockTime + 5)
                        {
                            InGameUiManager.instance.ShowWarningPopUP(TableTextType.PlaceYourBets);
                        }

                        BetHandller.instance.UpdateTableText(TableTextType.MinBet);
                        BetHandller.instance.UpdateButtons();
                    }
                    else if (_currentTableMessage.matchResult != null && _currentGameState == "result")
                    {
                        if (_currentTableMessage.time != null && _currentTableMessage.roomDetails != null)
                        {
                            // Runs the result timer from the same message, feeding
                            // OnResultCountDownFound.
                            _animationTimerScript.UpdateCountDown(_currentTableMessage, false);
                        }

                        HistoryUiManager.instance.FetchHistory(true);
                        BetHandller.instance.ToggleWinNumberHightLightEffect(false);

                        GetResultData().number = _currentTableMessage.matchResult.number ?? "";
                        GetResultData().bonus = _currentTableMessage.matchResult.bonusX;
                        
                        // Card games parse the result number as an int to build the card sequence,
                        // taking sprite data from CardScroller when it exists and from the
                        // dragon-tiger scroller otherwise.
                        if(_currentTableMessage.matchResult.andarBahar != null)
                        {
                            GetResultData().andarCard = _currentTableMessage.matchResult.andarBahar.andar;
                            GetResultData().baharCard = _currentTableMessage.matchResult.andarBahar.bahar;
                            GetResultData().SetSpriteNumber(int.Parse(GetResultData().number), GetResultData().andarCard , GetResultData().baharCard , (CardScroller.instance != null ? CardScroller.instance.GetCardSpriteData() : CardScrollerForDragonTiger.instance.GetCardSpriteData()));
                        }

                        GetFlags().IsTimeAvailableToBet = false;
                        BetHandller.instance.UpdateButtons();

                        OnResultResponseFound(_currentTableMessage.matchResult, _currentTableMessage.time);
                    }


                }
            }
        }

        /// <summary>
        /// Decides whether to animate a result. It animates only when the result arrives near the
        /// start of the result phase: with totalTime 15, remainingTime must be 13 or more.
        /// Otherwise it just applies the stored userBalance to the wallet and the balance display.
        /// </summary>
        public void OnResultResponseFound(MatchResult matchResult, GameCountDown timerData)
        {

            Debug.LogError("Animation called ");

            if (_currentScene == Scenes.CarRaceGame && GameConstants.currentPlatform == RuntimePlatform.Android)
            {
                // The car race scene on Android zeroes the total-bet display when a result
                // arrives.
                BetHandller.instance.GetBalanceUI().UpdateTotalBet(0);
            }

            // A missing timer is replaced with a default GameCountDown, so the time comparison
            // below can still run.
            if (timerData == null)
            {
                timerData = new GameCountDown();
                Debug.LogError("Null Reference exception found timerData is null");
            }

            if (timerData.remainingTime >= timerData.totalTime - 2)
            {
                // The animation runs only if no reward is pending, or if the pending reward
                // belongs to the current game id; in that case the method returns without the
                // balance update.
                if (GetFlags().IsRewardAvailableToClaim == false || GetResultData().lastGameId == _tableRoomDetails.gameId)
                {
                    GetResultData().number = matchResult.number ?? "";
                    GetResultData().bonus = matchResult.bonusX;
                    StartWheelRotation();
                    return;
                }

            }

            PlayerDataManager.GetPlayerGameDetails().totalWallet = GetResultData().userBalance;
            BetHandller.instance.GetBalanceUI().UpdateAvailableBalance(GetResultData().userBalance);
        }

        /// <summary>
        /// Starts the result animation with the first controller present in the scene. The
        /// FunTarget wheel is handled separately below, and every path calls back into the local
        /// OnWheelRotationEnded.
        /// </summary>
        public void StartWheelRotation()
        {
            // Round-end callback. It parses the number as an int for its sound, records local
            // history, handles manual-mode respins, plays the win or loss feedback, and then
            // checks maintenance and account blocking.
            void OnWheelRotationEnded(ResultData res)
            {
                SoundManager.instance.PlayNumberSound(int.Parse(GetResultData().number));
                SoundManager.instance.StopSound(SoundTypes.wheelRotate);

                // In the roulette timer scene the FunTarget wheel starts its own rotation again
                // after the result.
                if(GameManager.instance.GetCurrentScene() == Scenes.RouletteTimer)
                {
                    FunTargetTimerWheelController.instance.StartRotation();
                }

                // The history entry pairs lastHandId with the total bet currently shown, the
                // stored win amount and the result number.
                HistoryUiManager.instance.AddLocalHistoryData(new LocalBetHistoryData(lastHandId, BetHandller.instance.GetBalanceUI().totalBet,_resultData.winningAmount,_resultData.number));

                // In manual mode, a Spin that returns true force-submits the bet; otherwise
                // betting reopens with the submitted flag cleared.
                if (GameManager.instance.GetCurrentRoomData().isManualMode)
                {
                    if (InGameUiManager.instance.GetManualModeUI().Spin())
                    {
                        BetHandller.instance.SubmitBet(true);

                        Debug.LogError("FORCE SUBMITTING");
                    }
                    else
                    {
                        GetFlags().IsBetSubmited = false;
                        GetFlags().IsTimeAvailableToBet = true;
                    }
                }

                // This scene always plays the Lost sound first; on a win, StopWinSoundRoutine
                // stops it and the coroutine plays Win after 0.1 s.
                if (_currentScene == Scenes.Spin2WinProTimer)
                {
                    SoundManager.instance.PlaySound(SoundTypes.Lost);

                }
                BetHandller.instance.ToggleWinNumberHightLightEffect(true,GetResultData().number, false);

                if (GetResultData().winningAmount > 0)
                {
                    if (_currentScene == Scenes.Spin2WinProTimer)
                    {
                        StopWinSoundRoutine();
                        winningSoundPlayRoutine = WaitAndPlayWinningSound();
                        StartCoroutine(winningSoundPlayRoutine);
                    }
                    else
                    {
                        SoundManager.instance.PlaySound(SoundTypes.Win);
                    }
                    BetHandller.instance.UpdateTableText(TableTextType.Won);
                }
                else
                {
                    // A loss also clears IsBetSubmited and puts the minimum-bet text back on the
                    // table.
                    SoundManager.instance.PlaySound(SoundTypes.Lost);
                    GetFlags().IsBetSubmited = false;
                    BetHandller.instance.UpdateTableText(TableTextType.MinBet);
                }
                BetHandller.instance.OnWheelAnimationEnded();

                // Maintenance is checked before account blocking, so at most one message appears;
                // either one closes the application when Ok is pressed.
                if (settingsData.isAppUnderMaintenance)
                {
                    InGameUiManager.instance.ShowMessage(settingsData.maintenanceModeDesc, delegate ()
                    {
                        GameManager.instance.CloseApplicationInLoop();
                    }, "Ok");
                }

                else if (PlayerDataManager.GetPlayerGameDetails().isAccountBlock)
                {
                    InGameUiManager.instance.ShowMessage("Your account is blocked by admin, please contact with admin to unlock your account", delegate ()
                    {
                        GameManager.instance.CloseApplicationInLoop();
                    }, "Ok");
                }
            }

            // Only the first animation controller present in the scene is used. Dragon vs tiger
            // starts two animations, and only the first of them calls back.
            if (PingPongResultUiManager.instance != null)
            {
                PingPongResultUiManager.instance.ShowWinAnimation(GetResultData(), OnWheelRotationEnded);
            }
            else if (CardScroller.instance != null)
            {
                CardScroller.instance.ShowAnimation(_resultData, OnWheelRotationEnded);
            }
            else if (DragonVsTigerAnimationManager.instance != null)
            {
                DragonVsTigerAnimationManager.instance.ShowAnimation(_resultData, OnWheelRotationEnded);
                CardScrollerForDragonTiger.instance.ShowAnimation(_resultData, null);
            }
            else if (HorseAnimationController.instance != null)
            {
                HorseAnimationController.instance.ShowAnimation(_resultData, OnWheelRotationEnded);
            }
            else if (CarRaceAnimationController.instance != null)
            {
                CarRaceAnimationController.instance.ShowAnimation(_resultData, OnWheelRotationEnded);
            }
            else if (BullRaceAnimationManager.instance != null)
            {
                BullRaceAnimationManager.instance.ShowAnimation(_resultData, OnWheelRotationEnded);
            }

            // If the FunTarget wheel is already spinning, the method returns before the sound and
            // RotateWheel, so a second rotation is not started.
            if (FunTargetTimerWheelController.instance != null)
            {
                if (FunTargetTimerWheelController.instance.IsWheelAnimationRunning())
                    return;
            }

            // Scenes without the wheel also reach this sound; OnWheelRotationEnded stops it when
            // their animation ends.
            SoundManager.instance.PlaySound(SoundTypes.wheelRotate);
            if (FunTargetTimerWheelController.instance != null)
            {
                FunTargetTimerWheelController.instance.RotateWheel(GetResultData(), OnWheelRotationEnded);
            }
        }

        public string GetCurrentState()
        {
            return _currentGameState;
        }


        /// <summary>
        /// Applies a player object for this room. It stores multi-bets when printing exists,
        /// records the game and hand ids, updates the balance and win amount, rebuilds previous
        /// bets, and may restore the last bet on the table.
        /// </summary>
        public void OnPlayerObjectFound(string serverResponse)
        {
            JsonData obj = JsonMapper.ToObject(serverResponse);

            if (obj["roulleteRoomId"].ToString() != GameManager.instance.GetCurrentRoomData().roulleteRoomId.ToString())
            {
                Debug.LogError("Room id not matched hence returning");
                return;
            }

            if (PrintingManager.instance != null)
            {
                StoreMultiBetDat(obj);
            }

            if (obj.Keys.Contains("gameId") && obj["gameId"] != null)
            {
                GetResultData().lastGameId = obj["gameId"].ToString();
            }


            InGameUiManager.instance.ShowHandId(obj["handId"].ToString());

            lastHandId = obj["handId"].ToString();
            // The balance starts from the stored wallet and is overwritten only when the message
            // carries wallet.totalWallet.
            _resultData.userBalance = PlayerDataManager.GetPlayerGameDetails().totalWallet;

            if (obj["wallet"] != null && obj["wallet"]["totalWallet"] != null)
            {
                _resultData.userBalance = double.Parse(obj["wallet"]["totalWallet"].ToString());
                PlayerDataManager.GetPlayerGameDetails().totalWallet = _resultData.userBalance;

                // The balance display is updated here only right after entry or a reconnect;
                // otherwise the stored balance appears later, for example in
                // OnResultResponseFound's late branch.
                if (GetFlags().IsJustEnterOrResume)
                {
                    BetHandller.instance.GetBalanceUI().UpdateAvailableBalance(_resultData.userBalance);

                }
            }

            if (obj["winAmount"] != null)
            {
                // The car race scene reads multiBetWinAmount instead of winAmount, but only when
                // winAmount is present.
                if (GameManager.instance.GetCurrentScene() == Scenes.CarRaceGame)
                {
                    _resultData.winningAmount = double.Parse(obj["multiBetWinAmount"].ToString());
                }
                else
                {
                    _resultData.winningAmount = double.Parse(obj["winAmount"].ToString());
                }


                if (IS_TAKE_BET_MODE)
                {
                    GetFlags().IsRewardAvailableToClaim = _resultData.winningAmount > 0;
                }
            }

            // In automatic, non-take-bet play a win counts only for the current game: lastGameId
            // "41" against table gameId "42" zeroes it.
            if (GameManager.instance.GetCurrentRoomData().isManualMode == false && IS_TAKE_BET_MODE == false && GetResultData().lastGameId != _tableRoomDetails.gameId)
            {
                _resultData.winningAmount = 0;
            }

            
            // Reset first, so a player object without a bet block leaves a total of 0 and the
            // earlier bet list.
            _previousBetData.totalBet = 0;

            if (obj["bet"] != null)
            {
                _previousBetData.totalBet = double.Parse(obj["bet"]["totalBet"].ToString());
                _previousBetData.previousBets = BetUtility.ParseServerGivenBetData(obj["bet"]["betData"]);
            }


            // Outside multi-bet scenes, last bets are restored when a take-bet win is pending or
            // the player's last game is the current one.
            if (IsMultiBetActive() == false)
            {
                if ((IS_TAKE_BET_MODE == true && _resultData.winningAmount > 0) || GetResultData().lastGameId == _tableRoomDetails.gameId)
                {
                    GetFlags().IsBetSubmited = IsMultiBetActive() == false && _previousBetData.totalBet > 0;


                    if (_previousBetData.previousBets != null && _previousBetData.previousBets.Count > 0)
                    {
                        double userBalance = _resultData.userBalance;

                        // Outside take-bet mode, when the state is not "betting", ShowLastBet
                        // receives -1 in place of the balance.
                        if (IS_TAKE_BET_MODE == false && _currentGameState != "betting")
                        {
                            userBalance = -1;
                        }

                        BetHandller.instance.ShowLastBet(_previousBetData.previousBets, _previousBetData.totalBet, userBalance, GetResultData().lastGameId);
                    }

                }
            }

        }

        /// <summary>
        /// Bet-submit handler. Empty responses are ignored. On success it updates the wallet,
        /// clears chips and the submitted flag in multi-bet scenes, and prints a ticket when a
        /// printer manager exists; on failure it shows the server message.
        /// </summary>
        public void OnBetSubmitResponseFound(string serverResponse)
        {
            if (!string.IsNullOrEmpty(serverResponse))
            {
                var res = LitJson.JsonMapper.ToObject(serverResponse);

                if (JsonUtility.IsSuccess(res))
                {
                    BetHandller.instance.UpdateTableText(TableTextType.BetSubmited);

                    PlayerDataManager.GetPlayerGameDetails().totalWallet = double.Parse(res["data"]["playerObj"]["wallet"]["totalWallet"].ToString());

                    if (IsMultiBetActive())
                    {
                        BetHandller.instance.DeleteChips();

                        // The car race scene on Android shows the server's allTtotalBet; other
                        // multi-bet scenes reset the total-bet display to 0.
                        if (_currentScene == Scenes.CarRaceGame && GameConstants.currentPlatform == RuntimePlatform.Android)
                        {
                            BetHandller.instance.GetBalanceUI().UpdateTotalBet(double.Parse(res["data"]["playerObj"]["allTtotalBet"].ToString()));
                        }
                        else
                        {
                            BetHandller.instance.GetBalanceUI().UpdateTotalBet(0);
                        }


                        // Clearing the flag lets the countdown handler's submit conditions pass
                        // again during the same round.
                        GetFlags().IsBetSubmited = false;
                    }

                    if (PrintingManager.instance != null)
                    {
                        if (res["data"]["playerObj"]["bet"] != null)
                        {
                            StoreMultiBetDat(res["data"]["playerObj"]);

                            var totalBet = double.Parse(res["data"]["playerObj"]["bet"]["totalBet"].ToString());

                            var history = BetUtility.ParseServerGivenBetData(res["data"]["playerObj"]["bet"]["betData"]);

                            DateTime submitingTime = DateTime.Parse(res["data"]["playerObj"]["bet"]["dateTime"].ToString());

                            PrintingData data = new PrintingData();

                            data.ticketId = res["data"]["playerObj"]["handId"].ToString();
                            // Ticket time uses a two-digit year and a 12-hour clock, and the win
                            // amount column is "-".
                            data.ticketTime = submitingTime.ToString("dd/MM/yy hh:mm:ss tt");
                            data.totalBet = UIUtility.MakeString(totalBet);
                            data.winAmt = "-";
                            data.betHistory = history;

                            PrintingManager.instance.TakePrint(data);
                        }
                    }
                }
                else
                {
                    // A failure whose message contains "already", in any case, is ignored; any
                    // other failure shows the message and returns to the main menu on Ok.
                    if (!JsonUtility.GetMessage(res).ToLower().Contains("already"))
                    {
                        InGameUiManager.instance.ShowMessage("Unable to submit bet : " + JsonUtility.GetMessage(res), delegate ()
                        {
                            LoadMainMenu();
                        }, "Ok");
                    }


                }

            }
        }

        /// <summary>
        /// Replaces the multi-bet list from a betArray whose string form is longer than 2
        /// characters, keeping only entries with a positive totalBet; otherwise the previous list
        /// stays.
        /// </summary>
        public void StoreMultiBetDat(JsonData data)
        {
            if (data.Keys.Contains("betArray"))
            {
                if (data["betArray"] != null)
                {
                    if (data["betArray"].ToString().Length > 2)
                    {
                        if (_multiBetdata == null)
                        {
                            _multiBetdata = new List<MultiBetData>();
                        }

                        _multiBetdata.Clear();

                        for (int i = 0; i < data["betArray"].Count; i++)
                        {
                            double totalBet = double.Parse(data["betArray"][i]["totalBet"].ToString());
                            if (totalBet > 0)
                            {
                                _multiBetdata.Add(new MultiBetData(data["betArray"][i], totalBet));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Take-bet handler. On success it reads the win before zeroing it, clears both flags,
        /// reads the wallet from data.playerobj.wallet.totalWallet, and passes both values to
        /// BetHandller.
        /// </summary>
        public void OnTakeBetResponseFound(string socketResponse)
        {

            var jObj = JsonUtility.ParseIntoJsonObject(socketResponse);


            if (JsonUtility.IsSuccess(jObj))
            {
                var winningAmount = GetResultData().winningAmount;

                GetResultData().winningAmount = 0;
                GetFlags().IsBetSubmited = false;
                GetFlags().IsRewardAvailableToClaim = false;

                var totalWallet = double.Parse(JsonUtility.ExtractData(jObj)["playerobj"]["wallet"]["totalWallet"].ToString());

                BetHandller.instance.OnTakeBetSuccess(totalWallet, winningAmount);
            }
        }

        /// <summary>
        /// The balance is refetched whether or not reconnection succeeded; success marks a fresh
        /// entry, so the next tick refreshes the buttons and the next player object updates the
        /// balance display.
        /// </summary>
        public void OnReconnected(bool isSuccess, string errorMessage, bool isReconnectedAtSartup)
        {
            PlayerDataManager.FetchUserBalance(null);

            if (isSuccess)
            {
                GetFlags().IsJustEnterOrResume = true;

            }

        }

        /// <summary>
        /// Stops any pending delayed win sound together with the Lost sound that precedes it in the
        /// Spin2WinProTimer scene.
        /// </summary>
        void StopWinSoundRoutine()
        {
            if (winningSoundPlayRoutine != null)
            {
                StopCoroutine(winningSoundPlayRoutine);
            }

            SoundManager.instance.StopSound(SoundTypes.Lost);
        }

        /// <summary>
        /// Handle of the delayed win-sound coroutine, kept so StopWinSoundRoutine can cancel it.
        /// </summary>
        private IEnumerator winningSoundPlayRoutine;
        /// <summary>
        /// Waits 0.1 s, then plays Win and shows the popup with the stored bonus and win amount.
        /// </summary>
        IEnumerator WaitAndPlayWinningSound()
        {
            yield return new WaitForSeconds(0.1f);

            SoundManager.instance.PlaySound(SoundTypes.Win);
            InGameUiManager.instance.ShowWinningPopUpAnimation(_resultData.bonus, _resultData.winningAmount);
        }


        public void OnReconnectionProcedureStarted()
        {
            StopWinSoundRoutine();
        }

        /// <summary>
        /// Audio is turned off on both pause and resume; resuming stops the wheel and leaves the
        /// table through LoadMainMenu.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            SoundManager.instance.ToggleAudio(false);
            if (pause == false)
            {
                if (FunTargetTimerWheelController.instance != null)
                {
                    FunTargetTimerWheelController.instance.StopWheelRotation();
                }

                LoadMainMenu();
            }
        }


        /// <summary>
        /// Set while the leave coroutine runs, so LoadMainMenu cannot start it twice.
        /// </summary>
        bool isDisconectRoutineRunning = false;

        /// <summary>
        /// Shows the loading screen, drops pending socket responses and sends the leave request,
        /// then waits for the callback, whatever its result, before loading the main menu.
        /// </summary>
        IEnumerator WaitAndCloseConnection()
        {
            isDisconectRoutineRunning = true;

            InGameUiManager.instance.ToggleScreen(InGameScreens.Loading, true);

            bool isLeaveRoomRoutineEnded = false;

            if (SocketController.instance != null)
            {
                SocketController.instance.ClearAllPendingResponse();

                SocketController.instance.SendLeaveMatchRequest((isSuccessLeaveProcess) =>
               {
                   isLeaveRoomRoutineEnded = true;
               });
            }

            yield return new WaitUntil(() => isLeaveRoomRoutineEnded);

            isDisconectRoutineRunning = false;

            GameManager.instance.LoadScene(Scenes.MainMenu);

        }

        /// <summary>
        /// Only the first call starts the leave process; it also stores SplashScreenShow as 1 in
        /// PlayerPrefs.
        /// </summary>
        public void LoadMainMenu()
        {
            if (isDisconectRoutineRunning == false)
            {
                StartCoroutine(WaitAndCloseConnection());
                PlayerPrefs.SetInt("SplashScreenShow", 1);
            }
        }


        #endregion //SOCKETS

    }


    [System.Serializable]
    public class PreviousBetData
    {
        public List<BetHistory> previousBets;
        public double totalBet;

        public PreviousBetData(List<BetHistory> m_previousBets, double m_totalBet)
        {
            previousBets = m_previousBets;
            totalBet = m_totalBet;
        }

        public PreviousBetData()
        {

        }

        /// <summary>
        /// True only with a non-empty bet list and a positive total strictly below the balance: a
        /// total of 100 with a balance of 100 gives false.
        /// </summary>
        public bool CanUsePrevBet(double availableBalance)
        {
            if (previousBets != null && previousBets.Count > 0 && totalBet > 0 && totalBet < availableBalance)
            {
                return true;
            }

            return false;
        }
    }

    [System.Serializable]
    public class ResultData
    {
        public string number;
        public double winningAmount;
        public double userBalance;
        public int bonus;
        public string lastGameId;
        public int andarCard;
        public int baharCard;

        public Sprite numberSprite;

        public List<Sprite> cardSequences = new List<Sprite>();



        /// <summary>
        /// Builds a random card run ending on the andar and bahar cards. Card numbers 1 to 52 are
        /// used, all suit numbers of num and bahar are removed, and so are those of andar unless
        /// andar is one of num's suit numbers. If it is, 9 random cards are followed by bahar and
        /// then andar, 11 in all; otherwise 8 random cards are followed by andar and then bahar, 10
        /// in all.
        /// </summary>
        public void SetSpriteNumber(int num, int andar, int bahar, CardSpriteData cardSpriteData)
        {
            number = num.ToString() ?? "";
            numberSprite = cardSpriteData.GetSprite(num);
            andarCard = andar;
            baharCard = bahar;

            List<int> TempList = Enumerable.ToList(Enumerable.Range(1, 52));
            cardSequences.Clear();

            List<int> currentCardSequence = new List<int>();

            bool isOpeningRoundWon = false;

            int cardCount = 9;


            List<int> tempSuitList = CommonUtility.GetAllSuitNumbers(num);

            for (int i = 0; i < tempSuitList.Count; i++)
            {
                TempList.Remove(tempSuitList[i]);

                if (tempSuitList[i] == andar)
                {
                    isOpeningRoundWon = true;
                }
            }

            tempSuitList = CommonUtility.GetAllSuitNumbers(bahar);

            if (isOpeningRoundWon == false)
            {
                tempSuitList.AddRange(CommonUtility.GetAllSuitNumbers(andar));
            }

            for (int i = 0; i < tempSuitList.Count; i++)
            {
                TempList.Remove(tempSuitList[i]);
            }

            cardCount = 9;


            if (isOpeningRoundWon == false)
            {
                cardCount--;
            }

            for (int i = 0; i < cardCount; i++)
            {
                // Random.Range with int arguments excludes the upper bound, and RemoveAt ensures
                // no drawn card repeats.
                int index = UnityEngine.Random.Range(0, TempList.Count);
                currentCardSequence.Add(TempList[index]);
                TempList.RemoveAt(index);
            }

            if (isOpeningRoundWon)
            {
                currentCardSequence.Add(baharCard);
                currentCardSequence.Add(andarCard);
            }
            else
            {
                currentCardSequence.Add(andarCard);
                currentCardSequence.Add(baharCard);
            }



            // The number list is replaced by the sprites CardSpriteData returns for it, in the
            // same order.
            cardSequences = cardSpriteData.GetSprite(currentCardSequence);

        }

    }


}
