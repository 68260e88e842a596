/*
 * Runs the betting table for several casino scenes: it builds the table's bet positions, turns
 * clicks, long presses, held number keys and UI buttons into chip bets, and keeps the balance
 * display in step. Each bet action first passes CanBet, then goes through PlaceBet, which creates
 * the chip object and records the undo target; the caller then debits the balance UI. Bets are
 * sent over the socket either from SubmitBet or from SubmitBetInBackground, which share the
 * _lastBet payload so identical bets go out once. After a round, OnWheelAnimationEnded sets
 * _isNeedToDeleteOldBets, and ResetOldBet clears the old chips on the next bet action.
 * UpdateButtons recomputes which action buttons show from the game flags after nearly every
 * change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;
using System;

namespace CasinoGames
{
    /// <summary>
    /// Scene component that owns every bet position on the table and routes all bet, undo, clear,
    /// double-up, previous-bet and submit actions through one set of checks.
    /// </summary>
    public class BetHandller : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so other scripts can reach the handler from their Start onwards; only the
        /// last instance to wake is kept.
        /// </summary>
        public static BetHandller instance;

        [SerializeField]
        private BalaneUi _balanceUI;
        [SerializeField]
        private ButtonsUI _buttonsUI;
        [SerializeField]
        private List<BetData> _betData;
        [SerializeField]
        private BettingPlaceData _bettingPlaceData;
        [SerializeField]
        private AmountChipsData _amountChipsData;
        [SerializeField]
        private List<ChipsSpriteData> _chipsSpriteData;
        [SerializeField]
        private Text tableText;
        [SerializeField]
        private PositionChangeData _positionChangeData;
        [SerializeField]
        GameObject token;

        /// <summary>
        /// Per-position ceiling; the default is overwritten in Start with the current room's
        /// betLimit before any bet can be placed.
        /// </summary>
        double MAX_BET_ON_SINGLE_NUMBER = 100000;
        /// <summary>
        /// JSON of the last background submit; SubmitBet compares its own payload with it so the
        /// same bets are not sent twice.
        /// </summary>
        string _lastBet = "";

        /// <summary>
        /// Inspector-filled references for where positions live, which detector reports clicks, and
        /// where and from which prefab chip objects are spawned.
        /// </summary>
        [System.Serializable]
        public class BettingPlaceData
        {
            public Transform betParentTransform;
            public BetClickDetector betClickDetector;
            public Transform chipsSpawnParent;
            public GameObject chipsPrefab;
        }

        /// <summary>
        /// Game id recorded on every bet placement; UpdateButtons offers the previous-bet button
        /// only while this differs from the current table game id, i.e. before any bet is placed in
        /// the current game.
        /// </summary>
        private string _lastBetGameId;
        /// <summary>
        /// Holds one position only, so ClearLastBet undoes a single step and then forgets it.
        /// </summary>
        private string _lastBetNumber;//used for undo last bet      
        /// <summary>
        /// Gate checked by CanBet, the keyboard handler and the repeat loop; changed only through
        /// ToggleBetting.
        /// </summary>
        private bool _isBettingAvailable;
        private Scenes _currentScene;
        /// <summary>
        /// Set when a round's wheel animation ends and cleared by the next PlaceBet or ResetOldBet,
        /// so the first bet action of a new round can wipe the old chips.
        /// </summary>
        private bool _isNeedToDeleteOldBets;
        private bool _canUseKeyBoardForBetting;
        /// <summary>
        /// Tracks whether the held-key repeat coroutine is running, so a second key press does not
        /// start a second loop.
        /// </summary>
        private bool _isLoopRunning;
        private IEnumerator _loopBetRoutine;
        /// <summary>
        /// Last highlight state applied, so repeated calls with the same state skip rebuilding the
        /// highlight.
        /// </summary>
        private bool _winningNumberHighLightStatus = false;

        /// <summary>
        /// Registers the singleton before any Start runs, so Start methods of other objects can
        /// call into it.
        /// </summary>
        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Reads the scene, room bet limit and keyboard setting first, since the table initializers
        /// and later checks depend on them.
        /// </summary>
        void Start()
        {
            _canUseKeyBoardForBetting = CanUseKeyboardInputs();
            _currentScene = GameManager.instance.GetCurrentScene();
            BetData.CHIPS_PREFIX = "";
            MAX_BET_ON_SINGLE_NUMBER = GameManager.instance.GetCurrentRoomData().betLimit;
            // The three roulette scenes share one click detector that gets the bet and remove
            // callbacks; every other scene passes the callbacks into its table initializer
            // instead.
            if (_currentScene == Scenes.AmericanRoulette || _currentScene == Scenes.RouletteTimer || _currentScene == Scenes.FunCasino)
            {
                _betData = BetUtility.InitialiszeRouletteTable(_bettingPlaceData.betParentTransform);
                _bettingPlaceData.betClickDetector.Init(OnClickOnPlaceBet, OnLongPressOrRightClick);
            }
            else if (_currentScene == Scenes.FunTarget)
            {
                _betData = BetUtility.InitializeFunTargetTable(_bettingPlaceData.betParentTransform, OnClickOnPlaceBet, OnLongPressOrRightClick);
            }
            else if (_currentScene == Scenes.AndarBahar)
            {
                _betData = BetUtility.InitializeAndarBaharTable(_bettingPlaceData.betParentTransform, OnClickOnPlaceBet, OnLongPressOrRightClick);
            }
            else if (_currentScene == Scenes.DragonVsTiger)
            {
                _betData = BetUtility.InitializeDragonVsTigerTable(_bettingPlaceData.betParentTransform, OnClickOnPlaceBet, OnLongPressOrRightClick);
            }
            else
            {
                _betData = BetUtility.InitializeFunTargetTimerTable(_bettingPlaceData.betParentTransform, OnClickOnPlaceBet, OnLongPressOrRightClick);
            }
            // Balance, buttons and chip amounts are initialized after the table exists, and
            // betting is opened with the minimum-bet text shown.
            _balanceUI.Init();
            _buttonsUI.Init(HandleClickByEnum, HandleClickByString);
            _amountChipsData.Init();
            ToggleBetting(true);
            UpdateTableText(TableTextType.MinBet);
            GetPosChangeData().Init();
            // Paired with the unsubscribe in OnDestroy so the event does not keep calling a
            // destroyed handler.
            PlayerDataManager.OnProfileDataUpdate_Event += OnUserBalanceUpdated;
        }

        private void OnDestroy()
        {
            PlayerDataManager.OnProfileDataUpdate_Event -= OnUserBalanceUpdated;
        }

        /// <summary>
        /// Shows the wallet minus what is already on the table, e.g. a wallet of 500 with 120
        /// staked shows 380, and stores the same figure in the result data.
        /// </summary>
        public void OnUserBalanceUpdated()
        {
            double balance = PlayerDataManager.GetPlayerGameDetails().totalWallet;
            balance -= _balanceUI.totalBet;
            _balanceUI.UpdateAvailableBalance(balance);
            InGameManager.instance.GetResultData().userBalance = balance;
        }

        public PositionChangeData GetPosChangeData()
        {
            return _positionChangeData;
        }

        /// <summary>
        /// Keyboard betting is off on WebGL builds and in the American Roulette scene; every other
        /// case allows it.
        /// </summary>
        private bool CanUseKeyboardInputs()
        {
            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                return false;
            }
            if (GameManager.instance.GetCurrentScene() == Scenes.AmericanRoulette)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Closing betting also stops any held-key repeat loop; the detector call is skipped in
        /// scenes that have no shared detector.
        /// </summary>
        public void ToggleBetting(bool isOn)
        {            

            _isBettingAvailable = isOn;
            if (_bettingPlaceData.betClickDetector != null)
            {
                _bettingPlaceData.betClickDetector.ToggleBetting(isOn);
            }
            if (!isOn)
            {
                ToggleLoopBetting(false);
            }
        }

        // Update is called once per frame
        public void Update()
        {
            CheckKeyboardInput();
        }

        /// <summary>
        /// Keys 1 to 9 bet on the matching number and key 0 bets on "10"; Enter submits unless a
        /// screen is open. Nothing runs while betting is closed or keyboard betting is off.
        /// </summary>
        void CheckKeyboardInput()
        {
            if (!_isBettingAvailable || !_canUseKeyBoardForBetting)
            {
                return;
            }
            // GetKeyDown is true only on the frame a key goes down, so a held key starts the loop
            // once and the loop keeps betting; releasing every key takes the else branch and stops
            // it.
            if (Input.anyKey)
            {
                if (Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.Alpha1))
                {
                    ToggleLoopBetting(true, "1");
                }
                else if (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.Alpha2))
                {
                    ToggleLoopBetting(true, "2");
                }
                else if (Input.GetKeyDown(KeyCode.Keypad3) || Input.GetKeyDown(KeyCode.Alpha3))
                {
                    ToggleLoopBetting(true, "3");
                }
                else if (Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4))
                {
                    ToggleLoopBetting(true, "4");
                }
                else if (Input.GetKeyDown(KeyCode.Keypad5) || Input.GetKeyDown(KeyCode.Alpha5))
                {
                    ToggleLoopBetting(true, "5");
                }
                else if (Input.GetKeyDown(KeyCode.Keypad6) || Input.GetKeyDown(KeyCode.Alpha6))
                {
                    ToggleLoopBetting(true, "6");
                }
                else if (Input.GetKeyDown(KeyCode.Keypad7) || Input.GetKeyDown(KeyCode.Alpha7))
                {
                    ToggleLoopBetting(true, "7");
                }
                else if (Input.GetKeyDown(KeyCode.Keypad8) || Input.GetKeyDown(KeyCode.Alpha8))
                {
                    ToggleLoopBetting(true, "8");
                }
                else if (Input.GetKeyDown(KeyCode.Keypad9) || Input.GetKeyDown(KeyCode.Alpha9))
                {
                    ToggleLoopBetting(true, "9");
                }
                else if (Input.GetKeyDown(KeyCode.Keypad0) || Input.GetKeyDown(KeyCode.Alpha0))
                {
                    ToggleLoopBetting(true, "10");
                }
                else if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
                {
                    // Enter is ignored while any overlay screen is open, matching SubmitBet's own
                    // check.
                    if (InGameUiManager.instance.IsAnyScreenActive())
                    {
                        return;
                    }
                    SubmitBet(false, true);
                }
            }
            else //koi keys nahi dabi hai 
            {
                ToggleLoopBetting(false);
            }
        }

        /// <summary>
        /// Does nothing while any screen is active, so the loop can neither start nor stop behind
        /// an open screen.
        /// </summary>
        private void ToggleLoopBetting(bool isShow, string num = "")
        {
            if (InGameUiManager.instance.IsAnyScreenActive())
            {
                return;
            }
            // A start request is ignored while a loop runs, so pressing a second number key while
            // one is held keeps betting on the first number.
            if (isShow && !_isLoopRunning)
            {
                _loopBetRoutine = WaitAndMakeBetsInLoop(num);
                StartCoroutine(_loopBetRoutine);
            }
            else if (!isShow && _isLoopRunning)
            {
                if (_loopBetRoutine != null)
                {
                    StopCoroutine(_loopBetRoutine);
                }
            }
            // Recorded after the branch so a stop request with no loop running just stores false.
            _isLoopRunning = isShow;
        }

        /// <summary>
        /// Bets once at once, waits half a second, then bets every 0.1 s; holding a key for one
        /// second gives about seven bets. The loop ends itself once betting closes.
        /// </summary>
        IEnumerator WaitAndMakeBetsInLoop(string num)
        {
            OnClickOnPlaceBet(num);
            yield return new WaitForSeconds(0.5f);
            while (true)
            {
                if (_isBettingAvailable)
                {
                    OnClickOnPlaceBet(num);
                }
                else
                {
                    // Stops this same coroutine through ToggleLoopBetting so _isLoopRunning is
                    // reset; the break ends the loop if that call returned early.
                    ToggleLoopBetting(false);
                    break;
                }
                yield return new WaitForSeconds(0.1f);
            }
        }

        public BalaneUi GetBalanceUI()
        {
            return _balanceUI;
        }

        /// <summary>
        /// Called when the wheel stops; decides from the result whether to offer the take-bet
        /// button or to reopen betting, then syncs the balance from the result data.
        /// </summary>
        public void OnWheelAnimationEnded()
        {
            if (InGameManager.instance.GetResultData().winningAmount > 0)
            {
                _balanceUI.ShowWinAmount(InGameManager.instance.GetResultData().winningAmount);
                Debug.LogError("WINNING AMOUNT " + InGameManager.instance.GetResultData().winningAmount);
                _buttonsUI.ShowTakeBetButton();
                if (GameManager.instance.GetCurrentScene() == Scenes.PingPong)
                {
                    ToggleBetting(true);
                }
            }
            else
            {
                // With no win and not in manual mode, take-bet rooms zero the staked total, chips
                // are removed except in PingPong, and betting reopens for the next round.
                if (!GameManager.instance.GetCurrentRoomData().isManualMode)
                {
                    if (GameManager.instance.GetCurrentRoomData().IsTakeBetMode())
                    {
                        _balanceUI.UpdateTotalBet(0);
                    }

                    if(GameManager.instance.GetCurrentScene() != Scenes.PingPong) {
                        DeleteChips();
                    }
                    
                    ToggleBetting(true);
                }
            }

            // Dragon vs Tiger clears its chips and staked total on every result, win or not.
            if (GameManager.instance.GetCurrentScene() == Scenes.DragonVsTiger)
            {
                DeleteChips();
                GetBalanceUI().totalBet = 0;
                GetBalanceUI().availableBalance = PlayerDataManager.GetPlayerGameDetails().totalWallet;
                GetBalanceUI().UpdateAllText();
            }

            // Runs after the Dragon vs Tiger branch, so the displayed balance ends up as the
            // result data's userBalance in every scene.
            _balanceUI.availableBalance = InGameManager.instance.GetResultData().userBalance;
            _balanceUI.UpdateAllText();
            if (!GameManager.instance.GetCurrentRoomData().isManualMode && !GameManager.instance.GetCurrentRoomData().IsTakeBetMode())
            {
                _balanceUI.totalBet = 0;
            }

            // Marks the table as stale so the next bet action goes through ResetOldBet and clears
            // the previous round first.
            _isNeedToDeleteOldBets = true;
        }

        /// <summary>
        /// Recomputes which action buttons show from the game flags, result and staked total;
        /// called after nearly every bet change.
        /// </summary>
        public void UpdateButtons()
        {
            Flags flags = InGameManager.instance.GetFlags();
            ResultData resultData = InGameManager.instance.GetResultData();
            // Bet placement buttons are switched off first and switched back on only in the open,
            // not-yet-submitted betting branch below.
            _buttonsUI.ToggleBetPlaceButtons(false);
            // A claimable win shows the take-bet button only when the result belongs to a game
            // other than the current table game.
            if (flags.IsRewardAvailableToClaim && resultData.winningAmount > 0)
            {
                if (InGameManager.instance.GetResultData().lastGameId != InGameManager.instance.GetTableRoomDetails().gameId)
                {
                    _positionChangeData.MoveObjectToState(PositionChangeData.PositionState.Normal);
                    _balanceUI.ShowWinAmount(resultData.winningAmount);
                    _buttonsUI.ShowTakeBetButton();
                }
            }
            else
            {
                if (flags.IsTimeAvailableToBet)
                {
                    if (!flags.IsBetSubmited)
                    {
                        // Previous-bet is offered only before anything is placed in this game and
                        // when the stored previous bet is affordable; after the first placement
                        // the submit buttons take over.
                        if (InGameManager.instance.GetTableRoomDetails().gameId != _lastBetGameId && InGameManager.instance.GetPreviousBet().CanUsePrevBet(GetBalanceUI().availableBalance))
                        {
                            _buttonsUI.ShowPrevBetButton();
                        }
                        else if (_balanceUI.totalBet > 0)
                        {
                            _buttonsUI.ShowBetSubmitButtons();
                        }
                        else
                        {
                            _buttonsUI.HideAll();
                        }
                        _buttonsUI.ToggleBetPlaceButtons(true);//bet place button are active only during betting round so write here 
                    }
                    else
                    {
                        _buttonsUI.HideAll();
                    }
                }
                else
                {
                    bool isMultiBet = InGameManager.instance.IsMultiBetActive();
                    _buttonsUI.HideAll();
                }
            }

            // American Roulette moves its panel back to normal once a bet is submitted, or when
            // betting time ends while it is still in betting position.
            if (_currentScene == Scenes.AmericanRoulette)
            {
                if (flags.IsTimeAvailableToBet && flags.IsBetSubmited)
                {
                    _positionChangeData.MoveObjectToState(PositionChangeData.PositionState.Normal);
                }
                else if (!flags.IsTimeAvailableToBet)
                {
                    if (_positionChangeData.GetPositionState() == PositionChangeData.PositionState.Betting)
                    {
                        _positionChangeData.MoveObjectToState(PositionChangeData.PositionState.Normal);
                    }
                }
            }
            else if (_currentScene == Scenes.DragonVsTiger)
            {
                // Dragon vs Tiger shows each position's click-to-play marker only during betting
                // time.
                for (int i = 0; i < _betData.Count; i++)
                {
                    _betData[i].ToggleDragonTigerClickToPlayObj(flags.IsTimeAvailableToBet);
                }
            }
        }

        /// <summary>
        /// Entry point for a click or key on one position; each step below can consume the click
        /// without placing anything.
        /// </summary>
        public void OnClickOnPlaceBet(string m_betNumber)
        {
            if (!CanBet())
            {
                return;
            }
            ToggleWinNumberHightLightEffect(false);


            // In American Roulette the first click only slides the panel into betting position;
            // the bet needs another click.
            if (_currentScene == Scenes.AmericanRoulette && _positionChangeData.GetPositionState() == PositionChangeData.PositionState.Normal)
            {
                _positionChangeData.MoveObjectToState(PositionChangeData.PositionState.Betting);
                return;
            }
            // Compares the selected chip with the available balance before any reset, e.g. a 50
            // chip with 40 available is refused with a warning popup.
            if (_amountChipsData.selectedAmount > _balanceUI.availableBalance)
            {
                Debug.LogError("You don't have enough chips to bet");
                InGameUiManager.instance.ShowWarningPopUP(TableTextType.InsufficientBalance);
                return;
            }
            BetData betData = _betData.Where(x => x.betNumber == m_betNumber).FirstOrDefault();
            // If old chips were deleted, this click only clears the table and no bet is placed.
            if (ResetOldBet())
            {
                //delete chips of old bet
                return;
            }
            if (betData != null)
            {
                // The limit is inclusive: with 90 on a number, a 10 chip under a 100 limit is
                // placed but a 20 chip (110) is refused.
                if ((betData.totalBetAmt + _amountChipsData.selectedAmount) > MAX_BET_ON_SINGLE_NUMBER)
                {
                    Debug.LogError("Maximum Bet is " + MAX_BET_ON_SINGLE_NUMBER);
                    return;
                }
                PlaceBet(betData, _amountChipsData.selectedAmount);
                _balanceUI.OnPlaceBet(_amountChipsData.selectedAmount);
                SoundManager.instance.PlaySound(SoundTypes.Chips);
                UpdateButtons();
                if (_currentScene == Scenes.AmericanRoulette)
                {
                    UpdateTableText(TableTextType.MinBet);
                }
            }
        }

        /// <summary>
        /// Adds amt to one position and creates its chip object on first use; it does not touch the
        /// balance, which each caller debits itself. A null betData is ignored.
        /// </summary>
        void PlaceBet(BetData betData, double amt, bool isAssigningPrevBet = false)
        {
            // Does nothing while the ticket history screen is open; CanBet refuses every caller then.
            if (InGameUiManager.instance.ticketHistoryScreen != null && InGameUiManager.instance.ticketHistoryScreen.activeInHierarchy == true)
            {
                return;
            }

            if (betData != null)
            {
                // A position's chip object is created once and then reused for later bets on it.
                if (betData.chips == null)
                {
                    Transform chipsParent = _bettingPlaceData.chipsSpawnParent;
                    // Spin2WinProTimer parents the chip under the number object instead of the
                    // shared spawn parent.
                    if (_currentScene == Scenes.Spin2WinProTimer)
                    {
                        chipsParent = betData.numberObj.transform;
                    }
                    betData.chips = Instantiate(_bettingPlaceData.chipsPrefab, chipsParent);
                    betData.chips.transform.position = (betData.GetChipsSpawnPos());
                    betData.chipsText = betData.chips.transform.Find("Text").GetComponent<Text>();


                    // Only Andar Bahar keeps the chip's "Chips" image, which OnBetPlaceOnNumber
                    // later swaps by amount.
                    if (_currentScene == Scenes.AndarBahar)
                    {
                        betData.chipsImage = betData.chips.transform.Find("Chips").GetComponent<Image>();
                    }
                }
                betData.OnClickOnPlaceBet(amt);
                // Recording the game id here is what hides the previous-bet button in
                // UpdateButtons once anything is placed.
                _lastBetGameId = InGameManager.instance.GetTableRoomDetails().gameId;
                // When the previous-bet flag is set, the undo target is left unchanged.
                if (!isAssigningPrevBet)
                {
                    _lastBetNumber = betData.betNumber;
                }
                // Any placement means the table is current, so a later ResetOldBet will not wipe
                // these chips.
                _isNeedToDeleteOldBets = false;
                OnBetPlaceOnNumber(betData);
            }
        }

        /// <summary>
        /// Spin2WinProTimer and Andar Bahar pick the chip sprite from the position's staked total;
        /// other scenes leave the chip image as it is.
        /// </summary>
        public void OnBetPlaceOnNumber(BetData betData)
        {
            if (_currentScene == Scenes.Spin2WinProTimer || _currentScene == Scenes.AndarBahar)
            {
                if (_chipsSpriteData.Count > 0)
                {
                    // Scans from the end and takes the first threshold the total reaches; with
                    // thresholds listed as 10, 50 and 100, a total of 70 gets the 50 sprite.
                    for (int i = _chipsSpriteData.Count - 1; i >= 0; i--)
                    {
                        if (betData.totalBetAmt >= _chipsSpriteData[i].amt)
                        {
                            betData.UpdateChipsImage(_chipsSpriteData[i].spirte);
                            return;
                        }
                    }
                    // A total below every threshold falls back to the first sprite.
                    betData.UpdateChipsImage(_chipsSpriteData[0].spirte);
                }
            }
        }

        public void OnLongPressOrRightClick(string m_betNumber)
        {
            RemoveBet(m_betNumber);
        }

        /// <summary>
        /// Refunds the position to the balance UI before its bet is removed, then refreshes the
        /// buttons; unknown positions are ignored.
        /// </summary>
        public void RemoveBet(string m_betNumber)
        {
            if (!CanBet()) { return; }
            BetData betData = _betData.Where(x => x.betNumber == m_betNumber).FirstOrDefault();
            if (betData != null)
            {
                _balanceUI.OnRemoveBet(betData);
                betData.RemoveBet();
                UpdateButtons();
            }
        }

        /// <summary>
        /// Account and bet locks are checked before the betting gate, so their message shows even
        /// when betting is closed; a blocked account closes the app once the message is confirmed.
        /// </summary>
        bool CanBet()
        {
            if (PlayerDataManager.GetPlayerGameDetails().isAccountBlock)
            {
                InGameUiManager.instance.ShowMessage("Your account is blocked by admin, please contact with admin to unlock your account", () => {
                    GameManager.instance.CloseApplicationInLoop();
                }, "Ok");
                return false;
            }
            else if (PlayerDataManager.GetPlayerGameDetails().isBetLock)
            {
                InGameUiManager.instance.ShowMessage("You cannot submit bet please contact with admin", null, "Ok");
                return false;
            }
            // Betting must be open, no screen may be active, and the bet must not be submitted
            // yet.
            if (!_isBettingAvailable || InGameUiManager.instance.IsAnyScreenActive())
            {
                return false;
            }

            if (InGameManager.instance.GetFlags().IsBetSubmited)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// when button of UI is clicked
        /// </summary>
        public void HandleClickByString(string eventName)
        {
            // Group bets from the UI; each plays the chip sound before its checks run, so the
            // sound plays even when the bet is refused.
            switch (eventName)
            {
                case "odd":
                    Debug.Log("Enter in odd case 1");
                    SoundManager.instance.PlaySound(SoundTypes.Chips);
                    PlaceBetOnOddEvenNumber(true);
                    break;
                case "even":
                    SoundManager.instance.PlaySound(SoundTypes.Chips);
                    PlaceBetOnOddEvenNumber(false);
                    break;
                case "upper":
                    SoundManager.instance.PlaySound(SoundTypes.Chips);
                    PlaceBetOnUpperOrLower(true);
                    break;
                case "lower":
                    SoundManager.instance.PlaySound(SoundTypes.Chips);
                    PlaceBetOnUpperOrLower(false);
                    break;
                default:
                    Debug.LogError("Unhandled event name found - " + eventName);
                    break;
            }
        }

        /// <summary>
        /// when button of UI is clicked 
        /// </summary>
        public void HandleClickByEnum(ButtonEvent buttonEvent)
        {
            // Single-action buttons; only ClearLastBet and the group bets act without further
            // checks here, the others check in their own methods.
            switch (buttonEvent)
            {
                case ButtonEvent.SubmitBet:
                    SoundManager.instance.PlaySound(SoundTypes.Chips);
                    SubmitBet(false, true);
                    break;
                case ButtonEvent.DoubleUp:
                    if (GameManager.instance.GetCurrentScene() == Scenes.DragonVsTiger)
                    {
                        SoundManager.instance.PlaySound(SoundTypes.Buttons);
                    }
                    DoubleUp();
                    break;
                case ButtonEvent.PrevBet:
                    PrevBet();
                    break;
                case ButtonEvent.TakeBet:
                    SoundManager.instance.PlaySound(SoundTypes.TakeBet);
                    TakeBet();
                    break;
                case ButtonEvent.Clear:
                    SoundManager.instance.PlaySound(SoundTypes.ClearChips);
                    ClearChips();
                    break;
                case ButtonEvent.ClearLastBet:
                    // Undo removes the whole stake on the last position, then forgets it, so a
                    // second press does nothing.
                    if (!string.IsNullOrEmpty(_lastBetNumber))
                    {
                        SoundManager.instance.PlaySound(SoundTypes.ClearChips);
                        RemoveBet(_lastBetNumber);
                    }
                    _lastBetNumber = "";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sends the current bets without marking them submitted and without updating buttons,
        /// keeping the payload in _lastBet.
        /// </summary>
        public void SubmitBetInBackground()
        {
            _lastBet = "";
            Flags flags = InGameManager.instance.GetFlags();
            // Skips when already submitted, when a reward waits to be claimed, or when nothing is
            // staked.
            if (flags.IsBetSubmited || flags.IsRewardAvailableToClaim || GetBalanceUI().totalBet <= 0)
            {
                return;
            }
            double totalBetAmt = 0;
            for (int i = 0; i < _betData.Count; i++)
            {
                totalBetAmt = totalBetAmt + _betData[i].totalBetAmt;
            }
            if (totalBetAmt <= 0)
            {
                return;
            }
            // The payload built here is kept in _lastBet so that the next SubmitBet with identical
            // bets does not send it a second time.
            BetSubmitData betSubmitData = new BetSubmitData(GameManager.instance.GetCurrentRoomData().roulleteRoomId, BetUtility.ParseBetIntoServerReadableForm(_betData, _currentScene), null, "");

            _lastBet = JsonUtility.ParseIntoString(betSubmitData);
            string endPoint = "";
            if (GameManager.instance.GetCurrentRoomData().isManualMode)
            {
                endPoint = "submitManualBet";
            }
            else
            {
                // Outside manual mode the endpoint depends on the round state: "betting" sends
                // submitBet and any other state sends submitBetFinal.
                endPoint = InGameManager.instance.GetCurrentState() == "betting" ? "submitBet" : "submitBetFinal";
            }
            SocketController.instance.SendToSocketServer(endPoint, _lastBet);
        }

        /// <summary>
        /// when submit button is clicked from UI 
        /// </summary>
        public void SubmitBet(bool isForceSubmit = false, bool isClickByButton = false)
        {
            // Submits from a button or Enter; an open screen blocks it even when forced.
            if (InGameUiManager.instance.IsAnyScreenActive())
            {
                return;
            }

            // A forced submit skips the submitted and staked-total checks but still needs a
            // positive sum from the positions below.
            if (!isForceSubmit)
            {
                if (InGameManager.instance.GetFlags().IsBetSubmited || GetBalanceUI().totalBet <= 0)
                {
                    return;
                }
            }

            double totalBetAmt = 0;
            for (int i = 0; i < _betData.Count; i++)
            {
                totalBetAmt = totalBetAmt + _betData[i].totalBetAmt;
            }
            if (totalBetAmt <= 0)
            {
                return;
            }

            BetSubmitData betSubmitData = new BetSubmitData(GameManager.instance.GetCurrentRoomData().roulleteRoomId, BetUtility.ParseBetIntoServerReadableForm(_betData, _currentScene), null, "");

            string str = JsonUtility.ParseIntoString(betSubmitData);
            // Skips the send when the same bets already went out in the background, but still
            // marks the bet as submitted and updates the buttons below. The background payload is
            // matched once, so the same bets submitted in a later round are sent.
            if (str != _lastBet)
            {
                string endPoint = "";
                if (GameManager.instance.GetCurrentRoomData().isManualMode)
                {
                    endPoint = "submitManualBet";
                }
                else
                {
                    endPoint = InGameManager.instance.GetCurrentState() == "betting" ? "submitBet" : "submitBetFinal";
                }
                SocketController.instance.SendToSocketServer(endPoint, str);
            }
            _lastBet = "";

            // With multi-bet active the flag stays unset, so CanBet keeps allowing bets after
            // submitting.
            if (!InGameManager.instance.IsMultiBetActive())
            {
                InGameManager.instance.GetFlags().IsBetSubmited = true;
            }
            UpdateButtons();
            // In manual mode a submit from a click or Enter also starts the spin.
            if (isClickByButton && GameManager.instance.GetCurrentRoomData().isManualMode)
            {
                InGameUiManager.instance.GetManualModeUI().Spin();
            }
        }

        /// <summary>
        /// Only sends the claim request with the room id; balance and chips are updated in
        /// OnTakeBetSuccess.
        /// </summary>
        private void TakeBet()
        {
            ToggleWinNumberHightLightEffect(false);
            int roomId = GameManager.instance.GetCurrentRoomData().roulleteRoomId;
            TakeBetData data = new TakeBetData(roomId);
            SocketController.instance.SendToSocketServer("takeBet", JsonUtility.ParseIntoString(data));
        }

        /// <summary>
        /// Doubles every position and the balance UI's staked total in one step, refreshing chip
        /// sprites; FunTargetTimer plays the button sound before the checks.
        /// </summary>
        private void DoubleUp()
        {
            if (GameManager.instance.GetCurrentRoomData().gameType == GameTypes.FunTargetTimer)
            {
                SoundManager.instance.PlaySound(SoundTypes.Buttons);
            }
            // If any rule fails nothing is doubled, so the table never ends up partly doubled.
            if (!CanDoubleUp())
            {
                Debug.LogError("Cannot use double Up here");
                return;
            }
            for (int i = 0; i < _betData.Count; i++)
            {
                _betData[i].DoubleUp();
                OnBetPlaceOnNumber(_betData[i]);
            }
            _balanceUI.DoubleUp();
        }

        /// <summary>
        /// Requires CanBet, enough balance for a second copy of the stake, and every doubled
        /// position within the per-number limit.
        /// </summary>
        bool CanDoubleUp()
        {
            if (!CanBet())
            {
                return false;
            }
            // Doubling costs the current total again, e.g. 200 staked with 150 available is
            // refused.
            if (GetBalanceUI().totalBet > GetBalanceUI().availableBalance)
            {
                return false;
            }
            // One position over the limit refuses the whole double, e.g. 60 under a limit of 100
            // would become 120.
            for (int i = 0; i < _betData.Count; i++)
            {
                if ((_betData[i].totalBetAmt * 2) > MAX_BET_ON_SINGLE_NUMBER)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Bets one chip on every odd or every even position; bet numbers must parse as integers or
        /// int.Parse throws.
        /// </summary>
        void PlaceBetOnOddEvenNumber(bool isOddNumber)
        {
            Debug.Log("1 Enter in PlaceBetOnOddEvenNumber isOddNumber = " + isOddNumber + "  CanBet = " + CanBet());
            if (!CanBet())
            {
                return;
            }
            if (ResetOldBet())
            {
                Debug.Log("old bet reseted");
                return;
            }
            // One chip on each odd (or even) number; with numbers 1 to 13 at 10 a chip, odd costs
            // 7 * 10 = 70 and even costs 60.
            double totalBetAmount = _betData.Count(x => int.Parse(x.betNumber) % 2 == (isOddNumber ? 1 : 0)) * _amountChipsData.selectedAmount;
            if (_balanceUI.availableBalance < totalBetAmount)
            {
                Debug.LogError("You don't have enough chips to bet");
                return;
            }


            // Chips are placed per position through PlaceBet, but the balance is debited once
            // below with the precomputed total.
            for (int i = 0; i < _betData.Count; i++)
            {
                if (int.Parse(_betData[i].betNumber) % 2 == 0)
                {
                    if (!isOddNumber)
                    {
                        PlaceBet(_betData[i], _amountChipsData.selectedAmount);
                    }
                }
                else
                {
                    if (isOddNumber)
                    {
                        PlaceBet(_betData[i], _amountChipsData.selectedAmount);
                    }
                }
            }
            GetBalanceUI().OnPlaceBet(totalBetAmount);
            UpdateButtons();
        }

        /// <summary>
        /// Bets one chip on every upper or lower position; bet numbers must parse as integers.
        /// </summary>
        void PlaceBetOnUpperOrLower(bool isUpper)
        {
            if (!CanBet())
            {
                return;
            }
            if (ResetOldBet())
            {
                return;
            }
            // One chip on each upper (7 and above) or lower (1 to 6) number; with 12 numbers, six
            // chips each.
            double totalBetAmount = _betData.Count(x => (int.Parse(x.betNumber) > 6) == isUpper) * _amountChipsData.selectedAmount;
            if (_balanceUI.availableBalance < totalBetAmount)
            {
                Debug.LogError("You don't have enough chips to bet");
                return;
            }
            for (int i = 0; i < _betData.Count; i++)
            {
                int num = int.Parse(_betData[i].betNumber);
                if ((num > 6) == isUpper)
                {
                    PlaceBet(_betData[i], _amountChipsData.selectedAmount);
                }
            }
            GetBalanceUI().OnPlaceBet(totalBetAmount);
            UpdateButtons();
        }

        /// <summary>
        /// Rebuilds the stored previous bet on the table after clearing the current chips, then
        /// debits its stored total once.
        /// </summary>
        void PrevBet()
        {
            if (!CanBet())
            {
                return;
            }
            List<BetHistory> prevBet = InGameManager.instance.GetPreviousBet().previousBets;
            Debug.Log("previous bets = " + JsonUtility.ParseIntoString(prevBet));
            if (prevBet == null || prevBet.Count <= 0)
            {
                Debug.LogError("Bet History is null or cotains 0 elements is Null = " + (prevBet == null));
                return;
            }
            // The affordability check runs before the reset, against the balance as it stands.
            if (InGameManager.instance.GetPreviousBet().totalBet > _balanceUI.availableBalance)
            {
                Debug.LogError("You don't have enough chips to bet");
                return;
            }

            // As with single bets, a press that clears old chips places nothing.
            if (ResetOldBet())
            {
                return;
            }
            // Current chips are removed without refunding the balance UI; the previous bet's total
            // is debited after the loop.
            DeleteChips();
            for (int i = 0; i < prevBet.Count; i++)
            {
                BetHistory bet = prevBet[i];
                BetData betData = _betData.Where(x => x.betNumber == bet.betPosition).FirstOrDefault();
                PlaceBet(betData, bet.betAmount);
            }
            // The debit uses the stored total, not the sum of what PlaceBet placed; positions not
            // found on this table are skipped by PlaceBet.
            _balanceUI.OnPlaceBet(InGameManager.instance.GetPreviousBet().totalBet);
            _lastBetGameId = InGameManager.instance.GetTableRoomDetails().gameId;
            if (_currentScene == Scenes.AmericanRoulette)
            {
                UpdateTableText(TableTextType.MinBet);
            }
            ToggleWinNumberHightLightEffect(false);
            if (_currentScene == Scenes.AmericanRoulette && _positionChangeData.GetPositionState() != PositionChangeData.PositionState.Betting)
            {
                _positionChangeData.MoveObjectToState(PositionChangeData.PositionState.Betting);
            }
            UpdateButtons();
        }

        /// <summary>
        /// Clears last round's chips and reloads the balance from the wallet on the first bet
        /// action after a round; take-bet rooms keep their chips.
        /// </summary>
        public bool ResetOldBet()
        {
            bool needToResetUi = false;
            // Returns true only if chips were deleted, which callers use to swallow the action
            // that triggered the reset.
            if (_isNeedToDeleteOldBets && !GameManager.instance.GetCurrentRoomData().IsTakeBetMode())
            {
                needToResetUi = DeleteChips();
                GetBalanceUI().totalBet = 0;
                GetBalanceUI().availableBalance = PlayerDataManager.GetPlayerGameDetails().totalWallet;
                GetBalanceUI().UpdateAllText();
                GetBalanceUI().ShowWinAmount(0);
            }
            // Cleared either way, so at most one reset happens per round.
            _isNeedToDeleteOldBets = false;
            return needToResetUi;
        }

        /// <summary>
        /// Same reset as ResetOldBet but ignores the stale flag and take-bet mode, and returns
        /// nothing.
        /// </summary>
        public void ResetOldBetsForceFully()
        {
            GetBalanceUI().totalBet = 0;
            GetBalanceUI().availableBalance = PlayerDataManager.GetPlayerGameDetails().totalWallet;
            GetBalanceUI().UpdateAllText();
            GetBalanceUI().ShowWinAmount(0);
            DeleteChips();
        }

        /// <summary>
        /// Refunds through the balance UI before deleting the chips.
        /// </summary>
        void ClearChips()
        {
            _balanceUI.OnCancelBet();
            DeleteChips();
            UpdateButtons();
        }

        /// <summary>
        /// Asks every position to delete its bet and reports whether any of them did.
        /// </summary>
        public bool DeleteChips()
        {
            bool isUiNeedsUpdate = false;
            for (int i = 0; i < _betData.Count; i++)
            {
                if (_betData[i].DeleteBet())
                {
                    isUiNeedsUpdate = true;
                }
            }
            return isUiNeedsUpdate;
        }

        /// <summary>
        /// Applies the server's balance after a take-bet: clears chips and stake, writes the new
        /// wallet into the player data, and plays the win animation.
        /// </summary>
        public void OnTakeBetSuccess(double m_availableBalance, double m_winAmt)
        {
            DeleteChips();
            GetBalanceUI().totalBet = 0;
            // Writing the wallet here keeps later resets, which reload from the wallet, in step
            // with the server.
            PlayerDataManager.GetPlayerGameDetails().totalWallet = m_availableBalance;
            GetBalanceUI().availableBalance = m_availableBalance;
            GetBalanceUI().UpdateAllText();
            GetBalanceUI().ShowWinAmount(0);
            GetBalanceUI().ToggleWinAmtAnim(true, m_winAmt, m_availableBalance);
            _buttonsUI.HideAll();
            // Invoke finds the method by its name string, so renaming UpdateButtons silently stops
            // the buttons from coming back after the 1.2 s animation.
            Invoke("UpdateButtons", 1.2f);
        }

        /// <summary>
        /// Highlights only the position matching winNum and turns all others off; with isShow false
        /// every position is turned off. Same-state calls are skipped unless forced.
        /// </summary>
        public void ToggleWinNumberHightLightEffect(bool isShow, string winNum = "", bool isForceFullyChange = false)
        {
            if (!isForceFullyChange && _winningNumberHighLightStatus == isShow)
            {
                return;
            }
            // The token is hidden first and shown again only over the winning number, so it never
            // stays on an old winner.
            CommonUtility.SetActiveStatus(token, false);
            for (int i = 0; i < _betData.Count; i++)
            {
                if (winNum == _betData[i].betNumber)
                {
                    _betData[i].ToggleNumberHightLightEffect(isShow);
                    if (isShow && token != null)
                    {
                        token.transform.position = _betData[i].numberObj.transform.position;
                        token.SetActive(true);
                    }
                }
                else
                {
                    _betData[i].ToggleNumberHightLightEffect(false);
                }
            }
            _winningNumberHighLightStatus = isShow;

        }

        /// <summary>
        /// Restores last match's chips and totals on the table; a negative m_userBalance leaves the
        /// balance as it is.
        /// </summary>
        public void ShowLastBet(List<BetHistory> m_betHistory, double m_lastMatchTotalBet, double m_userBalance, string m_lastMatchGameId)
        {
            _lastBetGameId = m_lastMatchGameId;
            for (int i = 0; i < m_betHistory.Count; i++)
            {
                BetData bet = _betData.Where(x => (x.betNumber) == (m_betHistory[i].betPosition)).FirstOrDefault();
                if (bet != null)
                {
                    bet.ShowLastBet(m_betHistory[i], _bettingPlaceData);
                }
            }
            // Only take-bet rooms count the restored bets as still staked.
            if (GameManager.instance.GetCurrentRoomData().IsTakeBetMode())
            {
                _balanceUI.totalBet = m_lastMatchTotalBet;
            }
            _balanceUI.ShowLastMatchTotalBet(m_lastMatchTotalBet);
            if (m_userBalance >= 0)
            {
                _balanceUI.availableBalance = m_userBalance;
                _balanceUI.UpdateAllText();
            }
            UpdateButtons();
        }

        /// <summary>
        /// Sets the table text directly; does nothing when no text component is assigned.
        /// </summary>
        public void UpdateTableText(string str)
        {
            if (tableText != null)
            {
                tableText.text = str;
            }
        }

        /// <summary>
        /// Chooses scene-specific wording for each message type; American Roulette's MinBet text
        /// depends on whether anything is staked.
        /// </summary>
        public void UpdateTableText(TableTextType textType)
        {
            if (tableText != null)
            {
                switch (textType)
                {
                    case TableTextType.MinBet:
                        if (_currentScene == Scenes.AmericanRoulette)
                        {
                            if (GetBalanceUI().totalBet > 0)
                            {
                                tableText.text = "You Can Either Make Bet Or Press BETOK Button";
                            }
                            else
                            {
                                tableText.text = "Please Bet to Start Game . Minimum Bet = 1";
                            }
                        }
                        else if (_currentScene == Scenes.FunTarget)
                        {
                            tableText.text = "Your Minimum Bet Is 1";
                        }
                        else
                        {
                            tableText.text = "Minimum Bet is 10";
                        }
                        break;
                    case TableTextType.ForAmusement:
                        if (_currentScene == Scenes.AmericanRoulette)
                        {
                            tableText.text = "For Amusement Only . No Cash Value";
                        }
                        else
                        {
                            tableText.text = "For Amusement Only";
                        }
                        break;
                    case TableTextType.BetSubmited:
                        if (_currentScene == Scenes.AmericanRoulette)
                        {
                            tableText.text = "Your Bet has been Accepted";
                        }
                        else
                        {
                            tableText.text = "Bet Submited";
                        }
                        break;
                    case TableTextType.Won:
                        if (_currentScene == Scenes.AmericanRoulette)
                        {
                            tableText.text = "Congratulations!!! you win.";
                        }
                        else
                        {
                            tableText.text = "Congratulations!!! you won.";
                        }
                        break;
                    case TableTextType.BetTimeOver:
                        if (_currentScene == Scenes.FunTarget)
                        {
                            tableText.text = "";
                        }
                        else
                        {
                            tableText.text = "No More Bet";
                        }
                        break;
                    // Only American Roulette has TakeBet text; other scenes keep whatever text was
                    // shown.
                    case TableTextType.TakeBet:
                        if (_currentScene == Scenes.AmericanRoulette)
                        {
                            tableText.text = "You Can Either Make Bet Or Press BETOK Button";
                        }
                        break;


                    // Any other message type blanks the table text.
                    default:
                        tableText.text = "";
                        break;
                }
            }
        }
    }
}
