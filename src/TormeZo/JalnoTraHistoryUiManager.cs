/*
 * Shows the player's bet history for the current room as a list of rows, on either an advance-bet
 * tab or an ordinary tickets tab. Opening the screen or switching tabs calls FetchGameHistory, and
 * its response handler OnServerResponseFound passes a successful answer to ShowHistory. On the
 * first ordinary page, the locally held multi-bets are spawned before the server rows, and
 * ShowLossHistory appends loss entries 0.3 s later. lastIndexOFMultibets carries the running
 * serial number across local rows, server pages and loss rows. Row buttons copy the ticket id,
 * open a popup of bet positions, or send claim and cancel requests over the socket; the answers
 * arrive through OnClaimTicketSocketResponseFound and OnTicketCanceled.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CasinoGames;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
namespace TormeZo
{
    public class JalnoTraHistoryUiManager : MonoBehaviour
    {
        #region Constants
        /// <summary>
        /// Page size. It is sent as the request limit and added to the skip offset on each Load
        /// More, and any page with at least this many rows gets a Load More button.
        /// </summary>
        private const int MAX_RECORDS_PER_PAGE = 20;
        #endregion

        #region Singleton
        /// <summary>
        /// Set in Awake, so if more than one instance wakes, the last one to wake is the one
        /// published here.
        /// </summary>
        public static JalnoTraHistoryUiManager instance;
        #endregion

        #region Inspector Declaration
        [SerializeField] GameObject _loadingScreen;
        [SerializeField] GameObject _elementPrefab;
        [SerializeField] GameObject _loadMorePrefab;
        [SerializeField] GameObject screenObj;
        [SerializeField] Transform _container;
        [SerializeField] Button _otherBetsButton;
        [SerializeField] Button _advanceBetButton;
        /// <summary>
        /// True while the advance-bet tab is shown. It picks the endpoint in FetchGameHistory and
        /// the field names ShowHistory reads.
        /// </summary>
        [SerializeField] bool _isAdvanceBet;
        [SerializeField] GameObject _betHistoryPopup;
        [SerializeField] Transform _bethistoryContainer1;
        [SerializeField] GameObject _betDataPrefab;
        [SerializeField] GameObject ticketIdTextObj;
        #endregion

        #region Member Variables
        /// <summary>
        /// Points at the HandId text of whichever row's copy button was pressed last;
        /// CopyTicketIdTextRoutine copies from it.
        /// </summary>
        public TMP_Text ticketIDText;
        /// <summary>
        /// A record skip offset, not a page index: 0 on the first page, then 20, 40 and so on as
        /// Load More adds MAX_RECORDS_PER_PAGE. Zero also makes the container clear and, on the
        /// ordinary tab, the local multi-bets appear.
        /// </summary>
        private int _pageNo;
        int lastIndex = 0;
        /// <summary>
        /// Serial number of the last row shown, so later pages and loss rows keep counting from
        /// there.
        /// </summary>
        int lastIndexOFMultibets = 0;
        /// <summary>
        /// Row whose claim request is awaiting a socket answer; a later claim replaces it before
        /// the first answer arrives.
        /// </summary>
        GameObject _lastClaimTicket;
        /// <summary>
        /// Set by CancelTicket; OnTicketCanceled destroys _lastCancelingTicketObj only while this
        /// is true.
        /// </summary>
        bool isCancelingTicket;
        GameObject _lastCancelingTicketObj;
        #endregion

        #region Public Methods
        /// <summary>
        /// Hides the screen at load. ToggleScreen(false) only deactivates screenObj and fetches
        /// nothing.
        /// </summary>
        void Awake()
        {
            instance = this;
            ToggleScreen(false);
        }
        /// <summary>
        /// Starts on the ordinary tickets tab. The button for the tab in view is made
        /// non-interactable, and the same pairing is kept in SwitchBetweenScreen and ToggleScreen.
        /// </summary>
        void Start()
        {
            _otherBetsButton.interactable = false;
            _advanceBetButton.interactable = true; 
        }
        /// <summary>
        /// Resetting _pageNo to 0 makes FetchGameHistory and ShowHistory treat the request as a
        /// first page, and the old rows are removed before the new request goes out.
        /// </summary>
        public void SwitchBetweenScreen(bool isAdvanceBet)
        {
            _isAdvanceBet = isAdvanceBet;
            _pageNo = 0;
            CommonUtility.DeleteAllChild(_container);
            if (isAdvanceBet)
            {
                _advanceBetButton.interactable = false;
                _otherBetsButton.interactable = true;
            }
            else
            {
                _otherBetsButton.interactable = false;
                _advanceBetButton.interactable = true;
            }
            FetchGameHistory();
        }

        public void CopyTicketID()
        {
            StartCoroutine(CopyTicketIdTextRoutine());
        }
        /// <summary>
        /// Copies the row's ticket id to the system clipboard, then shows a copied notice for one
        /// second of scaled time.
        /// </summary>
        IEnumerator CopyTicketIdTextRoutine()
        {
            GUIUtility.systemCopyBuffer = ticketIDText.text;
            ticketIdTextObj.SetActive(true);
            ticketIdTextObj.transform.Find("Text").GetComponent<TMP_Text>().text = "Ticket Id Copied!";
            yield return new WaitForSeconds(1f);
            ticketIdTextObj.SetActive(false);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Requests loss entries for the current room. OnServerResponseFound schedules this 0.3 s
        /// after the first page of ordinary tickets is answered.
        /// </summary>
        public void ShowLossHistory()
        {
            var requestData = new { roomId = GameManager.instance.GetCurrentRoomData().roulleteRoomId };
            WebServices.instance.SendWebRequest(RequestParameters.PostRequest(WebRequestKey.GetGameLossEntries, CasinoGames.JsonUtility.ParseIntoString(requestData), OnLossHistoryResponseFound));
        }
        /// <summary>
        /// Appends one row per loss entry below the rows already present; this handler never clears
        /// the container.
        /// </summary>
        public void OnLossHistoryResponseFound(ResponseData responseData)
        {
            if (responseData.IsResponseFound(out string errorMessage) == false)
            {
                WinGameUiManager.instance.ShowMessage(errorMessage, null, "Ok");
                return;
            }
            JsonData jsonData = CasinoGames.JsonUtility.ParseIntoJsonObject(responseData.response);

            if (jsonData["success"].ToString() == "1")
            {
                for (int i = 0; i < jsonData["data"].Count; i++)
                {
                    // Stops after index 30, so at most 31 loss rows are added per response.
                    if(i > 30)
                    {
                        return;
                    }
                    // Each iteration creates its own list and row, so the Details and copy
                    // listeners below capture this entry's data rather than the last entry's.
                    List<BetHistory> lossBetHistorydetails = new List<BetHistory>();
                    GameObject gm = Instantiate(_elementPrefab, _container);
                     System.DateTime dateTime = System.DateTime.Parse(jsonData["data"][i]["created"].ToString());
                    // roomDetails and betData are nested objects. Each is serialized, passed
                    // through ConvertToValidJson and parsed again before its fields are read.
                    JsonData roomCurrentSlotDetails = CasinoGames.JsonUtility.ParseIntoJsonObject(CasinoGames.JsonUtility.ConvertToValidJson(jsonData["data"][i]["roomDetails"].ToJson()));
                    JsonData roomBetDetails = CasinoGames.JsonUtility.ParseIntoJsonObject(CasinoGames.JsonUtility.ConvertToValidJson(jsonData["data"][i]["betData"].ToJson()));
                    lossBetHistorydetails = BetUtility.ParseServerGivenBetData(roomBetDetails["betData"]);
                    JsonData roomCurrentSlotDetails1 = CasinoGames.JsonUtility.ParseIntoJsonObject(CasinoGames.JsonUtility.ConvertToValidJson(roomCurrentSlotDetails["currentSlot"].ToJson()));

                    // Loss rows continue the serial numbering from lastIndexOFMultibets, the last
                    // ticket row's number.
                    gm.transform.Find("SrNo").GetComponent<TMP_Text>().text = (++lastIndexOFMultibets).ToString() ?? "";
                    gm.transform.Find("HandId").GetComponent<TMP_Text>().text = jsonData["data"][i]["uniqueId"].ToString();
                    gm.transform.Find("TicketTime").GetComponent<TMP_Text>().text = dateTime.ToString("dd/MM/yy hh:mm:ss tt");
                    gm.transform.Find("Play").GetComponent<TMP_Text>().text = jsonData["data"][i]["playBetAmount"].ToString();
                    gm.transform.Find("Win").GetComponent<TMP_Text>().text = jsonData["data"][i]["winAmount"].ToString() ;
                    // Print and Cancel are hidden on loss rows; Details and copy are the active
                    // buttons.
                    gm.transform.Find("Layout/Print").gameObject.SetActive(false);

                    gm.transform.Find("Layout/Details").gameObject.SetActive(true);
                    // Each click adds one popup entry per bet position, and OnClickOnBackButton
                    // removes them when the popup closes.
                    gm.transform.Find("Layout/Details").GetComponent<Button>().onClick.AddListener(delegate ()
                    {
                        _betHistoryPopup.SetActive(true);
                        for (int j = 0; j < lossBetHistorydetails.Count; j++)
                        {
                            GameObject g = Instantiate(_betDataPrefab, _bethistoryContainer1);
                            g.transform.Find("number").GetComponent<TMP_Text>().text = lossBetHistorydetails[j].betPosition;
                            g.transform.Find("playamt").GetComponent<TMP_Text>().text = lossBetHistorydetails[j].betAmount.ToString();
                        }
                    });

                    // The draw time comes from the room's currentSlot endSlotTime and is shown as
                    // hour and minute only.
                    System.DateTime slotTime = System.DateTime.Parse(roomCurrentSlotDetails["currentSlot"]["endSlotTime"].ToString());
                    gm.transform.Find("DrawTime").GetComponent<TMP_Text>().text = slotTime.ToString("hh:mm tt");
                    // Points ticketIDText at this row's HandId before copying, so the shared
                    // routine copies the clicked row's id.
                    gm.transform.Find("copy").GetComponent<Button>().onClick.AddListener(delegate ()
                    {
                        ticketIDText = gm.transform.Find("HandId").GetComponent<TMP_Text>();
                        CopyTicketID();
                    });
                    gm.transform.Find("Layout/Cancel").gameObject.SetActive(false);
                }
            }
            else
            {
                Debug.LogError("Response unsuccessfull");
            }
        }
        /// <summary>
        /// Builds the paged request for the active tab. OnServerResponseFound handles the answers
        /// from both endpoints and hides the loading screen.
        /// </summary>
        private void FetchGameHistory()
        {
            // Clears on a first page, or once 150 rows have piled up through Load More. In the
            // second case older rows vanish, but serial numbers keep counting from
            // lastIndexOFMultibets.
            if (_container.childCount >= 150 || _pageNo == 0)
            {
                CommonUtility.DeleteAllChild(_container);
            }
            _loadingScreen.SetActive(true);
            // skip and limit go out as strings; on the second page the body carries skip "20" and
            // limit "20".
            var requestData = new { roomId = GameManager.instance.GetCurrentRoomData().roulleteRoomId, skip = _pageNo.ToString() ?? "", limit = MAX_RECORDS_PER_PAGE.ToString() ?? "" };
            if (_isAdvanceBet)
            {
                WebServices.instance.SendWebRequest(RequestParameters.PostRequest(WebRequestKey.GetAdvanceBetTickets, CasinoGames.JsonUtility.ParseIntoString(requestData), OnServerResponseFound));
            }
            else
            {
                WebServices.instance.SendWebRequest(RequestParameters.PostRequest(WebRequestKey.GetListOfTickets, CasinoGames.JsonUtility.ParseIntoString(requestData), OnServerResponseFound));
            }
        }
        /// <summary>
        /// Opening selects the ordinary tickets tab and fetches. Closing only deactivates screenObj
        /// and keeps the rows in place.
        /// </summary>
        public void ToggleScreen(bool isShow)
        {
            screenObj.SetActive(isShow);
            if (isShow)
            {
                _otherBetsButton.interactable = false; 
                _advanceBetButton.interactable = true; 
                _isAdvanceBet = false;
                FetchGameHistory();
            }
        }
        /// <summary>
        /// Adds one row per locally held multi-bet, numbered 1 to Count, and leaves
        /// lastIndexOFMultibets at Count so server rows continue from it. These rows show Cancel
        /// and no Claim, and Win reads "--".
        /// </summary>
        void SpawnMultiBets(List<MultiBetData> m_multiBets)
        {
            for (int b = 0; b < m_multiBets.Count; b++)
            {
                // Copies the loop variable. A C# for-loop variable is shared by all iterations, so
                // listeners capturing b would all see its final value.
                int index = b;
                lastIndexOFMultibets = index + 1;
                var bets = m_multiBets[index];
                GameObject gm = Instantiate(_elementPrefab, _container);
                string ticketId = m_multiBets[index].handId;
                gm.GetComponent<Image>().enabled = true;
                DateTime purchaseTime = System.DateTime.Parse(m_multiBets[index].dateTime);
                // Advance multi-bets hold a parseable draw time that is shown as hour and minute;
                // other multi-bets show drawTime as stored.
                if (m_multiBets[index].isAdvanceBet)
                {
                    DateTime slotTime = System.DateTime.Parse(m_multiBets[index].drawTime);
                    gm.transform.Find("DrawTime").GetComponent<TMP_Text>().text = slotTime.ToString("hh:mm tt");
                }
                else
                {
                    gm.transform.Find("DrawTime").GetComponent<TMP_Text>().text = m_multiBets[index].drawTime;
                }
                gm.transform.Find("SrNo").GetComponent<TMP_Text>().text = (index + 1).ToString() ?? "";
                gm.transform.Find("HandId").GetComponent<TMP_Text>().text = ticketId;
                gm.transform.Find("TicketTime").GetComponent<TMP_Text>().text = purchaseTime.ToString("dd/MM/yy hh:mm:ss tt");
                gm.transform.Find("Play").GetComponent<TMP_Text>().text = UIUtility.MakeString(m_multiBets[index].totalBet);
                gm.transform.Find("Win").GetComponent<TMP_Text>().text = "--";
                gm.transform.Find("Layout/Claim").gameObject.SetActive(false);
                gm.transform.Find("Layout/Print").gameObject.SetActive(false);

                //------------------ Ticket ID Copy ------------
                gm.transform.Find("copy").GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    ticketIDText = gm.transform.Find("HandId").GetComponent<TMP_Text>();
                    CopyTicketID();
                });

                // Cancel only sends the request; the row is removed when OnTicketCanceled is
                // called.
                gm.transform.Find("Layout/Cancel").gameObject.SetActive(true);
                gm.transform.Find("Layout/Cancel").GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    CancelTicket(gm, ticketId);
                });
                
                    gm.transform.Find("Layout/Details").gameObject.SetActive(true);
                gm.transform.Find("Layout/Details").GetComponent<Button>().onClick.AddListener(delegate ()
                        {
                            _betHistoryPopup.SetActive(true);
                            if (m_multiBets[index].handId == ticketId)
                            {
                                for (int i = 0; i < m_multiBets[index].betHistories.Count; i++)
                                {
                                    GameObject g = Instantiate(_betDataPrefab, _bethistoryContainer1);
                                    g.transform.Find("number").GetComponent<TMP_Text>().text = m_multiBets[index].betHistories[i].betPosition;
                                    g.transform.Find("playamt").GetComponent<TMP_Text>().text = m_multiBets[index].betHistories[i].betAmount.ToString();
                                }
                            }
                        });
            }

        }
        /// <summary>
        /// Fills the list from a successful ticket or advance-bet response. Serials start after 0
        /// on a first page, otherwise after lastIndexOFMultibets. With 3 local multi-bets and 20
        /// server rows, the multi-bets take 1-3, the server rows 4-23, and the next page starts at
        /// 24.
        /// </summary>
        private void ShowHistory(JsonData data)
        {
            // Same clearing rule as FetchGameHistory, checked again when the answer arrives.
            if (_container.childCount >= 150 || _pageNo == 0)
            {
                CommonUtility.DeleteAllChild(_container);
            }
            int counter = _pageNo == 0 ? 0 : lastIndexOFMultibets;

            // Local multi-bets appear only on the first page of the ordinary tab, and their count
            // is added to counter so server rows follow them.
            if (_pageNo == 0 && _isAdvanceBet == false)
            {
                List<MultiBetData> multiBets = WinGameManager.instance.GetMultiBets();
                if (multiBets != null)
                {
                    // Enumerable.Reverse with ToList builds a reversed copy, so the list returned
                    // by GetMultiBets keeps its own order.
                    multiBets = Enumerable.Reverse(multiBets).ToList();
                    counter = counter + multiBets.Count;
                    SpawnMultiBets(multiBets);
                }
                else
                {
                    lastIndexOFMultibets = 0;
                }
            }
            if (_isAdvanceBet == true)
            {
                var advanceBetData = (Newtonsoft.Json.JsonConvert.DeserializeObject<List<AdvanceBetData>>(CasinoGames.JsonUtility.ExtractData(data).ToJson())).OrderBy(o => o.slotEndDatetime).ToList();
            }
            // An empty page resets the running serial to 0.
            if (data["data"].Count < 1)
            {
                lastIndexOFMultibets = 0;
            }
            for (int k = 0; k < data["data"].Count; k++)
            {

                GameObject gm = Instantiate(_elementPrefab, _container);
                DateTime purchaseTime = System.DateTime.Parse(data["data"][k]["created"].ToString());
                double winAmount = 0;
                // winAmount stays 0 when the key is absent or null, and a value of 0 also hides
                // the Claim button below.
                if (data["data"][k].Keys.Contains("winAmount")){
                    if(((data["data"][k]["winAmount"]) != null)){
                        winAmount = double.Parse(data["data"][k]["winAmount"].ToString());
                    }
                }
                string ticketId = "";
                DateTime pickTimeOfBet = DateTime.Now;
                JsonData advanceBetBetData = data["data"][k];
                string multipliers = data["data"][k]["multiplier"].ToString();
                List<BetHistory> betHistoriesForRecord = new List<BetHistory>();
                // Advance records read handId, slotEndDatetime, totalBet and bets.betData.
                // Ordinary records read uniqueId, roomDetails.currentSlot.endSlotTime,
                // playBetAmount and betData.betData.
                if (_isAdvanceBet)
                {
                    ticketId = data["data"][k]["handId"].ToString();
                    pickTimeOfBet = DateTime.Parse(data["data"][k]["slotEndDatetime"].ToString());
                    gm.transform.Find("Play").GetComponent<TMP_Text>().text = data["data"][k]["totalBet"].ToString();
                    JsonData betDataDetails = CasinoGames.JsonUtility.ParseIntoJsonObject(CasinoGames.JsonUtility.ConvertToValidJson(advanceBetBetData["bets"].ToJson()));
                    betHistoriesForRecord = BetUtility.ParseServerGivenBetData(betDataDetails["betData"]);
                }
                else
                {
                    ticketId = data["data"][k]["uniqueId"].ToString();
                    JsonData roomDetails = CasinoGames.JsonUtility.ParseIntoJsonObject(CasinoGames.JsonUtility.ConvertToValidJson(data["data"][k]["roomDetails"].ToJson()));
                    JsonData CurrentSlotDetails = CasinoGames.JsonUtility.ParseIntoJsonObject(CasinoGames.JsonUtility.ConvertToValidJson(roomDetails["currentSlot"].ToJson()));
                    pickTimeOfBet = DateTime.Parse(CurrentSlotDetails["endSlotTime"].ToString());
                    gm.transform.Find("Play").GetComponent<TMP_Text>().text = data["data"][k]["playBetAmount"].ToString();
                    JsonData betDataDetails = CasinoGames.JsonUtility.ParseIntoJsonObject(CasinoGames.JsonUtility.ConvertToValidJson(data["data"][k]["betData"].ToJson()));
                    betHistoriesForRecord = BetUtility.ParseServerGivenBetData(betDataDetails["betData"]);
                }
                // With counter 3, the k = 0 record becomes row 4. lastIndexOFMultibets is updated
                // on every row, so it ends at the last serial shown.
                gm.transform.Find("SrNo").GetComponent<TMP_Text>().text = (counter + k + 1).ToString() ?? "";
                gm.transform.Find("HandId").GetComponent<TMP_Text>().text = ticketId;
                lastIndexOFMultibets = counter + k + 1;
                gm.transform.Find("TicketTime").GetComponent<TMP_Text>().text = purchaseTime.ToString("dd/MM/yy hh:mm:ss tt");
                gm.transform.Find("DrawTime").GetComponent<TMP_Text>().text = pickTimeOfBet.ToString("hh:mm tt");
                gm.transform.Find("Win").GetComponent<TMP_Text>().text = UIUtility.MakeString(winAmount);
                gm.transform.Find("Layout/Cancel").gameObject.SetActive(false);
                gm.transform.Find("Layout/Details").gameObject.SetActive(true);

                //------------------ Ticket ID Copy ------------
                gm.transform.Find("copy").GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    ticketIDText = gm.transform.Find("HandId").GetComponent<TMP_Text>();
                    CopyTicketID();
                });

                gm.transform.Find("Layout/Details").GetComponent<Button>().onClick.AddListener(delegate ()
                         {
                             _betHistoryPopup.SetActive(true);

                             for (int i = 0; i < betHistoriesForRecord.Count; i++)
                             {
                                 GameObject g = Instantiate(_betDataPrefab, _bethistoryContainer1);
                                 g.transform.Find("number").GetComponent<TMP_Text>().text = betHistoriesForRecord[i].betPosition;
                                 g.transform.Find("playamt").GetComponent<TMP_Text>().text = betHistoriesForRecord[i].betAmount.ToString();
                             }
                         });


                gm.transform.Find("Layout/Print").gameObject.SetActive(false);
                // Claim is offered only for a positive win. The click sends a socket request, and
                // the row stays until the success answer arrives.
                if (winAmount > 0)
                {
                    gm.transform.Find("Layout/Claim").gameObject.SetActive(true);
                    gm.transform.Find("Layout/Claim").GetComponent<Button>().onClick.AddListener(delegate ()
                    {
                        ClaimTicket(gm, ticketId);
                    });
                }
                else
                {
                    gm.transform.Find("Layout/Claim").gameObject.SetActive(false);
                }

                if (_isAdvanceBet)
                {
                    JsonData bets = CasinoGames.JsonUtility.ParseIntoJsonObject(CasinoGames.JsonUtility.ConvertToValidJson(data["data"][k]["bets"].ToJson()));
                 
                }
            }
            // A full page gets Load More. For example, when 20 rows are returned, the button
            // removes itself, moves the skip offset from 0 to 20 and fetches again; 19 rows or
            // fewer add no button.
            if (data["data"].Count >= MAX_RECORDS_PER_PAGE)
            {
                GameObject loadMoreObj = Instantiate(_loadMorePrefab, _container);
                loadMoreObj.GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    // Destroyed Unity objects compare equal to null, so a button that is already
                    // gone is not destroyed twice.
                    if (loadMoreObj != null)
                    {
                        Destroy(loadMoreObj);
                    }
                    _pageNo += MAX_RECORDS_PER_PAGE;
                    FetchGameHistory();
                });
            }
        }
        /// <summary>
        /// Sends a reprint of a server record to PrintingManager. Bet lines come from
        /// data["betData"] and the id and total from handId and totalBet, while time, win, draw
        /// time and multiplier arrive as arguments.
        /// </summary>
        private void PrintHistory(JsonData data, System.DateTime dateTime, string winAmt, string m_drawTime, string m_multiplier)
        {
            List<BetHistory> betHistory = BetUtility.ParseServerGivenBetData(data["betData"]);
            PrintingData printingData = new PrintingData();
            printingData.ticketId = data["handId"].ToString();
            printingData.ticketTime = dateTime.ToString("dd/MM/yy hh:mm:ss tt");
            printingData.totalBet = data["totalBet"].ToString();
            printingData.winAmt = winAmt;
            printingData.drawTime = m_drawTime;
            printingData.isRePrinting = true;
            printingData.betHistory = betHistory;
            printingData.multiplier = m_multiplier;
            PrintingManager.instance.TakePrint(printingData);
            Debug.LogError(data["totalBet"].ToString());
        }
        /// <summary>
        /// Reprints a local multi-bet from its stored strings, with the win field fixed to "-".
        /// </summary>
        private void PrintHistory(MultiBetData m_multiBetData)
        {
            PrintingData printingData = new PrintingData();
            printingData.ticketId = m_multiBetData.handId;
            printingData.ticketTime = m_multiBetData.dateTime;
            printingData.totalBet = UIUtility.MakeString(m_multiBetData.totalBet);
            printingData.winAmt = "-";
            printingData.drawTime = m_multiBetData.drawTime;
            printingData.isRePrinting = true;
            printingData.betHistory = m_multiBetData.betHistories;
            printingData.multiplier = m_multiBetData.multiplier;
            PrintingManager.instance.TakePrint(printingData);
        }
        /// <summary>
        /// Remembers the row so the claim answer can remove it, then emits claimTicket over the
        /// socket.
        /// </summary>
        private void ClaimTicket(GameObject gm, string ticketId)
        {
            var claimTicketModel = new { ticketId = ticketId };
            _lastClaimTicket = gm;
            SocketController.instance.SendToSocketServer("claimTicket", CasinoGames.JsonUtility.ParseIntoString(claimTicketModel));
        }
        /// <summary>
        /// Socket answers are ignored while the screen is hidden. On success the remembered row is
        /// destroyed and the balance is fetched again; the server message is shown in both cases.
        /// </summary>
        public void OnClaimTicketSocketResponseFound(string socketResponse)
        {
            if (screenObj.activeInHierarchy == false)
            {
                return;
            }
            JsonData jsonData = CasinoGames.JsonUtility.ParseIntoJsonObject(socketResponse);
            if (CasinoGames.JsonUtility.IsSuccess(jsonData))
            {
                if (_lastClaimTicket != null)
                {
                    Destroy(_lastClaimTicket);
                }
                PlayerDataManager.FetchUserBalance();
            }
            WinGameUiManager.instance.ShowMessage(CasinoGames.JsonUtility.GetMessage(jsonData), null, "Ok");
        }
        /// <summary>
        /// Sends the cancel event with the room and ticket ids, and marks a cancel as pending for
        /// OnTicketCanceled.
        /// </summary>
        private void CancelTicket(GameObject gm, string ticketID)
        {
            var cancelTicketModel = new { roomId = GameManager.instance.GetCurrentRoomData().roulleteRoomId, ticketId = ticketID };
            _lastCancelingTicketObj = gm;
            isCancelingTicket = true;
            SocketController.instance.SendToSocketServer("cancleBet", CasinoGames.JsonUtility.ParseIntoString(cancelTicketModel));
        }
        /// <summary>
        /// Destroys the remembered row and refreshes the balance, but only when a cancel was sent
        /// and that row still exists.
        /// </summary>
        public void OnTicketCanceled()
        {
            if (isCancelingTicket && _lastCancelingTicketObj != null)
            {
                Destroy(_lastCancelingTicketObj);
                PlayerDataManager.FetchUserBalance();
            }
        }
        /// <summary>
        /// Hides the loading screen before checking the answer, so it also closes when the request
        /// fails.
        /// </summary>
        private void OnServerResponseFound(ResponseData m_responseData)
        {
            _loadingScreen.SetActive(false);
            // Loss history follows 0.3 s after the ticket response on the first page, so the
            // ticket rows never clear its rows.
            if (_isAdvanceBet == false && _pageNo == 0) Invoke(nameof(ShowLossHistory), 0.3f);
            if (m_responseData.IsResponseFound(out string errorMessage) == false)
            {
                WinGameUiManager.instance.ShowMessage(errorMessage, null, "Ok");
                return;
            }
            JsonData jsonData = CasinoGames.JsonUtility.ParseIntoJsonObject(m_responseData.response);
            if (CasinoGames.JsonUtility.IsSuccess(jsonData))
            {
                ShowHistory(jsonData);
            }
            else
            {
                // When the ticket request is not successful, the first ordinary page still lists
                // the local multi-bets in reversed order, with no server rows.
                if (_isAdvanceBet == false && _pageNo == 0)
                {
                    List<MultiBetData> multiBets = WinGameManager.instance.GetMultiBets();
                    if (multiBets != null)
                    {
                        SpawnMultiBets(Enumerable.Reverse(multiBets).ToList());
                    }
                }
            }
        }
        /// <summary>
        /// Closes and empties the bet popup. Destroy takes effect at the end of the frame, so
        /// GetChild(i) still indexes the original children throughout the loop.
        /// </summary>
        public void OnClickOnBackButton()
        {
            _betHistoryPopup.SetActive(false);
            for (int i = 0; i < _bethistoryContainer1.childCount; i++)
            {
                Destroy(_bethistoryContainer1.GetChild(i).gameObject);
            }
        }
        #endregion

    }
}
