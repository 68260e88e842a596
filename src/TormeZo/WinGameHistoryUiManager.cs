/*
 * Shows a window of past results. resultHistory holds the full list, and ShowHistoryOfContest
 * copies the slice for one column of ten contests into the historyText fields. WinBettingHandller
 * calls it when the selected column changes, and SetResultHistory redraws the current column when
 * a new list arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CasinoGames;
using LitJson;

namespace TormeZo
{
    public class WinGameHistoryUiManager : MonoBehaviour
    {
        public static WinGameHistoryUiManager instance;
        public const int NUMBER_OF_CONTEST_IN_ONE_COLUMN = 10;
        public List<string> resultHistory;
        public TMP_Text[] historyText;



        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            // Fields start blank until a history list arrives.
            for (int i = 0; i < historyText.Length; i++)
            {
                historyText[i].text = "";
            }
        }

        public void SetResultHistory(List<string> m_resultHistory)
        {
            // A null list leaves the previous list and the display unchanged.
            if (m_resultHistory == null) return;
            resultHistory = m_resultHistory;
            ShowHistoryOfContest(WinBettingHandller.instance.GetLastSelectedContestColumn());
        }

        public void ShowHistoryOfContest(int m_contestId)
        {
            // Column 3 with ten fields shows items 30 to 39. If the list holds only 35 items,
            // fields 0 to 4 get items 30 to 34 and fields 5 to 9 are blanked.
            var from = m_contestId * NUMBER_OF_CONTEST_IN_ONE_COLUMN;
            var to = from + historyText.Length;

            // counter indexes the text fields while i walks the list; with a null list no field is
            // touched.
            int counter = 0;
            // If the list is too short to fill every text field, the remaining fields are cleared.
            if (resultHistory != null)
            {
                for (int i = from; i < to && i < resultHistory.Count; i++)
                {
                    if (counter < historyText.Length) historyText[counter].text = resultHistory[i];
                    else Debug.LogError("Error found here");

                    counter++;
                }
                for (; counter < historyText.Length; counter++) historyText[counter].text = "";
            }

        }
    }
}
