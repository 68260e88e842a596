/*
 * Drives one seat's view at a Teen Patti table: it keeps the player's state object, finds the
 * seat's UI children by path, and shows fold, win, status, chat and turn-timer states along with
 * the card objects under cardsContainer. Init sets who the seat belongs to and resets the UI,
 * after which UpdateDetails applies each new state and picks the status label, See button and card
 * faces from the seen, fold, waiting and card-exchange flags. Cards are created either by
 * SpawnCards, animated from the dealer, or by ValidateCards, in place. SetCardData then binds each
 * child to the player's card strings by index, and ArrangeCards lays them out through a shared
 * routine manager. The turn bar drains in Update while isShowBar is set; ShowRemainingTime sets
 * that flag and ResetTurn clears it. The serializable player-state, card-detail and profile
 * classes are defined alongside.
 */
using System.Collections;

using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;

using TMPro;

using DG.Tweening;



using System;





namespace TeenPatti

{





    public class PlayerScriptTeenPatti : MonoBehaviour

    {

        /// <summary>
        /// Tag shared by the bar tween started in ResetTurn and the kills in ShowRemainingTime and
        /// ResetTurn, so either can cancel that tween.
        /// </summary>
        private const string TIMER_ANIMATION_ID = "PlayerTime";


        /// <summary>
        /// Replaced as a whole by Init, SetPlayerData and UpdateDetails; nearly every display
        /// decision below reads its flags.
        /// </summary>
        [SerializeField] private PlayerDataTeenPatti playerData = new PlayerDataTeenPatti();
        public PlayerProfileDetails playerProfileDetails = new PlayerProfileDetails();
        [SerializeField] private Transform cardsContainer;

        public List<CardDataTeenPatti> cards;


        /// <summary>
        /// Exposed to the inspector and returned by GetRanking; nothing in this class assigns it.
        /// </summary>
        [SerializeField] private CardsRanking rank;
        private int totalBlindPlayed;
        /// <summary>
        /// Filled by LoadUI through transform.Find paths. statusBg and statusBigBg are looked up
        /// only for other players' seats and seeCardBtn only for the local seat, so on the other
        /// kind of seat they stay as the inspector left them.
        /// </summary>
        private Image timerBar;
        private Image profileImage;
        private Text balanceText;
        private Text lastActionText;
        private Text userName;
        private Text winText;
        private GameObject foldScreen;
        private GameObject parentObject;
        private GameObject emptyObject;
        private GameObject winObject;

        private GameObject statusBg;
        private GameObject messageObject;
        private GameObject statusBigBg;
        public Button seeCardBtn;


        /// <summary>
        /// Set in Init by comparing userId with GlobalGameManager.USER_ID; LoadUI and many branches
        /// depend on it, so Init must run before them.
        /// </summary>
        private bool isItMe;
        public bool isWelcomed;

        /// <summary>
        /// Cleared by ToggleWin(false); nothing in this class sets it to true.
        /// </summary>
        public bool isWinShowing;

        int localBetAmount;
        int localBetRoundNo;

        /// <summary>
        /// Length of a full turn used by Update to drain the bar; reset to GameConstants.TURN_TIME
        /// in Init, ResetTurn and ResetOnWin.
        /// </summary>
        int freeTimeMaxCount ;

        public GameObject indicatorOff;


        /// <summary>
        /// Mirrors the CardTeenPatti components under cardsContainer. Spawning fills it and
        /// RefreshCardList rebuilds it; selection and dragging helpers walk it.
        /// </summary>
        public List<CardTeenPatti> cardTeenPatti = new List<CardTeenPatti>();
        /// <summary>
        /// Captured in Start; LoadUI restores it, which undoes the 0.91 shrink that ToggleWin(true)
        /// applies.
        /// </summary>
        private Vector3 initialScale;

        /// <summary>
        /// Makes sure the "has packed" table message appears once for this seat; nothing here
        /// resets it.
        /// </summary>
        private bool IsShowPacked;
        private bool alreadyPlaying;
        private bool isPicUpdated;
        private bool isUsedFreeTime;
        /// <summary>
        /// Gate for the per-frame bar drain in Update.
        /// </summary>
        private bool isShowBar;
        /// <summary>
        /// True when cards were turned face-up for a side show; CloseCards uses it to close them
        /// early.
        /// </summary>
        bool isCardShowingOnSideShow;



        /// <summary>
        /// Records whether cards were last shown face-up. While it is true, SetCardData skips
        /// rebinding, and ToggleWin uses it to reveal other players' cards again.
        /// </summary>
        public bool isCardClosing;


        /// <summary>
        /// Handle of the running arrange routine, so ArrangeCards can stop the previous layout
        /// before starting a new one.
        /// </summary>
        private Coroutine mainCardsArrangeRoutine;

        private bool isMissedCard;


        void Start()
        {
            // ToggleCards only logs and returns when the container has no children, so this is
            // harmless on an empty seat.
            ToggleCards(false);
            initialScale = cardsContainer.transform.localScale;

        }
        /// <summary>
        /// Order matters here: isItMe is set before LoadUI, because LoadUI chooses which optional
        /// children to find by IsMe(), and LoadUI must come before the label resets that use those
        /// references.
        /// </summary>
        public void Init(MatchMakingPlayerData matchMakingPlayerData)
        {
            isPicUpdated = false;
            freeTimeMaxCount = GameConstants.TURN_TIME;
            localBetRoundNo = 0;

            playerData = matchMakingPlayerData.playerData;

            if (playerData.userId == GlobalGameManager.USER_ID)
            {
                isItMe = true;
                // Only the local player's coins feed the available-balance display.
                InGameManagerTeenPatti.instance.UpdateAvailableBalance(playerData.coins);
            }
            else
            {
                isItMe = false;
            }

            totalBlindPlayed = 0;

            LoadUI();

            ToggleFoldScreen(playerData.isFold);

            lastActionText.text = "";
            winText.text = "";
            timerBar.fillAmount = 0;
            userName.text = playerData.userName;
            localBetAmount = (int)playerData.currentBet;

            ResetAllData();
            ToggleWin(false);

            // Shows the ₹ prefix; UpdateDetails later rewrites this label without it.
            balanceText.text = "₹ " + ConvertNumberInText.AbbreviateNumber(Double.Parse(playerData.coins.ToString()));

            ShowChatMessage(false, "");
            if (IsMe())
            {
                profileImage.sprite = Utility.LoadLocalSprite(playerData.profile_img);
            }
            else
            {
                profileImage.sprite = Utility.LoadLocalSprite(playerData.profile_img);
            }
        }
        public void ActiveStatusBg()
        {
            statusBg.SetActive(true);
            statusBigBg.SetActive(true);
        }

        #region GetProfileDetails
        public PlayerProfileDetails GetProfileDetails()
        {
            return playerProfileDetails;
        }
        #endregion

        #region LoadUIMethods
        /// <summary>
        /// Called again from several public methods so the references exist whichever one runs
        /// first. Each call repeats every Find, resets the card scale and re-evaluates the See
        /// button.
        /// </summary>
        void LoadUI()
        {
            balanceText = transform.Find("Bg/BalBg/Point").GetComponent<Text>();
            lastActionText = transform.Find("Bg/LastAction").GetComponent<Text>();
            profileImage = transform.Find("Bg/Pic/mask/Photo").GetComponent<Image>();
            timerBar = transform.Find("Bg/TurnImage/Bar").GetComponent<Image>();
            foldScreen = transform.Find("Fold").gameObject;
            parentObject = transform.Find("Bg").gameObject;
            userName = transform.Find("Bg/NameBg/Name").GetComponent<Text>();
            winObject = transform.Find("Bg/Win").gameObject;
            winText = transform.Find("Bg/Win/winbg/WinText").GetComponent<Text>();
            messageObject = transform.Find("Bg/Message").gameObject;
            emptyObject = transform.Find("Empty").gameObject;


            if (IsMe())
            {
                seeCardBtn = transform.Find("Bg/SeeCards").GetComponent<Button>();
            }
            else {
                statusBg = transform.Find("Bg/statusBg").gameObject;
                statusBigBg = transform.Find("Bg/statusBigBg").gameObject;
            }
            cardsContainer.transform.localScale = initialScale;
            UpdateSeeButton();
        }

        /// <summary>
        /// Does nothing before cards are dealt. For the local seat it disables and hides the button
        /// once cards are seen; while they are unseen it keeps the button disabled until isStart is
        /// set. Unlike UpdateDetails, it never re-activates the button.
        /// </summary>
        public void UpdateSeeButton() {
            if (!InGameManagerTeenPatti.instance.isCardDistributed) {
                return;
            }

            if (IsMe() && seeCardBtn != null) { // if button is on it is you and game Not start yet do not show see button
                seeCardBtn.interactable = !IsCardsSeen();

                if (IsCardsSeen())
                {
                    seeCardBtn.gameObject.SetActive(false);
                }
                else
                {
                    if (!playerData.isStart)
                    {
                        seeCardBtn.interactable = false;
                    }
                }


            }
        }

        public void resetSeeButton() {
            if (IsMe() && seeCardBtn != null)
            {
                seeCardBtn.interactable = false;
            }

        }

        /// <summary>
        /// Ignored for folded players and when the settings flag at index 4 is false. The bubble is
        /// scaled to zero first so waitForShowMessage can grow it from nothing.
        /// </summary>
        public void ShowChatMessage(bool isShow, string message)
        {

            if (GetPlayerData().isFold)
                return;

            if (!GlobalGameManager.instance.GetSettingsData().settings[4])
                return;

            messageObject.transform.localScale = Vector3.zero;
            messageObject.SetActive(isShow);
            if (isShow)
            {
                StartCoroutine(waitForShowMessage(message));
            }
        }

        /// <summary>
        /// Timeline: 0.1s wait, 0.5s grow, 2s on screen, 0.5s shrink, then hide, about 3.1s in all.
        /// </summary>
        IEnumerator waitForShowMessage(string msg)
        {
            yield return new WaitForSeconds(0.1f);

            messageObject.transform.DOScale(1, 0.5f);
            messageObject.transform.Find("Text").GetComponent<Text>().text = msg;
            yield return new WaitForSeconds(2f);
            messageObject.transform.DOScale(0, 0.5f);
            yield return new WaitForSeconds(0.5f);
            ShowChatMessage(false, "");
        }
        public void ToggleSideShow(bool isShow = false)
        {

            InGameManagerUITeenPatti.instance.ToggleScreen(InGameScreensTeenPatti.SideShowPopUp, isShow);
        }

        #endregion
        #region Accessors
        public CardsRanking GetRanking()
        {
            return rank;
        }
        public PlayerDataTeenPatti GetPlayerData()
        {
            return playerData;

        }
        public void SetPlayerData(PlayerDataTeenPatti data)
        {
            playerData = data;
        }

        /// <summary>
        /// Showing the fold overlay also hides the cards and clears the turn bar; ResetTurn acts
        /// only when it is not this player's turn. For the local player it also closes the bet
        /// panel.
        /// </summary>
        public void ToggleFoldScreen(bool isShow)
        {
            LoadUI();
            foldScreen.SetActive(isShow);

            if (isShow)
            {


                if (!(IsShowPacked)) // the packed message is shown only once per player
                {
                    IsShowPacked = true;
                    InGameManagerUITeenPatti.instance.ShowTableMessage(playerData.userName + " has packed");

                }
                ToggleCards(false);
                ResetTurn();
                if (IsMe())
                {
                    ToggleCards(false);
                    InGameManagerTeenPatti.instance.ToggleMyBetPanal(false);
                }

            }


        }

        /// <summary>
        /// Calls ToggleFoldScreen(false) first so the win banner never sits under the fold overlay.
        /// On show, it shrinks the cards to 0.91 over 0.7s and shows the hand name from
        /// cardDetails; another player's cards that were last face-up are turned face-up again.
        /// </summary>
        public void ToggleWin(bool isShow)
        {

            LoadUI();
            ResetTurn();
            ToggleFoldScreen(false);

            winObject.SetActive(isShow);
            if (isShow)
            {
                cardsContainer.DOScale(Vector3.one * 0.91f, 0.7f);
                winText.text = playerData.cardDetails.name ;
                if (isCardClosing && !IsMe())
                {
                    ToggleCards(true, true);
                }
                if (IsMe())
                {
                    InGameManagerTeenPatti.instance.ToggleMyBetPanal(false);
                    seeCardBtn.gameObject.SetActive(false);
                }
            }
            else
            {
                winText.text = "";
                isWinShowing = false;
            }
        }

        public bool IsMe()
        {
            return isItMe;
        }

        /// <summary>
        /// A true isBlind is what this code treats as seen; UpdateDetails labels a seat "BLIND"
        /// when it is false.
        /// </summary>
        public bool IsCardsSeen()
        {
            return playerData.isBlind;
        }
        #endregion
        #region PlayerMethods
        /// <summary>
        /// Main sync point for a new state. It stores the incoming object, refreshes the balance
        /// text, profile cache and card layout, and handles blocked and folded seats. Waiting
        /// players get cards and status hidden and return early. Otherwise the status label follows
        /// seen versus blind and card-exchange mode. Once cards are dealt, the local See button is
        /// shown only while the cards are unseen and the round has started.
        /// </summary>
        public void UpdateDetails(PlayerDataTeenPatti dataToAssign, string lastPlayerAction) {
            playerData = dataToAssign;
            playerData.coins = dataToAssign.coins;
            playerData.currentBet = dataToAssign.currentBet;
            playerData.isBlocked = dataToAssign.isBlocked;
            playerData.isFold = dataToAssign.isFold;
            playerData.isBlind = dataToAssign.isBlind;
            // Stored without the ₹ prefix and copied into playerProfileDetails.balance as this
            // abbreviated text.
            balanceText.text = ConvertNumberInText.AbbreviateNumber(Double.Parse(dataToAssign.coins.ToString()));
            playerProfileDetails.userId = playerData.userId;
            playerProfileDetails.balance = balanceText.text;
            playerProfileDetails.userName = playerData.userName;
            RefreshCardTypes();
            // Blocked seats that have not folded go to ToggleEmptyObject; folded seats get the
            // fold overlay instead.
            if (playerData.isBlocked && !playerData.isFold)
            {
                ToggleEmptyObject(playerData.isBlocked);
            }

            if (playerData.isFold)
            {
                ToggleFoldScreen(playerData.isFold);
            }

            // Totals are copied only for the local player and only when totalSpend is above zero,
            // so a zero spend leaves the manager's earlier totals in place.
            if (IsMe() && playerData.totalSpend > 0)
            {
                InGameManagerTeenPatti.instance.totalSpendAmt = playerData.totalSpend;
                InGameManagerTeenPatti.instance.totalWinAmt = playerData.totalWin;
            }


            if (playerData.isWaiting)
            {
                ToggleCards(false);
                statusBg.SetActive(false);
                statusBigBg.SetActive(false);
                showStatus("");
                profileImage.sprite = Utility.LoadLocalSprite(playerData.profile_img);
                return;
            }

            if (IsCardsSeen())
            {

                // In card-exchange mode the local player's cards are shown face-up without
                // side-show handling, and the status backgrounds are hidden for every seat.
                if (!GlobalGameManager.instance.isCardExchange)
                {

                    if (IsMe())
                    {
                        ToggleCards(true, true);
                        updateStatus("");
                    }
                    else {
                        statusBg.SetActive(true);
                        statusBigBg.SetActive(true);
                        // The PlayerPrefs flag is not keyed by player. After the first opponent on
                        // this device is labelled "SEEN", every later seen opponent shows "Chaal".
                        if (PlayerPrefs.GetInt("FirstTimeCardSee")==0) {
                            updateStatus("SEEN");
                            PlayerPrefs.SetInt("FirstTimeCardSee", 1);
                        }
                        else {
                            updateStatus("Chaal");
                        }
                           
                    }
                }
                else
                {
                    if (IsMe())
                    {
                        ToggleCards(true, true, false);
                    }
                    statusBg.SetActive(false);
                    statusBigBg.SetActive(false);
                    updateStatus("");
                }

            }
            else
            {
                if (!IsMe())
                {

                    statusBg.SetActive(true);
                    statusBigBg.SetActive(true);
                    updateStatus("BLIND");
                }
            }

            // The See-button logic below applies only after dealing.
            if (!InGameManagerTeenPatti.instance.isCardDistributed) {
                return;
            }

            if (IsMe() && seeCardBtn != null)
            { // if button is on it is you and game Not start yet do not show see button
                seeCardBtn.interactable = !IsCardsSeen();

                if (IsCardsSeen())
                {
                    seeCardBtn.gameObject.SetActive(false);
                }
                else
                {
                    // Unlike UpdateSeeButton, this re-activates the button, then hides it again if
                    // the round has not started.
                    seeCardBtn.gameObject.SetActive(true);
                    if (!playerData.isStart)
                    {
                        seeCardBtn.gameObject.SetActive(false);
                    }
                }

            }
        }

        public void updateStatus(string status) {
            showStatus(status);
        }

        /// <summary>
        /// Fills the bar to full unless the game is over; Update then drains it.
        /// </summary>
        public void SetBar()
        {

            if (!InGameManagerTeenPatti.instance.isGameOver)
            {
                timerBar.fillAmount = 1f;
            }

        }

        /// <summary>
        /// Takes the seconds left in the turn. Finishing the bar tween first stops it from fighting
        /// the manual drain. For the local player the timer sound starts at 5 or fewer and a
        /// vibration fires at exactly 5. At 1 or below the sound stops for any seat and the drain
        /// stops. For example, 3 on the local seat means sound on, no vibration, and the bar keeps
        /// draining.
        /// </summary>
        public void ShowRemainingTime(int remainingTime) {
            DG.Tweening.DOTween.Kill(TIMER_ANIMATION_ID,true);

            if (remainingTime <= 5 && IsMe())
            {
                SoundManager.instance.ToggleTimerSound(true);
            }

            if (remainingTime == 5 && IsMe())
            {
                SoundManager.instance.Vibrate();
            }

            if (remainingTime <= 1)
            {
                SoundManager.instance.ToggleTimerSound(false);
                isShowBar = false;
                return;
            }



            isShowBar = true;

        }

        /// <summary>
        /// Each frame subtracts deltaTime divided by freeTimeMaxCount, so a full bar empties in
        /// freeTimeMaxCount seconds; with 20, the fill drops by 0.05 a second. Image.fillAmount
        /// clamps at 0, so the equality check can match, and ResetTurn then runs.
        /// </summary>
        private void Update()
        {

            if (isShowBar)
            {
                timerBar.fillAmount = timerBar.fillAmount - ((1 / (float)freeTimeMaxCount) * Time.deltaTime);

                if (timerBar.fillAmount == 0)
                {
                    ResetTurn();
                }

            }

        }

        /// <summary>
        /// Forwards the drag flag to each tracked card.
        /// </summary>
        public void ToggleDraging(bool isDrag)
        {
            for (int a = 0; a < cardTeenPatti.Count; a++)
            {
                cardTeenPatti[a].ToggleDragging(isDrag);
            }
        }

        public bool IsMyTurnRunnung()
        {
            return GetPlayerData().isTurn;
        }

        /// <summary>
        /// statusBg is null-checked because only other players' seats look it up in LoadUI.
        /// </summary>
        public void ResetAllData()
        {
            timerBar.fillAmount = 0;
            ToggleCards(false);
            ToggleWin(false);
            if (statusBg != null)
            {
                statusBg.SetActive(false);
                statusBigBg.SetActive(false);
            }
            ShowChatMessage(false, "");
            showStatus("");
        }
        public void ToggleStandUp(bool isStandUp)
        {
            ResetTurn();
            ToggleCards(false);
        }
        /// <summary>
        /// Hiding a seat also removes any fold overlay, so an empty seat does not show it.
        /// </summary>
        public void TogglePlayerUI(bool isShow)
        {
            LoadUI();
            parentObject.SetActive(isShow);
         
            if (isShow)
            {
                ToggleEmptyObject(false);
            }
            else
            {
               
                if (GetPlayerData().isFold)
                {
                    ToggleFoldScreen(false);
                }
                ToggleEmptyObject(true);

            }

        }

        /// <summary>
        /// Acts only when it is not this player's turn, so a call during an active turn leaves the
        /// bar running. The old tween is killed and completed, then a short tween tagged with
        /// TIMER_ANIMATION_ID is started so later kills can find it.
        /// </summary>
        public void ResetTurn()
        {
            if (!GetPlayerData().isTurn)
            {
                isShowBar = false;
                freeTimeMaxCount = GameConstants.TURN_TIME;
                timerBar.fillAmount = 0;
                DOTween.Kill(TIMER_ANIMATION_ID, true);
                timerBar.DOFillAmount(0, 0.1f).SetId(TIMER_ANIMATION_ID);
            }
        }

        /// <summary>
        /// The side-show coroutine is stopped by name, which works because ToggleCards starts it by
        /// name. One second later resetBar clears the bar a second time.
        /// </summary>
        public void ResetOnWin()
        {
            isShowBar = false;
            freeTimeMaxCount = GameConstants.TURN_TIME;
            timerBar.fillAmount = 0;
            StopCoroutine("waitForDecideToShowCard");
            isCardShowingOnSideShow = false;
            if (GetPlayerData().isFold)
            {
                ToggleCards(false);
            }
            Invoke("resetBar", 1);

        }


        void resetBar() {
            isShowBar = false;
            timerBar.fillAmount = 0;
        }


        public Transform GetParent()
        {
            return cardsContainer;
        }

        /// <summary>
        /// Shows or hides every card object. It returns with a log when there are no children and
        /// refuses to show a folded player's cards. With isShowOriginalCards, cards turn face-up
        /// and isCardClosing is set. For a side show, the cards are also re-laid out without
        /// animation and a 6s coroutine is started. Otherwise cards turn face-down, except that the
        /// local seat in card-exchange mode, or any seat after game over, keeps its faces as they
        /// are.
        /// </summary>
        public void ToggleCards(bool isShow, bool isShowOriginalCards = false, bool isHandlingSideShow = false)
        {
            if (cardsContainer.childCount <= 0)
            {
                Debug.Log("============> Cards are empty " + GetPlayerData().userName);
                return;
            }
            if (isShow && GetPlayerData().isFold) //is player Packed
            {
                return;
            }

            for (int a = 0; a < cardsContainer.childCount; a++)
            {
                cardsContainer.GetChild(a).gameObject.SetActive(isShow);
            }

            if (isShow)
            {
                isCardClosing = isShowOriginalCards;
                if (isShowOriginalCards)
                {
                    if (GetPlayerData().cards != null && GetPlayerData().cards.Count > 0)
                    {
                        // Indexes children by the count of card strings, so the container needs at
                        // least that many children or GetChild throws.
                        for (int a = 0; a < GetPlayerData().cards.Count; a++)
                        {
                            cardsContainer.GetChild(a).GetComponent<CardTeenPatti>().ShowCard(true);
                        }

                        isCardShowingOnSideShow = isHandlingSideShow;//this is field to check if card is open because side show come or not 
                        if (isHandlingSideShow)
                        {
                            ArrangeCards(true, false);
                            // Started by name so CloseCards and ResetOnWin can stop it with
                            // StopCoroutine(string).
                            StartCoroutine("waitForDecideToShowCard");
                        }
                    }
                     
                    if (IsMe() && seeCardBtn != null)
                    {
                        seeCardBtn.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (IsMe() && GlobalGameManager.instance.isCardExchange)
                        return;
                    if (InGameManagerTeenPatti.instance.isGameOver)
                        return;
                    for (int a = 0; a < cardsContainer.childCount; a++)
                    {
                        cardsContainer.GetChild(a).GetComponent<CardTeenPatti>().ShowCard(false);
                    }
                }
            }
        }

        /// <summary>
        /// After 6s another player's side-show cards are turned face-down again; this also sets
        /// isCardClosing back to false.
        /// </summary>
        IEnumerator waitForDecideToShowCard()
        {
            yield return new WaitForSeconds(6f);
            if (!IsMe())
            {
                ToggleCards(true, false);
            }
        }
        /// <summary>
        /// Ends a side-show reveal early, but only when it is this player's turn and the cards were
        /// opened for a side show.
        /// </summary>
        public void CloseCards()
        {
            if (GetPlayerData().isTurn && isCardShowingOnSideShow)
            {
                StopCoroutine("waitForDecideToShowCard");
                ToggleCards(true, false);
            }

        }
        /// <summary>
        /// Shows the argument's values without storing them; the name is uppercased. The parameter
        /// hides the field, so the blocked and fold checks read the argument, while
        /// ToggleFoldScreen reads the stored field.
        /// </summary>
        public void ShowDetailsAsNewPlayer(PlayerDataTeenPatti playerData)
        {
            LoadUI();
            transform.Find("Bg/BalBg/Point").GetComponent<Text>().text = ConvertNumberInText.AbbreviateNumber(Double.Parse(playerData.coins.ToString()));
            transform.Find("Bg/NameBg/Name").GetComponent<Text>().text = playerData.userName.ToUpper();
            if (playerData.userId == GlobalGameManager.USER_ID)
            {
                profileImage.sprite =Utility.LoadLocalSprite(playerData.profile_img);
            }
            else
            {
                profileImage.sprite = Utility.LoadLocalSprite(playerData.profile_img);
            }
            ToggleCards(false);
            ShowChatMessage(false, "");
            timerBar.fillAmount = 0;
            lastActionText.text = "";

            if (playerData.isBlocked && !playerData.isFold)
            {
                ToggleEmptyObject(playerData.isBlocked);
            }

            if (playerData.isFold)
            {
                ToggleFoldScreen(playerData.isFold);
            }
        }
        public void showStatus(string status)
        {
            lastActionText.text = status;
        }
        public void ToggleEmptyObject(bool isShow)
        {
            if (emptyObject == null)
            {
                emptyObject = transform.Find("Empty").gameObject;
            }

        }
        /// <summary>
        /// Returns false until LoadUI has run.
        /// </summary>
        public bool IsPlayerObjectActive()
        {
            if (parentObject == null)
            {
                return false;
            }
            return parentObject.activeInHierarchy;
        }
        #endregion

        #region Animation

        public void IndicateSpeaking(bool isShow, int vol = 0)
        {
            if (indicatorOff != null)
            {
                indicatorOff.SetActive(isShow);
            }
        }

        #endregion




        #region ReDistributionMethods
        /// <summary>
        /// Stops the previous arrange routine and starts CardAnimations.WaitAndArrangeCards on the
        /// shared manager. Whatever animationType is passed, AllAtOnce is used. With no manager
        /// instance no layout happens, but the list is still rebuilt.
        /// </summary>
        public void ArrangeCards(bool isSortCards, bool isShowAnimation = true, CardAlignmentParameters.AnimationType animationType = CardAlignmentParameters.AnimationType.AllAtOnce)
        {
            if (TweeningAndRoutineManager.Instance != null)
            {
                TweeningAndRoutineManager.Instance.CloseRoutine(mainCardsArrangeRoutine);


                animationType = CardAlignmentParameters.AnimationType.AllAtOnce;

                CardAlignmentParameters cardAlignmentParameters = new CardAlignmentParameters(cardsContainer, InGameManagerUITeenPatti.instance.canvas, isShowAnimation, isSortCards)
                {
                    animationType = animationType
                };
                mainCardsArrangeRoutine = TweeningAndRoutineManager.Instance.StartRoutine(CardAnimations.WaitAndArrangeCards(
                    cardAlignmentParameters));
            }

            // Runs at once, before the layout routine finishes, so the list and sibling indices
            // follow the current child order.
            RefreshCardList();


        }

        /// <summary>
        /// Binds each child, by index, to the matching parsed card and sets its siblingIndex and
        /// owner. It is skipped while isCardClosing is true. The player's card list must have at
        /// least as many entries as there are children, or indexing throws.
        /// </summary>
        public void SetCardData()
        {
            if (!isCardClosing)
            {
                for (int a = 0; a < cardsContainer.childCount; a++)
                {
                    int index = a;
                    cardsContainer.GetChild(a).GetComponent<CardTeenPatti>().siblingIndex = index;
                    cardsContainer.GetChild(a).GetComponent<CardTeenPatti>().SetCardData(GetPlayerData().GetCards()[a]);
                    cardsContainer.GetChild(a).GetComponent<CardTeenPatti>().SetParentPlayer(this);

                }
            }
        }

        /// <summary>
        /// Same binding as SetCardData, but without the isCardClosing check.
        /// </summary>
        public void SetCurrentCardData()
        {
            {
                for (int a = 0; a < cardsContainer.childCount; a++)
                {
                    int index = a;
                    cardsContainer.GetChild(a).GetComponent<CardTeenPatti>().siblingIndex = index;
                    cardsContainer.GetChild(a).GetComponent<CardTeenPatti>().SetCardData(GetPlayerData().GetCards()[a]);
                    cardsContainer.GetChild(a).GetComponent<CardTeenPatti>().SetParentPlayer(this);

                }
            }
        }
        
        /// <summary>
        /// Destroy takes effect at the end of the frame, so childCount stays stable during this
        /// loop and the children are still present just after it.
        /// </summary>
        public void ClearCardContainer() {
            for (var a = 0; a < cardsContainer.childCount; a++)
            {
                Destroy(cardsContainer.GetChild(a).gameObject);
            }
        }

        public void SpawnCards()
        {
            ClearCardContainer();
            cardTeenPatti.Clear();
            Utility.EmptyContainer(cardsContainer);
            StartCoroutine(waitforSpawn());
        }
     

        /// <summary>
        /// Folded players get no cards. For each card string, the prefab is spawned at the dealer,
        /// tweened to the container over 0.4s and reparented; every 0.2s a sound plays and the hand
        /// is re-laid out. A final 0.2s wait comes before binding, so three cards take about 0.8s.
        /// </summary>
        IEnumerator waitforSpawn()
        {
            if (GetPlayerData().isFold)
            { //hide cards for fld players
                yield break;
            }

            for (int j = 0; j < GetPlayerData().cards.Count; j++)
            {
                GameObject card = Instantiate(InGameManagerTeenPatti.instance.cardAnimationPrefab, InGameManagerTeenPatti.instance.animationLayer);
                card.transform.position = InGameManagerTeenPatti.instance.delear.transform.position;
                card.transform.DOMove(cardsContainer.position, 0.4f);
                // Setting transform.parent keeps the world position, so the move tween carries on
                // from the dealer.
                card.transform.parent = cardsContainer;
                cardTeenPatti.Add(card.GetComponent<CardTeenPatti>());

                yield return new WaitForSeconds(0.2f);
                SoundManager.instance.PlayCardMoveSound();
                ArrangeCards(true, true, CardAlignmentParameters.AnimationType.AllAtOnce);

            }


            yield return new WaitForSeconds(0.2f);
            isCardClosing = false;
            SetCardData();
        }

        /// <summary>
        /// Rebuilds the hand in place without the deal animation; folded players are skipped.
        /// </summary>
        public void ValidateCards()
        {
            if (GetPlayerData().isFold)
            { //hide cards for fld players 
                return;
            }
            StartCoroutine(waitForValidateCards());
        }
        /// <summary>
        /// Cards start at the container's position. Data is bound before ArrangeCards so the
        /// laid-out cards already carry their values.
        /// </summary>
        IEnumerator waitForValidateCards()
        {
            cardTeenPatti.Clear();
            Utility.EmptyContainer(cardsContainer);

            for (int j = 0; j < GetPlayerData().cards.Count; j++)
            {
                    GameObject card = Instantiate(InGameManagerTeenPatti.instance.cardAnimationPrefab, InGameManagerTeenPatti.instance.animationLayer);
                    card.transform.position = cardsContainer.transform.position;
                    card.transform.parent = cardsContainer;
                cardTeenPatti.Add(card.GetComponent<CardTeenPatti>());
              
            }
            
            yield return new WaitForSeconds(0.2f);
            isCardClosing = false;
            SetCardData();
            ArrangeCards(true, true, CardAlignmentParameters.AnimationType.AllAtOnce);
            StopCoroutine(waitForValidateCards());
        }


         
        #endregion


        #region card
        /// <summary>
        /// True if any tracked card is selected; false for an empty list.
        /// </summary>
        public bool CanIExchangeCard() {
            for (int a = 0; a < cardTeenPatti.Count; a++)
            {
                if (cardTeenPatti[a].IsSelected() ) {
                    return true;
                }
            }

            return false;
        }
        public void RefreshCardList() {
            cardTeenPatti.Clear();
            for (int a = 0; a < cardsContainer.childCount; a++)
            {
                int index = a;
                cardsContainer.GetChild(a).GetComponent<CardTeenPatti>().siblingIndex = index;
                cardTeenPatti.Add(cardsContainer.GetChild(a).GetComponent<CardTeenPatti>());
            }
        }
        /// <summary>
        /// Another player's seat in card-exchange mode only has its data rebound; every other case
        /// gets a sorted layout with no animation.
        /// </summary>
        public void RefreshCardTypes()
        {
            if ((!IsMe())&& (GlobalGameManager.instance.isCardExchange))
            {
                SetCardData();
                return;
            }
            ArrangeCards(true,false);
        }

        /// <summary>
        /// Returns the first selected card, or null if none is selected.
        /// </summary>
        public CardTeenPatti GetSelectedCard() {
            for (int a = 0; a < cardTeenPatti.Count; a++)
            {
                if (cardTeenPatti[a].IsSelected())
                {
                    return cardTeenPatti[a];
                }
            }
            return null;
        }

        public void ResetSelectedCard() {
            for (int a = 0; a < cardTeenPatti.Count; a++)
            {
                if (cardTeenPatti[a].IsSelected())
                {
                    cardTeenPatti[a].ToggleCardSelection(false, true);
                }
            }
        }


        #endregion 

        #region textures
        /// <summary>
        /// Turns a downloaded texture into a full-size sprite with a centred pivot at 100 pixels
        /// per unit; a null texture keeps the current sprite. The profile cache is refreshed either
        /// way and ends with the abbreviated coin count as its balance.
        /// </summary>
        void OnImageDownloaded(Texture2D downloadedTex)
        {
            if (downloadedTex != null)
            {
                Rect spriteRect = new Rect(0, 0, downloadedTex.width, downloadedTex.height);
                Sprite spriteToUse = Sprite.Create(downloadedTex, spriteRect, new Vector2(0.5f, 0.5f), 100);

                profileImage.sprite = spriteToUse;
                isPicUpdated = true;
            }
            playerProfileDetails.profileImgSprite = profileImage.sprite;
            playerProfileDetails.userId = GetPlayerData().userId;
            playerProfileDetails.balance = balanceText.text;
            playerProfileDetails.userName = GetPlayerData().userName;
            playerProfileDetails.balance = ConvertNumberInText.AbbreviateNumber(Double.Parse(GetPlayerData().coins.ToString()));
        }
        #endregion 
    }



    /// <summary>
    /// State of one player as received for a table; JsonUtility-style serialization relies on these
    /// public fields.
    /// </summary>
    [System.Serializable]
    public class PlayerDataTeenPatti
    {

        public double userId;
        public string profile_img;
        public string socketId;
        public double tableId;
        public double roomId;
        public string userName;
        public double coins;
        public string playerType;
        public double minLimit;
        public double maxLimit;
        public double potLimit;
        public double totalBets;
        public double totalNotPlayCount;
        public bool isTurn;
        public bool isWin;
        public bool isDeductCoins;
        public bool dataWaiting;
        public string isRematch;
        public bool isBet;
        public bool isBlocked;
        public bool isStart;
        public bool isFold;
        public bool isBlind;
        public bool isGameBlock;
        public bool isDisconnet;
        public bool isLeft;
        public double turnCount;
        public bool isDealer;
        public bool nextDealer;
        public bool isStandUp;
        public double currentBet;
        public double score;
        public CardDetails cardDetails;
        public string isBuyIn;
        public bool isShow;
        /// <summary>
        /// Id of the player asking for a side show; SideShowScript looks up this player's name from
        /// it.
        /// </summary>
        public string isSideShowUserId;
        /// <summary>
        /// Card strings; GetCards parses each one with the CardDataTeenPatti constructor.
        /// </summary>
        public List<string> cards;
        public bool isWaiting;
        public double winningAmount;
        public bool isAutoPlay;
        public double totalWin;
        public double totalSpend;
        /// <summary>
        /// Builds a new list on each call and throws if cards is null.
        /// </summary>
        public List<CardDataTeenPatti> GetCards()
        {
            List<CardDataTeenPatti> cards = new List<CardDataTeenPatti>();
            for (int a = 0; a < this.cards.Count; a++)
            {
                CardDataTeenPatti card = new CardDataTeenPatti(this.cards[a]);
                cards.Add(card);
            }
            return cards;
        }
        /// <summary>
        /// A null or empty string leaves coins unchanged; any other non-numeric text makes
        /// Double.Parse throw.
        /// </summary>
        public void SetCoin(string coin)
        {
            if (!String.IsNullOrEmpty(coin))
            {
                coins = Double.Parse(coin);
            }
        }



        /// <summary>
        /// Parses the double's text form, so 12345 becomes 12345u. Fractional, negative or
        /// out-of-range ids make uint.Parse throw.
        /// </summary>
        public uint GetVoiceUserId()
        {
            return uint.Parse(userId.ToString());
        }

    }



    /// <summary>
    /// ToggleWin shows name in the win banner.
    /// </summary>
    [Serializable]
    public class CardDetails
    {
        public string name;
        public string desc;
        public double score;
    }

    /// <summary>
    /// Filled by UpdateDetails and OnImageDownloaded and returned by GetProfileDetails; balance
    /// holds display text, not a number.
    /// </summary>
    [System.Serializable]
    public class PlayerProfileDetails
    {
        public double userId;
        public string userName;
        public string loginType;
        public string socialId;
        public int userLevel;
        public int totalGamePoints;
        public string balance;
        public double totalWinAmount;
        public double totalLossAmount;
        public int totalWin;
        public int totalLose;
        public Sprite profileImgSprite;
    }
}
