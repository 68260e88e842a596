/*
 * Drives a popup that shows either a one-button or a two-button panel. Each Show method stores the
 * callbacks for its buttons plus a default action, which ExecuteDefaultMethod runs: OK for the
 * single panel and No for the dual panel. Every button handler hides the popup object first, then
 * runs its callback once and clears it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    public class MessageScript : MonoBehaviour
    {
        public Text descText;
        public Text yesButtonText;
        public Text noButtonText;
        public Text okButtonText;
        public GameObject singleButtonPopUp;
        public GameObject dualbuttonPopUp;
        private Action okButtonCallBackMethod;
        private Action yesButtonCallBackMethod;
        private Action noButtonCallBackMethod;
        private Action defaultCallBackMethod;

        public void ShowSingleButtonPopUp(string message,Action callBackMethod, string okButtonMessageText)
        {
            singleButtonPopUp.SetActive(true);
            dualbuttonPopUp.SetActive(false);
            descText.text = message;
            okButtonText.text = okButtonMessageText;
            okButtonCallBackMethod = callBackMethod;
            defaultCallBackMethod = new Action(OnClickOnOk);
        }
        public void ShowDualButtonPopUp(string message, Action clickYes, Action clickNo, string yesText, string noText)
        {
            singleButtonPopUp.SetActive(false);
            dualbuttonPopUp.SetActive(true);
            descText.text = message;
            yesButtonCallBackMethod = clickYes;
            noButtonCallBackMethod = clickNo;
            defaultCallBackMethod = new Action(OnClickOnNo);
            // An empty label leaves in place the button text from a previous popup.
            if (yesText.Length > 0)
            {
                yesButtonText.text = yesText;
            }
            if (noText.Length > 0)
            {
                noButtonText.text = noText;
            }
        }

        /// <summary>
        /// The callback is cleared after it runs, so a second click does nothing until the next
        /// Show call sets a new one.
        /// </summary>
        public void OnClickOnOk()
        {
            DestroyScreen();
            if (okButtonCallBackMethod != null)
            {
                okButtonCallBackMethod();
                okButtonCallBackMethod = null;
            }
        }

        public void OnClickOnYes()
        {
            DestroyScreen();
            if (yesButtonCallBackMethod != null)
            {
                yesButtonCallBackMethod();
                yesButtonCallBackMethod = null;
            }
        }
        public void OnClickOnNo()
        {
            DestroyScreen();
            if (noButtonCallBackMethod != null)
            {
                noButtonCallBackMethod();
                noButtonCallBackMethod = null;
            }
        }
        private void DestroyScreen()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Acts as if the default button of the most recently shown panel were pressed.
        /// </summary>
        public void ExecuteDefaultMethod()
        {
            defaultCallBackMethod();
        }
    }
}
