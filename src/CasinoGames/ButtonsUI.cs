using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace CasinoGames
{
    /// <summary>
    /// The table's action buttons. Submit, take-bet and repeat are shown one set at a time; the chip
    /// buttons (double, clear, undo, group bets) are only clickable while bets can be placed. A game
    /// without one of the buttons leaves it unassigned.
    /// </summary>
    [Serializable]
    public class ButtonsUI
    {
        [Serializable]
        public class GroupBetButton
        {
            public string eventName;
            public Button button;
        }

        public Button submitBetButton;
        public Button takeBetButton;
        public Button prevBetButton;
        public Button doubleUpButton;
        public Button clearButton;
        public Button clearLastBetButton;
        /// <summary>
        /// Buttons named by BetHandller.HandleClickByString: "odd", "even", "upper", "lower".
        /// </summary>
        public List<GroupBetButton> groupBetButtons = new List<GroupBetButton>();

        public void Init(Action<ButtonEvent> m_onButtonEvent, Action<string> m_onGroupBet)
        {
            AddListener(submitBetButton, () => m_onButtonEvent(ButtonEvent.SubmitBet));
            AddListener(takeBetButton, () => m_onButtonEvent(ButtonEvent.TakeBet));
            AddListener(prevBetButton, () => m_onButtonEvent(ButtonEvent.PrevBet));
            AddListener(doubleUpButton, () => m_onButtonEvent(ButtonEvent.DoubleUp));
            AddListener(clearButton, () => m_onButtonEvent(ButtonEvent.Clear));
            AddListener(clearLastBetButton, () => m_onButtonEvent(ButtonEvent.ClearLastBet));
            for (int i = 0; i < groupBetButtons.Count; i++)
            {
                string eventName = groupBetButtons[i].eventName;
                AddListener(groupBetButtons[i].button, () => m_onGroupBet(eventName));
            }
        }

        public void ShowTakeBetButton()
        {
            Show(submitBetButton, false);
            Show(prevBetButton, false);
            Show(takeBetButton, true);
        }

        public void ShowPrevBetButton()
        {
            Show(submitBetButton, false);
            Show(takeBetButton, false);
            Show(prevBetButton, true);
        }

        public void ShowBetSubmitButtons()
        {
            Show(takeBetButton, false);
            Show(prevBetButton, false);
            Show(submitBetButton, true);
        }

        public void HideAll()
        {
            Show(submitBetButton, false);
            Show(takeBetButton, false);
            Show(prevBetButton, false);
        }

        public void ToggleBetPlaceButtons(bool isInteractable)
        {
            SetInteractable(doubleUpButton, isInteractable);
            SetInteractable(clearButton, isInteractable);
            SetInteractable(clearLastBetButton, isInteractable);
            for (int i = 0; i < groupBetButtons.Count; i++)
            {
                SetInteractable(groupBetButtons[i].button, isInteractable);
            }
        }

        private static void AddListener(Button button, Action action)
        {
            if (button != null)
            {
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => action());
            }
        }

        private static void Show(Button button, bool isShow)
        {
            if (button != null)
            {
                button.gameObject.SetActive(isShow);
            }
        }

        private static void SetInteractable(Button button, bool isInteractable)
        {
            if (button != null)
            {
                button.interactable = isInteractable;
            }
        }
    }
}
