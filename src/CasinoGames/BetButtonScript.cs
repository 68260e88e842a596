using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CasinoGames
{
    /// <summary>
    /// A betting spot button: a click places a chip; holding it for LONG_PRESS_DURATION, or a right click,
    /// removes the spot's bet. Presses are ignored while betting time is closed.
    /// </summary>
    public class BetButtonScript : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private const float LONG_PRESS_DURATION = 0.5f;

        private string _betNumber;
        private Action<string> _onClick;
        private Action<string> _onLongPressOrRightClick;
        private IEnumerator _longPressRoutine;
        private bool _isPressed;

        public void Init(string m_betNumber, Action<string> m_onClick, Action<string> m_onLongPressOrRightClick)
        {
            _betNumber = m_betNumber;
            _onClick = m_onClick;
            _onLongPressOrRightClick = m_onLongPressOrRightClick;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!BetData.IsTimeAvailableToBet)
            {
                return;
            }
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                _onLongPressOrRightClick?.Invoke(_betNumber);
                return;
            }
            _isPressed = true;
            _longPressRoutine = WaitForLongPress();
            StartCoroutine(_longPressRoutine);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!_isPressed)
            {
                return;
            }
            _isPressed = false;
            StopCoroutine(_longPressRoutine);
            _onClick?.Invoke(_betNumber);
        }

        private IEnumerator WaitForLongPress()
        {
            yield return new WaitForSeconds(LONG_PRESS_DURATION);
            _isPressed = false;
            _onLongPressOrRightClick?.Invoke(_betNumber);
        }
    }
}
