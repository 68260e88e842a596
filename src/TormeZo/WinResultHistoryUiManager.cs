/*
 * Result history screen for one draw. A dropdown lists 49 draw times built from the advance draw
 * config, and the date follows the server time until one is picked in a calendar. Opening the
 * screen selects the latest finished draw and fetches right away; "submit" fetches again. Each
 * fetch sends the slot's end time as a ResultHistory request and writes up to 100 number texts
 * from the reply.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CasinoGames;
using CalenderPicker;
using TMPro;
using System;
using JsonUtility = CasinoGames.JsonUtility;

namespace TormeZo
{
    public class WinResultHistoryUiManager : MonoBehaviour
    {
        public static WinResultHistoryUiManager instance;
        public GameObject calenderPrefab;
        public TMP_Text dateText;
        public TMP_Dropdown drawTimeDropDown;
        public GameObject loadingScreen;
        DateTime selectedDate;
        public GameObject parentScreen;
        GameObject calenderObj;
        /// <summary>
        /// Dropdown options are built only once; later openings only reselect the value.
        /// </summary>
        bool _isInitialized = false;
        /// <summary>
        /// Set by a calendar pick and cleared on every ToggleScreen, so the date follows the server
        /// again after reopening.
        /// </summary>
        bool _isDatePicked = false;

        public Transform numberParent;

        AdvanceDrawConfigTime _advanceDrawConfig;

        /// <summary>
        /// Updated by WinGameManager on each table message; it is the default for the calendar and
        /// for the draw choice.
        /// </summary>
        DateTime _currentServerDateTime;

        private void Awake()
        {
            instance = this;
            Debug.LogError(selectedDate);
            _advanceDrawConfig = GameManager.instance.GetAdvanceDrawConfig();
        }
        /// <summary>
        /// Any open calendar is destroyed whether the screen opens or closes.
        /// </summary>
        public void ToggleScreen(bool isShow)
        {
            parentScreen.SetActive(isShow);
            _isDatePicked = false;
            if (calenderObj != null) Destroy(calenderObj);
            if (isShow)
            {
                Init();
                FetchHistory();
            }
        }

        void Init()
        {
            if (!_isInitialized)
            {
                var slotTime = _advanceDrawConfig.slotStartTime.AddSeconds(0);
                List<string> temp = new List<string>();
                // With the same 09:45 start and 15-minute step as in the comment below, the
                // options run from 10:00 AM to 10:00 PM.
                for (int i = 0; i < 49; i++)
                {
                    slotTime = slotTime.AddMinutes(_advanceDrawConfig.TIME_DIFFERENCE);
                    temp.Add(slotTime.ToString("hh:mm tt"));
                }
                drawTimeDropDown.options.Clear();
                drawTimeDropDown.AddOptions(temp);
                _isInitialized = true;
            }

            // Selects the last draw already over: entry i ends TIME_DIFFERENCE × (i + 1) minutes after
            // the day's start time. For example, with a 09:45 start and 15 minutes, 21:50 gives 47 (21:45).
            var minutesFromStart = (_currentServerDateTime - (_currentServerDateTime.Date + _advanceDrawConfig.slotStartTime.TimeOfDay)).TotalMinutes;
            // Times before the first draw clamp to entry 0 and times after the last to 48. With 14
            // minutes past start, the cast gives 0, minus 1 is −1, and the clamp yields 0.
            drawTimeDropDown.value = Mathf.Clamp((int)(minutesFromStart / _advanceDrawConfig.TIME_DIFFERENCE) - 1, 0, 48);
        }

        /// <summary>
        /// Each server tick resets the chosen date to the server date, unless a date has been
        /// picked in the calendar since the screen was last toggled.
        /// </summary>
        public void GetServerDateTime(DateTime m_currentServerDateTime)
        {
            _currentServerDateTime = m_currentServerDateTime;
            if (_isDatePicked) return;
            // The label follows the server date on each tick until a date is picked.
            selectedDate = _currentServerDateTime;
            dateText.text = selectedDate.ToString("dd-MMM-yyyy");
        }


        void FetchHistory()
        {
            loadingScreen.SetActive(true);
            Debug.LogError(selectedDate);
            // Taking .Date first discards the time added by the previous fetch, so repeated
            // fetches do not drift.
            selectedDate = selectedDate.Date + _advanceDrawConfig.slotStartTime.TimeOfDay;
            // Entry 47 with a 15-minute step adds 720 minutes, so a 09:45 start becomes 21:45.
            selectedDate = selectedDate.AddMinutes(_advanceDrawConfig.TIME_DIFFERENCE * (drawTimeDropDown.value + 1));
            Debug.LogError(_advanceDrawConfig.TIME_DIFFERENCE * (drawTimeDropDown.value + 1));
            // Sent as 24-hour time with the seconds forced to 00.
            var requestData = JsonUtility.ParseIntoString(new
                ResultHistoryData_Req("datetime", selectedDate.ToString("yyyy-MM-dd HH:mm:00"), GameManager.instance.GetCurrentRoomData().roulleteRoomId.ToString()));

            WebServices.instance.SendWebRequest(new RequestParameters(WebRequestKey.ResultHistory, requestData, WebRequestMethod.Post, (ResponseData responseData) =>
            {
                // The loading screen closes on every reply; a failure shows the server's message.
                loadingScreen.SetActive(false);
                var jsonData = JsonUtility.ParseIntoJsonObject(responseData.response);
                if (JsonUtility.IsSuccess(jsonData))
                {
                    ShowHistory(jsonData);
                }
                else
                {
                    WinGameUiManager.instance.ShowMessage(JsonUtility.GetMessage(jsonData), () => { }, "Ok");
                }
            }));
        }

        void ShowHistory(LitJson.JsonData data)
        {
            // Only the first record's matchResult is read, after being converted into valid JSON.
            var _matchArray = JsonUtility.ParseIntoJsonObject(JsonUtility.ConvertToValidJson(data["data"][0]["matchResult"].ToJson()));
            var list = new List<List<int>>();
            list.Add(JsonUtility.ParseIntoObject<List<int>>(_matchArray["winNumArray"].ToJson()));
            list.Add(JsonUtility.ParseIntoObject<List<int>>(_matchArray["doubleNumberArray"].ToJson()));

            var listTemp = JalnotraUtility.ParseHistoryTexts(list);

            // At most 100 cells are written, each through the first child of a numberParent child.
            // Cells beyond the list length keep their old text.
            for (int i = 0; i < listTemp.Count && i < 100; i++)
            {
                numberParent.GetChild(i).GetChild(0).GetComponent<TMP_Text>().text = listTemp[i];
            }
        }
        public void HandleClickEvent(string eventName)
        {
            switch (eventName)
            {
                // Hides the screen directly, so the picked-date flag and any calendar stay until
                // the next ToggleScreen.
                case "back":
                    parentScreen.SetActive(false);
                    break;
                case "pickDate":
                    calenderObj = Instantiate(calenderPrefab, parentScreen.transform);
                    var calenderScript = calenderObj.GetComponent<Calender>();
                    if (calenderScript != null)
                    {
                        // The calendar opens at the server time. A successful pick sets the date
                        // and stops server ticks overwriting it; no fetch runs until "submit".
                        calenderScript.ShowDatePicker(_currentServerDateTime, (DateTime m_selectedDate, bool isSuccess) =>
                        {
                            if (isSuccess)
                            {
                                selectedDate = m_selectedDate;
                                _isDatePicked = true;
                                dateText.text = selectedDate.ToString("dd-MMM-yyyy");
                            }
                        });
                    }
                    break;
                case "submit":
                    FetchHistory();
                    break;
            }
        }
    }
}
