/*
 * Shows the draw results for the current room on one chosen date. GetServerDateTime sets the
 * default date, and PickDate lets the player change it through a calendar popup. Submit, or
 * opening the screen, calls FetchHistory, whose callback passes a successful answer to
 * ShowHistory. ShowHistory turns each result's win and double number arrays into texts through
 * JalnotraUtility, and SpawnAndShowHistory writes them zero-padded into a heading row and a result
 * row. The container's first child is kept whenever rows are cleared.
 */
using UnityEngine;
using TMPro;
using System;
using LitJson;
using CalenderPicker;
using CasinoGames;
using System.Collections.Generic;

namespace TormeZo
{
    public class PlayerUiManager :MonoBehaviour
    {
        #region Singleton
        public static PlayerUiManager instance;
        #endregion

        #region Inspector Declaration
        public GameObject calenderPrefab;
        public GameObject resultHeadingPrefab;
        public GameObject resultPrefab;
        public Transform container;
        public TMP_Text dateText;

        public GameObject loadingScreen;
        public GameObject parentScreen;
        #endregion

        #region Member Variables
        /// <summary>
        /// Date sent with each request; it stays default(DateTime) until GetServerDateTime or a
        /// calendar pick sets it.
        /// </summary>
        DateTime selectedDate;
        GameObject calenderObj;
        private DateTime _currentServerDateTime;
        #endregion

        #region Public Methods
        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// The removal loop starts at 1 so the container's first child survives. Destroy takes
        /// effect later, so the indices stay valid during the loop.
        /// </summary>
        public void ToggleScreen(bool isShow)
        {
            parentScreen.SetActive(isShow);
            for (int i = 1; i < container.childCount; i++)
            {
                Destroy(container.GetChild(i).gameObject);
            }
            if (calenderObj != null)
            {
                Destroy(calenderObj);
            }
            if(isShow)
            {
                FetchHistory();
            }
        }

        /// <summary>
        /// Opens the calendar at the device's current date. A confirmed pick only changes
        /// selectedDate and the label, and Submit must be called to fetch for it.
        /// </summary>
        public void PickDate()
        {
            calenderObj = Instantiate(calenderPrefab, parentScreen.transform);
            Calender calender = calenderObj.GetComponent<Calender>();
            if (calender != null)
            {
                calender.ShowDatePicker(DateTime.Now, (m_selectedDate, isSuccess) => {
                    if (isSuccess)
                    {
                        selectedDate = m_selectedDate;
                        dateText.text = selectedDate.ToString("dd-MMM-yyyy");
                    }
                });
            }
        }

        public void Submit()
        {
            FetchHistory();
        }
        #endregion

        #region Private Methods
        private void FetchHistory()
        {
            loadingScreen.SetActive(true);
            // The date goes out in yyyy-MM-dd form and the room id as a string.
            var requestData = new { type = "date", date = selectedDate.ToString("yyyy-MM-dd"), roomId = GameManager.instance.GetCurrentRoomData().roulleteRoomId.ToString() ?? "" };
            string requestJson = CasinoGames.JsonUtility.ParseIntoString(requestData);
            WebServices.instance.SendWebRequest(new RequestParameters(WebRequestKey.ResultHistory,requestJson,WebRequestMethod.Post, responseData=>
            {
                loadingScreen.SetActive(false);
                JsonData jsonData = CasinoGames.JsonUtility.ParseIntoJsonObject(responseData.response);
                if (CasinoGames.JsonUtility.IsSuccess(jsonData))
                {
                    ShowHistory(jsonData);
                }
                else
                {
                    WinGameUiManager.instance.ShowMessage(CasinoGames.JsonUtility.GetMessage(jsonData), ()=>  {} , "Ok");
                }
            }));
        }
        /// <summary>
        /// Called with the server's current time, which becomes the default history date; the label
        /// shows it as dd-MMM-yyyy.
        /// </summary>
        public void GetServerDateTime(DateTime m_currentServerDateTime)
        {
            _currentServerDateTime = m_currentServerDateTime;
            selectedDate = _currentServerDateTime;
            dateText.text = selectedDate.ToString("dd-MMM-yyyy");
        }
        private void ShowHistory(JsonData data)
        {
            for (int i = 1; i < container.childCount; i++)
            {
                Destroy(container.GetChild(i).gameObject);
            }

            // At most 100 results are drawn per answer.
            for (int i = 0; i < data["data"].Count && i < 100; i++)
            {
                JsonData rslt = CasinoGames.JsonUtility.ParseIntoJsonObject(CasinoGames.JsonUtility.ConvertToValidJson(data["data"][i]["matchResult"].ToJson()));
                List<int> winNumbers = CasinoGames.JsonUtility.ParseIntoObject<List<int>>(rslt["winNumArray"].ToJson());
                List<int> doubleNumbers = CasinoGames.JsonUtility.ParseIntoObject<List<int>>(rslt["doubleNumberArray"].ToJson());
                List<List<int>> resultNumbers = new List<List<int>>
                {
                    winNumbers, doubleNumbers 
                };
                // Win numbers come first and double numbers second in the list handed to
                // ParseHistoryTexts.
                List <string> history = JalnotraUtility.ParseHistoryTexts(resultNumbers);
                string dateTime = System.DateTime.Parse(data["data"][i]["slotEndDateTime"].ToString()).ToString("dd-MMM-yy hh:mm tt");
                SpawnAndShowHistory(history, dateTime);
            }
        }

        /// <summary>
        /// The result prefab needs at least as many children as there are texts (up to 100), each
        /// with a TMP_Text on its first child.
        /// </summary>
        private void SpawnAndShowHistory(List<string> history,string dateTime)
        {
            GameObject headingObj = Instantiate(resultHeadingPrefab, container);
            headingObj.transform.Find("Text").GetComponent<TMP_Text>().text = dateTime;
            GameObject resultObj = Instantiate(resultPrefab, container);
            Transform resultParent = resultObj.transform;
            for (int i = 0; i < history.Count && i < 100; i++)
            {
                string text = history[i];
                // Left-pads each text to four characters: "7" becomes "0007", "42" becomes "0042"
                // and "123" becomes "0123". Texts of four or more characters stay unchanged.
                if (text.Length < 2)
                {
                    text = "000" + history[i];
                }
                else if (text.Length < 3)
                {
                    text = "00" + history[i];
                }
                else if (text.Length < 4)
                {
                    text = "0" + history[i];
                }
                resultParent.GetChild(i).GetChild(0).GetComponent<TMP_Text>().text = text;
            }
        }

        public void Close()
        {
            ToggleScreen(false);
        }

        #endregion
    }
}
