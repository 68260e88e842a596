/*
 * Runs the client side of a Teen Patti table. Socket callbacks such as OnPlayerObjectFound,
 * OnBetDataFound and the countdown handlers parse LitJson payloads whose first array element holds
 * the data. They update shared table state (onlinePlayersScript, currentPlayer, currentBet,
 * potAmount and the SocketControllerTP state), then drive DOTween animations and UI through the
 * PlayerScriptTeenPatti seats, the BetBar and InGameManagerUITeenPatti. Server player lists are
 * rotated so the local user comes first, and entry i of onlinePlayersScript is seat i of
 * allPlayersObject. A round moves from WaitingForOpponent (boot collection) to Game_Running (card
 * dealing, then a turn switch on each player update) and back through ResetMatchData once the
 * game-over countdown ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using System;
using Newtonsoft.Json;
using System.Linq;

namespace TeenPatti
{
    /// <summary>
    /// Scene singleton for the table. Other scripts reach it through the static instance field,
    /// which Awake sets, so it must not be read before this object has woken.
    /// </summary>
    public class InGameManagerTeenPatti : MonoBehaviour
    {
        #region PUBLIC_VARIABLES
        /// <summary>
        /// Assigned in Awake. If a second copy wakes, it replaces the first.
        /// </summary>
        public static InGameManagerTeenPatti instance;
        private PlayerPersonalDetails playerPersonalDetails;
        public Transform playerContainer;
        public GameObject cardAnimationPrefab;
        public GameObject betAnimationPrefab;
        public GameObject potObject;
        public GameObject warningMessage;
        public GameObject welcomeMessage;
        public GameObject potMessage;
        public GameObject RulesScreen;
        public GameObject openDeckGlow;
        public GameObject closeDeckGlow;
        public Transform animationLayer;

        /// <summary>
        /// Every seat on the table in scene order. Once the list is rotated, seat 0 is the local
        /// user's seat.
        /// </summary>
        [SerializeField] private PlayerScriptTeenPatti[] allPlayersObject;

        /// <summary>
        /// Seats taking part in the current match, in the rotated server order, so entry i is
        /// allPlayersObject[i]. Init rebuilds it, NewRefreshData grows it and ResetMatchData
        /// empties it.
        /// </summary>
        public PlayerScriptTeenPatti[] onlinePlayersScript;
        public Sprite cardBackSprite;
        /// <summary>
        /// Static and filled in Start from the Resources folder "Teen_Patti_Card".
        /// GetSpriteFromCardIndex reads it, so any call before Start finds it null.
        /// </summary>
        public static Sprite[] cardSprites;
        public Text tableMeassage;
        public Text potText;
        public Transform PotPosTarget;
        public PlayerScriptTeenPatti myPlayerObject;
        /// <summary>
        /// The seat whose turn is running. Only SwitchTurn assigns it.
        /// </summary>
        public PlayerScriptTeenPatti currentPlayer;
        private double availableBalance;
        /// <summary>
        /// Running pot total, copied from the server's totalPotAmount. It is cut to an int whenever
        /// it is shown.
        /// </summary>
        private float potAmount;
        private bool isRematchRequestSent;
        private int MATCH_ROUND;

        /// <summary>
        /// Last bet reported by the server. GetLastBetAmount returns it, and ResetMatchData sets it
        /// back to 0.
        /// </summary>
        private int LAST_BET_AMOUNT;
        public bool isMeWelcomed;
        public List<PlayerDataTeenPatti> playersOnTable = new List<PlayerDataTeenPatti>();
        public Sprite mutedSprite;
        public Sprite unmutedSprite;

        public CardTeenPatti openCard;
        public CardTeenPatti closedCard;
        public GameObject T3P_Deck;
        public double totalWinAmt;
        public double totalSpendAmt;
        public Button chatBtn;
        /// <summary>
        /// While true, SwitchTurn clears the turn UI on every online seat before marking the new
        /// current player.
        /// </summary>
        public bool needtoReset = true;

        public double selectedUserId;

        public GameObject potAnimation;

        public GameObject[] allVoiceChatObj;

        public string playingUser = "";
        /// <summary>
        /// Set back to false on every bet and side-show bet. SwitchTurn only draws the current
        /// player's timer bar while it is false.
        /// </summary>
        public bool isCardSeen = false;

        public AllLevelsData allLevelsData = new AllLevelsData();

        public GameObject delear;

        /// <summary>
        /// The seat flagged isTurn during the last Init. Both card-dealing coroutines start only
        /// when this is non-null.
        /// </summary>
        private PlayerScriptTeenPatti playerScriptWhosTurnStart;
        public int turnCount = 0;
        public bool isCardDistributed;
        /// <summary>
        /// Set when WaitAndShowCardAnimation starts and cleared in OnGameOverCountDownFound. It
        /// stops repeated dealer-timer ticks from starting a second deal.
        /// </summary>
        private bool isCardDistributing;

        public GameObject sideShowMessageText;
        /// <summary>
        /// Cleared when the local turn begins. While it stays false, each turn-countdown tick shows
        /// the bet panel again for the current player.
        /// </summary>
        public bool isBetSubmitted;

        public BetBar betBar;
        public GameObject myBetPanal;

        #endregion

        #region SERIALIZABLE_FIELDS
        [SerializeField] public float bootValue;
        /// <summary>
        /// The stake in blind units, as derived by getBlindCurrentBet. A Seen bet of 40 is stored
        /// here as 20.
        /// </summary>
        [SerializeField] public float currentBet;
        #endregion

        #region PRIVATE_VARIABLES
        private bool isMeWinShowing;
        /// <summary>
        /// Set by StopReset. UpdateRunningGame replays the saved player data only while it is true.
        /// </summary>
        private bool IsCancleWinOnReconnect;
        public bool isGameOver;
        /// <summary>
        /// Once set, later player updates no longer repeat the "wait for the next game" message or
        /// restart watch mode.
        /// </summary>
        private bool isShowWaitingMessage;
        /// <summary>
        /// The highest lastBet seen so far. The pot highlight flashes only when a new bet goes
        /// above it.
        /// </summary>
        private int lastBetApplied;
        /// <summary>
        /// Makes OnGameOverCountDownFound schedule OnWinHandleCards only once per countdown. It is
        /// set again to false when the countdown reaches its last second.
        /// </summary>
        private bool resetOnce;
        #endregion

        #region BUILT_IN_CALLBACKS

        private void Awake()
        {
            // Hides the bet panel before any socket callback can open it.
            instance = this;
            ToggleMyBetPanal(false);
        }

        private void Start()
        {
            // Starts the socket connection first, so server callbacks can begin arriving while the
            // rest of Start sets up the UI.
            global::SocketControllerTP.instance.InitConnecting();
            // Loads every card sprite once for all tables, because cardSprites is static.
            cardSprites = Resources.LoadAll<Sprite>("Teen_Patti_Card");
            betBar.EnableAllButton(false);
            ShowWarningMessage(false, "");
            showT3PDeck(false);
            playerPersonalDetails = GlobalGameManager.instance.GetPlayerPersonalDetails();
            potAnimation.SetActive(false);
            // Entry 4 of the saved settings array decides whether the chat button can be pressed.
            chatBtn.interactable = GlobalGameManager.instance.GetSettingsData().settings[4];
        }
        #endregion

        #region PUBLIC_METHODS
        public static Sprite GetSpriteFromCardIndex(int mIndex)
        {
            // No bounds check is made, so an index outside the loaded sprites throws
            // IndexOutOfRangeException.
            return cardSprites[mIndex];
        }
        /// <summary>
        /// This will update balance on title
        /// </summary>
        public void UpdateBalance()
        {
            PlayerDataManager.GetPlayerGameDetails().GetTotalBalance();
        }
        /// <summary>
        /// This will show/hide rules screen
        /// </summary>
        public void ShowRulesScreen()
        {
            // Flips the rules screen on or off and always closes the in-game menu.
            RulesScreen.SetActive(!RulesScreen.activeInHierarchy);
            InGameManagerUITeenPatti.instance.ShowIngameMenuScreen(false);
        }
        /// <summary>
        /// This will refresh all data at server reconnecting time
        /// </summary>
        void Init(List<MatchMakingPlayerData> matchMakingPlayerData)
        {
            // Rebuilds the match from a matchmaking list, after a reconnect or when a started
            // match is found. It resets every seat, maps the rotated list onto the seats and
            // records the seat that has the turn.
            if (!isCardDistributing)
            {
                isCardDistributing = false;
            }
            betBar.EnableAllButton(false);
            ToggleMyBetPanal(false);

            for (int i = 0; i < allPlayersObject.Length; i++)
            {
                if (allPlayersObject[i].GetPlayerData() != null)
                {
                    // Zeroing every userId first means a seat that is not filled again below still
                    // reads 0 at the hide check, so seats left over from an earlier match
                    // disappear.
                    allPlayersObject[i].GetPlayerData().userId = 0;
                }
            }

            isRematchRequestSent = false;
            // Rotates the list so the local user is entry 0 and lines up with seat 0.
            matchMakingPlayerData = ReArrangePlayersList(matchMakingPlayerData);
            // Sized to the exact player count. Seats past that count stay out of the online array.
            onlinePlayersScript = new PlayerScriptTeenPatti[matchMakingPlayerData.Count];
            PlayerScriptTeenPatti playerScriptWhosTurn = null;
            playerScriptWhosTurnStart = null;

            for (int i = 0; i < allPlayersObject.Length; i++)
            {
                allPlayersObject[i].ResetAllData();

                if (i < matchMakingPlayerData.Count)
                {
                    allPlayersObject[i].TogglePlayerUI(true);
                    onlinePlayersScript[i] = allPlayersObject[i];
                    onlinePlayersScript[i].Init(matchMakingPlayerData[i]);
                    // If several entries are flagged isTurn, the last one wins.
                    if (matchMakingPlayerData[i].isTurn)
                    {
                        playerScriptWhosTurn = onlinePlayersScript[i];
                        playerScriptWhosTurnStart = onlinePlayersScript[i];
                    }
                }

                if (allPlayersObject[i].GetPlayerData() != null)
                {
                    if (allPlayersObject[i].GetPlayerData().userId <= 0)
                    {
                        allPlayersObject[i].TogglePlayerUI(false);
                    }
                }

            }

            // A local player flagged isWaiting joined mid-game. They only watch, so this starts
            // watch mode and returns before the balance flag below is cleared.
            for (int i = 0; i < onlinePlayersScript.Length; i++)
            {
                if (onlinePlayersScript[i] != null)
                {
                    if (onlinePlayersScript[i].IsMe() && onlinePlayersScript[i].GetPlayerData().isWaiting)
                    {
                        StartCoroutine(SetWatchGame(onlinePlayersScript));
                        return;
                    }
                }
            }
            // Clearing the flag allows OnCardDistributerTimerFound to show the not-enough-balance
            // popup once more this round.
            PlayerPrefs.SetInt("IsEnoughAmount", 0);
        }

        private void InitialCardDistribute()
        {
        }

        #region WARNING_MESSAGE
        /// <summary>
        /// Starts at scale zero and is switched on; the coroutine then grows it. When isShow is
        /// false it is only switched off.
        /// </summary>
        public void ShowPotMessage(bool isShow, string message = "")
        {
            potMessage.transform.localScale = Vector3.zero;
            potMessage.SetActive(isShow);
            if (isShow)
            {
                StartCoroutine(waitForShowPotMessage(message));
            }
        }
        IEnumerator waitForShowPotMessage(string msg)
        {
            // Timeline: wait 0.1 s, grow for 0.5 s, hold until 4 s after the grow started, shrink
            // for 0.5 s, then switch off. The whole popup lasts about 4.6 s.
            yield return new WaitForSeconds(0.1f);
            potMessage.transform.DOScale(1, 0.5f);
            potMessage.transform.Find("Text").GetComponent<Text>().text = msg ?? "";
            yield return new WaitForSeconds(4);
            potMessage.transform.DOScale(0, 0.5f);
            yield return new WaitForSeconds(0.5f);
            ShowPotMessage(false);
        }

        /// <summary>
        /// Works the same way as the pot message, with a shorter hold.
        /// </summary>
        public void ShowWarningMessage(bool isShow, string message = "")
        {
            warningMessage.transform.localScale = Vector3.zero;
            warningMessage.SetActive(isShow);
            if (isShow)
            {
                StartCoroutine(waitForShowMessage(message));
            }
        }
        IEnumerator waitForShowMessage(string msg)
        {
            // Timeline: wait 0.1 s, grow, hold for 3 s, shrink for 0.5 s, then switch off through
            // ShowWarningMessage(false).
            yield return new WaitForSeconds(0.1f);
            warningMessage.transform.DOScale(1, 0.5f);
            warningMessage.transform.Find("Text").GetComponent<Text>().text = msg ?? "";
            yield return new WaitForSeconds(3);
            warningMessage.transform.DOScale(0, 0.5f);
            yield return new WaitForSeconds(0.5f);
            ShowWarningMessage(false);
        }
        #endregion

        /// <summary>
        /// Pops up a welcome text the same way as the other table messages.
        /// </summary>
        public void ShowWelcomeMessage(bool isShow, string message = "")
        {
            welcomeMessage.transform.localScale = Vector3.zero;
            welcomeMessage.SetActive(isShow);
            if (isShow)
            {
                StartCoroutine(waitForShowWelcomeMessage(message));
            }
        }

        IEnumerator waitForShowWelcomeMessage(string msg)
        {
            // Grows in 0.2 s and shrinks after 4 s. It is never switched off, so it stays active
            // at scale zero.
            yield return new WaitForSeconds(0.1f);
            welcomeMessage.transform.DOScale(1, 0.2f);
            welcomeMessage.transform.Find("Text").GetComponent<Text>().text = msg ?? "";
            yield return new WaitForSeconds(4);
            welcomeMessage.transform.DOScale(0, 0.5f);
        }




        /// <summary>
        /// Watch mode for a player who joined mid-hand. Setting Game_Running first lets later bet
        /// and turn callbacks, which check that state, go through for the watcher too.
        /// </summary>
        IEnumerator SetWatchGame(PlayerScriptTeenPatti[] players)
        {
            global::SocketControllerTP.instance.SetSocketState(SocketStateTeenPatti.Game_Running);
            isWaitingForOpponent = false;
            Debug.LogError("Showing card for watching player");
            yield return new WaitForSeconds(1);

            // Only the local seat gets false as its first ToggleCards argument. Every other seat
            // is shown the same way.
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null)
                {
                    if (!players[i].IsMe())
                    {
                        players[i].ToggleCards(true, false, false);
                    }
                    else if (players[i].IsMe())
                    {
                        players[i].ToggleCards(false, false, false);
                    }
                }
            }
            // Clears the table message two seconds after the cards are laid out.
            yield return new WaitForSeconds(2);
            InGameManagerUITeenPatti.instance.ShowTableMessage("");
        }

        public bool CanAllowMeToPlay()
        {
            // True when the local seat exists and is flagged isWaiting. It is false when there is
            // no local seat.
            if (GetMyPlayerObject() != null)
            {
                return GetMyPlayerObject().GetPlayerData().isWaiting;
            }
            return false;
        }
        /// <summary>
        /// Live deal. It waits 2 s, spawns each seat's cards 0.1 s apart (unless a previous table
        /// is still available), shows the exchange deck in card-exchange mode, lays out the cards,
        /// switches to Game_Running and starts the first turn.
        /// </summary>
        IEnumerator WaitAndShowCardAnimation(PlayerScriptTeenPatti[] players, PlayerScriptTeenPatti playerScriptWhosTurn)
        {
            Debug.LogError("---------2-----------------");
            // Set at once, so ticks of OnCardDistributerTimerFound that arrive during the 2 s wait
            // do not start a second deal.
            isCardDistributing = true;
            ToggleMyBetPanal(false);
            yield return new WaitForSeconds(2);
            if (!GlobalGameManager.instance.IsPreviousTableAvailable())
            {
                for (int i = 0; i < players.Length; i++)
                {
                    players[i].SpawnCards();
                    yield return new WaitForSeconds(0.1f);
                }
            }
            yield return new WaitForEndOfFrame();

            showT3PDeck(GlobalGameManager.instance.isCardExchange);

            for (int i = 0; i < players.Length; i++)
            {
                if (players[i].IsMe())
                {
                    // Only the local seat passes its own isBlind as the second argument. Opponents
                    // always pass false.
                    players[i].ToggleCards(true, players[i].GetPlayerData().isBlind, false);
                }
                else
                {
                    players[i].ToggleCards(true, false, false);
                }
                if (!players[i].IsMe() && (!players[i].GetPlayerData().isBlind))
                {
                    players[i].ActiveStatusBg();
                    players[i].updateStatus("BLIND");
                }
            }
            isWaitingForOpponent = false;
            global::SocketControllerTP.instance.SetSocketState(SocketStateTeenPatti.Game_Running);
            // The first turn can only start after the state is Game_Running, because the
            // turn-countdown handler ignores any other state.
            SwitchTurn(playerScriptWhosTurn, false);
            playingUser = playerScriptWhosTurn.GetPlayerData().userId + "";
            isCardDistributed = true;
            InGameManagerUITeenPatti.instance.ShowTableMessage("");
            // 0.25 × 8 = 2 s. The see-card button therefore appears two seconds after the turn
            // starts.
            Invoke("CardDistributed", 0.25f * 8);
        }


        /// <summary>
        /// Reconnect deal. It spawns every seat's cards in one frame with no delays and passes each
        /// seat its own isBlind. Unlike the live deal it calls no SwitchTurn and marks the cards as
        /// dealt before it starts.
        /// </summary>
        public IEnumerator WaitForShowCardsAfterReconnect(PlayerScriptTeenPatti[] players, PlayerScriptTeenPatti playerScriptWhosTurn)
        {
            isCardDistributed = true;
            Debug.LogError("---------1-----------------");
            ToggleMyBetPanal(false);
            yield return new WaitForEndOfFrame();
            for (int i = 0; i < players.Length; i++)
            {
                players[i].SpawnCards();
            }
            for (int i = 0; i < players.Length; i++)
            {
                players[i].ToggleCards(true, players[i].GetPlayerData().isBlind, false);
                if (!players[i].IsMe() && (!players[i].GetPlayerData().isBlind))
                {
                    players[i].ActiveStatusBg();
                    players[i].updateStatus("BLIND");
                }
            }
            isWaitingForOpponent = false;
            global::SocketControllerTP.instance.SetSocketState(SocketStateTeenPatti.Game_Running);
            playingUser = playerScriptWhosTurn.GetPlayerData().userId + "";
            // CardDistributed is called by name through Invoke, so renaming it would silently
            // break both deal paths.
            Invoke("CardDistributed", 0.1f);
        }
        void CardDistributed()
        {
            // Needs a local seat to exist, because ShowSeeCardBtn reads it without a null check.
            ShowSeeCardBtn(true);
            isCardDistributed = true;
            if (GetMyPlayerObject() != null)
            {
                if (GetMyPlayerObject().seeCardBtn != null)
                {
                    GetMyPlayerObject().UpdateSeeButton();
                }
            }
        }
        public void ShowSeeCardBtn(bool isShow)
        {
            // Precondition: the local seat must be in onlinePlayersScript. If GetMyPlayerObject
            // returns null, this line throws.
            GetMyPlayerObject().seeCardBtn.gameObject.SetActive(isShow);
        }
        public void showAllPlayersCard()
        {
            // Lays out and reveals the cards of every online seat at once. It is used when the
            // server reports a show.
            for (int i = 0; i < onlinePlayersScript.Length; i++)
            {
                onlinePlayersScript[i].ArrangeCards(true, false, CardAlignmentParameters.AnimationType.AllAtOnce);
                onlinePlayersScript[i].ToggleCards(true, true, false);
            }
        }
        public void CloseAllPlayersCard()
        {
            // SwitchTurn calls this on every turn unless isGameOver is set, so cards left face up
            // go face down again.
            for (int i = 0; i < onlinePlayersScript.Length; i++)
            {
                onlinePlayersScript[i].ArrangeCards(true, false, CardAlignmentParameters.AnimationType.AllAtOnce);
                onlinePlayersScript[i].CloseCards();
            }
        }
        public void ResetAllPlayerTurn()
        {
            int i;
            // Clears each seat's win and turn state. It then lays out and reveals the cards of
            // seats that are not already closing them.
            for (i = 0; i < onlinePlayersScript.Length; i++)
            {
                onlinePlayersScript[i].ResetOnWin();
                if (onlinePlayersScript[i].isCardClosing == false)
                {
                    onlinePlayersScript[i].ArrangeCards(true, false, CardAlignmentParameters.AnimationType.AllAtOnce);
                    onlinePlayersScript[i].ToggleCards(true, true, false);
                }
            }
        }
        #region M_SHOW
        public void OnSideShowAceept_CancleData(string serverResponse)
        {
            // Handles the answer to a side-show request. On "Yes", it reveals whichever of the two
            // players is not the local user, once with the winner checked first.
            JsonData data = JsonMapper.ToObject(serverResponse);
            Debug.LogError("On Take Action to Show Card ............" + serverResponse);
            if (data[0]["isAccept"].ToString() == "Yes")
            {
                int winnerUserId = int.Parse(data[0]["winnerUserId"].ToString());
                int lossUserId = int.Parse(data[0]["lossUserId"].ToString());

                // Example with local id 3: winner 7 and loser 3 reveal seat 7. Winner 3 and loser
                // 7 fail this test and reveal seat 7 in the branch below. The ?. skips any id that
                // has no seat.
                if (winnerUserId != GlobalGameManager.USER_ID)
                {
                    GetPlayerObject(winnerUserId.ToString())?.ToggleCards(true, true, true);
                }
                else
                if (lossUserId != GlobalGameManager.USER_ID)
                {
                    GetPlayerObject(lossUserId.ToString())?.ToggleCards(true, true, true);
                }
            }
        }
        public void OnSideShowMessageFound(string serverResponse)
        {
            // A side-show request arrives. An empty showingMessage means nothing to do. int.Parse
            // throws if an id field is not numeric.
            JsonData data = JsonMapper.ToObject(serverResponse);
            if (data[0]["showingMessage"].ToString() != "")
            {
                int userId = int.Parse(data[0]["userId"].ToString());
                int sideShowUserId = int.Parse(data[0]["sideShowUserId"].ToString());
                string msg = data[0]["showingMessage"].ToString();

                // Players other than the one asked see the request text on the table.
                if (sideShowUserId != GlobalGameManager.USER_ID)
                {
                    ShowSideShowRequestMessage(true, msg);
                }
                if (!string.IsNullOrEmpty(sideShowUserId + ""))
                {
                    // For the asked player, the requester's id is stored in their data and the
                    // side-show UI opens on their seat. SwitchTurn later uses that stored id to
                    // close the popup.
                    if (sideShowUserId == GlobalGameManager.USER_ID)
                    {
                        GetMyPlayerObject().GetPlayerData().isSideShowUserId = userId + "";
                        GetPlayerObject(sideShowUserId + "").ToggleSideShow(true);
                    }
                }
            }
        }
        public void OnSideShowResultMessageFound(string serverResponse)
        {
            // Side-show result. The text is shown to everyone except the winner.
            JsonData data = JsonMapper.ToObject(serverResponse);
            if (data[0]["showingMessage"].ToString() != "")
            {
                int winnerUserId = int.Parse(data[0]["userId"].ToString());
                string msg = data[0]["showingMessage"].ToString();

                if (winnerUserId != GlobalGameManager.USER_ID)
                {
                    ShowSideShowRequestMessage(true, msg);
                }
            }
        }


        public void ShowSideShowRequestMessage(bool isShow, string message = "")
        {
            // Starts the holder at scale zero, then routes the text to the shared table message
            // for three seconds.
            sideShowMessageText.transform.localScale = Vector3.zero;
            sideShowMessageText.SetActive(isShow);
            if (isShow)
            {
                StartCoroutine(waitForSideShowMessage(message));
            }
        }
        IEnumerator waitForSideShowMessage(string msg)
        {
            InGameManagerUITeenPatti.instance.ShowTableMessage(msg);
            yield return new WaitForSeconds(3);
            InGameManagerUITeenPatti.instance.ShowTableMessage("");
        }
        #endregion
        public void ToggleMyBetPanal(bool isShow)
        {
            // Records whether the panel was already up, so betBar.Init runs only on a
            // hidden-to-shown change. Otherwise the once-a-second calls from OnTurnCountDownFound
            // would reinitialise the bar on every tick.
            bool wasShown = myBetPanal.activeInHierarchy;
            myBetPanal.SetActive(isShow);
            if (GetMyPlayerObject() != null)
            {
                // A hidden panel clears the local status text. A shown panel with unseen cards
                // sets it to "BLIND".
                if (!myBetPanal.activeInHierarchy)
                {
                    GetMyPlayerObject().updateStatus("");
                }
            }
            if (GetMyPlayerObject() != null)
            {
                if (!GetMyPlayerObject().IsCardsSeen())
                {
                    if (myBetPanal.activeInHierarchy)
                    {
                        GetMyPlayerObject().updateStatus("BLIND");
                    }
                }
            }

            if (isShow && !wasShown) { betBar.Init(currentBet, currentPlayer); }
            // The bet buttons always follow the requested visibility, even when the bar is not
            // reinitialised.
            betBar.EnableAllButton(isShow);
        }
        void SwitchTurn(PlayerScriptTeenPatti playerScript, bool isCheckAvailable)
        {
            // Starts a turn for playerScript. It resets the bet bar and pot text, clears the turn
            // UI on every seat, enables the bar only for the local user, closes cards during play,
            // highlights the decks on the local turn and copies the local spend totals. The second
            // parameter is not read.
            currentPlayer = playerScript;
            if (GetMyPlayerObject() != null)
            {
                // The bet bar is reset to the current stake before the buttons are enabled, so it
                // never shows the previous turn's amount.
                betBar.resetBet(currentBet, GetMyPlayerObject());
            }

            UpdatePot(((int)potAmount).ToString() ?? "");
            for (int i = 0; i < onlinePlayersScript.Length; i++)
            {
                if (needtoReset == true)
                {
                    onlinePlayersScript[i].ResetTurn();
                }
            }
            // Skipped while the seat is showing a win or the player has just seen cards, so the
            // turn bar does not cover those states.
            if (!currentPlayer.isWinShowing)
            {
                if (!isCardSeen)
                {
                    currentPlayer.SetBar();
                }
            }

            betBar.EnableAllButton(currentPlayer.IsMe());

            // On the local turn the submitted flag is cleared, so OnTurnCountDownFound keeps the
            // bet panel open until a bet is sent.
            if (currentPlayer.IsMe())
            {
                isBetSubmitted = false;
                betBar.Init(currentBet, currentPlayer);
                SoundManager.instance.Vibrate();
            }
            if (!isGameOver)
            {
                CloseAllPlayersCard();
            }

            ShowHighLightDeck(currentPlayer.IsMe());
            // Closes an open side-show popup once the player who asked for it (isSideShowUserId)
            // no longer has the turn.
            if (InGameManagerUITeenPatti.instance.IsScreenActive(InGameScreensTeenPatti.SideShowPopUp))
            {
                if (GetMyPlayerObject().GetPlayerData().isSideShowUserId != "")
                    if (!GetPlayerObject(GetMyPlayerObject().GetPlayerData().isSideShowUserId).GetPlayerData().isTurn)
                    {
                        InGameManagerUITeenPatti.instance.ToggleScreen(InGameScreensTeenPatti.SideShowPopUp, false);
                    }
            }
            turnCount = turnCount + 1;
            // The totals are copied only when the local player has spent something. A spend of 0
            // keeps the values from earlier turns.
            if (GetMyPlayerObject() != null)
                if (GetMyPlayerObject().GetPlayerData().totalSpend > 0)
                {
                    totalSpendAmt = GetMyPlayerObject().GetPlayerData().totalSpend;
                    totalWinAmt = GetMyPlayerObject().GetPlayerData().totalWin;
                }
        }

        public bool IsEnoughAmountToPlay()
        {
            // Compares the local coins, cut to an int, with the room minimum. Example: minLimit
            // 100 with 99.9 coins gives 99 < 100, so false. It is also false when there is no
            // local seat.
            RoomDataTeenPatti roomDetails = GlobalGameManager.instance.GetTeenPattiRoomDetails();
            if (GetMyPlayerObject() != null)
            {
                if (roomDetails.minLimit > (int)GetMyPlayerObject().GetPlayerData().coins)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public void SendBet(double betAmountData, string type = "normal")
        {
            // Sends the bet to the server first, then animates it locally at once. OnBetDataFound
            // skips the animation when the echoed bet is from the local user, so it is not played
            // twice.
            global::SocketControllerTP.instance.SendBetData(betAmountData, type);
            StartCoroutine(WaitAndShowBetAnimation(GetMyPlayerObject(), betAmountData.ToString() ?? ""));
        }

        public void ShowSendBetAnimationForSideShow(double betAmountData)
        {
            // Plays only the chip animation for a side-show bet. Nothing is sent from here.
            StartCoroutine(WaitAndShowBetAnimation(GetMyPlayerObject(), betAmountData.ToString() ?? ""));
        }
        public void sendSideShowBet()
        {
            // The bet data goes out through the bet bar only on the local turn. isCardSeen is
            // cleared either way.
            instance.isCardSeen = false;
            if (currentPlayer.IsMe())
            {
                ToggleMyBetPanal(false);
                betBar.sendSideShowBetData();
            }
        }
        public void ModifyBetBar()
        {
            // Re-reads the current stake into the bet bar for the local seat.
            betBar.Init(currentBet, GetMyPlayerObject());
        }
        IEnumerator WaitAndShowBetAnimation(PlayerScriptTeenPatti playerScript, string betAmount)
        {
            // The chip flies from the seat to the pot over 0.7 s in a straight line while it grows
            // from zero to the prefab's own scale. The sound plays and the chip is destroyed when
            // it lands.
            GameObject gm = Instantiate(betAnimationPrefab, animationLayer);
            gm.transform.Find("Text").GetComponent<Text>().text = "₹ " + betAmount;
            gm.transform.position = playerScript.transform.position;
            Vector3 fScale = gm.transform.localScale;
            gm.transform.localScale = Vector3.zero;
            gm.transform.DOMove(PotPosTarget.position, 0.7f).SetEase(Ease.Linear);
            gm.transform.DOScale(fScale, 0.7f).SetEase(Ease.OutBack);

            yield return new WaitForSeconds(0.7f);
            SoundManager.instance.PlayBetSound();
            Destroy(gm);
        }

        IEnumerator WaitAndShowWinAmountAnimation(PlayerScriptTeenPatti playerScript, string betAmount)
        {
            // Example: winningAmount 1000 with adminCommission 5 gives 950, which is the figure
            // shown on the chip. double.Parse throws if the text is not numeric.
            double amountAfterCom=GetWinAmountAfterCommission(double.Parse(betAmount));
            SoundManager.instance.ToggleWinningSound(true);
            UpdatePot("");
            GameObject gm = Instantiate(betAnimationPrefab, animationLayer);
            gm.transform.Find("Text").GetComponent<Text>().text = amountAfterCom + "";
            gm.transform.position = PotPosTarget.position;
            Vector3 fScale = gm.transform.localScale;
            gm.transform.localScale = Vector3.zero;
            // The reverse of a bet: the chip flies from the pot to the winner's seat.
            gm.transform.DOMove(playerScript.transform.position, 0.7f).SetEase(Ease.Linear);
            gm.transform.DOScale(fScale, 0.7f).SetEase(Ease.OutBack);

            yield return new WaitForSeconds(0.7f);
            SoundManager.instance.PlayBetSound();
            Destroy(gm);
            potObject.SetActive(false);
            // Ends the win effects 3 s later and resets the match 5 s later.
            StartCoroutine(waitForResetWin(playerScript));
            // Started by name so that StopReset and StopToReset can cancel it with
            // StopCoroutine(string). A coroutine started by reference could not be stopped that
            // way.
            StartCoroutine("waitForResetMatchData");
        }
        void UpdatePotOnReconnect()
        {
            // Shows the pot again, then replays the last player list stored by
            // OnPlayerObjectFound, if there is one.
            potObject.SetActive(true);
            UpdatePot(potAmount + "");
            if (savedData != null)
            {
                UpdateGameRuningData(savedData);
            }
        }
        public void UpdateRunningGame()
        {
            // Only acts after StopReset has cancelled a pending reset. The replay runs one second
            // later.
            if (IsCancleWinOnReconnect)
            {
                Invoke("UpdatePotOnReconnect", 1);
            }
        }
        void ResetBool()
        {
            // Clears the flag that StopReset sets.
            IsCancleWinOnReconnect = false;
        }
        public void StopReset()
        {
            // Keeps the table from resetting 5 s after a win animation, and marks that a reconnect
            // should replay the saved data.
            IsCancleWinOnReconnect = true;
            CancelInvoke("waitForResetMatchData");
            StopCoroutine("waitForResetMatchData");
        }
        IEnumerator waitForResetMatchData()
        {
            yield return new WaitForSeconds(5);
            ResetMatchData();
        }
        /// <summary>
        /// Takes off a percentage commission. Example: amount 200 with adminCommission 10 gives 200
        /// − 20 = 180.
        /// </summary>
        public double GetWinAmountAfterCommission(double amount)
        {
            var roomDetails = GlobalGameManager.instance.GetTeenPattiRoomDetails();
            return amount - amount * roomDetails.adminCommission / 100.0;
        }
        public IEnumerator waitForResetWin(PlayerScriptTeenPatti playerScript)
        {
            // Stops the winning sound and the seat's win display three seconds after the win chip
            // lands.
            yield return new WaitForSeconds(3);
            SoundManager.instance.ToggleWinningSound(false);
            playerScript.ToggleWin(false);
        }
        public void StopToReset()
        {
            // Cancels the pending post-win reset started by name in WaitAndShowWinAmountAnimation.
            StopCoroutine("waitForResetMatchData");
        }
        public void ResetTable()
        {
            potObject.SetActive(false);
        }
        public float GetPotAmount()
        {
            return potAmount;
        }
        void UpdatePot(string textToShow)
        {
            // Always adds the rupee sign, so an empty string leaves only the sign on screen.
            potText.text = "₹ " + textToShow;
        }

        #region ALL_SERVER_CALLBACKS
        public void OnGameStartTimeFound(string serverResponse)
        {
            // The payload is a one-number array such as "[12.0]". Removing the brackets leaves
            // "12.0", which becomes 12.
            if (serverResponse.Contains("["))
            {
                serverResponse = serverResponse.Replace("[", "");
            }
            if (serverResponse.Contains("]"))
            {
                serverResponse = serverResponse.Replace("]", "");
            }
            isGameOver = false;
            PlayerPrefs.SetInt("IsEnoughAmount", 0);
            int time = (int)float.Parse(serverResponse);
            ToggleMyBetPanal(false);

            // Friends mode always shows the friends text. Otherwise a time under 15 shows a
            // countdown, 15 to 60 shows "Waiting for Opponent..." and anything above 60 shows it
            // without the dots.
            if (time <= 60)
            {
                if (GlobalGameManager.instance.GetGameMode() == GameMode.PLAY_WITH_FRIENDS)
                {
                    InGameManagerUITeenPatti.instance.ShowTableMessage("Waiting for friends to join");
                }
                else if (time < 15)
                {
                    InGameManagerUITeenPatti.instance.ShowTableMessage("Game starts in " + time + " sec");
                }
                else
                {
                    InGameManagerUITeenPatti.instance.ShowTableMessage("Waiting for Opponent...");
                }
            }
            else
            {
                InGameManagerUITeenPatti.instance.ShowTableMessage("Waiting for Opponent");
            }
        }
        public void OnCardDistributerTimerFound(string serverResponse, bool isMatchReconnected = false)
        {
            // One tick of the dealer timer; the payload's first element is the seconds left. The
            // deal starts only when a turn-start seat is known and at least two players are
            // online.
            int time = (int)float.Parse(JsonMapper.ToObject(serverResponse)[0].ToString());
            isGameOver = false;
            ToggleMyBetPanal(false);
            if (GetMyPlayerObject() != null)
            {
                if (GetMyPlayerObject().seeCardBtn != null)
                {
                    GetMyPlayerObject().resetSeeButton();
                }
            }

            if (playerScriptWhosTurnStart != null)
            {
                if (onlinePlayersScript.Length >= 2)
                {
                    // A reconnect lays the cards out at once. A live deal starts the animation
                    // only if one is not already running.
                    if (isMatchReconnected)
                    {
                        StartCoroutine(WaitForShowCardsAfterReconnect(onlinePlayersScript, playerScriptWhosTurnStart));
                    }
                    else
                    {
                        if (!isCardDistributing)
                        {
                            isCardDistributed = false;
                            StartCoroutine(WaitAndShowCardAnimation(onlinePlayersScript, playerScriptWhosTurnStart));
                        }
                    }
                }
            }
            if (GetMyPlayerObject() != null)
            {
                if (!IsEnoughAmountToPlay())
                {
                    // The popup appears at most once per round, because the PlayerPrefs flag stays
                    // at 1 until Init or OnGameStartTimeFound sets it back to 0. It is also
                    // skipped in the last two seconds before the deal.
                    if (PlayerPrefs.GetInt("IsEnoughAmount") == 0 && time > 2)
                    {
                        PlayerPrefs.SetInt("IsEnoughAmount", 1);
                        InGameManagerUITeenPatti.instance.ShowMessage("You don't have enough amount to play game.", null, "OK");
                        InGameManagerUITeenPatti.instance.GoToMainMenu(true);
                        return;
                    }
                }
            }
        }

        public int GetLastBetAmount()
        {
            // Server value of the last bet. ResetMatchData sets it back to 0 between matches.
            return LAST_BET_AMOUNT;
        }
        public void UpdateAvailableBalance(double balance)
        {
            availableBalance = balance;
        }

        /// <summary>
        /// Rotates the list so the local user comes first and keeps the rest in circular order.
        /// Example: [A, Me, B, C] becomes [Me, B, C, A]. Without the local user, the same list
        /// object is returned unchanged.
        /// </summary>
        List<MatchMakingPlayerData> ReArrangePlayersList(List<MatchMakingPlayerData> matchMakingPlayerData)
        {
            List<MatchMakingPlayerData> rearrangedList = new List<MatchMakingPlayerData>();
            for (int i = 0; i < matchMakingPlayerData.Count; i++)
            {
                if (matchMakingPlayerData[i].playerData.userId == GlobalGameManager.USER_ID)
                {
                    int currentIndex = i;
                    for (int j = 0; j < matchMakingPlayerData.Count; j++)
                    {
                        rearrangedList.Add(matchMakingPlayerData[currentIndex]);
                        currentIndex++;
                        if (currentIndex >= matchMakingPlayerData.Count)
                        {
                            currentIndex = 0;
                        }
                    }
                    break;
                }
            }
            if (rearrangedList.Count == 0)
            {
                return matchMakingPlayerData;
            }
            else
            {
                return rearrangedList;
            }
        }

        /// <summary>
        /// This will get my player object
        /// </summary>
        public PlayerScriptTeenPatti GetMyPlayerObject()
        {
            // Linear search by the local user id. It returns null when the user has no seat, for
            // example after ResetMatchData empties the array.
            for (int i = 0; i < onlinePlayersScript.Length; i++)
            {
                if (onlinePlayersScript[i].GetPlayerData().userId == GlobalGameManager.USER_ID)
                {
                    return onlinePlayersScript[i];
                }
            }
            return null;
        }

        public string GetPlayerName(string userId)
        {
            // Returns null when no array exists and an empty string when no seat matches.
            // int.Parse throws on an id that is not numeric.
            if (onlinePlayersScript == null)
            {
                return null;
            }
            for (int i = 0; i < onlinePlayersScript.Length; i++)
            {
                if (onlinePlayersScript[i].GetPlayerData().userId == int.Parse(userId))
                {
                    return onlinePlayersScript[i].GetPlayerData().userName;
                }
            }
            return "";
        }
        /// <summary>
        /// This will get player object from player id
        /// </summary>
        public PlayerScriptTeenPatti GetPlayerObject(string userId)
        {
            // Returns null when the array is missing or no seat has the id. Many callers use the
            // result without a null check.
            if (onlinePlayersScript == null)
            {
                return null;
            }
            for (int i = 0; i < onlinePlayersScript.Length; i++)
            {
                if (onlinePlayersScript[i].GetPlayerData().userId == int.Parse(userId))
                {
                    return onlinePlayersScript[i];
                }
            }
            return null;
        }

        public int GetLivePlayerCount()
        {
            // Counts seats that have started and are not left, blocked, folded or waiting, which
            // are the players still in the hand.
            int playerCount = 0;
            for (int i = 0; i < onlinePlayersScript.Length; i++)
            {
                if (onlinePlayersScript[i].GetPlayerData().isStart && !onlinePlayersScript[i].GetPlayerData().isLeft && !onlinePlayersScript[i].GetPlayerData().isBlocked && !onlinePlayersScript[i].GetPlayerData().isFold && !onlinePlayersScript[i].GetPlayerData().isWaiting)
                {
                    playerCount++;
                }
            }
            return playerCount;
        }

        public bool IsPlayerPlayingOnTable(string id)
        {
            // True only when the id maps to an online seat that has not left.
            PlayerScriptTeenPatti playerScript = GetPlayerObject(id);
            for (int i = 0; i < onlinePlayersScript.Length; i++)
            {
                if (playerScript != null)
                {
                    if (playerScript.GetPlayerData().userId == onlinePlayersScript[i].GetPlayerData().userId)
                    {
                        if (!onlinePlayersScript[i].GetPlayerData().isLeft)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        public PlayerScriptTeenPatti GetMyPreviousPlayer()
        {
            // Returns null with two seats or fewer, or when two live players or fewer remain.
            if (onlinePlayersScript == null)
            {
                return null;
            }
            if (onlinePlayersScript.Length <= 2)
            {
                return null;
            }
            List<PlayerScriptTeenPatti> aliveplayers = new List<PlayerScriptTeenPatti>();
            for (int i = 0; i < onlinePlayersScript.Length; i++)
            {
                if ((onlinePlayersScript[i].GetPlayerData().isStart && !onlinePlayersScript[i].GetPlayerData().isLeft && !onlinePlayersScript[i].GetPlayerData().isBlocked && !onlinePlayersScript[i].GetPlayerData().isFold) && !onlinePlayersScript[i].GetPlayerData().isWaiting)
                {
                    aliveplayers.Add(onlinePlayersScript[i]);
                }
            }
            if (aliveplayers.Count <= 2)
            {
                return null;
            }

            // With the local user rotated to entry 0, the last live entry is the closest live seat
            // before it in circular order.
            return aliveplayers[aliveplayers.Count - 1];
        }

        public PlayerScriptTeenPatti[] GetAllPlayers()
        {
            return onlinePlayersScript;
        }
        private void ShowNewPlayersOnTable(JsonData data, bool isMatchStarted)
        {
            // Seats players from a server list who have no online seat yet. While a match runs, it
            // also hides seats whose user is missing from the list and marks them left.
            playersOnTable.Clear();
            List<PlayerDataTeenPatti> playersData = new List<PlayerDataTeenPatti>();
            List<MatchMakingPlayerData> matchMakingPlayerData = new List<MatchMakingPlayerData>();
            // playersOnTable now points to the same list as playersData, so filling playersData
            // below fills the public field too.
            playersOnTable = playersData;
            for (int i = 0; i < data[0].Count; i++)
            {
                // Only users not yet mapped to an online seat are collected. Players already
                // seated keep their seats.
                if (GetPlayerObject(data[0][i]["userId"].ToString()) == null)
                {
                    MatchMakingPlayerData matchmakingP = new MatchMakingPlayerData();
                    matchmakingP.playerData = new PlayerDataTeenPatti();
                    matchmakingP.playerData = JsonConvert.DeserializeObject<PlayerDataTeenPatti>(data[0][i].ToJson());
                    matchmakingP.isTurn = matchmakingP.playerData.isTurn;
                    matchMakingPlayerData.Add(matchmakingP);
                }
            }

            matchMakingPlayerData = ReArrangePlayersList(matchMakingPlayerData);
            playersData.Clear();
            for (int i = 0; i < matchMakingPlayerData.Count; i++)
            {
                playersData.Add(matchMakingPlayerData[i].playerData);
            }


            if (isMatchStarted)
            {
                // During a match, new players take the seats after the ones already online,
                // starting at index count.
                int count = onlinePlayersScript.Length;
                for (int i = 0; i < allPlayersObject.Length; i++)
                {
                    int index = i;
                    if (index < playersData.Count)
                    {
                        // The local user's seat also gets the player data. Other newcomers are
                        // only drawn, and only when their seat is not already active.
                        if (playersData[index].userId == GlobalGameManager.USER_ID)
                        {
                            allPlayersObject[count].TogglePlayerUI(true);
                            allPlayersObject[count].ShowDetailsAsNewPlayer(playersData[index]);
                            allPlayersObject[count].SetPlayerData(playersData[index]);
                        }
                        else
                        {
                            if (!allPlayersObject[count].IsPlayerObjectActive())
                            {
                                allPlayersObject[count].TogglePlayerUI(true);
                                allPlayersObject[count].ShowDetailsAsNewPlayer(playersData[index]);
                            }
                        }
                        if (count < allPlayersObject.Length)
                        {
                            count++;
                        }
                    }
                    else
                    {
                        // Seats with no new player are hidden if they are empty or not started,
                        // unless the player there is waiting or has folded.
                        if (allPlayersObject[index].GetPlayerData() != null)
                        {
                            if (allPlayersObject[index].GetPlayerData().userId <= 0 || !allPlayersObject[index].GetPlayerData().isStart)
                            {
                                if (!allPlayersObject[index].GetPlayerData().isWaiting && !allPlayersObject[index].GetPlayerData().isFold)
                                {
                                    allPlayersObject[index].TogglePlayerUI(false);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Before a match in friends mode, the local user goes to seat 0 and the others
                // fill seats 1, 2 and so on in list order.
                if (GlobalGameManager.instance.GetGameMode() == GameMode.PLAY_WITH_FRIENDS)
                {
                    for (int i = 0; i < playersData.Count && i < allPlayersObject.Length; i++)
                    {
                        if (playersData[i].userId == GlobalGameManager.USER_ID)
                        {
                            allPlayersObject[0].TogglePlayerUI(true);
                            allPlayersObject[0].ShowDetailsAsNewPlayer(playersData[i]);
                        }
                    }

                    int index = 1;
                    for (int i = 0; i < playersData.Count && i < allPlayersObject.Length; i++)
                    {
                        if (playersData[i].userId != GlobalGameManager.USER_ID)
                        {
                            Debug.LogError("Placing Index " + index);
                            allPlayersObject[index].TogglePlayerUI(true);
                            allPlayersObject[index].ShowDetailsAsNewPlayer(playersData[i]);
                            index++;
                        }
                    }
                }
                else
                {
                    // Otherwise player i takes seat i. Because the list was rotated, the local
                    // user is entry 0 and lands in seat 0 either way.
                    int count = 0;
                    for (int i = 0; i < playersData.Count && i < allPlayersObject.Length; i++)
                    {
                        int index = i;
                        if (playersData[index].userId == GlobalGameManager.USER_ID)
                        {
                            allPlayersObject[0].TogglePlayerUI(true);
                            allPlayersObject[0].ShowDetailsAsNewPlayer(playersData[index]);
                        }
                        else
                        {
                            allPlayersObject[count].TogglePlayerUI(true);
                            allPlayersObject[count].ShowDetailsAsNewPlayer(playersData[index]);
                        }
                        count++;
                    }
                }

            }
            if (isMatchStarted)
            {
                if (allPlayersObject != null)
                {
                    if (allPlayersObject.Length > 0)
                    {
                        List<PlayerScriptTeenPatti> playerScriptsToClose = new List<PlayerScriptTeenPatti>();
                        for (int i = 0; i < allPlayersObject.Length; i++)
                        {
                            bool isIn = false;
                            // A seat counts as present if its userId, as a string, matches any
                            // userId in the payload.
                            for (int j = 0; j < data[0].Count; j++)
                            {
                                if (allPlayersObject[i] != null)
                                {
                                    if (data[0][j]["userId"].ToString() == allPlayersObject[i].GetPlayerData().userId + "")
                                    {
                                        isIn = true;
                                        j = 100;
                                        break;
                                    }
                                }
                            }
                            // Absent seats are marked left straight away. Their UI is hidden after
                            // the scan, so hiding does not affect the comparison.
                            if (!isIn)
                            {
                                playerScriptsToClose.Add(allPlayersObject[i]);
                                allPlayersObject[i].GetPlayerData().isLeft = true;
                            }
                        }
                        for (int i = 0; i < playerScriptsToClose.Count; i++)
                        {
                            if (playerScriptsToClose[i] != null)
                            {
                                playerScriptsToClose[i].TogglePlayerUI(false);
                            }
                        }
                    }
                }
            }


            // A waiting local user gets the waiting message and watch mode once. The flag stops
            // later updates from repeating it.
            for (int i = 0; i < onlinePlayersScript.Length; i++)
            {
                if (onlinePlayersScript[i].IsMe() && onlinePlayersScript[i].GetPlayerData().isWaiting)
                {
                    if (isShowWaitingMessage == true)
                    {
                        break;
                    }
                    isShowWaitingMessage = true;
                    InGameManagerUITeenPatti.instance.ShowTableMessage("Please wait for the next game to begin");
                    StartCoroutine(SetWatchGame(onlinePlayersScript));
                    return;
                }
            }
        }
        public void OnResultResponseFound(string serverResponse)
        {
            JsonData mainData = (JsonData)JsonMapper.ToJson(serverResponse);
            Dictionary<string, string> cardShowData = new Dictionary<string, string>();
        }
        public void OnBetDataFound(string serverResponse)
        {
            // Handles every bet the server broadcasts. LAST_BET_AMOUNT is stored before the error
            // checks, so even a rejected bet updates it.
            instance.isCardSeen = false;

            SoundManager.instance.ToggleTimerSound(false);

            JsonData data = JsonMapper.ToObject(serverResponse);
            LAST_BET_AMOUNT = (int)float.Parse(data[0]["lastBet"].ToString());
            // A rejected or unaffordable bet stops here, so the pot and stake stay as they were.
            if (data[0]["message"].ToString().Contains("Bet Value Not proper"))
            {
                return;
            }
            if (data[0]["message"].ToString().Contains("In-sufficiant Balance"))
            {
                return;
            }
            string userId = data[0]["userId"].ToString();
            potAmount = float.Parse(data[0]["totalPotAmount"].ToString());
            // Once the pot reaches the room's potLimit, the pot message appears on every bet that
            // arrives.
            if ((int)potAmount >= GlobalGameManager.instance.GetTeenPattiRoomDetails().potLimit)
            {
                ShowPotMessage(true, "Pot limit reached");
            }
            // Bets that arrive before the game runs are boot money. They only set the stake and
            // the baseline for the pot highlight.
            if (global::SocketControllerTP.instance.GetSocketState() == SocketStateTeenPatti.WaitingForOpponent)
            {
                int lastBet = (int)float.Parse(data[0]["lastBet"].ToString());
                lastBetApplied = (int)lastBet;
                var laBetType = data[0]["lastBetType"].ToString();
                currentBet = getBlindCurrentBet(laBetType, lastBet);
                InGameManagerUITeenPatti.instance.ShowTableMessage("Collecting boot money now");

            }
            if (global::SocketControllerTP.instance.GetSocketState() == SocketStateTeenPatti.Game_Running)
            {
                int lastBet = (int)float.Parse(data[0]["lastBet"].ToString());
                // The pot flashes only when the bet rises above the highest one seen before.
                if (lastBet > lastBetApplied)
                {
                    StartCoroutine(waitForShowPotHighlight());
                    lastBetApplied = (int)lastBet;
                }
                var laBetType = data[0]["lastBetType"].ToString();
                currentBet = getBlindCurrentBet(laBetType, lastBet);

                if (lastBet > 0)
                {
                    if (userId != (GlobalGameManager.USER_ID + ""))
                    {
                        PlayerScriptTeenPatti playerScript = GetPlayerObject(userId);
                        if (playerScript != null)
                        {
                            // currentBet is stored in blind units, so a Seen bet is doubled back
                            // for display. Example: lastBet 40 Seen gives currentBet 20 and shows
                            // 40. Blind 20 gives 20 and shows 20.
                            if (laBetType == "Seen")
                            {
                                StartCoroutine(WaitAndShowBetAnimation(playerScript, ((int)currentBet * 2) + ""));
                            }
                            else
                            {
                                StartCoroutine(WaitAndShowBetAnimation(playerScript, (int)currentBet + ""));
                            }
                        }
                    }
                }
            }
            UpdatePot(((int)potAmount).ToString() ?? "");
        }
        private IEnumerator waitForShowPotHighlight()
        {
            // Shows the pot highlight for one second.
            potAnimation.SetActive(true);
            yield return new WaitForSeconds(1);
            potAnimation.SetActive(false);
        }
        public void OnLastBetDataFound(string serverResponse)
        {
            // Reads the same payload as OnBetDataFound but plays no animation. It only syncs the
            // stake, the bet bar and the pot text.
            JsonData data = JsonMapper.ToObject(serverResponse);
            LAST_BET_AMOUNT = (int)float.Parse(data[0]["lastBet"].ToString());
            if (data[0]["message"].ToString().Contains("Bet Value Not proper"))
            {
                return;
            }
            if (data[0]["message"].ToString().Contains("In-sufficiant Balance"))
            {
                return;
            }
            string userId = data[0]["userId"].ToString();
            potAmount = float.Parse(data[0]["totalPotAmount"].ToString());
            if ((int)potAmount >= GlobalGameManager.instance.GetTeenPattiRoomDetails().potLimit)
            {
                ShowPotMessage(true, "Pot limit reached");
            }
            if (global::SocketControllerTP.instance.GetSocketState() == SocketStateTeenPatti.WaitingForOpponent)
            {
                int lastBet = (int)float.Parse(data[0]["lastBet"].ToString());
                var lastBetType = data[0]["lastBetType"].ToString();
                currentBet = getBlindCurrentBet(lastBetType, lastBet);
                if (GetMyPlayerObject() != null)
                {
                    betBar.resetBet(currentBet, GetMyPlayerObject());
                }
            }
            if (global::SocketControllerTP.instance.GetSocketState() == SocketStateTeenPatti.Game_Running)
            {
                int lastBet = (int)float.Parse(data[0]["lastBet"].ToString());
                var lastBetType = data[0]["lastBetType"].ToString();
                currentBet = getBlindCurrentBet(lastBetType, lastBet);

                if (GetMyPlayerObject() != null)
                {
                    betBar.resetBet(currentBet, GetMyPlayerObject());
                }
            }
            UpdatePot(((int)potAmount).ToString() ?? "");
        }

        public void showBootCollection(int playerCount)
        {
            // Animates boot money from each non-waiting seat into the pot. The playerCount
            // argument is not read.
            for (int i = 0; i < onlinePlayersScript.Length; i++)
            {
                // If the local user is waiting, the loop returns at that seat. Since the local
                // user is entry 0, no boot animation runs for a watcher, though the pot still
                // appears.
                if (onlinePlayersScript[i].IsMe() && onlinePlayersScript[i].GetPlayerData().isWaiting)
                {
                    Invoke("showInitialPot", 0.7f);
                    return;
                }
                if (!onlinePlayersScript[i].GetPlayerData().isWaiting)
                {
                    Debug.LogError("Boot collection  " + onlinePlayersScript[i].GetPlayerData().userId);
                    StartCoroutine(WaitAndShowBetAnimation(onlinePlayersScript[i], (int)currentBet + ""));
                }

            }
            // 0.7 s matches the length of the chip flight, so the pot appears as the chips land.
            Invoke("showInitialPot", 0.7f);
        }
        void showInitialPot()
        {
            potObject.SetActive(true);
        }

        public float getBlindCurrentBet(string lastbetType, float lastBetAmount)
        {
            // Converts a bet to blind units. Blind keeps the amount, Seen halves it (50 becomes
            // 25) and any other type gives 0.
            float currentBet = 0;
            if (lastbetType == "Blind")
            {
                currentBet = lastBetAmount;
            }
            else if (lastbetType == "Seen")
            {
                currentBet = (lastBetAmount / 2);
            }
            return currentBet;
        }
        public void OnTurnCountDownFound(string serverResponse)
        {
            // One tick of the turn timer, ignored unless the game is running. The payload's first
            // element is the seconds left.
            if (global::SocketControllerTP.instance.GetSocketState() == SocketStateTeenPatti.Game_Running)
            {
                JsonData data = JsonMapper.ToObject(serverResponse);
                if (currentPlayer != null)
                {
                    int time = (int)float.Parse(data[0].ToString());
                    // A table message left over from before the turn is cleared while more than a
                    // second remains.
                    if (time > 1 && InGameManagerUITeenPatti.instance.IsTableMsgShowingDuringTurn())
                    {
                        InGameManagerUITeenPatti.instance.ResetTableMessage();
                    }
                    if (!currentPlayer.IsMe())
                    {
                        GetMyPlayerObject().updateStatus("");
                    }
                    // Until a bet is submitted, every tick shows the panel only to the current
                    // player. Card dragging is enabled only on the local turn in card-exchange
                    // mode.
                    if (!isBetSubmitted)
                    {
                        ToggleMyBetPanal(currentPlayer.IsMe());
                        currentPlayer.ToggleDraging(currentPlayer.IsMe() && GlobalGameManager.instance.isCardExchange);
                    }

                    currentPlayer.ShowRemainingTime(time);
                }
                else
                {
                    Debug.LogError("Null reference exception found current player object is null");
                }
            }
        }

        void ValidateCrads()
        {
            // Runs ValidateCards on any online seat whose card parent has no children.
            for (int i = 0; i < onlinePlayersScript.Length; i++)
            {
                if (onlinePlayersScript[i] != null)
                {
                    if (onlinePlayersScript[i].GetParent().childCount <= 0)
                    {
                        onlinePlayersScript[i].ValidateCards();
                    }
                }
            }
        }
        public void OnGameOverCountDownFound(string serverResponse)
        {
            // One tick of the game-over countdown. Each tick closes the bet panel and clears both
            // deal flags, so the next dealer timer can start a new deal.
            int time = (int)float.Parse(JsonMapper.ToObject(serverResponse)[0].ToString());
            ToggleMyBetPanal(false);
            isCardDistributed = false;
            isCardDistributing = false;
            if (GetMyPlayerObject() != null)
            {
                if (GetMyPlayerObject().seeCardBtn != null)
                {
                    GetMyPlayerObject().resetSeeButton();
                }
            }
            // Only the first tick schedules OnWinHandleCards, 0.1 s later. The flag is set again
            // to false on the last tick.
            if (!resetOnce)
            {
                Invoke("OnWinHandleCards", 0.1f);
                resetOnce = true;
            }

            isGameOver = true;

            // Example: ticks 5, 4, 3, 2 show the countdown. Tick 1 clears the message, resets the
            // match and rearms the one-time card reveal.
            if (time > 1)
            {
                InGameManagerUITeenPatti.instance.ShowTableMessage("Next game starting in " + time + " seconds");
            }
            else
            {
                isGameOver = false;
                InGameManagerUITeenPatti.instance.ShowTableMessage("");
                ResetMatchData();
                resetOnce = false;
            }
            UpdatePot("");
            potObject.SetActive(false);
        }

        void OnWinHandleCards()
        {
            // Reveals the remaining hands and clears turn state once the game is over.
            ResetAllPlayerTurn();
        }
        public void OnNextMatchCountDownFound(string serverResponse)
        {
            // The same pattern for the next-match countdown: a message above 1 and a match reset
            // at 1 or below.
            JsonData data = JsonMapper.ToObject(serverResponse);
            int time = (int)float.Parse(data[0].ToString());
            if (time > 1)
            {
                InGameManagerUITeenPatti.instance.ShowTableMessage("Next Match Will Start In : " + time);
            }
            else
            {
                InGameManagerUITeenPatti.instance.ShowTableMessage("");
                ResetMatchData();
            }
            UpdatePot("");
        }
        public void OnBonusDataFound(string serverResponse)
        {
            // The message shows only the payload's amount.
            JsonData data = JsonMapper.ToObject(serverResponse);
            string amount = data[0]["amount"].ToString();
            string message = data[0]["message"].ToString();
            InGameManagerUITeenPatti.instance.ShowMessage("Player not found.\nYou got $ " + amount, null, "OK");
        }
        void LoadMenu()
        {
            InGameManagerUITeenPatti.instance.GoToMainMenu(true);
        }
        public void OnLeavedPlayerFound(string response)
        {
            // Marks the leaver in their data only. The seat stays visible until a later player
            // list hides it.
            JsonData data = JsonMapper.ToObject(response);
            for (int i = 0; i < onlinePlayersScript.Length; i++)
            {
                if (onlinePlayersScript[i].GetPlayerData().userId == int.Parse(data[0]["userId"].ToString()))
                {
                    onlinePlayersScript[i].GetPlayerData().isLeft = true;
                }
            }
        }

        public void OnTableCardFound(string response)
        {
            // Runs as a coroutine so the exchange animation can finish before the piles are
            // rebuilt.
            StartCoroutine(waitForShowExchangingCard(response));
        }

        IEnumerator waitForShowExchangingCard(string response)
        {
            JsonData data = JsonMapper.ToObject(response);
            // When the payload names an exchange by another user, the top card of that pile flies
            // to their seat. The local user's own exchange was already animated by the deck click
            // handlers.
            if (data[0].Keys.Contains("data"))
            {
                if (data[0]["data"]["exchangeFrom"].ToString() == "openCard")
                {
                    string userId = data[0]["data"]["userId"].ToString();
                    if (int.Parse(userId) != GlobalGameManager.USER_ID)
                    {
                        openDeckContainer.GetChild(0).transform.DOMove(GetPlayerObject(userId).GetParent().position, 0.25f);
                    }
                }
                else
                {
                    string userId = data[0]["data"]["userId"].ToString();
                    if (int.Parse(userId) != GlobalGameManager.USER_ID)
                    {
                        closeDeckContainer.GetChild(0).transform.DOMove(GetPlayerObject(userId).GetParent().position, 0.25f);
                    }
                }

                yield return new WaitForSeconds(0.17f);
            }
            // Destroy only takes effect later in the frame, so childCount stays the same during
            // these loops and every child is removed.
            for (int i = 0; i < openDeckContainer.childCount; i++)
            {
                Destroy(openDeckContainer.GetChild(i).gameObject);
            }
            for (int i = 0; i < closeDeckContainer.childCount; i++)
            {
                Destroy(closeDeckContainer.GetChild(i).gameObject);
            }

            Debug.Log(response);

            // Rebuilds each pile from the server's card string. The open card is created face up
            // and the closed card face down, and both become the targets of the deck click
            // handlers.
            if (!string.IsNullOrEmpty(data[0]["openCard"].ToString()))
            {
                GameObject gm = Instantiate(cardAnimationPrefab, openDeckContainer);
                CardDataTeenPatti cardData = new CardDataTeenPatti(data[0]["openCard"].ToString());
                gm.GetComponent<CardTeenPatti>().SetCardData(cardData, false);
                openCard = gm.GetComponent<CardTeenPatti>();
                openCard.ShowCard(true);
            }
            if (!string.IsNullOrEmpty(data[0]["closeCard"].ToString()))
            {
                GameObject gm = Instantiate(cardAnimationPrefab, closeDeckContainer);
                CardDataTeenPatti cardData = new CardDataTeenPatti(data[0]["closeCard"].ToString());
                gm.GetComponent<CardTeenPatti>().SetCardData(cardData,false);
                closedCard = gm.GetComponent<CardTeenPatti>();
                closedCard.ShowCard(false);
            }
        }

        public void OnCardExchangeFound()
        {

        }
        public void OnPlayerObjectFound(string serverResponse)
        {
            // A response shorter than 15 characters holds no player list. During a table switch it
            // loads the new scene. In friends mode, one shorter than 5 means the table creator has
            // gone.
            if (serverResponse.Length < 15)
            {
                if (GlobalGameManager.instance.isSwitchingTable)
                {
                    GlobalGameManager.instance.SwitchTableLoadScene();
                    return;
                }
                if (serverResponse.Length < 5)
                {
                    if (GlobalGameManager.instance.GetGameMode() == GameMode.PLAY_WITH_FRIENDS)
                    {
                        InGameManagerUITeenPatti.instance.ShowMessage("Table creator has logged off\nPlease join other table.", null, "OK");
                        InGameManagerUITeenPatti.instance.GoToMainMenu(true);
                        return;
                    }
                }

            }
            JsonData data = JsonMapper.ToObject(serverResponse);

            // Parses the list, seats any new players, then branches on the socket state.
            if (data[0].Count > 0)
            {
                bool isMatchStarted = Utility.IsMatchStarted(data);

                ShowNewPlayersOnTable(data, isMatchStarted);
                if (global::SocketControllerTP.instance.GetSocketState() == SocketStateTeenPatti.WaitingForOpponent)
                {
                    // A table switch stores the new table id and loads its scene before any lobby
                    // setup is done.
                    if (GlobalGameManager.instance.isSwitchingTable)
                    {
                        Debug.Log(" Switch Loading ....... " + GlobalGameManager.instance.isSwitchingTable);
                        global::SocketControllerTP.instance.SetTableId(data[0][0]["tableId"].ToString());
                        GlobalGameManager.instance.SwitchTableLoadScene();
                        return;
                    }
                    ToggleMyBetPanal(false);
                    potObject.SetActive(false);
                    UpdatePot(((int)potAmount).ToString() ?? "");
                    InGameManagerUITeenPatti.instance.ToggleScreen(InGameScreensTeenPatti.Loading, false);
                    global::SocketControllerTP.instance.SetTableId(data[0][0]["tableId"].ToString());
                    GlobalGameManager.instance.isSwitchingTable = false;
                    // Puts the table into the waiting lobby: no bet panel, pot hidden, loading
                    // screen closed and voice objects off outside friends mode.
                    isWaitingForOpponent = true;
                    if (GlobalGameManager.instance.GetGameMode() == GameMode.PLAY_WITH_FRIENDS)
                    {
                        InGameManagerUITeenPatti.instance.ShowStartMatchOption(true, data[0].Count);
                    }
                    else
                    {
                        for (int i = 0; i < allVoiceChatObj.Length; i++)
                        {
                            allVoiceChatObj[i].SetActive(false);
                        }
                    }
                    // A list for a match already under way, reached while the client is still
                    // waiting, rebuilds the whole match through Init and keeps the list for replay
                    // after a reconnect.
                    if (isMatchStarted)
                    {
                        List<MatchMakingPlayerData> matchMakingPlayerData = new List<MatchMakingPlayerData>();
                        global::SocketControllerTP.instance.SetTableId(data[0][0]["tableId"].ToString());
                        for (int i = 0; i < data[0].Count; i++)
                        {
                            MatchMakingPlayerData matchmakingP = new MatchMakingPlayerData();
                            matchmakingP.playerData = new PlayerDataTeenPatti();
                            matchmakingP.playerData = JsonConvert.DeserializeObject<PlayerDataTeenPatti>(data[0][i].ToJson());
                            matchmakingP.isTurn = matchmakingP.playerData.isTurn;
                            matchMakingPlayerData.Add(matchmakingP);
                        }
                        // UpdatePotOnReconnect replays this data.
                        savedData = data;
                        needtoReset = true;
                        Init(matchMakingPlayerData);
                        if (isGameOver == false)
                        {
                            showBootCollection(data[0].Count);
                            if (GlobalGameManager.instance.GetGameMode() == GameMode.PLAY_WITH_FRIENDS)
                            {
                                InGameManagerUITeenPatti.instance.ShowStartMatchOption(false, data[0].Count);
                            }
                        }
                    }
                }
                else if (global::SocketControllerTP.instance.GetSocketState() == SocketStateTeenPatti.Game_Running)
                {
                    // showT3PDeck(false) leaves the deck at scale zero, so a zero x scale here
                    // means the deck is hidden.
                    if (T3P_Deck.transform.localScale.x <= 0 && GlobalGameManager.instance.isCardExchange)
                    {
                        showT3PDeck(true);
                    }
                    UpdateGameRuningData(data);
                }
            }
        }

        void UpdateGameRuningData(JsonData data)
        {
            // Applies a full player list during a running game: turn owner, shows, side-show
            // state, wins and per-seat details. It then switches the turn.
            isWaitingForOpponent = false;
            potObject.SetActive(true);
            PlayerScriptTeenPatti playerScriptWhosTurn = null;
            bool isIn = false;
            UpdatePot(((int)potAmount).ToString() ?? "");
            // The local user must be in the list. If not, it goes to the next table during a
            // switch and to the main menu otherwise.
            for (int i = 0; i < data[0].Count; i++)
            {
                PlayerScriptTeenPatti playerScript = GetPlayerObject(data[0][i]["userId"].ToString());
                if (playerScript != null)
                {
                    if (playerScript.GetPlayerData().userId == GlobalGameManager.USER_ID)
                    {
                        isIn = true;
                    }
                }
            }
            if (isIn == false)
            {
                if (GlobalGameManager.instance.isSwitchingTable)
                {
                    GlobalGameManager.instance.SwitchTableLoadScene();
                    return;
                }
                InGameManagerUITeenPatti.instance.GoToMainMenu(true);
                return;
            }
            for (int i = 0; i < data[0].Count; i++)
            {

                PlayerScriptTeenPatti playerScript = GetPlayerObject(data[0][i]["userId"].ToString());
                PlayerDataTeenPatti playerdata = new PlayerDataTeenPatti();
                playerdata = JsonConvert.DeserializeObject<PlayerDataTeenPatti>(data[0][i].ToJson());
                // A waiting newcomer who is not the local user, while fewer seats are active than
                // players listed, means someone rejoined. They are seated through NewRefreshData.
                if (playerdata.isWaiting == true && playerdata.userId != GlobalGameManager.USER_ID && GetPlayerOnTable() < data[0].Count)
                {
                    List<MatchMakingPlayerData> rejoinedPlayerData = new List<MatchMakingPlayerData>();
                    for (int j = 0; j < data[0].Count; j++)
                    {
                        MatchMakingPlayerData matchmakingP = new MatchMakingPlayerData();
                        matchmakingP.playerData = new PlayerDataTeenPatti();
                        matchmakingP.playerData = JsonConvert.DeserializeObject<PlayerDataTeenPatti>(data[0][j].ToJson());
                        matchmakingP.isTurn = matchmakingP.playerData.isTurn;
                        rejoinedPlayerData.Add(matchmakingP);
                    }
                    NewRefreshData(rejoinedPlayerData); rejoinedPlayerData.Clear();
                }

                if (playerScript != null)
                {
                    PlayerDataTeenPatti playerData = new PlayerDataTeenPatti();
                    playerData = JsonConvert.DeserializeObject<PlayerDataTeenPatti>(data[0][i].ToJson());
                    if (playerData.isTurn)
                    {
                        playerScriptWhosTurn = playerScript;
                    }
                    if (playerData.isShow)
                    {
                        showAllPlayersCard();
                    }

                    if (playerData.isWaiting && (!playerScript.isWelcomed))
                    {
                        playerScript.isWelcomed = true;
                    }

                    if ((playerData.userId == GlobalGameManager.USER_ID) && playerData.isWaiting)
                    {
                        ShowSeeCardBtn(false);
                    }

                    // Only a non-empty id is parsed. The local user who was asked for a side-show
                    // has the bet panel closed while they answer.
                    if(playerData.isSideShowUserId!="" && int.Parse(playerData.isSideShowUserId) == GlobalGameManager.USER_ID)
                    {
                        ToggleMyBetPanal(false);   
                    }
                    if (playerData.isSideShowUserId != "" && playerData.userId == GlobalGameManager.USER_ID)
                    {
                        playerScript.ToggleSideShow(true);
                    }

                    // A winner ends the hand: the see-card button and bet panel close, all cards
                    // are revealed and the win is shown on that seat.
                    if (playerData.isWin)
                    {
                        ShowSeeCardBtn(false);
                        isGameOver = true;
                        ResetAllPlayerTurn();
                        ToggleMyBetPanal(false);
                        playerScript.ToggleWin(true);
                        // Player lists keep arriving after a win. isWinShowing makes the win
                        // animation run only once per seat.
                        if (!playerScript.isWinShowing)
                        {
                            playerScript.isWinShowing = true;
                        
                            StartCoroutine(WaitAndShowWinAmountAnimation(playerScript, playerData.winningAmount + ""));
                        }
                        UpdatePot("");
                        if (GlobalGameManager.instance.GetGameMode() == GameMode.PLAY_WITH_FRIENDS)
                        {
                            // In friends mode, a winner alone at the table returns to the menu
                            // after 1.2 s. CancelInvoke keeps repeated updates from stacking
                            // several invokes. The return skips the remaining seats and the turn
                            // switch.
                            if (data[0].Count == 1)
                            {
                                CancelInvoke("GoFromTable");

                                Invoke("GoFromTable", 1.2f);
                                return;
                            }
                        }
                    }
                    playerScript.UpdateDetails(playerData, "");
                }
            }
            // The turn switches only when some listed player is flagged isTurn.
            if (playerScriptWhosTurn != null)
            {
                SwitchTurn(playerScriptWhosTurn, isIn);
                needtoReset = true;
            }
            if (GlobalGameManager.instance.GetGameMode() == GameMode.PLAY_WITH_FRIENDS)
            {
                if (data[0].Count > 1)
                {
                    InGameManagerUITeenPatti.instance.ShowStartMatchOption(false, 0);
                }
            }
        }

        public int GetPlayerOnTable()
        {
            // Counts seat objects whose UI is active, whether or not they are in
            // onlinePlayersScript.
            int count = 0;
            for (int i = 0; i < allPlayersObject.Length; i++)
            {
                if (allPlayersObject[i].IsPlayerObjectActive())
                {
                    count++;
                }
            }
            return count;
        }
        private void NewRefreshData(List<MatchMakingPlayerData> matchMakingPlayerData)
        {
            // Seats each waiting newcomer (not the local user, not already shown) in the first
            // inactive seat and puts it into onlinePlayersScript at that seat's index.
            matchMakingPlayerData = ReArrangePlayersList(matchMakingPlayerData);
            for (int i = 0; i < matchMakingPlayerData.Count; i++)
            {
                if (matchMakingPlayerData[i].playerData.userId != GlobalGameManager.USER_ID)
                {
                    if (matchMakingPlayerData[i].playerData.isWaiting)
                    {
                        for (int j = 0; j < allPlayersObject.Length; j++)
                        {
                            int index = j;
                            if (!IsPlayerPresent(matchMakingPlayerData[i].playerData.userId))
                            {
                                if (!allPlayersObject[index].IsPlayerObjectActive())
                                {
                                    allPlayersObject[index].TogglePlayerUI(true);
                                    allPlayersObject[index].ShowDetailsAsNewPlayer(matchMakingPlayerData[i].playerData);
                                    allPlayersObject[index].SetPlayerData(matchMakingPlayerData[i].playerData);
                                    int insertIndex = index;
                                    // The array grows only when more seats are active than it
                                    // holds. Example: [S0, S1] with a newcomer in seat 2 has 3
                                    // active seats, so it is resized to 3; the copy moves 3 − 2 −
                                    // 1 = 0 entries and S2 goes in entry 2.
                                    if (GetPlayerOnTable() > onlinePlayersScript.Length)
                                    {
                                        Array.Resize(ref onlinePlayersScript, onlinePlayersScript.Length + 1);
                                        Array.Copy(onlinePlayersScript, insertIndex, onlinePlayersScript, insertIndex + 1, onlinePlayersScript.Length - insertIndex - 1);
                                    }
                                    onlinePlayersScript[insertIndex] = allPlayersObject[index];
                                    // One seat per newcomer, so the search stops after the first
                                    // free seat.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        public bool IsPlayerPresent(double userid)
        {
            // Only active seats count, so a hidden seat that still holds old data for this id
            // returns false.
            for (int i = 0; i < allPlayersObject.Length; i++)
            {
                int index = i;
                if (allPlayersObject[index].IsPlayerObjectActive())
                {
                    if (userid == allPlayersObject[index].GetPlayerData().userId)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        void GoFromTable()
        {
            // Called by name through Invoke from UpdateGameRuningData.
            InGameManagerUITeenPatti.instance.GoToMainMenu(true);
        }

        public void ResetMatchData()
        {
            // Puts the table back in its waiting state: pot cleared, deck hidden, socket state
            // WaitingForOpponent, all seat data reset and the online list emptied.
            isGameOver = false;
            UpdatePot("");
            showT3PDeck(false);
            global::SocketControllerTP.instance.SetSocketState(SocketStateTeenPatti.WaitingForOpponent);
            potAmount = 0;
            LAST_BET_AMOUNT = 0;
            for (int i = 0; i < allPlayersObject.Length; i++)
            {
                if (allPlayersObject[i].GetPlayerData() != null)
                {
                    allPlayersObject[i].ResetAllData();
                }
            }

            myPlayerObject = null;
            onlinePlayersScript = null;
            // An empty array rather than null lets the lookups that loop over it without a null
            // check, such as GetMyPlayerObject, run and find nothing.
            onlinePlayersScript = new PlayerScriptTeenPatti[0];
        }
        public void showT3PDeck(bool isShow)
        {
            // Always starts at scale zero, so showing it makes the deck grow in over 0.5 s and
            // hiding it leaves the scale at zero.
            T3P_Deck.transform.localScale = Vector3.zero;
            T3P_Deck.SetActive(isShow);
            if (isShow)
            {
                T3P_Deck.transform.DOScale(Vector3.one, 0.5f);
            }
        }
        void OnDestroy()
        {
        }
        public void OnVoiceIdFound(uint v_Id)
        {
        }
        public void OnSpeakerIndicationFound(Dictionary<string, int> usersSpeaking)
        {
            // Every seat's speaking indicator is turned off first, then lit for users in the
            // dictionary whose level is above 10. Example: 25 lights it, and 8 passes the level
            // but shows it as not speaking.
            for (int i = 0; i < onlinePlayersScript.Length; i++)
            {
                var playerScriptTemp = onlinePlayersScript[i];

                Debug.Log($"{playerScriptTemp == null} " +
                          $"  {playerScriptTemp.GetPlayerData() == null}");
                if (playerScriptTemp == null || playerScriptTemp.GetPlayerData() == null)
                    continue;

                // Dictionary keys are voice user ids as strings, so the id is turned into a string
                // before the lookup.
                string userIat = playerScriptTemp.GetPlayerData().GetVoiceUserId()+"";

                playerScriptTemp.IndicateSpeaking(false, 0);
                if (!string.IsNullOrEmpty(userIat) && usersSpeaking != null && usersSpeaking.Keys.Contains(userIat))
                {
                    playerScriptTemp.IndicateSpeaking(usersSpeaking[userIat]>10, usersSpeaking[userIat]);

                }
            }
        }
        public void OnClickOnMic()
        {
        }
        public void OnMute(bool isMuted)
        {
            // The "MicOff" child of the voice button shows the mute state.
            voiceChatButton.transform.Find("MicOff").gameObject.SetActive(isMuted);
        }
        #endregion
        #endregion
        public void FetchUserRecords()
        {
            // Builds login fields by login type. A guest uses the social id with an empty
            // password. A mobile number uses the number and password with type "custom". Any other
            // type uses the social id for both fields with type "Facebook".
            LoginType loginType = GlobalGameManager.instance.GetLoginType();
            LoginData loginData = new LoginData();
            if (loginType == LoginType.Guest)
            {
                loginData.email = playerPersonalDetails.socialId;
                loginData.password = "";
                loginData.loginType = "Guest";
                loginData.countryCode = playerPersonalDetails.countryCode ?? "";
                loginData.deviceId = GlobalGameManager.instance.GetDeviceId();
            }
            else
            {
                loginData.email = loginType == LoginType.MobileNumber ? playerPersonalDetails.mobileNo : playerPersonalDetails.socialId;
                loginData.password = loginType == LoginType.MobileNumber ? playerPersonalDetails.password : playerPersonalDetails.socialId;
                loginData.loginType = loginType == LoginType.MobileNumber ? "custom" : "Facebook";
                loginData.countryCode = playerPersonalDetails.countryCode;
                loginData.deviceId = GlobalGameManager.instance.GetDeviceId();
            }

            JsonMapper.ToJson(loginData);
        }

        public void OnClickOnOpenDeck()
        {
           Debug.Log("<color=blue>  Is My Turn    " + GetMyPlayerObject().IsMyTurnRunnung() + "</color>");
            // An exchange from the open pile needs the local turn to be running, an exchange to be
            // allowed and a bet that can be placed.
            if (GetMyPlayerObject().IsMyTurnRunnung())
            {
                if (GetMyPlayerObject().CanIExchangeCard())
                {
                    if (betBar != null)
                    {
                        if (betBar.CanWeApplyBet())
                        {
                            CardTeenPatti selectedCard = GetMyPlayerObject().GetSelectedCard();
                            // The open card moves into the local hand and can be dragged there.
                            openCard.SetParentTransform(GetMyPlayerObject().GetParent());
                            openCard.SetParentPlayer(GetMyPlayerObject());
                            openCard.Move(GetMyPlayerObject().GetParent().position, true, 0.3f);
                            openCard.transform.localScale = Vector3.one;
                            openCard.ToggleDragging(true);
                            // With a card selected, that card goes to the open pile and the new
                            // card takes its sibling index, so it fills the same slot in the hand.
                            // The request is sent only in this case.
                            if (selectedCard != null)
                            {
                                selectedCard.SetParentTransform(openDeckContainer);
                                selectedCard.Move(openDeckContainer.position, true, 0.3f);
                                selectedCard.ToggleDragging(false);
                                 openCard.siblingIndex = selectedCard.siblingIndex; 
                            openCard.transform.SetSiblingIndex(openCard.siblingIndex);
                                // Clearing the reference stops a second click from using the same
                                // card. waitForShowExchangingCard sets it again when the server
                                // sends the new piles.
                                openCard = null;
                                {
                                    betBar.SendRequestForExchangeCard("openCard", selectedCard.GetCardData().cardsName);
                                }
                            }
                            GetMyPlayerObject().ArrangeCards(false, true);
                        }
                    }
                }
            }
        }

        public void OnClickOnCloseDeck()
        {
            // Same flow for the closed pile, except that the discarded card is turned face down as
            // it goes to the pile.
            if (GetMyPlayerObject().IsMyTurnRunnung())
            {
                if (GetMyPlayerObject().CanIExchangeCard())
                {
                    if (betBar != null)
                    {
                        if (betBar.CanWeApplyBet())
                        {
                            CardTeenPatti selectedCard = GetMyPlayerObject().GetSelectedCard();
                            closedCard.SetParentTransform(GetMyPlayerObject().GetParent());
                            closedCard.Move(GetMyPlayerObject().GetParent().position, true, 0.3f);
                            closedCard.SetParentPlayer(GetMyPlayerObject());
                            closedCard.transform.localScale = Vector3.one;
                            closedCard.ToggleDragging(true);
                            if (selectedCard != null)
                            {
                                selectedCard.SetParentTransform(closeDeckContainer);
                                selectedCard.ShowCard(false);
                                selectedCard.Move(closeDeckContainer.position, true, 0.3f);
                                GetMyPlayerObject().ToggleCards(true, true, false);
                                selectedCard.ToggleDragging(false);
                                closedCard.siblingIndex = selectedCard.siblingIndex; 
                                closedCard.transform.SetSiblingIndex(closedCard.siblingIndex);
                                // Cleared for the same reason as openCard. The next table-card
                                // message sets it again.
                                closedCard = null;
                                {
                                    betBar.SendRequestForExchangeCard("closeCard", selectedCard.GetCardData().cardsName);
                                }
                            }
                            GetMyPlayerObject().ArrangeCards(false, true);
                        }
                    }
                }
            }
        }

        public void ShowHighLightDeck(bool isShow)
        {
            // Both pile glows follow the flag. SwitchTurn turns them on only for the local turn.
            openDeckGlow.SetActive(isShow);
            closeDeckGlow.SetActive(isShow);
        }

        /// <summary>
        /// Parents of the two exchange piles. waitForShowExchangingCard destroys their children and
        /// rebuilds them.
        /// </summary>
        public Transform openDeckContainer, closeDeckContainer;
        /// <summary>
        /// The last started-match player list, replayed by UpdatePotOnReconnect.
        /// </summary>
        private JsonData savedData;
        /// <summary>
        /// True only in the waiting lobby. Both deals and any running-game update set it to false.
        /// </summary>
        public bool isWaitingForOpponent;
        public GameObject voiceChatButton;
    }
}
