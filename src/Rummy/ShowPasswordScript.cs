/*
 * Toggles an InputField between plain and masked text and swaps the eye icon to match. The first
 * toggle reveals the text, since the flag starts false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Rummy
{ 
    public class ShowPasswordScript : MonoBehaviour
    {
        public Image iconImage;
        public InputField inputField;
        public Sprite showSprite;
        public Sprite hideSprite;

        private bool isShowPassword;

        public void ToggleShowPassword()
        {
            isShowPassword = !isShowPassword;

            if (isShowPassword)
            {
                iconImage.sprite = showSprite;
                inputField.contentType = InputField.ContentType.Standard;
            }
            else
            {
                iconImage.sprite = hideSprite;
                inputField.contentType = InputField.ContentType.Password;
            }
            StartCoroutine(RefreshInputField());
        }

        IEnumerator RefreshInputField()
        {
            // Changing the text and restoring it after the frame ends makes the field redraw its
            // existing value under the new content type. The value itself ends up unchanged.
            string gg = inputField.text;
            inputField.text = gg + " ";
            yield return new WaitForEndOfFrame();
            inputField.text = gg;
        }
    }
}
