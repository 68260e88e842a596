/*
 * Drives a bet grid. It keeps the contests chosen in the contest UI, a BettingFields grid and a
 * BetMultiplierData, recomputes the total stake whenever any of them change, and sends the bet
 * over the socket. Awake builds the grid. Start waits a frame before building the multipliers and
 * hooking the contest callbacks, so the total reads 0 until then. Contest changes store the last
 * contest number and the selection list, refresh the result history when the column moves, and
 * redraw the total. ToggleBetting, driven by WinGameManager, gates Submit, which multiplies the
 * grid total by the advance slot count, checks the wallet, sends, then clears the grid.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using TMPro;
using CasinoGames;

namespace TormeZo
{
    public class WinBettingHandller : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; WinGameManager and WinGameHistoryUiManager reach the handler through it.
        /// If several instances wake, the last one to run Awake is the one kept.
        /// </summary>
        public static WinBettingHandller instance;

        /// <summary>
        /// Inspector-set references: the multiplier panels and their category buttons, the three
        /// field parents handed to BettingFields, the total label and the submit button.
        /// </summary>
        [System.Serializable]
        public class ChildData
        {
            [System.Serializable]
            public class MultiplierUiData
            {
                public Transform highMultiplierParent;
                public Transform lowMultiplierParent;
                public Button highMultiplierButton;
                public Button lowMultiplierButton;
            }

            public MultiplierUiData multiplierUiData;
            public Transform columnFieldParent;
            public Transform rowFieldParent;
            public Transform matrixFieldParent;
            public TMP_Text totalBetText;
            public Button submitButton;
        }

        /// <summary>
        /// Payload entry for one advance draw slot. Both times are stored as 24-hour text, so a
        /// 9:45 PM end time is written with 21:45:00 as its time part.
        /// </summary>
        [System.Serializable]
        public class AdvanceBetData
        {
            public string slotStartDatetime;
            public string slotEndDatetime;

            public AdvanceBetData(DateTime m_slotStartTime, DateTime m_slotEndTime)
            {
                this.slotStartDatetime = m_slotStartTime.ToString("yyyy-MM-dd HH:mm:ss");
                this.slotEndDatetime = m_slotEndTime.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }

        [SerializeField] ChildData _childData;
        [SerializeField] WinGamePosChanger _posChanger;

        /// <summary>
        /// Marks that the bet in flight covers advance slots. Submit sets it, and WinGameManager
        /// reads and resets it when the submit response arrives to decide whether the plain ticket
        /// is printed.
        /// </summary>
        public bool isAdvanceBet;

        BettingFields _bettingFields;
        BetMultiplierData _multiplierData;
        /// <summary>
        /// Replaced by the list the contest UI passes on each change.
        /// </summary>
        List<int> _selectedContests = new List<int>();
        /// <summary>
        /// Contest number from the last change; its tens digit picks the history column.
        /// </summary>
        int _lastSelectedContestNo;
        bool _isSelectingLastContest;
        /// <summary>
        /// Gate for Submit; ToggleBetting mirrors it onto the submit button's interactable state.
        /// </summary>
        bool _isBettingAvailable;

        void Awake()
        {
            instance = this;
            // The grid is built here so GetBettingField works before Start runs. The
            // UpdateTotalBet callback lets each field edit refresh the total label.
            _bettingFields = new BettingFields(_childData.columnFieldParent, _childData.rowFieldParent, _childData.matrixFieldParent, UpdateTotalBet);
        }

        // Waits one frame so the grid and position scripts have stored their layout before the first contest change moves them.
        IEnumerator Start()
        {
            yield return null;
            // The constructor already selects low[0] and fires this callback while _multiplierData
            // is still null, so that first refresh shows 0 through the guard in GetTotalBet.
            _multiplierData = new BetMultiplierData(_childData.multiplierUiData, m_multiplier => UpdateTotalBet(), null);
            // The third callback reuses OnContestChange with both flags false, so it updates the
            // selection and the total without moving the history.
            ContestUiManager.instance.SetContestChangeCallBack(OnContestChange, OnContestHeadingChanged, (m_contestNo, m_selectedContests) => OnContestChange(m_contestNo, m_selectedContests, false, false));
            // Runs after the callbacks are set, so any change raised during initialisation reaches
            // this handler.
            ContestUiManager.instance.InitialiseContestUI();
        }

        void Update()
        {
            // Page keys are forwarded to ContestUiManager with the key that was pressed.
            if (Input.GetKeyDown(KeyCode.PageUp)) ContestUiManager.instance.NavigateToContest(KeyCode.PageUp);
            else if (Input.GetKeyDown(KeyCode.PageDown)) ContestUiManager.instance.NavigateToContest(KeyCode.PageDown);
        }

        void OnContestChange(int m_contestNo, List<int> m_selectedContests, bool m_isSelecting, bool m_isColumnChanged)
        {
            _lastSelectedContestNo = m_contestNo;
            _isSelectingLastContest = m_isSelecting;
            // Stores the caller's list reference rather than a copy, so later changes to that list
            // alter the stake GetTotalBet computes.
            _selectedContests = m_selectedContests;
            // History is redrawn only when the column changes; contest 37 shows column 3, which
            // covers results 30 onward.
            if (m_isColumnChanged) WinGameHistoryUiManager.instance.ShowHistoryOfContest(GetLastSelectedContestColumn());
            UpdateTotalBet();
        }

        void OnContestHeadingChanged(int m_contestColumn, List<int> m_selectedColumns)
        {
            // Both arguments are ignored; a heading change only repositions the layout.
            _posChanger.UpdatePos();
        }

        public int GetLastSelectedContestNo() { return _lastSelectedContestNo; }
        /// <summary>
        /// Integer division by 10, matching NUMBER_OF_CONTEST_IN_ONE_COLUMN in the history screen:
        /// contest 37 gives column 3, and contest 9 gives 0.
        /// </summary>
        public int GetLastSelectedContestColumn() { return _lastSelectedContestNo / 10; }
        public bool IsSelectingLastContestNumber() { return _isSelectingLastContest; }
        public BettingFields GetBettingField() { return _bettingFields; }

        // Every selected contest takes the whole grid, each at the points of its row.
        public double GetTotalBet()
        {
            // Null until Start's deferred frame has passed, so the total reads 0 before the
            // multipliers exist.
            if (_multiplierData == null) return 0;
            // Builds a fresh AllContestBetDetails from the current selection and grid on every
            // call, using the per-row multiplier array.
            return new AllContestBetDetails(_selectedContests, _bettingFields).GetTotalBet(_multiplierData.MULTIPLIER);
        }

        void UpdateTotalBet()
        {
            // Called by grid edits, multiplier picks and contest changes, so the label follows
            // each of them.
            _childData.totalBetText.text = UIUtility.MakeString(GetTotalBet());
        }

        /// <summary>
        /// WinGameManager turns this on in the betting state when no bet has been submitted. It
        /// turns it off otherwise, and also when the countdown reaches the lock time.
        /// </summary>
        public void ToggleBetting(bool isOn)
        {
            _isBettingAvailable = isOn;
            _childData.submitButton.interactable = isOn;
        }

        /// <summary>
        /// A null slot list means a factor of 1 in Submit and leaves isAdvanceBet false.
        /// </summary>
        public void SubmitBet()
        {
            Submit(null);
        }

        /// <summary>
        /// The grid bet is charged once per slot; an empty list makes the total 0, so nothing is
        /// sent.
        /// </summary>
        public void SubmitAdvanceBet(List<AdvanceBetData> m_advanceBetSlots)
        {
            Submit(m_advanceBetSlots);
        }

        void Submit(List<AdvanceBetData> m_advanceBetSlots)
        {
            var allContestBetDetails = new AllContestBetDetails(_selectedContests, _bettingFields);
            // Example: a grid total of 20 over 3 advance slots gives 60, and that figure is
            // checked against the wallet.
            double totalBet = allContestBetDetails.GetTotalBet(_multiplierData.MULTIPLIER) * (m_advanceBetSlots == null ? 1 : m_advanceBetSlots.Count);
            // Returns without a message when betting is off or the stake is 0, which includes an
            // empty slot list.
            if (!_isBettingAvailable || totalBet <= 0) return;
            // WinGameManager overwrites this wallet value from each successful submit response.
            if (totalBet > PlayerDataManager.GetPlayerGameDetails().totalWallet)
            {
                WinGameUiManager.instance.ShowMessage("Insufficient Balance!");
                return;
            }
            // Set before sending so the response handler knows whether to print the plain ticket
            // or only the slot tickets.
            isAdvanceBet = m_advanceBetSlots != null;
            // The payload carries the room id, the grid converted with the per-row multipliers,
            // the slot list (null for a plain bet) and the multiplier code.
            BetSubmitData betSubmitData = new BetSubmitData(GameManager.instance.GetCurrentRoomData().roulleteRoomId,
                allContestBetDetails.ParseIntoServerReadableForm(_multiplierData.MULTIPLIER), m_advanceBetSlots, _multiplierData.GetMultiplierValueForBetSubmission());
            SocketController.instance.SendToSocketServer(WebConstants.SocketEmits.SubmitBet, CasinoGames.JsonUtility.ParseIntoString(betSubmitData));
            // The grid is cleared straight after sending, before any response arrives.
            _bettingFields.ClearBets();
        }
    }

    /// <summary>
    /// Two panels of multiplier entries. A low pick applies one value to every row, while the high
    /// category applies its own value per row. MULTIPLIER is what the bet totals and the server
    /// payload read.
    /// </summary>
    [System.Serializable]
    public class BetMultiplierData
    {
        public GameObject highMultiplierParent;
        public GameObject lowMultiplierParent;

        public List<Multiplier> low;
        public List<Multiplier> high;

        /// <summary>
        /// A low pick sends its number as text, for example "25"; a high pick, or no pick, sends
        /// "H".
        /// </summary>
        public string GetMultiplierValueForBetSubmission()
        {
            if (_selectedMultiplier != null && _selectedMultiplier.isLow) return $"{_selectedMultiplier.multiplier}";
            else return "H";
        }

        /// <summary>
        /// Per-row multiplier indexed like the entries. A low pick of 5 fills all ten slots with 5,
        /// while a high pick copies high[j].multiplier into slot j.
        /// </summary>
        public int[] MULTIPLIER = new int[10];
        private readonly int[] HIGH_MULTIPLIER = { 2, 2, 4, 6, 10, 10, 20, 40, 50, 50 };
        private readonly int[] LOW_MULTIPLIER = { 2, 3, 5, 25, 50, 60, 70, 80, 90, 100 };
        /// <summary>
        /// Not null once the constructor ends, because the constructor finishes by selecting
        /// low[0].
        /// </summary>
        private Multiplier _selectedMultiplier;

        public BetMultiplierData(WinBettingHandller.ChildData.MultiplierUiData m_uiData, Action<Multiplier> m_callBack, Action m_OnMultiplierCategoryChanged)
        {
            highMultiplierParent = m_uiData.highMultiplierParent.gameObject;
            lowMultiplierParent = m_uiData.lowMultiplierParent.gameObject;

            low = new List<Multiplier>();
            high = new List<Multiplier>();

            // The low parent's child count drives both panels and both value arrays. The high
            // parent therefore needs at least as many children, and neither count may exceed ten,
            // or GetChild or the array index throws.
            for (int i = 0; i < m_uiData.lowMultiplierParent.childCount; i++)
            {
                // Entry i of each panel takes value i of its category's array.
                high.Add(new Multiplier(m_uiData.highMultiplierParent.GetChild(i), false, HIGH_MULTIPLIER[i], (Multiplier m_multiplier) =>
                  {
                      _selectedMultiplier = m_multiplier;
                      if (m_multiplier.isLow)
                      {
                          for (int j = 0; j < low.Count; j++)
                          {
                              low[j].ToggleActiveEffect(false);
                              low[j].SetLabel($"Pts {m_multiplier.multiplier.ToString()}");
                              MULTIPLIER[j] = m_multiplier.multiplier;
                          }
                      }

                      else
                      {
                          for (int j = 0; j < high.Count; j++)
                          {
                              high[j].ToggleActiveEffect(false);
                              MULTIPLIER[j] = high[j].multiplier;
                          }
                      }
                      m_multiplier.ToggleActiveEffect(true);
                      m_callBack?.Invoke(m_multiplier);
                  }));
                // Low entries get a click listener, so their clicks arrive here. isLow is true for
                // every entry built in this call, so the low branch runs.
                low.Add(new Multiplier(m_uiData.lowMultiplierParent.GetChild(i), true, LOW_MULTIPLIER[i], (Multiplier m_multiplier) =>
                 {
                     _selectedMultiplier = m_multiplier;
                     if (m_multiplier.isLow)
                     {
                         for (int j = 0; j < low.Count; j++)
                         {
                             low[j].ToggleActiveEffect(false);
                             // Every low entry is relabelled with the chosen value, for example
                             // "Pts 25", because that one value applies to every row.
                             low[j].SetLabel($"Pts {m_multiplier.multiplier.ToString()}");
                             MULTIPLIER[j] = m_multiplier.multiplier;
                         }
                     }

                     else
                     {
                         for (int j = 0; j < high.Count; j++)
                         {
                             high[j].ToggleActiveEffect(false);
                             MULTIPLIER[j] = high[j].multiplier;
                         }
                     }
                     // Effects across the panel were cleared first, so only the clicked entry
                     // stays highlighted.
                     m_multiplier.ToggleActiveEffect(true);
                     m_callBack?.Invoke(m_multiplier);
                 }));
            }

            // Listeners are removed before adding, so building the data again does not stack
            // handlers on the same buttons.
            m_uiData.highMultiplierButton.onClick.RemoveAllListeners();
            m_uiData.highMultiplierButton.onClick.AddListener(() =>
            {
                CommonUtility.SetActiveStatus(highMultiplierParent, true);
                CommonUtility.SetActiveStatus(lowMultiplierParent, false);
                m_OnMultiplierCategoryChanged?.Invoke();
                // Switching to high always starts at high[0]; MULTIPLIER then takes the high
                // values row by row.
                OnMultiplierSelected(high[0]);
            });

            m_uiData.lowMultiplierButton.onClick.RemoveAllListeners();
            m_uiData.lowMultiplierButton.onClick.AddListener(() =>
            {
                CommonUtility.SetActiveStatus(highMultiplierParent, false);
                CommonUtility.SetActiveStatus(lowMultiplierParent, true);
                m_OnMultiplierCategoryChanged?.Invoke();
                // Switching back to low resets the choice to low[0] rather than to the previous
                // low pick.
                OnMultiplierSelected(low[0]);
            });

            // The low panel is shown first, matching the low[0] selection below.
            CommonUtility.SetActiveStatus(highMultiplierParent, false);
            CommonUtility.SetActiveStatus(lowMultiplierParent, true);

            // A local function can be called before its declaration; this first selection fires
            // m_callBack during construction.
            OnMultiplierSelected(low[0]);
            // Same steps as the click handlers: store the pick, reset the highlights and
            // MULTIPLIER for its category, highlight the pick, then notify.
            void OnMultiplierSelected(Multiplier m_multiplier)
            {
                _selectedMultiplier = m_multiplier;
                if (m_multiplier.isLow)
                {
                    for (int i = 0; i < low.Count; i++)
                    {
                        low[i].ToggleActiveEffect(false);
                        low[i].SetLabel($"Pts {m_multiplier.multiplier.ToString()}");
                        MULTIPLIER[i] = m_multiplier.multiplier;
                    }
                }

                else
                {
                    for (int i = 0; i < high.Count; i++)
                    {
                        high[i].ToggleActiveEffect(false);
                        MULTIPLIER[i] = high[i].multiplier;
                    }
                }
                m_multiplier.ToggleActiveEffect(true);
                m_callBack?.Invoke(m_multiplier);
            }
        }
    }

    /// <summary>
    /// Wraps one panel child. Its label, highlight and button are looked up by the child paths
    /// "Text", "Button/ActiveEffect" and "Button".
    /// </summary>
    [System.Serializable]
    public class Multiplier
    {
        public TMP_Text label;
        public int multiplier;
        public GameObject activeEffect;
        public bool isLow;

        public void ToggleActiveEffect(bool isShow)
        {
            activeEffect.SetActive(isShow);
        }

        public bool IsActive()
        {
            // Uses activeInHierarchy, so an entry in a hidden panel reports inactive even when its
            // effect is switched on.
            return activeEffect.activeInHierarchy;
        }

        public void SetLabel(string str)
        {
            label.text = str;
        }

        public Multiplier(Transform parentObj, bool m_isLow, int m_multiplier, Action<Multiplier> m_callBack)
        {
            multiplier = m_multiplier;
            isLow = m_isLow;

            CommonUtility.TryGetComponentInChild<TMP_Text>(parentObj, "Text", out label);
            CommonUtility.TryGetGameObjectInChild(parentObj, "Button/ActiveEffect", out activeEffect);
            CommonUtility.TryGetComponentInChild<Button>(parentObj, "Button", out Button multiplierButton);
            // Without a Button child the entry has no click handling.
            if (multiplierButton != null)
            {
                multiplierButton.onClick.RemoveAllListeners();
                // Only low entries get a click listener; high entries are selected only through
                // the category button.
                if (m_isLow)
                {
                    multiplierButton.onClick.AddListener(() =>
                   {
                       m_callBack?.Invoke(this);
                   });
                }
            }

            // Entries start unhighlighted; a selection turns one of them on.
            ToggleActiveEffect(false);
        }
    }
}
