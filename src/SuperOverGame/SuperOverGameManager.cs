/*
 * Runs one super-over betting table, driven by socket table messages, the shared countdown timer
 * and wallet responses. OnTableMessageFound ignores messages for other rooms and keeps the latest
 * game state and SuperOver object between messages. It turns betting on or off, resets the UI when
 * the scoreboard holds 0, 6 or 12 entries, and hands each SuperOver to UpdateDetails, which sums
 * runs and wickets per team into the two score rows. The IsJustEnterOrResume flag is raised on
 * start and after a successful reconnect, and makes the next UpdateDetails also resync the
 * character animation controller. Leaving the table sends a leave request, waits for its callback,
 * then loads the main menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CasinoGames;
using DG.Tweening;
using LitJson;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using JsonUtility = CasinoGames.JsonUtility;

namespace SuperOverGame
{
    public class SuperOverGameManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake and used by other components to reach this manager; the last object to
        /// run Awake wins.
        /// </summary>
        public static SuperOverGameManager instance;

        /// <summary>
        /// Spawned in Start, parented under this object, and wired to OnCountDownFound.
        /// </summary>
        private TimerScript _timerObject;
        /// <summary>
        /// Compared against "betting" and "result"; any other value disables betting.
        /// </summary>
        private string _currentGameState;
        private Flags _flags = new Flags();

        /// <summary>
        /// Remaining-time threshold: once the countdown reaches it or goes below, betting is
        /// switched off.
        /// </summary>
        [SerializeField]
        private int betLockTime;
        [SerializeField]
        private TMP_Text remainingTime;
        private SuperOver _currentSuperOverObject;
        [SerializeField]
        private TMP_Text englandRunText;
        [SerializeField]
        private TMP_Text russiaRunText;

        [SerializeField]
        private TMP_Text engLabel;
        [SerializeField]
        private TMP_Text russiaLabel;

        [SerializeField]
        private TMP_Text winnerText;
        [SerializeField]
        private GameObject winnerPopUp;

        /// <summary>
        /// "RSA" swaps the two score rows and labels in UpdateDetails; any other value keeps ENG on
        /// top.
        /// </summary>
        public string _firstBattingTeam;
        /// <summary>
        /// Set when a betting message shows 12 scoreboard entries; it makes the next
        /// UpdateFirstBattingOrder call apply after a 3 second delay.
        /// </summary>
        bool isLastBall;
        /// <summary>
        /// Blocks a second winner popup for the same match; Update also sets it while the popup is
        /// visible.
        /// </summary>
        bool isWinnerPopUpAlreadyShown;
        /// <summary>
        /// Last win total seen, compared with each player object's winAmount to decide whether to
        /// play the win sound.
        /// </summary>
        double lastWinAmount;
        /// <summary>
        /// Stops LoadMainMenu from starting a second leave routine while one is pending.
        /// </summary>
        bool isDisconectRoutineRunning;

        void Awake()
        {
            instance = this;
        }

        // Start is called before the first frame update
        void Start()
        {
            englandRunText.text = russiaRunText.text = "";
            remainingTime.text = "";
            // Makes the first UpdateDetails push the full SuperOver state to the character
            // animation controller.
            GetFlags().IsJustEnterOrResume = true;
            SocketController.instance.ConnectToTable();
            _timerObject = GameManager.instance.SpawnTimer();
            _timerObject.transform.parent = transform;
            _timerObject.SetCallBackMethod(OnCountDownFound);
            // Betting stays off until a table message reports the "betting" state.
            SuperOverBetHandller.instance.ToggleBet(false);
        }

        private void Update()
        {
            if (winnerPopUp.activeInHierarchy)
            {
                isWinnerPopUpAlreadyShown = true;
            }
        }


        public Flags GetFlags()
        {
            return _flags;
        }

        /// <summary>
        /// The balance is refreshed whatever the outcome; the resync flag is raised only when
        /// reconnection succeeded.
        /// </summary>
        public void OnReconnected(bool isSuccess, string errorMessage, bool isReconnectedAtSartup)
        {
            PlayerDataManager.FetchUserBalance();
            if (isSuccess) GetFlags().IsJustEnterOrResume = true;
        }

        public void OnTableMessageFound(string resp)
        {
            JsonData json = JsonUtility.ParseIntoJsonObject(resp);
            // Messages for any room other than the current one are dropped before any state
            // changes.
            if (json["roulleteRoomId"].ToString() != GameManager.instance.GetCurrentRoomData().roulleteRoomId.ToString())
            {
                return;
            }
            if (JsonUtility.IsSuccessValueGreaterThanOrEqualsToOne(json))
            {

                TableMessageData tableMessageObject = JsonUtility.ParseIntoObject<TableMessageData>(JsonUtility.ExtractData(json).ToJson());
                if (tableMessageObject != null)
                {
                    // A bundled player object is handled like a standalone one, updating the
                    // wallet and win sound.
                    if (JsonUtility.ExtractData(json).Keys.Contains("playerObj"))
                        OnPlayerObjectFound(JsonUtility.ExtractData(json)["playerObj"].ToJson());
                    if (tableMessageObject.gameState != null)
                    {
                        // State and SuperOver are kept between messages, so a message that lacks
                        // them reuses the previous values.
                        _currentGameState = tableMessageObject.gameState.state;
                    }
                    if (tableMessageObject.superOver != null)
                    {
                        _currentSuperOverObject = tableMessageObject.superOver;
                    }
                    // The timer is fed only during betting, and only when the message carries both
                    // time and room details.
                    if (tableMessageObject.time != null && tableMessageObject.roomDetails != null && _currentGameState == "betting")
                    {
                        _timerObject.UpdateCountDown(tableMessageObject, false);
                    }
                    if (_currentGameState == "betting")
                    {
                        SuperOverBetHandller.instance.ToggleBet(true, _currentSuperOverObject);
                        // Scoreboard sizes 0, 6 and 12 mark the match start, the innings change
                        // and the final stage; "<= 0" also covers an empty list.
                        if (_currentSuperOverObject != null && (_currentSuperOverObject.scoreBoard.Count <= 0 || _currentSuperOverObject.scoreBoard.Count == 6 || _currentSuperOverObject.scoreBoard.Count == 12))
                        {
                            SuperOverCharacterAnimationController.instance.ResetAll();
                            OverResutUiManager.instance.ResetAllResult();
                            if (_currentSuperOverObject.scoreBoard.Count == 0)
                            {
                                SuperOverBetHandller.instance.UpdateLabelText(1, "ENG");
                                englandRunText.text = "ENG   0(0)";
                                russiaRunText.text = "RSA    0(0)";
                                SuperOverCharacterAnimationController.instance.ResetCardHistoryUI();
                            } else if (_currentSuperOverObject.scoreBoard.Count == 6)
                            {
                                // At 6 entries the next ball label becomes ball 1 for RSA.
                                SuperOverBetHandller.instance.UpdateLabelText(1, "RSA");
                            } else if (_currentSuperOverObject.scoreBoard.Count == 12)
                            {
                                // At 12 entries both rows are zeroed with RSA on top, and betting
                                // is toggled with an extra true argument.
                                isLastBall = true;
                                englandRunText.text ="RSA    " + 0.ToString() + "/" + 0.ToString() + " (" + 0.0.ToString() + ")";
                                russiaRunText.text = "ENG    " + 0.ToString() + "/" + 0.ToString() + " (" + 0.0.ToString() + ")";
                                SuperOverCharacterAnimationController.instance.ResetCardHistoryUI();
                                SuperOverBetHandller.instance.UpdateLabelText(1, "ENG");
                                SuperOverBetHandller.instance.ToggleBet(true, _currentSuperOverObject, true);
                            }
                            
                        }
                    }
                    else {
                        SuperOverBetHandller.instance.ToggleBet(false);
                    }

                    if (tableMessageObject.superOver != null)
                    {
                        // Score text and history refresh for every message carrying a SuperOver,
                        // in any state.
                        UpdateDetails(tableMessageObject.superOver);
                    }
                    if (_currentGameState == "result" && tableMessageObject.superOver != null)
                    {
                        SuperOverCharacterAnimationController.instance.ShowAnimation(tableMessageObject.superOver);
                        // The flag passed to ClearAllBets is true once 12 or more balls have been
                        // played.
                        SuperOverBetHandller.instance.ClearAllBets(_currentSuperOverObject.totalBall >= 12);
                    }
                }
            }
        }

        /// <summary>
        /// While isLastBall is set, the new batting order is applied only after 3 seconds through
        /// WaitAndUpdateScores; otherwise it applies at once.
        /// </summary>
        public void UpdateFirstBattingOrder(string m_firstBattingTeam = "")
        {
            if (isLastBall)
            {
                StartCoroutine(WaitAndUpdateScores(m_firstBattingTeam));
            }
            else
            {
                _firstBattingTeam = m_firstBattingTeam;
            }
        }

        /// <summary>
        /// The popup opens only for a finished match that has not shown it yet. The final
        /// assignment clears the guard whenever isMatchOver is false, so the next match can show it
        /// again.
        /// </summary>
        public void ShowWinnerPopUp(bool isMatchOver, string m_winnerTeam)
        {
            if (isMatchOver && !isWinnerPopUpAlreadyShown)
            {
                if (m_winnerTeam == "TIE")
                {
                    winnerText.text = "Match Drawn";
                }
                else {
                    winnerText.text = "Team " + m_winnerTeam;
                }
                winnerPopUp.SetActive(true);
                StartCoroutine(ShowWinnerPopUpAnim());
            }
            isWinnerPopUpAlreadyShown = isMatchOver;
        }

        /// <summary>
        /// Timeline: wait 1s, grow to full size over 0.5s, hold until 4s, shrink over 0.5s, then
        /// deactivate at 5s.
        /// </summary>
        IEnumerator ShowWinnerPopUpAnim()
        {
            yield return new WaitForSeconds(1f);
            winnerPopUp.transform.DOScale(Vector3.one, 0.5f);
            yield return new WaitForSeconds(3f);
            winnerPopUp.transform.DOScale(Vector3.zero, 0.5f);
            yield return new WaitForSeconds(1f);
            winnerPopUp.SetActive(false);
        }

        IEnumerator WaitAndUpdateScores(string m_firstBattingTeam = "")
        {
            // Cleared before the wait, so a call made during these 3 seconds applies at once and
            // is then overwritten when this routine resumes.
            isLastBall = false;
            yield return new WaitForSeconds(3f);

            _firstBattingTeam = m_firstBattingTeam;
        }
        /// <summary>
        /// Refreshes the result UI and card history, sets the next-ball label, and rebuilds both
        /// score rows from the whole scoreboard. For example, totalBall 8 gives currentComingBall
        /// 2, and ball 3 is labelled with the last entry's batting team.
        /// </summary>
        void UpdateDetails(SuperOver m_superOver)
        {
            OverResutUiManager.instance.ShowResult(m_superOver);
            SuperOverCharacterAnimationController.instance.UpdateCardHistoryUI(m_superOver);
            if (GetFlags().IsJustEnterOrResume)
            {
                SuperOverCharacterAnimationController.instance.UpdateDetails(m_superOver);
                
            }
            // Cleared after the first pass, so the full resync runs once per entry or reconnect.
            GetFlags().IsJustEnterOrResume = false;
            if (m_superOver.scoreBoard.Count > 0)
            {
                int currentComingBall = m_superOver.totalBall;
                if (currentComingBall > 6)
                {
                    currentComingBall = currentComingBall - 6;
                }
                // At an innings boundary the ball-1 label set on reset is kept.
                if (m_superOver.totalBall % 6 != 0)
                    SuperOverBetHandller.instance.UpdateLabelText(currentComingBall + 1, m_superOver.scoreBoard[m_superOver.scoreBoard.Count - 1].battingTeam);
                // At the innings break the next ball is the second innings' first, RSA's.
                if (m_superOver.totalBall == 6)
                {
                    SuperOverBetHandller.instance.UpdateLabelText(1, "RSA");
                }
            }
            else
            {
                SuperOverBetHandller.instance.UpdateLabelText(1, "ENG");
            }

            // Entries are split by a case-insensitive substring match, and an entry that matches
            // neither team is not counted.
            List<ScoreBoard> englandList = m_superOver.scoreBoard.Where(x => x.battingTeam.ToLower().Contains("eng")).ToList();
            List<ScoreBoard> russiaList = m_superOver.scoreBoard.Where(x => x.battingTeam.ToLower().Contains("rsa")).ToList();
            int englandTotalRun = 0;
            int russiaTotalRun = 0;
            int englandTotalWicket = 0;
            int russiaTotalWicket = 0;

            if (englandList == null)
            {
                englandList = new List<ScoreBoard>();
            }

            if (russiaList == null)
            {
                russiaList = new List<ScoreBoard>();
            }

            if (englandList.Count > 0)
            {
                for (int x = 0; x < englandList.Count; x++)
                {
                    englandTotalRun = englandTotalRun + englandList[x].run;
                    englandTotalWicket = englandTotalWicket + englandList[x].wicket;
                }
            }

            if (russiaList.Count > 0)
            {
                for (int x = 0; x < russiaList.Count; x++)
                {
                    russiaTotalRun = russiaTotalRun + russiaList[x].run;
                    russiaTotalWicket = russiaTotalWicket + russiaList[x].wicket;
                }
            }

            string over = "";
            string overRu = "";

            // The overs text is "0." plus the ball count, capped at "0.6". For example, 4 entries
            // give "0.4" and 7 give "0.6".
            if (englandList.Count >= 6)
            {
                over = "0.6";
            }
            else
            {
                over = "0." + englandList.Count.ToString();
            }

            if (russiaList.Count >= 6)
            {
                overRu = "0.6";
            }
            else
            {
                overRu = "0." + russiaList.Count.ToString();
            }
            // With RSA batting first, englandRunText and engLabel show RSA, and the other pair
            // shows ENG.
            if (_firstBattingTeam == "RSA")
            {
                englandRunText.text = "RSA    " + russiaTotalRun.ToString() + "/" + russiaTotalWicket.ToString() + " (" + overRu + ")";
                russiaRunText.text = "ENG    " + englandTotalRun.ToString() + "/" + englandTotalWicket.ToString() + " (" + over + ")";
                engLabel.text = "RSA:";
                russiaLabel.text = "ENG:";
            }
            else {
                englandRunText.text = "ENG    " + englandTotalRun.ToString() + "/" + englandTotalWicket.ToString() + " (" + over + ")";
                russiaRunText.text = "RSA    " + russiaTotalRun.ToString() + "/" + russiaTotalWicket.ToString() + " (" + overRu + ")";
                engLabel.text = "ENG:";
                russiaLabel.text = "RSA:";
            }
        }

        /// <summary>
        /// Applies wallet data from a player object for the current room and plays the win sound
        /// when winAmount rises. A winAmount of 0 resets lastWinAmount. If lastWinAmount is 0 and
        /// winAmount is 50, it becomes 50 and the sound plays; a repeat 50 stays silent; a later
        /// 120 makes it 170 and plays the sound.
        /// </summary>
        public void OnPlayerObjectFound(string serverResponse)
        {
            JsonData dataObj = JsonMapper.ToObject(serverResponse);
            if (dataObj["roulleteRoomId"].ToString() != GameManager.instance.GetCurrentRoomData().roulleteRoomId.ToString())
            {
                return;
            }
            if (dataObj["wallet"] != null && dataObj["wallet"]["totalWallet"] != null)
            {
                double bal = double.Parse(dataObj["wallet"]["totalWallet"].ToString());
                PlayerDataManager.GetPlayerGameDetails().totalWallet = bal;
                SuperOverBetHandller.instance.GetBalanceUi().UpdateBalance(bal);
                if (double.Parse(dataObj["winAmount"].ToString()) == 0)
                {
                    lastWinAmount = double.Parse(dataObj["winAmount"].ToString());
                }
                if (double.Parse(dataObj["winAmount"].ToString()) > lastWinAmount)
                {
                    lastWinAmount = lastWinAmount + double.Parse(dataObj["winAmount"].ToString());
                    SoundManager.instance.PlaySound(SoundTypes.SuperOverWin);
                }
            }
        }

        /// <summary>
        /// An empty response is ignored. On success the wallet is read from
        /// data.playerObj.wallet.totalWallet. Failures whose message contains "already", in any
        /// case, raise no popup; others show one whose OK returns to the main menu.
        /// </summary>
        public void OnBetSubmitResponseFound(string serverResponse)
        {
            if (!string.IsNullOrEmpty(serverResponse))
            {
                JsonData dataObj = JsonMapper.ToObject(serverResponse);
                if (JsonUtility.IsSuccess(dataObj))
                {
                    double bal = double.Parse(dataObj["data"]["playerObj"]["wallet"]["totalWallet"].ToString());
                    PlayerDataManager.GetPlayerGameDetails().totalWallet = bal;
                    SuperOverBetHandller.instance.GetBalanceUi().UpdateBalance(bal);
                }
                else {
                    if (!JsonUtility.GetMessage(dataObj).ToLower().Contains("already"))
                    {
                        SuperOverInGameUiManager.instance.ShowMessage("Unable to submit bet : " + JsonUtility.GetMessage(dataObj), () => LoadMainMenu());
                    }
                }
            }
        }

        public void OnCountDownFound(ProcessedTimeData m_processTimeData)
        {
            // Plays a tick sound on every countdown update.
            SoundManager.instance.PlaySound(SoundTypes.CountDownSound);
            // Single digits are zero-padded, so 7 shows as "07".
            if (m_processTimeData.remainingTime < 10)
            {
                remainingTime.text = "0" + m_processTimeData.remainingTime.ToString();
            }
            else
            {
                remainingTime.text = m_processTimeData.remainingTime.ToString();
            }
            // For example, with betLockTime 3, a remaining time of 3 already disables betting.
            if (m_processTimeData.remainingTime <= betLockTime)
            {
                SuperOverBetHandller.instance.ToggleBet(false);
            }
        }

        /// <summary>
        /// A second call while the leave routine is pending does nothing.
        /// </summary>
        public void LoadMainMenu()
        {
            if (!isDisconectRoutineRunning)
            {
                StartCoroutine(WaitAndCloseConnection());
                PlayerPrefs.SetInt("SplashScreenShow", 1);
            }
        }

        IEnumerator WaitAndCloseConnection()
        {
            isDisconectRoutineRunning = true;
            bool isLeaveRoomRoutineEnded = false;
            if (SocketController.instance != null)
            {
                SocketController.instance.ClearAllPendingResponse();
                // The callback fires whether or not leaving succeeded, and in both cases the main
                // menu loads.
                SocketController.instance.SendLeaveMatchRequest(
                (bool isSuccessLeaveProcess) =>
                {
                    isLeaveRoomRoutineEnded = true;
                });
            }
            yield return new WaitUntil(() => isLeaveRoomRoutineEnded);
            isDisconectRoutineRunning = false;
            GameManager.instance.LoadScene(Scenes.MainMenu);
        }
    }
}
