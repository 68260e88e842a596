/*
 * Shows one message built by MessageUtilities. Start reads the MessageParameters passed as the
 * screen's first parameter object, fills the texts and sets which buttons are visible from the
 * isToast and isShowingSingleButtonPopUp flags. A toast is closed by a timed Invoke. Every button
 * and Back go through CloseAndRun, which plays the click sound, destroys the screen and only then
 * runs the chosen action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
    // The Message screen: a toast closes itself after a while; a pop-up closes on its button and then runs that
    // button's action. Back answers No (Ok on a one-button pop-up).
    public class MessageScript : MonoBehaviour, BackClickHandller
    {
        [SerializeField] private Text messageText, okButtonText, yesButtonText, noButtonText;
        [SerializeField] private GameObject okButton, yesButton, noButton;
        private MessageParameters _messageParameters;

        private void Start()
        {
            ScreenParameters screenParameters;
            GetComponent<ScreenParameterHolder>().GetScreenParameters(out screenParameters);
            // The first parameter object must be a MessageParameters; any other type makes this
            // cast throw.
            _messageParameters = (MessageParameters)screenParameters.objectList[0];
            messageText.text = _messageParameters.messageToShow;
            okButton.SetActive(_messageParameters.isShowingSingleButtonPopUp);
            // Yes and No only show together, and only when neither flag is set.
            yesButton.SetActive(!_messageParameters.isToast && !_messageParameters.isShowingSingleButtonPopUp);
            noButton.SetActive(!_messageParameters.isToast && !_messageParameters.isShowingSingleButtonPopUp);
            okButtonText.text = _messageParameters.okButtonText;
            yesButtonText.text = _messageParameters.yesButtonText;
            noButtonText.text = _messageParameters.noButtonText;
            // Close is invoked by its name as a string, so renaming the method breaks the toast's
            // timer without a compile error.
            if (_messageParameters.isToast)
                Invoke("Close", GameConstant.MESSAGE_POPUP_ACTIVE_DURATION);
        }

        public void OnClickOnOk()
        {
            CloseAndRun(_messageParameters.onClickOnOk);
        }

        public void OnClickOnYes()
        {
            CloseAndRun(_messageParameters.onClickOnYes);
        }

        public void OnClickOnNo()
        {
            CloseAndRun(_messageParameters.onClickOnNo);
        }

        public void OnClickedOnBackButton()
        {
            // On a toast neither flag picks Ok, so Back takes onClickOnNo, which ShowToast leaves
            // null; the screen just closes.
            CloseAndRun(_messageParameters.isShowingSingleButtonPopUp ? _messageParameters.onClickOnOk : _messageParameters.onClickOnNo);
        }

        private void Close()
        {
            // Both loaders' Message screens are destroyed, mirroring ShowMessage, which shows it
            // on both.
            ScreenUtility.DestroyScreen(InGameScreens.Message);
            ScreenUtility.DestroyScreen(MainMenuScreens.Message);
        }

        // Closed first, so the action may open the next message.
        private void CloseAndRun(Action action)
        {
            SoundManager.instance.PlaySound(Sounds.Click);
            Close();
            // A null action only closes the screen.
            action?.Invoke();
        }
    }
}
