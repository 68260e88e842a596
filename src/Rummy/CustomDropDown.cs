/*
 * A lightweight dropdown. A left click opens a ScrollRect list and a hide button together, and
 * picking an element copies the label of its child named "Text" into the caption and closes the
 * list. isValueSelected separates a real pick from the default caption, which ResetSelectedValue
 * restores.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Rummy
{
    public class CustomDropDown : Selectable, IPointerClickHandler
    {
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private Text captionText;
        [SerializeField] private GameObject hideButton;
        [SerializeField] private string DEFAULT_CAPTION_TEXT;
        public bool isValueSelected;
        void Start()
        {
            ToggleDropDown(false);

        }

        public void SetCaptionText(string valueToSet) {
            captionText.text = valueToSet;
        }

        public void HideScrollBar()
        {
            if (scrollRect.gameObject.activeInHierarchy)
            {
                ToggleDropDown(false);
            }
        }



        /// <summary>
        /// The caption may still be the default text; check isValueSelected to know whether a value
        /// was actually chosen.
        /// </summary>
        public string GetSelectedValue()
        {
            if (captionText != null)
            {
                return captionText.text;
            }
            return "";
        }

        public void ResetScrollPos() {
            // 1 is the top of the vertical range, so each opening starts at the first entry.
            scrollRect.verticalNormalizedPosition = 1f;
        }

        public void ResetSelectedValue() {
            isValueSelected = false;
            captionText.text = DEFAULT_CAPTION_TEXT;
            ToggleDropDown(false);
        }

        public void ToggleDropDown(bool isShow)
        {
            scrollRect.gameObject.SetActive(isShow);
            hideButton.SetActive(isShow);
            if (isShow) {
                ResetScrollPos();
            }
        }

        public void OnClickOnElement(GameObject element)
        {
            // A null element closes the list without changing the caption or the selection flag.
            if (element != null)
            {
                captionText.text = element.transform.Find("Text").GetComponent<Text>().text;
                isValueSelected = true;
            }
            ToggleDropDown(false);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                // Clicks here only open the list; closing goes through ToggleDropDown(false) from
                // the other methods.
                if (!scrollRect.gameObject.activeInHierarchy)
                {
                    ToggleDropDown(true);
                }
            }
        }
    }
}
