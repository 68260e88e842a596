/*
 * Turns pointer input on a card into drag, drag-end and tap hooks that subclasses override.
 * Dragging only takes effect after ToggleDragging(true), and a drag makes the object follow the
 * pointer after its running tweens are completed. A tap is reported from pointer-up when no drag
 * began, or from drag-end when the pointer moved less than 10 pixels in under 0.5 s.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Rummy
{
    public class CardDragController : MonoBehaviour, IBeginDragHandler, IEventSystemHandler, IEndDragHandler, IDragHandler, IPointerUpHandler, IPointerDownHandler
    {
        bool _isDraggingEnabled;
        Vector3 dragStartPos;
        private float dragStartTime;
        private bool isDraggingMade;

        #region Card Animation

        public void ToggleDragging(bool isShow)
        {
            _isDraggingEnabled = isShow;
        }
        public void OnBeginDrag(PointerEventData eventData)
        {
            // With more than one touch no drag starts, so isDraggingMade stays false and the
            // following pointer-up can still report a tap.
            if (Input.touchCount > 1)
            {
                return;
            }
            if (_isDraggingEnabled)
            {
                OnDragStarted();
                isDraggingMade = true;
                // DOKill(true) completes any running tweens before the drag takes over the
                // position.
                transform.DOKill(true);
                dragStartTime = Time.time;
                dragStartPos = Input.mousePosition;
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (_isDraggingEnabled)
            {
                transform.position = Input.mousePosition;
                OnDrag();
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (_isDraggingEnabled)
            {
                OnDraggingEnded();
                float t = Time.time - dragStartTime;
                if (Vector2.Distance(Input.mousePosition, dragStartPos) < 10f && t < 0.5f)
                {
                    OnClickOnCard();
                }
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (_isDraggingEnabled && !isDraggingMade)
            {
                OnClickOnCard();
            }
            // Reset on every pointer-up, so the next press starts without a drag recorded.
            isDraggingMade = false;
        }

        public void OnPointerDown(PointerEventData eventData)
        {

        }

        public virtual void OnClickOnCard()
        {

        }

        public virtual void OnDragStarted()
        {

        }

        public virtual void OnDraggingEnded()
        {

        }

        public virtual void OnDrag()
        {

        }
        #endregion
    }
}
