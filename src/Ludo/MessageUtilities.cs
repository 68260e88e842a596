/*
 * Builds a MessageParameters for each kind of message and hands it, wrapped in ScreenParameters,
 * to the Message screens, where MessageScript reads it back in Start. The kind is carried by
 * flags: isToast for a toast, isShowingSingleButtonPopUp for a single-button pop-up, and neither
 * for a two-button pop-up.
 */
using System;

namespace Ludo
{
    // Toasts and pop-ups, shown on the Message screen of the screen loader that is up (in game or menu).
    public static class MessageUtilities
    {
        public static void ShowToast(string messageToShow)
        {
            ShowMessage(new MessageParameters { messageToShow = messageToShow, isToast = true });
        }

        public static void ShowSingleButtonPopUP(string messageToShow, Action onClickOnOk = null, string okButtonText = "OK", bool isConvertToLocalLanguage = true)
        {
            // Only onClickOnOk is set, and Back on this pop-up runs it as well.
            ShowMessage(new MessageParameters { messageToShow = messageToShow, isShowingSingleButtonPopUp = true, onClickOnOk = onClickOnOk, okButtonText = okButtonText });
        }

        public static void ShowDoubleButtonPopUP(string messageToShow, Action onClickOnYes, Action onClickOnNo = null, string yesButtonText = "Yes", string noButtonText = "No", bool isConvertToLocalLanguage = true)
        {
            // Neither flag is set; that is what marks a two-button pop-up for MessageScript.
            ShowMessage(new MessageParameters { messageToShow = messageToShow, onClickOnYes = onClickOnYes, onClickOnNo = onClickOnNo, yesButtonText = yesButtonText, noButtonText = noButtonText });
        }

        private static void ShowMessage(MessageParameters messageParameters)
        {
            ScreenParameters screenParameters = new ScreenParameters(messageParameters);
            // The same parameters object goes to both the in-game and the main-menu Message
            // screen.
            ScreenUtility.ShowScreen(InGameScreens.Message, screenParameters);
            ScreenUtility.ShowScreen(MainMenuScreens.Message, screenParameters);
        }
    }

    public class MessageParameters
    {
        public string messageToShow;
        /// <summary>
        /// Both false means a two-button pop-up; ShowToast sets only isToast, which hides every
        /// button.
        /// </summary>
        public bool isToast, isShowingSingleButtonPopUp;
        public string okButtonText, yesButtonText, noButtonText;
        public Action onClickOnOk, onClickOnYes, onClickOnNo;
    }
}
