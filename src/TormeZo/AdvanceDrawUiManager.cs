/*
 * Builds the list of advance draws from two inputs: the server time that GetServerDateTime stores,
 * which must be set before the screen is shown, and the slot configuration from GameManager. Every
 * call to ToggleScreen, whether it opens or closes the screen, first empties the rows and _slots.
 * On submit, each ticked row becomes a start and end pair for WinBettingHandller.SubmitAdvanceBet,
 * and the screen closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CasinoGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TormeZo
{
    // Lists today's draws after the running one, each with a toggle; the ticked ones are bet on
    // with the grid as it stands.
    public class AdvanceDrawUiManager : MonoBehaviour
    {
        public static AdvanceDrawUiManager instance;

        public GameObject parentScreen;
        public Transform container;
        public GameObject slotPrefab;

        DateTime _currentServerDateTime;
        AdvanceDrawConfigTime _advanceDrawConfig;
        /// <summary>
        /// Each row's toggle paired with the end time of its draw; this list is cleared together
        /// with the rows.
        /// </summary>
        List<(Toggle toggle, DateTime slotEndTime)> _slots = new List<(Toggle toggle, DateTime slotEndTime)>();

        private void Awake()
        {
            instance = this;
            // The screen starts hidden until ToggleScreen(true) is called.
            parentScreen.SetActive(false);
        }

        public void GetServerDateTime(DateTime m_currentServerDateTime)
        {
            _currentServerDateTime = m_currentServerDateTime;
        }

        public void ToggleScreen(bool isShow)
        {
            parentScreen.SetActive(isShow);
            CommonUtility.DeleteAllChild(container);
            _slots.Clear();
            if (!isShow) return;

            // Slots end every TIME_DIFFERENCE minutes after the configured start, 49 a day, as in
            // the result screen; the running draw is the one ending within the next slot length.
            _advanceDrawConfig = GameManager.instance.GetAdvanceDrawConfig();
            // Example: start 09:00, TIME_DIFFERENCE 15 and server time 10:05. The first end is
            // 09:15, and ends up to 10:20 are skipped, 10:20 included, so the first row shown is
            // 10:35. The 49th end is 21:15.
            DateTime slotEndTime = _currentServerDateTime.Date + _advanceDrawConfig.slotStartTime.TimeOfDay;
            for (int i = 0; i < 49; i++)
            {
                slotEndTime = slotEndTime.AddMinutes(_advanceDrawConfig.TIME_DIFFERENCE);
                if (slotEndTime <= _currentServerDateTime.AddMinutes(_advanceDrawConfig.TIME_DIFFERENCE)) continue;
                GameObject slotObj = Instantiate(slotPrefab, container);
                // A 12-hour clock with AM or PM, such as 02:30 PM.
                slotObj.transform.Find("Text").GetComponent<TMP_Text>().text = slotEndTime.ToString("hh:mm tt");
                Toggle toggle = slotObj.GetComponentInChildren<Toggle>();
                _slots.Add((toggle, slotEndTime));
            }
        }

        public void HandleClickEvent(string eventName)
        {
            switch (eventName)
            {
                case "back":
                    ToggleScreen(false);
                    break;
                case "submit":
                    // Only ticked rows are sent; each draw starts one slot length before its end,
                    // so the 10:35 row gives 10:20 to 10:35.
                    List<WinBettingHandller.AdvanceBetData> advanceBetSlots = _slots.Where(x => x.toggle.isOn)
                        .Select(x => new WinBettingHandller.AdvanceBetData(x.slotEndTime.AddMinutes(-_advanceDrawConfig.TIME_DIFFERENCE), x.slotEndTime)).ToList();
                    // With nothing ticked, a message is shown and the screen stays open.
                    if (advanceBetSlots.Count <= 0)
                    {
                        WinGameUiManager.instance.ShowMessage("Please select draw time");
                        return;
                    }
                    WinBettingHandller.instance.SubmitAdvanceBet(advanceBetSlots);
                    ToggleScreen(false);
                    break;
            }
        }
    }
}
