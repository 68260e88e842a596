/*
 * Snaps a horizontal ScrollRect so that one child of its content is centered, and reports the
 * chosen index through a callback. Awake caches the scrollbar and content, snaps once, and then
 * starts a loop that, every SNAP_DURATION seconds, snaps to the nearest child when not dragging or
 * moving and the horizontal velocity is below MIN_VELOCITY_TO_STOP. _isMoving is set when a snap
 * starts and is cleared only by OnBeginDrag, so the loop snaps at most once after each drag.
 * MoveToSpecificIndex snaps to a given child without invoking the callback.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace Rummy
{
    public class ScrollManager : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    {
        [SerializeField] ScrollRect _scrollRect;
        [SerializeField] GameObject[] centerScreenActiveIcons;
        [SerializeField] bool _isAvoidMoving;
        private const float MIN_VELOCITY_TO_STOP = 1000;

        private Scrollbar _scrollBar;
        private Transform _container;

        private bool _isDragging;
        private bool _isMoving;
        private int _selectedIndex;
        private const float SNAP_DURATION = 0.2f;

        private Action<int> _onValueChangedCallBack;
        private string TWEEN_ID = "scroll";


        void Reset()
        {
            ScrollRect _scrRect;

            if (TryGetComponent(out _scrRect))
            {
                _scrollRect = _scrRect;
            }
        }


        private void Awake()
        {
            // Adding the instance id gives each ScrollManager its own tween id, so StopMovement
            // kills only this object's snap.
            TWEEN_ID += GetInstanceID().ToString();
            _scrollBar = _scrollRect.horizontalScrollbar;
            _container = _scrollRect.content;
            MoveToNearestElement();

            StartCoroutine(WaitAndCheckScrollBarSpeed());
        }

        public void SetCallBack(Action<int> callBack)
        {
            _onValueChangedCallBack = callBack;
        }

        /// <summary>
        /// Get container object referece.
        /// </summary>
        /// <returns></returns>
        public Transform GetContainer()
        {
            return _container;
        }

        IEnumerator WaitAndCheckScrollBarSpeed()
        {
            yield return new WaitForSeconds(0.1f);
            while (true)
            {
                //Check if touch is not active, and scroll bar is not moving
                if (!_isDragging && !_isMoving)
                {
                    //Check if scroll bar is not moving fast than some speed 
                    if (Mathf.Abs(_scrollRect.velocity.x) < MIN_VELOCITY_TO_STOP)
                    {
                        MoveToNearestElement();
                    }
                }
                yield return new WaitForSeconds(SNAP_DURATION);
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Clearing _isMoving here is what lets the loop snap again once the drag ends.
            _isMoving = false;
            _isDragging = true;
            StopMovement();
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            _isDragging = false;
        }

        private void MoveToNearestElement(int index = -1, bool m_isCallCallBackMethod = true)
        {
            // Returns early when there is no content or the index is past the last child. An index
            // of -1 means pick the nearest child.
            if (_container == null || _container.childCount == 0 || _container.childCount <= index)
                return;

            // With _isAvoidMoving set, only explicit index requests move the bar, and automatic
            // nearest snaps are skipped.
            if (_isAvoidMoving && index == -1)
                return;

            _isMoving = true;
            int _indexToMoveAt = 0;

            // Child 0 is the starting candidate and only a strictly smaller distance replaces it,
            // so ties keep the lower index. Distances are measured between world positions.
            float _distanceToMin = Vector2.Distance(_container.GetChild(0).position, _scrollRect.transform.position);

            if (index == -1)
            {
                for (int i = 0; i < _container.childCount; i++)
                {
                    float _distance = Vector2.Distance(_container.GetChild(i).position, _scrollRect.transform.position);
                    if (_distance < _distanceToMin)
                    {
                        _distanceToMin = _distance;
                        _indexToMoveAt = i;
                    }
                }
            }
            else
            {
                _indexToMoveAt = index;
                _distanceToMin = Vector2.Distance(_container.GetChild(index).position, _scrollRect.transform.position);
            }

            _selectedIndex = _indexToMoveAt;

            // Maps the index to a normalized scrollbar value. With 5 children each step is 0.25,
            // so index 3 gives 0.75, and a single child gives 0.
            float perValue = _container.childCount > 1 ? (1f / (_container.childCount - 1)) : 0f, finalValue = (_indexToMoveAt * perValue);

            DOTween.To(() => _scrollBar.value, x => _scrollBar.value = x, finalValue, SNAP_DURATION).SetId(TWEEN_ID);

            // Icons are matched to children by position, and only the icon at the chosen index is
            // shown.
            for (int i = 0; i < centerScreenActiveIcons.Length; i++)
            {
                centerScreenActiveIcons[i].SetActive((i == _indexToMoveAt));
            }

            if (m_isCallCallBackMethod)
            {
                _onValueChangedCallBack?.Invoke(_indexToMoveAt);
            }
        }

        public void MoveToSpecificIndex(int index)
        {
            MoveToNearestElement(index, false);
        }

        private void StopMovement()
        {
            DOTween.Kill(TWEEN_ID);
        }

        public int GetSelectedIndex()
        {
            return _selectedIndex;
        }
    }
}
