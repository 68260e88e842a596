/*
 * Builds a grid of contest buttons from the scene hierarchy and keeps the selection state in the
 * active flags of their objects. Each child of allContestParent becomes one column. The heading
 * child with the same index becomes that column's heading, and each child of the column becomes
 * one entry numbered column * 10 + row. Clicks on entries, headings and the select-all button all
 * route back into ContestUiManager. It toggles check marks and selection backgrounds, shows one
 * column at a time, and reports contest numbers through the three callbacks given to
 * SetContestChangeCallBack. InitialiseContestUI must run first, because it builds columnsList,
 * which every other member indexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace TormeZo
{
    public class ContestUiManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake. If several managers exist, the last one to wake is kept.
        /// </summary>
        public static ContestUiManager instance;

        /// <summary>
        /// Scene references set in the inspector. Children are matched by index: heading child i
        /// pairs with column child i.
        /// </summary>
        [System.Serializable]
        public class ContestUiData
        {
            public Transform contestHeadingButtonParent;
            public Transform allContestParent;
            public Transform selectAllHeadingContestButtonParent;

            /// <summary>
            /// Scans from the first child and returns the first one active in hierarchy. Because
            /// ActivateColumnIndex shows one column at a time, that is the visible column. Returns
            /// -1 when none is active, and callers index columnsList with the result directly.
            /// </summary>
            public int GetActiveContestParentChildIndex()
            {
                for (int i = 0; i < allContestParent.childCount; i++)
                {
                    if (allContestParent.GetChild(i).gameObject.activeInHierarchy)
                    {
                        return i;
                    }
                }
                Debug.LogError("childIndex not found");
                return -1;
            }
        }

        /// <summary>
        /// Owns the columns, the extra heading button that stands for every column, and the
        /// select-all button. It also tracks the row used for keyboard navigation.
        /// </summary>
        [System.Serializable]
        public class ContestHolder
        {
            public List<ContestColumn> columnsList;
            public ContestHeadingButton allContestHeadingButton;
            public Button selectAllContestButton;

            GameObject selectAllCheckMark;

            /// <summary>
            /// A row index within a column, not a full contest number. The manager passes contest
            /// number % 10 into it, so 37 is stored as 7.
            /// </summary>
            int lastSelectedContest = 0;

            public void OnContestChange(int m_index)
            {
                lastSelectedContest = m_index;
            }

            /// <summary>
            /// PageUp and PageDown step the row within 0..9. Any other key leaves the row as it is
            /// but still re-clicks it. The visible column is found as the first whose row-0
            /// selection button is active in hierarchy. Invoking that row's selection button runs
            /// OnClickOnContest with isSelected true. For example, a row of 3 plus PageDown becomes
            /// 4 and clicks contestList[4] of the visible column.
            /// </summary>
            public void NavigateToContest(KeyCode m_KeyCode)
            {
                if (m_KeyCode == KeyCode.PageUp)
                {
                    if(lastSelectedContest > 0)
                    {
                        lastSelectedContest = lastSelectedContest - 1;
                    }
                }
                else if (m_KeyCode == KeyCode.PageDown)
                {
                    if(lastSelectedContest < 9)
                    {
                        lastSelectedContest = lastSelectedContest + 1;
                    }
                }

                // The range check matches the 0..9 clamp above, independent of how many entries a
                // column holds.
                if(lastSelectedContest >= 0 && lastSelectedContest < 10)
                {
                    for (int i = 0; i < columnsList.Count; i++)
                    {
                        if (columnsList[i].contestList[0].selectionButton.gameObject.activeInHierarchy)
                        {
                            columnsList[i].contestList[lastSelectedContest].selectionButton.onClick.Invoke();
                            return;
                        }
                    }
                }
            }

            /// <summary>
            /// Clears every entry and heading, then shows column 0 and highlights its row 0 and its
            /// heading background. It then creates the all-columns heading with number -1 and marks
            /// it isAllButton, so the shared heading handler takes its separate branch. Listeners
            /// are removed before adding, so calling Init again does not stack handlers. The
            /// select-all check mark is looked up here, so the two methods below need Init to have
            /// run.
            /// </summary>
            public void Init(Transform m_selectAllButtonParent, Action<ContestHeadingButton> m_selectAllContestHeadingButton, Action m_selectAllCallBack)
            {
                ResetAll();
                ResetHeading();

                columnsList[0].ToggleColumnUI(true);
                columnsList[0].contestList[0].ToggleSelectionBg(true);
                columnsList[0].headingContestButton.ToggleSelectionBg(true);

                allContestHeadingButton = new ContestHeadingButton(m_selectAllButtonParent, -1, m_selectAllContestHeadingButton);
                allContestHeadingButton.isAllButton = true;
                UpdateAllContestHeadingButton();

                CommonUtility.TryGetGameObjectInChild(selectAllContestButton.transform, "CheckMark", out selectAllCheckMark);
                CommonUtility.SetActiveStatus(selectAllCheckMark, false);
                selectAllContestButton.onClick.RemoveAllListeners();
                selectAllContestButton.onClick.AddListener(() => { m_selectAllCallBack?.Invoke(); });
            }

            public void ToggleSelectAllCheckMark(bool isShow)
            {
                selectAllCheckMark.SetActive(isShow);
            }

            /// <summary>
            /// Uses activeInHierarchy, so this reads false while any parent of the mark is hidden,
            /// even if the mark's own flag is set.
            /// </summary>
            public bool IsSelectAllCheckMarkActive()
            {
                return selectAllCheckMark.activeInHierarchy;
            }

            public void ResetHeading()
            {
                for (int i = 0; i < columnsList.Count; i++)
                {
                    columnsList[i].headingContestButton.ToggleSelectionBg(false);
                    columnsList[i].headingContestButton.ToggleCheckMark(false);
                }
            }

            /// <summary>
            /// Checks every heading, clears every heading background, and highlights row 0 in every
            /// column.
            /// </summary>
            public void SelectAllHeadings()
            {
                for (int i = 0; i < columnsList.Count; i++)
                {
                    columnsList[i].headingContestButton.ToggleSelectionBg(false);
                    columnsList[i].headingContestButton.ToggleCheckMark(true);

                    columnsList[i].contestList[0].ToggleSelectionBg(true);
                }
            }

            /// <summary>
            /// Unchecks every heading and clears its background, leaving entries untouched. Callers
            /// check the headings they want afterwards.
            /// </summary>
            public void ClearAllHeadingSelection()
            {
                for (int i = 0; i < columnsList.Count; i++)
                {
                    columnsList[i].headingContestButton.ToggleSelectionBg(false);
                    columnsList[i].headingContestButton.ToggleCheckMark(false);
                }
            }

            public void ResetAll()
            {
                for (int i = 0; i < columnsList.Count; i++)
                {
                    columnsList[i].ResetAll();
                }
            }

            /// <summary>
            /// Returns true at the first column holding any entry whose background flag is set,
            /// hidden columns included.
            /// </summary>
            public bool IsAnyBgSelectionActive()
            {
                for (int i = 0; i < columnsList.Count; i++)
                {
                    if (columnsList[i].IsBgSelectionActivated())
                    {
                        Debug.Log("index " + i + " ==> " + columnsList[i].IsBgSelectionActivated());
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Returns the count of the highest-index column with a non-zero count, not a sum. If
            /// column 2 has 3 marks and column 5 has 1, the result is 1. The per-column count uses
            /// activeInHierarchy, so marks under a hidden parent count as zero.
            /// </summary>
            public int TotalCheckSelection()
            {
                int count = 0;
                for (int i = 0; i < columnsList.Count; i++)
                {
                    if (columnsList[i].TotalCheckSelectionActivated() > 0)
                    {
                        Debug.Log("index " + i + " ==> " + columnsList[i].TotalCheckSelectionActivated());
                        count = columnsList[i].TotalCheckSelectionActivated();
                    }
                }
                return count;
            }

            /// <summary>
            /// Clears selection backgrounds in all columns and leaves check marks as they are.
            /// </summary>
            public void ClearAllContestSelection()
            {
                for (int i = 0; i < columnsList.Count; i++)
                {
                    columnsList[i].ClearAllSelection();
                }
            }

            /// <summary>
            /// Hides every column before showing one, which keeps the single-visible-column rule
            /// that GetActiveContestParentChildIndex depends on.
            /// </summary>
            public void ActivateColumnIndex(int m_columnIndex)
            {
                DisableAllColumns();
                columnsList[m_columnIndex].ToggleColumnUI(true);
            }

            public void DisableAllColumns()
            {
                for (int i = 0; i < columnsList.Count; i++)
                {
                    columnsList[i].ToggleColumnUI(false);
                }
            }

            /// <summary>
            /// The all-columns mark is set only when every column heading is checked. With an empty
            /// list the loop never runs, so it is set.
            /// </summary>
            public void UpdateAllContestHeadingButton()
            {
                bool isAllClicked = true;
                for (int i = 0; i < columnsList.Count; i++)
                {
                    if (!columnsList[i].headingContestButton.IsCheckMarkActive())
                    {
                        isAllClicked = false;
                        break;
                    }
                }
                allContestHeadingButton.ToggleCheckMark(isAllClicked);
            }
        }

        /// <summary>
        /// Its columnsList is replaced wholesale in InitialiseContestUI, so inspector entries for
        /// columns do not survive initialisation.
        /// </summary>
        [SerializeField]
        private ContestUiData _contestUiData;
        [SerializeField]
        private ContestHolder _contestHolder;

        /// <summary>
        /// Receives the contest number, the selected contest numbers, whether the click was a plain
        /// selection, and whether the column choice changed.
        /// </summary>
        Action<int, List<int>, bool, bool> _onContestChangeCallBack;
        /// <summary>
        /// Receives the heading number just changed and the numbers of all checked headings.
        /// </summary>
        Action<int, List<int>> _contestHeadingCheckMarkChangeCallBack;
        /// <summary>
        /// Receives a contest number and the selected list after the select-all button is clicked.
        /// </summary>
        Action<int, List<int>> _onAllContestSelectedCallBack;

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Builds one column per child of allContestParent and hides each one, so the heading
        /// parent needs at least as many children. After Init it clears all entries, removing the
        /// row-0 highlight Init set. It then simulates a click on column 1's heading, so at least
        /// two columns are required. That heading starts unchecked, so the click checks it, shows
        /// column 1 and reports heading 1 and contest 10 with isSelecting false.
        /// </summary>
        public void InitialiseContestUI()
        {
            _contestHolder.columnsList = new List<ContestColumn>();
            for (int i = 0; i < _contestUiData.allContestParent.childCount; i++)
            {
                _contestHolder.columnsList.Add(new ContestColumn(i,
                    _contestUiData.contestHeadingButtonParent.GetChild(i),
                    _contestUiData.allContestParent.GetChild(i),
                    OnClickOnContestHeadingButton,
                    OnClickOnContest
                    ));

                _contestHolder.columnsList[i].ToggleColumnUI(false);
            }
            _contestHolder.Init(_contestUiData.selectAllHeadingContestButtonParent, OnClickOnContestHeadingButton, OnClickOnSelectAllButton);
            _contestHolder.ResetAll();

            Debug.Log("Contest List ==> " + _contestHolder.columnsList[1].contestList.Count);
            seldcted_contestData = _contestHolder.columnsList[1].contestList[0];
            Debug.Log("Selected Default Contest " + (seldcted_contestData == null));
            OnClickOnContestHeadingButton(_contestHolder.columnsList[1].headingContestButton);
        }

        public void NavigateToContest(KeyCode m_keyCode)
        {
            _contestHolder.NavigateToContest(m_keyCode);
        }

        /// <summary>
        /// Any of the three callbacks may be null; every invocation uses a null-conditional call.
        /// </summary>
        public void SetContestChangeCallBack
            (Action<int, List<int>, bool, bool> m_callBack,
            Action<int, List<int>> contestHeadingCheckMarkChangedCallBack,
            Action<int, List<int>> allContestSelectionCallBack)
        {
            _onContestChangeCallBack = m_callBack;
            _contestHeadingCheckMarkChangeCallBack = contestHeadingCheckMarkChangedCallBack;
            _onAllContestSelectedCallBack = allContestSelectionCallBack;
        }

        /// <summary>
        /// Returns the heading numbers in ascending column order. It reads the checked state from
        /// the mark's own active flag, so headings count whether or not they are visible.
        /// </summary>
        public List<int> GetListOfSelectedContestColumns()
        {
            List<int> resultList = new List<int>();
            for (int i = 0; i < _contestHolder.columnsList.Count; i++)
            {
                if (_contestHolder.columnsList[i].headingContestButton.IsCheckMarkActive())
                {
                    resultList.Add(_contestHolder.columnsList[i].headingContestButton.GetContestNumber());
                }
            }
            return resultList;
        }

        public void OnContestHeadingCheckMarkChanged(int lastSelectedContestHeading)
        {
            _contestHeadingCheckMarkChangeCallBack?.Invoke(lastSelectedContestHeading, GetListOfSelectedContestColumns());
        }

        /// <summary>
        /// The float remainder reduces the full number to its row, so 37 becomes 7. Any contest
        /// change clears the select-all mark. The select-all handler reports through its own
        /// callback instead of this method, so its mark survives.
        /// </summary>
        public void OnContestChange(int m_contestNumber, bool m_isSelecting, bool isContestColumnValueChanged = false)
        {
            int tempContestNumber = (int)(m_contestNumber % 10f);
            _contestHolder.OnContestChange(tempContestNumber);
            _contestHolder.ToggleSelectAllCheckMark(false);
            _onContestChangeCallBack?.Invoke(m_contestNumber, GetListOfSelectedContest(), m_isSelecting, isContestColumnValueChanged);
        }

        /// <summary>
        /// First pass: collects the rows of the visible column whose check mark or background flag
        /// is set. Second pass: for every checked heading, emits that column's contest number at
        /// each of those rows. If rows 0 and 3 are marked and headings 1 and 2 are checked, the
        /// result is 10, 13, 20, 23. Each checked column needs at least as many entries as the
        /// highest collected row.
        /// </summary>
        public List<int> GetListOfSelectedContest()
        {
            List<int> resultList = new List<int>();

            List<int> columnNumbers = new List<int>();
            int activeColumnIndex = _contestUiData.GetActiveContestParentChildIndex();
            for (int i = 0; i < _contestHolder.columnsList[activeColumnIndex].contestList.Count; i++)
            {
                if (_contestHolder.columnsList[activeColumnIndex].contestList[i].IsCheckMarkActive() ||
                    _contestHolder.columnsList[activeColumnIndex].contestList[i].IsSelectionBgActive())
                {
                    columnNumbers.Add(i);
                }
            }

            for (int i = 0; i < _contestHolder.columnsList.Count; i++)
            {
                if (_contestHolder.columnsList[i].headingContestButton.IsCheckMarkActive())
                {
                    for (int j = 0; j < columnNumbers.Count; j++)
                    {
                        resultList.Add(_contestHolder.columnsList[i].contestList[columnNumbers[j]].GetContestNumber());
                    }
                }
            }
            return resultList;
        }

        /// <summary>
        /// Returns the grid to its default: entries cleared, only heading 0 checked, row 0
        /// highlighted and column 0 shown. It then reports contest 0 as a plain selection.
        /// </summary>
        public void ResetSelectedContest(int lastSelectedIndex)
        {
            _contestHolder.ResetAll();
            _contestHolder.ClearAllHeadingSelection();
            _contestHolder.columnsList[0].headingContestButton.ToggleCheckMark(true);
            _contestHolder.columnsList[0].contestList[0].ToggleSelectionBg(true);
            _contestHolder.ActivateColumnIndex(0);
            OnContestChange(0, true, false);
        }

        /// <summary>
        /// Flips the select-all mark, then clears every entry in every column. The column comes
        /// from WinBettingHandller and indexes columnsList directly. When the mark is on, every row
        /// in that column is checked and the last row's number is reported; for column 3 with ten
        /// rows that is 39. When the mark is off, row 0 is highlighted, remembered and reported (30
        /// for column 3).
        /// </summary>
        public void OnClickOnSelectAllButton()
        {
            _contestHolder.ToggleSelectAllCheckMark(!_contestHolder.IsSelectAllCheckMarkActive());
            _contestHolder.ResetAll();
            int lastSelectedColumn = WinBettingHandller.instance.GetLastSelectedContestColumn();

            if (_contestHolder.IsSelectAllCheckMarkActive())
            {
                for (int i = 0; i < _contestHolder.columnsList[lastSelectedColumn].contestList.Count; i++)
                {
                    _contestHolder.columnsList[lastSelectedColumn].contestList[i].ToggleCheckMark(true);
                }
                _onAllContestSelectedCallBack?.Invoke(_contestHolder.columnsList[lastSelectedColumn].contestList[(_contestHolder.columnsList[lastSelectedColumn].contestList.Count - 1)].GetContestNumber(), GetListOfSelectedContest());
            }
            else
            {
                _contestHolder.columnsList[lastSelectedColumn].contestList[0].ToggleSelectionBg(true);
                seldcted_contestData = _contestHolder.columnsList[lastSelectedColumn].contestList[0];
                _onAllContestSelectedCallBack?.Invoke(_contestHolder.columnsList[lastSelectedColumn].contestList[0].GetContestNumber(), GetListOfSelectedContest());
            }
        }

        /// <summary>
        /// Null or empty input does nothing. Each element is a column index, and only those
        /// headings end up checked. The last element's heading is reported, then a contest change
        /// built from WinBettingHandller's last contest, flagged as a column change. The visible
        /// column and the all-columns mark are not altered here.
        /// </summary>
        public void ApplySelectedContest(List<int> selectedContest)
        {
            if ((selectedContest != null) && selectedContest.Count > 0)
            {
                _contestHolder.ClearAllHeadingSelection();
                for (int i = 0; i < selectedContest.Count; i++)
                {
                    _contestHolder.columnsList[selectedContest[i]].headingContestButton.ToggleCheckMark(true);
                }
                OnContestHeadingCheckMarkChanged(_contestHolder.columnsList[selectedContest[(selectedContest.Count - 1)]].headingContestButton.GetContestNumber());
                OnContestChange(WinBettingHandller.instance.GetLastSelectedContestNo(), WinBettingHandller.instance.IsSelectingLastContestNumber(), true);
            }
        }

        /// <summary>
        /// The all-columns branch clears every entry and flips that heading's mark. When on, it
        /// checks all headings, then shows and highlights row 0 of the last column; with five
        /// columns it reports heading 4 and contest 40 as not a plain selection. When off, it falls
        /// back to column 0 checked and highlighted, reporting contest 0 as a plain selection. The
        /// return keeps the single-heading logic below from also running.
        /// </summary>
        public void OnClickOnContestHeadingButton(ContestHeadingButton headingButton)
        {
            if (headingButton.isAllButton)
            {
                _contestHolder.ResetAll();
                headingButton.ReverseCheckMark();

                if (headingButton.IsCheckMarkActive())
                {
                    _contestHolder.SelectAllHeadings();

                    _contestHolder.ActivateColumnIndex(_contestHolder.columnsList.Count - 1);
                    _contestHolder.columnsList[_contestHolder.columnsList.Count - 1].contestList[0].ToggleSelectionBg(true);

                    OnContestHeadingCheckMarkChanged(_contestHolder.columnsList[_contestHolder.columnsList.Count - 1].headingContestButton.GetContestNumber());
                    OnContestChange(_contestHolder.columnsList[_contestHolder.columnsList.Count - 1].contestList[0].GetContestNumber(), false, true);
                }
                else
                {
                    _contestHolder.ResetHeading();

                    _contestHolder.ActivateColumnIndex(0);
                    _contestHolder.columnsList[0].headingContestButton.ToggleCheckMark(true);
                    _contestHolder.columnsList[0].contestList[0].ToggleSelectionBg(true);

                    OnContestHeadingCheckMarkChanged(_contestHolder.columnsList[0].headingContestButton.GetContestNumber());
                    OnContestChange(_contestHolder.columnsList[0].contestList[0].GetContestNumber(), true, true);
                }

                return;
            }
            // Refuses to uncheck the only checked heading, so at least one heading stays checked
            // at all times. The error log is the only result of that refusal.
            List<int> activeIds = GetListOfSelectedContestHeadingIds();
            bool isSelectable = true;
            if (headingButton.IsCheckMarkActive() && activeIds.Count == 1 && headingButton.GetContestNumber() == activeIds[0])
            {
                isSelectable = false;
            }

            if (isSelectable)
            {
                // In both directions the clicked column's entries are cleared and its row 0
                // highlighted before its mark is flipped.
                _contestHolder.columnsList[headingButton.GetContestNumber()].ResetAll();
                _contestHolder.columnsList[headingButton.GetContestNumber()].contestList[0].ToggleSelectionBg(true);
                headingButton.ReverseCheckMark();

                if (headingButton.IsCheckMarkActive())
                {
                    _contestHolder.ActivateColumnIndex(headingButton.GetContestNumber());
                    OnContestHeadingCheckMarkChanged(headingButton.GetContestNumber());
                    OnContestChange((_contestHolder.columnsList[headingButton.GetContestNumber()].contestList[0].GetContestNumber()), false, true);
                }
                else
                {
                    // The list is rebuilt after the flip and is in descending order, so element 0
                    // is the highest remaining checked column. With headings 1 and 3 checked,
                    // unchecking 1 shows column 3 and reports contest 30. The guard above
                    // guarantees at least one element.
                    activeIds = GetListOfSelectedContestHeadingIds();
                    _contestHolder.ActivateColumnIndex(activeIds[0]);
                    OnContestHeadingCheckMarkChanged(_contestHolder.columnsList[activeIds[0]].headingContestButton.GetContestNumber());
                    OnContestChange((_contestHolder.columnsList[activeIds[0]].contestList[0].GetContestNumber()), true, true);
                }

                _contestHolder.UpdateAllContestHeadingButton();
            }
            else
            {
                Debug.LogError("one contest should be active");
            }
        }

        /// <summary>
        /// Walks the columns from last to first, so callers taking element 0 get the highest
        /// checked column.
        /// </summary>
        private List<int> GetListOfSelectedContestHeadingIds()
        {
            List<int> resultList = new List<int>();
            for (int i = (_contestHolder.columnsList.Count - 1); i >= 0; i--)
            {
                if (_contestHolder.columnsList[i].headingContestButton.IsCheckMarkActive())
                {
                    resultList.Add(_contestHolder.columnsList[i].headingContestButton.GetContestNumber());
                }
            }
            return resultList;
        }

        /// <summary>
        /// The entry last given the lone selection background, by a plain click or as the fallback
        /// after check marks are removed. Cleared when check marks take over from it.
        /// </summary>
        ContestData seldcted_contestData = null;

        /// <summary>
        /// A plain click (isSelected true) clears every entry in every column and gives this one
        /// the background only. A check-mark click flips its mark instead. Newly checked: if the
        /// remembered entry still has its background and WinBettingHandller's total bet is zero or
        /// less, all backgrounds are cleared and the memory dropped. Newly unchecked: backgrounds
        /// are cleared, and this entry becomes the highlighted selection only if no other marks
        /// remain. isSelecting is reported as the inverse of the final mark.
        /// </summary>
        public void OnClickOnContest(ContestData contestData, bool isSelected)
        {
            if (isSelected)
            {
                _contestHolder.ResetAll();
                contestData.ToggleCheckMark(false);
                contestData.ToggleSelectionBg(true);
                seldcted_contestData = contestData;
            }
            else
            {
                contestData.ReverseCheckMark();
                Debug.Log("contestData.IsCheckMarkActive ====> " + contestData.IsCheckMarkActive());
                if (contestData.IsCheckMarkActive())
                {
                    if(
                        seldcted_contestData != null &&
                        seldcted_contestData.IsSelectionBgActive() &&
                        WinBettingHandller.instance.GetTotalBet() <= 0)
                    {
                        _contestHolder.ClearAllContestSelection();
                        seldcted_contestData = null;
                    }
                }
                else
                {
                    _contestHolder.ClearAllContestSelection();
                    Debug.Log("GetCountOfSelectedCheck " + _contestHolder.TotalCheckSelection());
                    if (_contestHolder.TotalCheckSelection() > 0)
                    {
                        contestData.ToggleSelectionBg(false);
                    }
                    else
                    {
                        contestData.ToggleSelectionBg(true);
                        seldcted_contestData = contestData;
                    }
                }
            }

            OnContestChange(contestData.GetContestNumber(), !contestData.IsCheckMarkActive());
        }
    }

    /// <summary>
    /// One column: its entries in child order, its heading, and the parent object whose active flag
    /// is the column's visibility.
    /// </summary>
    [System.Serializable]
    public class ContestColumn
    {
        public ContestData selectAllInColumnButton;
        public List<ContestData> contestList;
        public ContestHeadingButton headingContestButton;
        public GameObject columnUiParent;

        /// <summary>
        /// Out-of-range indices are ignored. In-range ones go through the same click path as the
        /// user.
        /// </summary>
        public void NavigateToContest(int m_index)
        {
            if(m_index >= 0 && m_index < contestList.Count)
            {
                contestList[m_index].selectionButton.onClick.Invoke();
            }
        }

        /// <summary>
        /// Removes both check mark and background from every entry in this column.
        /// </summary>
        public void ResetAll()
        {
            for (int i = 0; i < contestList.Count; i++)
            {
                contestList[i].ToggleCheckMark(false);
                contestList[i].ToggleSelectionBg(false);
            }
        }

        public void ClearAllSelection()
        {
            for (int i = 0; i < contestList.Count; i++)
            {
                contestList[i].ToggleSelectionBg(false);
            }
        }

        /// <summary>
        /// Reads each background's own flag, so a hidden column still reports its backgrounds.
        /// </summary>
        public bool IsBgSelectionActivated()
        {
            for (int i = 0; i < contestList.Count; i++)
            {
                if (contestList[i].IsSelectionBgActive())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Counts with activeInHierarchy, so while any parent of the marks is hidden the count is
        /// zero.
        /// </summary>
        public int TotalCheckSelectionActivated()
        {
            int count = 0;
            for (int i = 0; i < contestList.Count; i++)
            {
                if (contestList[i].IsCheckMarkActivated())
                {
                    count = count + 1;
                }
            }
            return count;
        }

        public void ToggleColumnUI(bool isShow)
        {
            columnUiParent.SetActive(isShow);
        }

        /// <summary>
        /// Checks every entry and clears every background in this column.
        /// </summary>
        public void SelectAllInColumn()
        {
            for (int i = 0; i < contestList.Count; i++)
            {
                contestList[i].ToggleCheckMark(true);
                contestList[i].ToggleSelectionBg(false);
            }
        }

        /// <summary>
        /// Entry i gets parent number m_contestNumber and child number i, so its contest number is
        /// column * 10 + i. Numbers stay unique across columns only while a column has at most ten
        /// entries. The heading shares the column number.
        /// </summary>
        public ContestColumn(int m_contestNumber, Transform m_contestHeadingButtonParent, Transform m_parent, Action<ContestHeadingButton> onContestHeadingButtonClicked, Action<ContestData, bool> onContestButtonClicked)
        {
            contestList = new List<ContestData>();
            columnUiParent = m_parent.gameObject;
            for (int i = 0; i < m_parent.childCount; i++)
            {
                contestList.Add(new ContestData(m_parent.GetChild(i), m_contestNumber, i, onContestButtonClicked));
            }

            headingContestButton = new ContestHeadingButton(m_contestHeadingButtonParent, m_contestNumber, onContestHeadingButtonClicked);
        }

        public ContestColumn()
        {
        }
    }

    /// <summary>
    /// State is only the active flags of the icon and background objects. IsCheckMarkActive reads
    /// the icon's own flag; IsCheckMarkActivated reads activeInHierarchy, which is false under a
    /// hidden parent.
    /// </summary>
    [System.Serializable]
    public class ContestBehaviour
    {
        public Button selectionButton;
        public Button checkMarkButton;
        public GameObject selectedBg;
        public GameObject checkMarkIcon;

        public bool IsCheckMarkActive() { return checkMarkIcon.activeSelf; }
        public bool IsCheckMarkActivated() { return checkMarkIcon.activeInHierarchy; }
        public bool IsSelectionBgActive() { return selectedBg.activeSelf; }
        public void ToggleSelectionBg(bool isShow) { CommonUtility.SetActiveStatus(selectedBg, isShow); }
        public void ToggleCheckMark(bool isShow) { CommonUtility.SetActiveStatus(checkMarkIcon, isShow); }
        /// <summary>
        /// Flips from activeInHierarchy, so under a hidden parent the icon is always set active.
        /// </summary>
        public void ReverseCheckMark() 
        {
            if (checkMarkIcon != null)
            {
                checkMarkIcon.SetActive(!checkMarkIcon.activeInHierarchy);
            }
        }
    }

    [System.Serializable]
    public class ContestData : ContestBehaviour
    {
        public int parentContestNumber;
        public int childContestNumber;

        /// <summary>
        /// Column 2, row 5 gives 2 * 10 + 5 = 25.
        /// </summary>
        public int GetContestNumber()
        {
            return (parentContestNumber * 10) + childContestNumber;
        }

        /// <summary>
        /// Finds its buttons, icon and background by child name. A missing selection button is
        /// tolerated; the other three are used unguarded. Selection clicks report (this, true) and
        /// check-mark clicks report (this, false). Both icon and background start hidden.
        /// </summary>
        public ContestData(Transform m_parent, int m_parentContestNumber, int m_childContestNumber, Action<ContestData, bool> onContestButtonClicked)
        {
            parentContestNumber = m_parentContestNumber;
            childContestNumber = m_childContestNumber;

            CommonUtility.TryGetComponentInChild(m_parent, "SelectButton", out selectionButton);
            CommonUtility.TryGetComponentInChild(m_parent, "CheckMarkButton", out checkMarkButton);
            CommonUtility.TryGetGameObjectInChild(m_parent, "ContestCheckMark", out checkMarkIcon);
            CommonUtility.TryGetGameObjectInChild(m_parent, "ContestNormalSelectionBg", out selectedBg);

            if (selectionButton != null)
            {
                selectionButton.onClick.RemoveAllListeners();
                selectionButton.onClick.AddListener(() => { onContestButtonClicked?.Invoke(this, true); });
            }
            checkMarkButton.onClick.RemoveAllListeners();
            checkMarkButton.onClick.AddListener(() => { onContestButtonClicked?.Invoke(this, false); });
            checkMarkIcon.SetActive(false);
            selectedBg.SetActive(false);
        }

        /// <summary>
        /// Triggers the selection button's listeners, so the result matches a user click.
        /// </summary>
        public void SelectContest()
        {
            if (selectionButton != null)
            {
                selectionButton.onClick.Invoke();
            }
        }

        public ContestData()
        {
        }
    }

    /// <summary>
    /// Heading for one column, with number equal to the column index, or -1 for the all-columns
    /// heading. isAllButton sends clicks down the separate all-columns branch of the shared
    /// handler.
    /// </summary>
    [System.Serializable]
    public class ContestHeadingButton : ContestBehaviour
    {
        int contestNumber;
        public bool isAllButton;

        public int GetContestNumber()
        {
            return contestNumber;
        }

        /// <summary>
        /// Only the check-mark button and icon are looked up by name. A click passes this instance
        /// to the handler, and the heading starts unchecked.
        /// </summary>
        public ContestHeadingButton(Transform m_parent, int m_contestNumber, Action<ContestHeadingButton> onContestHeadingButtonClicked)
        {
            contestNumber = m_contestNumber;

            CommonUtility.TryGetComponentInChild(m_parent, "CheckMarkButton", out checkMarkButton);
            CommonUtility.TryGetGameObjectInChild(m_parent, "CheckMark", out checkMarkIcon);

            checkMarkButton.onClick.RemoveAllListeners();
            checkMarkButton.onClick.AddListener(() => { onContestHeadingButtonClicked?.Invoke(this); });

            CommonUtility.SetActiveStatus(checkMarkIcon, false);
            CommonUtility.SetActiveStatus(selectedBg, false);
        }
    }
}
