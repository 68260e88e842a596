/*
 * Runs one room's session over the socket. Start connects, spawns the countdown timer and shows
 * the user name. After that, table messages for this room drive the server time, game state, draw
 * slot times, countdown and whether betting is open. Bet submit responses update the wallet,
 * record the player's bets, build the ticket, and print either that ticket or one per advance
 * slot. The countdown locks betting near the draw, and LoadMainMenu leaves the room before loading
 * the main menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CasinoGames;
using LitJson;
using System;
using JsonUtility = CasinoGames.JsonUtility;

namespace TormeZo
{
    public class WinGameManager : MonoBehaviour
    {
        public static WinGameManager instance;

        [SerializeField] WinBettingHandller _bettingHandller;
        /// <summary>
        /// Spawned in Start and parented here; its ticks arrive in OnCountDownFound.
        /// </summary>
        TimerScript _timerObject;
        /// <summary>
        /// Last state named by a table message; it keeps its value when a message has no gameState.
        /// </summary>
        string _currentGameState;
        [SerializeField] TMP_Text remainingTime;
        [SerializeField] TMP_Text lastTransactionText;
        [SerializeField] TMP_Text lastPointsText;
        /// <summary>
        /// Compared with the timer's remaining time in the same unit; at or below it, betting is
        /// switched off.
        /// </summary>
        [SerializeField] int betLockTime;
        [SerializeField] DrawTimeData _drawTimeData;

        /// <summary>
        /// IsBetSubmited blocks reopening betting, and IsJustEnterOrResume is raised after a
        /// successful reconnect.
        /// </summary>
        Flags _flags = new Flags();

        /// <summary>
        /// Rebuilt from the server's bet array each time StoreMultiBetDat finds one.
        /// </summary>
        [SerializeField] List<MultiBetData> _multiBetdata = new List<MultiBetData>();

        /// <summary>
        /// The plain ticket from the last submit response, or the last advance ticket printed from
        /// it; GetLastPrintData returns it.
        /// </summary>
        PrintingData _lastPrintData;

        public DateTime updatedServerTime;
        /// <summary>
        /// Stops a second leave-and-load from starting while one is waiting.
        /// </summary>
        bool isDisconectRoutineRunning;

        private void Awake()
        {
            instance = this;
        }

        void Start()
        {
            remainingTime.text = "";
            // Connects before the timer exists, so the countdown callback is set only after the
            // spawn.
            SocketController.instance.ConnectToTable();
            _timerObject = GameManager.instance.SpawnTimer();
            _timerObject.transform.parent = transform;
            _timerObject.SetCallBackMethod(OnCountDownFound);
            _drawTimeData.ResetText();
            _drawTimeData.userNameText.text = PlayerDataManager.GetPlayerGameDetails().userName;
        }

        public Flags GetFlags()
        {
            return _flags;
        }

        public void OnReconnected(bool isSuccess, string errorMessage, bool isReconnectedAtSartup)
        {
            // The balance is refetched whether or not the reconnect succeeded.
            PlayerDataManager.FetchUserBalance(null);
            if (isSuccess)
            {
                GetFlags().IsJustEnterOrResume = true;
            }
        }

        public void OnTableMessageFound(string resp)
        {
            var jsonData = JsonUtility.ParseIntoJsonObject(resp);

            // Messages for other rooms are dropped by comparing the room ids as text.
            if (jsonData["roulleteRoomId"].ToString() != GameManager.instance.GetCurrentRoomData().roulleteRoomId.ToString()) return;

            if (JsonUtility.IsSuccessValueGreaterThanOrEqualsToOne(jsonData))
            {
                var tableData = JsonUtility.ParseIntoObject<TableMessageData>(JsonUtility.ExtractData(jsonData).ToJson());
                // Every accepted message pushes the server time to the advance draw, result
                // history and player screens.
                UpdateCurrentServerDateTime(DateTime.Parse(tableData.currentDateTime));
                if (tableData != null)
                {
                    // A playerObj inside the message goes through OnPlayerObjectFound, which
                    // checks the room id again.
                    if (JsonUtility.ExtractData(jsonData).Keys.Contains("playerObj"))
                        OnPlayerObjectFound(JsonUtility.ExtractData(jsonData)["playerObj"].ToJson());
                    if (tableData.gameState != null)
                    {
                        _currentGameState = tableData.gameState.state;
                    }

                    if (tableData.time != null && tableData.roomDetails != null)
                    {
                        // Slot times are read from the raw JSON path roomDetails.currentSlot
                        // rather than from tableData.
                        DateTime slotStartTime = DateTime.Parse(JsonUtility.ExtractData(jsonData)["roomDetails"]["currentSlot"]["startSlotTime"].ToString());
                        DateTime slotEndTime = DateTime.Parse(JsonUtility.ExtractData(jsonData)["roomDetails"]["currentSlot"]["endSlotTime"].ToString());
                        _drawTimeData.SetTime(slotStartTime, slotEndTime);
                    }

                    // The countdown advances only while the state is "betting".
                    if (tableData.time != null && tableData.roomDetails != null && _currentGameState == "betting")
                        _timerObject.UpdateCountDown(tableData, false);


                    // Any state other than "betting", or a bet already submitted, closes betting
                    // and wipes the unsubmitted grid.
                    if (!GetFlags().IsBetSubmited && _currentGameState == "betting")
                    {
                        WinBettingHandller.instance.ToggleBetting(true);
                    }
                    else
                    {
                        WinBettingHandller.instance.ToggleBetting(false);
                        WinBettingHandller.instance.GetBettingField().ClearBets();
                    }
                }
            }
        }

        /// <summary>
        /// Fans the server time out to the three screens that track it; the result history screen
        /// uses it to keep its date current.
        /// </summary>
        public void UpdateCurrentServerDateTime(DateTime m_currentDateTime)
        {
            updatedServerTime = m_currentDateTime;
            AdvanceDrawUiManager.instance.GetServerDateTime(m_currentDateTime);
            WinResultHistoryUiManager.instance.GetServerDateTime(m_currentDateTime);
            PlayerUiManager.instance.GetServerDateTime(m_currentDateTime);
        }

        public List<MultiBetData> GetMultiBets()
        {
            return _multiBetdata;
        }

        /// <summary>
        /// Replaces the stored bets with each entry whose totalBet is above 0. Every entry is
        /// stamped with the draw time currently shown, so all of them carry the current slot's time
        /// text.
        /// </summary>
        public void StoreMultiBetDat(JsonData data)
        {
            if (data.Keys.Contains("betArray") && data["betArray"] != null && data["betArray"].ToString().Length > 2)
            {
                if (_multiBetdata == null) _multiBetdata = new List<MultiBetData>();
                _multiBetdata.Clear();
                var currentDrawSlot = _drawTimeData.drawTimeText.text;
                for (int i = 0; i < data["betArray"].Count; i++)
                {
                    var pointValue = double.Parse(data["betArray"][i]["totalBet"].ToString());

                    if (pointValue > 0)
                    {
                        var apiBetProperty = BetUtility.ParseServerGivenBetData(data["betArray"][i]["betData"]);
                            
                       
                        MultiBetData multiBetdata1 = new MultiBetData(data["betArray"][i],
                                                        pointValue,
                                                        apiBetProperty,
                                                        data["betArray"][i]["multiplier"].ToString()
                                                        , currentDrawSlot);
                        multiBetdata1.drawTime = _drawTimeData.drawTimeText.text;
                        _multiBetdata.Add(multiBetdata1);
                    }
                }
            }
        }

        /// <summary>
        /// Bets are stored only when a PrintingManager exists in the scene.
        /// </summary>
        public void OnPlayerObjectFound(string serverResponse)
        {
            var jsonData = JsonMapper.ToObject(serverResponse);
            if (jsonData["roulleteRoomId"].ToString() != GameManager.instance.GetCurrentRoomData().roulleteRoomId.ToString()) return;
            if (PrintingManager.instance != null)
            {
                StoreMultiBetDat(jsonData);
            }

        }

        /// <summary>
        /// Prints one ticket for each advance slot whose associateHandId contains the last ticket
        /// id. The stake, multiplier and bet lines are copied from that ticket; the draw time comes
        /// from the slot. The last advance ticket printed is what a reprint prints.
        /// </summary>
        void FindAdvanceBetsAndSendToPrint(JsonData data)
        {
            // Starts from the current ticket, so if no slot matches, _lastPrintData stays as it
            // was.
            PrintingData lastPrinted = _lastPrintData;
            for (int i = 0; i < data.Count; i++)
            {
                var handId = data[i]["handId"].ToString();
                // A substring match on associateHandId, so the ticket id only has to appear
                // somewhere in that text.
                if (data[i]["associateHandId"].ToString().Contains(_lastPrintData.ticketId))
                {
                    var printData = new PrintingData();
                    printData.ticketId = handId;
                    printData.ticketTime = _lastPrintData.ticketTime;
                    printData.drawTime = data[i]["slotEndDatetime"].ToString();
                    printData.totalBet = _lastPrintData.totalBet;
                    printData.winAmt = "-";
                    printData.betHistory = _lastPrintData.betHistory;
                    printData.multiplier = _lastPrintData.multiplier;
                    PrintingManager.instance.TakePrint(printData);
                    lastPrinted = printData;
                }
            }
            _lastPrintData = lastPrinted;
        }

        public void OnBetSubmitResponseFound(string serverResponse)
        {
            if (!string.IsNullOrEmpty(serverResponse))
            {
                JsonData jsonObj = JsonMapper.ToObject(serverResponse);
                if (JsonUtility.IsSuccess(jsonObj))
                {
                    // The wallet is taken straight from the response rather than computed locally.
                    PlayerDataManager.GetPlayerGameDetails().totalWallet = double.Parse(jsonObj["data"]["playerObj"]["wallet"]["totalWallet"].ToString());

                    if (PrintingManager.instance != null && jsonObj["data"]["playerObj"]["bet"] != null)
                    {
                        StoreMultiBetDat(jsonObj["data"]["playerObj"]);
                        var betPrice = double.Parse(jsonObj["data"]["playerObj"]["bet"]["totalBet"].ToString());
                        var betHisotry = BetUtility.ParseServerGivenBetData(jsonObj["data"]["playerObj"]["bet"]["betData"]);
                        var ticketTime = DateTime.Parse(jsonObj["data"]["playerObj"]["bet"]["dateTime"].ToString());
                        // Built before the advance branch below, which uses it as the template for
                        // each slot ticket.
                        _lastPrintData = new PrintingData();
                        _lastPrintData.ticketId = jsonObj["data"]["playerObj"]["handId"].ToString();
                        // 12-hour time with AM or PM, so 21:45:07 prints as 09:45:07 PM.
                        _lastPrintData.ticketTime = ticketTime.ToString("dd/MM/yy hh:mm:ss tt");
                        _lastPrintData.totalBet = UIUtility.MakeString(betPrice);
                        _lastPrintData.winAmt = "--";
                        _lastPrintData.betHistory = betHisotry;
                        _lastPrintData.multiplier = jsonObj["data"]["playerObj"]["bet"]["multiplier"].ToString();
                        _lastPrintData.drawTime = _drawTimeData.drawTimeText.text;
                        // A plain bet prints at once; an advance bet prints only the per-slot
                        // tickets below.
                        if (!WinBettingHandller.instance.isAdvanceBet)
                        {
                            PrintingManager.instance.TakePrint(_lastPrintData);
                        }
                        lastTransactionText.text = _lastPrintData.ticketId;
                        lastPointsText.text = _lastPrintData.totalBet;

                        PlayerDataManager.FetchUserBalance();

                        if (jsonObj["data"]["playerObj"].Keys.Contains("advanceBetSlots") && jsonObj["data"]["playerObj"]["advanceBetSlots"] != null)
                        {
                            FindAdvanceBetsAndSendToPrint(jsonObj["data"]["playerObj"]["advanceBetSlots"]);
                        }
                        // Cleared here, after the printing decisions, so the next submit starts as
                        // a plain bet.
                        WinBettingHandller.instance.isAdvanceBet = false;
                    }
                }
                else if (!JsonUtility.GetMessage(jsonObj).ToLower().Contains("already")) // Current Bet is already placed : means refresh issue no action neccecary
                {
                    WinGameUiManager.instance.ShowMessage("Unable to submit bet : " + JsonUtility.GetMessage(jsonObj), () => { LoadMainMenu(); }, "Ok");
                }
            }
        }

        public PrintingData GetLastPrintData()
        {
            return _lastPrintData;
        }

        public void OnCountDownFound(ProcessedTimeData m_processTimeData)
        {
            remainingTime.text = CommonUtility.ParseRemainingTime(m_processTimeData.remainingTime);
            // A later table message in the betting state turns betting back on unless a bet was
            // already submitted.
            if (m_processTimeData.remainingTime <= betLockTime)
            {
                WinBettingHandller.instance.ToggleBetting(false);
            }
        }

        public void LoadMainMenu()
        {
            if (!isDisconectRoutineRunning)
            {
                StartCoroutine(WaitAndCloseConnection());
                // The splash-screen preference is written once the leave routine has started.
                PlayerPrefs.SetInt("SplashScreenShow", 1);
            }
        }
        IEnumerator WaitAndCloseConnection()
        {
            isDisconectRoutineRunning = true;
            var isLeaveRoomRoutineEnded = false;
            if (SocketController.instance != null)
            {
                // Pending responses are dropped before leaving, so late replies do not act on this
                // scene.
                SocketController.instance.ClearAllPendingResponse();
                SocketController.instance.SendLeaveMatchRequest(isSuccessLeaveProcess =>
                {
                    isLeaveRoomRoutineEnded = true;
                });
            }

            // The main menu loads only after the leave callback has reported back.
            yield return new WaitUntil(() =>
            {
                return isLeaveRoomRoutineEnded;
            });

            isDisconectRoutineRunning = false;
            GameManager.instance.LoadScene(Scenes.MainMenu);
        }

        [System.Serializable]
        public class DrawTimeData
        {
            public TMP_Text drawTimeText;
            public TMP_Text drawDateText;

            public TMP_Text userNameText;

            public TMP_Text slotStartTimeText;

            public void SetTime(DateTime drawStartDateTime, DateTime drawEndDateTime)
            {
                // Draw time and date come from the slot end, in 12-hour form, for example 09:45
                // PM.
                drawTimeText.text = drawEndDateTime.ToString("hh:mm tt");
                drawDateText.text = drawEndDateTime.ToString("dd-MMM-yyyy");
                slotStartTimeText.text = drawStartDateTime.ToString("hh:mm tt");
            }

            public void ResetText()
            {
                // Clears only the draw time and date; the slot start and user name keep their
                // text.
                drawTimeText.text = drawDateText.text = "";
            }
        }
    }

    /// <summary>
    /// One recorded bet of the player. The JSON constructor is used for the server's bet array, and
    /// the other constructor marks an advance bet with its own draw time.
    /// </summary>
    [System.Serializable]
    public class MultiBetData
    {
        public string handId;
        public double totalBet;
        public string dateTime;
        public List<BetHistory> betHistories;
        public string drawTime;
        public bool isAdvanceBet;

        public string multiplier;

        /// <summary>
        /// Parsed on each read; a time-only text such as "09:45 PM" parses to that time on the
        /// current date.
        /// </summary>
        public DateTime parsedDrawTime { get => DateTime.Parse(drawTime); }

        public MultiBetData(JsonData data, double m_totalBet, List<BetHistory> m_betHistories, string m_multiplier, string m_drawTime)
        {
            handId = data["handId"].ToString();
            dateTime = data["dateTime"].ToString();
            drawTime = m_drawTime;
            totalBet = m_totalBet;
            betHistories = m_betHistories;
            multiplier = m_multiplier;
        }


        public MultiBetData(string m_handId, double m_totalBet, string m_dateTime, string m_advanceDrawTime, List<BetHistory> m_betHistories)
        {
            isAdvanceBet = true;
            handId = m_handId;
            dateTime = m_dateTime;
            drawTime = m_advanceDrawTime;
            totalBet = m_totalBet;
            betHistories = m_betHistories;
        }

        public MultiBetData()
        {
        }
    }
}
