/*
 * Drives the panel for claiming a winning ticket by barcode. ClaimTicket ignores an empty barcode
 * and, if the barcode matches a hand among WinGameManager's current multi-bets, shows a wait
 * message. Otherwise it opens the panel with a loading screen and posts a ClaimTickets request
 * whose reply goes to OnServerResponseFound. OnClaimTicketSocketResponseFound handles the same
 * payload arriving over the socket, but only while the panel is active. Both handlers show the
 * server message on failure, refresh the balance, and list each winning number with its points
 * plus a total, built by GetWinningNumbers from two parallel arrays.
 */
using CasinoGames;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace TormeZo
{
    public class WinTicketClaimUiManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake with no duplicate check, so the last instance to wake is the one other
        /// code reaches.
        /// </summary>
        public static WinTicketClaimUiManager instance;

        [Header("Screens")]
        public GameObject loadingScreen;
        public GameObject parentScreen;
        public GameObject errorScreen;
        public GameObject successScreen;
        [Space()]
        [Header("Elements")]
        public TMP_Text errorText;
        public TMP_Text ticketNoText;
        public TMP_Text winningText;
        [Space()]
        [Header("Barcode")]
        public TMP_InputField barcodeInputField;

        /// <summary>
        /// Each row's prefab must have children named SrNo, Number and WinPoints carrying TMP_Text
        /// components, since rows are filled by name lookup.
        /// </summary>
        public GameObject winElementPrefab,noWinningsText;
        public Transform container;
        private void Awake()
        {
            instance = this;
        }

        //Toggle Screen
        public void ToggleScreen(bool isShow)
        {
            // Every toggle resets to the success view, so an earlier error screen does not carry
            // over.
            errorScreen.SetActive(false);
            successScreen.SetActive(true);
            parentScreen.SetActive(isShow);
   
        }

        //To check user whether currently claiming is submitted bet or not
        private bool IsClaimingCurrentSubmitedBet(string m_ticketId)
        {
            // A null or empty list makes the method return false, so the claim goes ahead.
            List<MultiBetData> multiBets = WinGameManager.instance.GetMultiBets();

            if (multiBets != null)
            {
                if (multiBets.Count > 0)
                {
                    for (int i = 0; i < multiBets.Count; i++)
                    {
                        // Compares the barcode with handId by exact string match.
                        if (multiBets[i].handId == m_ticketId)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public void ClaimTicket()
        {
            string barcode = this.barcodeInputField.text;

            //If barcode is not empty then
            if (!string.IsNullOrEmpty(barcode))
            {
                // If User is trying to claim current submitted bet then throw message
                if (IsClaimingCurrentSubmitedBet(barcode))
                {
                    // The input is cleared on both paths, so the user retypes the barcode for any
                    // further attempt.
                    barcodeInputField.text = "";

					WinGameUiManager.instance.ShowMessage("Draw is not completed yet please wait for result", null, "Ok");
                    return;
                }

                // The panel opens on the success view with the loading overlay on top, until a
                // handler hides it.
                ToggleScreen(true);
                loadingScreen.SetActive(true);
                ClaimTicketParameter requestParameter = new ClaimTicketParameter(barcode);

                barcodeInputField.text = "";

                // The body is the serialized ClaimTicketParameter, and OnServerResponseFound
                // receives the result.
                WebServices.instance.SendWebRequest(RequestParameters.PostRequest(WebRequestKey.ClaimTickets, CasinoGames.JsonUtility.ParseIntoString(requestParameter), OnServerResponseFound));
            }
            else
            {
                // An empty barcode only logs to the console; no message is shown to the user.
                Debug.LogError("Please enter ticket id");
            }
        }

        public void ShowErrorScreen(string errorMessage)
        {
            errorScreen.SetActive(true);
            successScreen.SetActive(false);
            errorText.text = errorMessage;
        }
        public void OnClaimTicketSocketResponseFound(string socketResponse)
        {
            // The loading screen is hidden before the visibility check, so a reply that comes
            // after the panel is closed still clears it and is otherwise ignored.
            loadingScreen.SetActive(false);

            if (!parentScreen.activeInHierarchy)
                return;

            JsonData responseData = CasinoGames.JsonUtility.ParseIntoJsonObject(socketResponse);

            if (!CasinoGames.JsonUtility.IsSuccess(responseData))
            {
                ShowErrorScreen(CasinoGames.JsonUtility.GetMessage(responseData));
                return;
            }

            ///Refresh Balance
            PlayerDataManager.FetchUserBalance();
			
            JsonData betDataArray = CasinoGames.JsonUtility.ParseIntoJsonObject(CasinoGames.JsonUtility.ConvertToValidJson(responseData["data"]["betData"].ToJson()));

            Dictionary<string, double> winningNumber = GetWinningNumbers(CasinoGames.JsonUtility.ConvertToValidJson(responseData["data"]["matchResult"].ToJson()));

                // Existing rows are deleted first, so each response replaces the whole list.
                CommonUtility.DeleteAllChild(container);
                int count = 0;
                double _result = 0;
                foreach (KeyValuePair<string, double> item in winningNumber)
                {
                    count++;
                    GameObject obj = Instantiate(winElementPrefab, container);
                    obj.transform.Find("SrNo").GetComponent<TMP_Text>().text = count.ToString() ?? "";
                    obj.transform.Find("Number").GetComponent<TMP_Text>().text = item.Key ?? "";
                    obj.transform.Find("WinPoints").GetComponent<TMP_Text>().text = UIUtility.MakeString(item.Value) ?? "";
                    // The total sums the row amounts; for rows worth 50 and 20, winningText shows
                    // the MakeString form of 70.
                    _result += item.Value;
                }
                ticketNoText.text = responseData["data"]["uniqueId"].ToString();
            winningText.text = UIUtility.MakeString(_result);
        }
        private void OnServerResponseFound(ResponseData responseData)
        {
            loadingScreen.SetActive(false);
            string error = "";
            // A transport-level failure shows the error text from ResponseData before any JSON
            // parsing.
            if (!responseData.IsResponseFound(out error))
            {
                ShowErrorScreen(error);
                return;
            }

            JsonData responseObject = CasinoGames.JsonUtility.ParseIntoJsonObject(responseData.response);
            if (!CasinoGames.JsonUtility.IsSuccess(responseObject))
            {
                ShowErrorScreen(CasinoGames.JsonUtility.GetMessage(responseObject));
                return;
            }

            ///Refresh Balance
            PlayerDataManager.FetchUserBalance();

            JsonData betDataArray = CasinoGames.JsonUtility.ParseIntoJsonObject(CasinoGames.JsonUtility.ConvertToValidJson(responseObject["data"]["betData"].ToJson()));

            Dictionary<string, double> winningNumber = GetWinningNumbers(CasinoGames.JsonUtility.ConvertToValidJson(responseObject["data"]["matchResult"].ToJson()));
           
            CommonUtility.DeleteAllChild(container);
            int count = 0;
            double _result = 0;
            foreach (KeyValuePair<string, double> item in winningNumber)
            {
                count++;
                GameObject obj = Instantiate(winElementPrefab, container);
                obj.transform.Find("SrNo").GetComponent<TMP_Text>().text = count.ToString() ?? "";
                obj.transform.Find("Number").GetComponent<TMP_Text>().text = item.Key ?? "";
                obj.transform.Find("WinPoints").GetComponent<TMP_Text>().text = UIUtility.MakeString(item.Value) ?? "";
                _result +=item.Value; 
            }
            ticketNoText.text = responseObject["data"]["uniqueId"].ToString();
            winningText.text = UIUtility.MakeString(_result);
            // Hidden first; it is shown only when the top-level dataClaimed is "Claimed" and the
            // total is 0, "Claimed" with a positive total switches to the error screen, and any
            // other value leaves the success view.
            noWinningsText.SetActive(false);
            if (responseObject["dataClaimed"].ToString()=="Claimed"&& _result ==0)
            {
                noWinningsText.SetActive(_result == 0);
                return;
            }
            else if (responseObject["dataClaimed"].ToString() == "Claimed" && _result>0)
            {
                ShowErrorScreen("Ticket not Valid or already Claimed");
                noWinningsText.SetActive(false);
                return;
            }
        }
        Dictionary<string, double> GetWinningNumbers(string history)
        {
            Dictionary<string, double> winningNumbers = new Dictionary<string, double>();
           
            JsonData jsonData = CasinoGames.JsonUtility.ParseIntoJsonObject(history);


            // winAmtNumArray and winNumArray are read as parallel arrays by index; entries with an
            // amount of zero or less are skipped.
            for (int i = 0; i < jsonData["winAmtNumArray"].Count; i++)
            {
                double winAmt = double.Parse(jsonData["winAmtNumArray"][i].ToString());
                if (winAmt > 0)
                {
                    string num = jsonData["winNumArray"][i].ToString();
                    // Subtracts one, then left-pads to four digits: a server value of 8 gives
                    // "0007", 46 gives "0045", 124 gives "0123", and 5000 stays "4999".
                    num = (int.Parse(num) - 1) +"" ?? "";
                    if (num.Length < 2)
                        num = "000" + num;
                    else if (num.Length < 3)
                        num = "00" + num;
                    else if (num.Length < 4)
                        num = "0" + num;
                    // Dictionary.Add throws ArgumentException if the same padded number appears
                    // twice with a positive amount.
                    winningNumbers.Add(num, winAmt);
                }
            }

            return winningNumbers;
        }
    }
}
