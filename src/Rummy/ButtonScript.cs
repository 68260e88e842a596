/*
 * Forwards left clicks on an interactable UI element to the ClickListner found on the same object
 * or its nearest parent, passing along the ClickEvents value set in the inspector.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Rummy
{
    [RequireComponent(typeof(Image))]
    public class ButtonScript : Selectable, IPointerClickHandler
    {
        [SerializeField] private ClickListner clickListner;
        [SerializeField] private ClickEvents buttonEvents;
        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset, so the listener
        /// field starts pre-filled.
        /// </summary>
        void Reset() {
            LoadListner();

        }
        public void LoadListner()
        {
            clickListner = GetComponentInParent<ClickListner>();
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable() && eventData.button == PointerEventData.InputButton.Left) {
                // The lazy lookup covers instances that were never reset in the editor. If no
                // listener is found even then, the click is dropped.
                if (clickListner == null) {
                    LoadListner();
                }
                if (clickListner != null)
                {
                    clickListner.OnClickOnButton(buttonEvents);
                }
        
            }
        }
    }
}
