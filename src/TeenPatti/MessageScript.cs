/*
 * Shows one shared message popup in a one-button or two-button form and stores the callbacks for
 * its buttons. On any click, it asks the active scene's manager to remove the screen, then runs
 * and clears the matching callback. instance is set only while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using  System;
namespace TeenPatti
{
    public class MessageScript : MonoBehaviour
    {
        public static MessageScript instance;

        public Text descText, yesButtonText, noButtonText, okButtonText;

        public GameObject singleButtonPopUp;
        public GameObject dualbuttonPopUp;

        /// <summary>
        /// Each callback runs at most once, because it is set to null right after it runs.
        /// </summary>
        Action okButtonCallBackMethod;
        Action yesButtonCallbackMethod;
        Action noButtonCallBackMethod;

        void OnEnable()
        {
            instance = this;
        }
        void OnDisable()
        {
            instance = null;
        }





        /// <summary>
        /// The OK callback is replaced here; yes/no callbacks from an earlier dual popup are cleared.
        /// </summary>
        public void ShowSingleButtonPopUp(string message, Action callBackMethod, string okButtonMessageText)
        {
            singleButtonPopUp.SetActive(true);
            dualbuttonPopUp.SetActive(false);
            descText.text = message;
            okButtonText.text = okButtonMessageText;
            okButtonCallBackMethod = callBackMethod;
            yesButtonCallbackMethod = null;
            noButtonCallBackMethod = null;
        }

        public void ShowDualButtonPopUp(string message, Action clickYes, Action clickNo, string yesText, string noText)
        {

            singleButtonPopUp.SetActive(false);
            dualbuttonPopUp.SetActive(true);
            descText.text = message;


            // Only the yes and no callbacks are set here; any OK callback left from an earlier
            // single popup stays stored.
            yesButtonCallbackMethod = clickYes;
            noButtonCallBackMethod = clickNo;
            // An empty label keeps the button's current text; a null string throws
            // NullReferenceException.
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
        /// this function used as no.....
        /// </summary>
        public void OnClickOnClosePopUp()
        {
            SoundManager.instance.PlayClickSound();
            // Removal of the screen is requested before the callback runs, so a callback that
            // shows a new message does so after this one is dismissed.
            DestroyScreen();
            // The no callback takes priority; OK runs only when no no-callback is stored, as with
            // a single-button popup.
            if (noButtonCallBackMethod != null)
            {
                noButtonCallBackMethod();
                noButtonCallBackMethod = null;
            }
            else if (okButtonCallBackMethod != null)
            {
                okButtonCallBackMethod();                       // will use only when single button is present....       
                okButtonCallBackMethod = null;
            }
        }

        /// <summary>
        /// only used for ok button click....      
        /// </summary>
        public void OnClickOnOk()
        {
            SoundManager.instance.PlayClickSound();
            DestroyScreen();
            if (okButtonCallBackMethod != null)
            {
                okButtonCallBackMethod();
                okButtonCallBackMethod = null;
            }
        }

        public void OnClickOnYes()
        {
            SoundManager.instance.PlayClickSound();
            DestroyScreen();

            if (yesButtonCallbackMethod != null)
            {
                yesButtonCallbackMethod();
                yesButtonCallbackMethod = null;
            }
        }

        public void OnClickOnNo()
        {
            SoundManager.instance.PlayClickSound();
            DestroyScreen();
            if (noButtonCallBackMethod != null)
            {
                noButtonCallBackMethod();
                noButtonCallBackMethod = null;
            }
        }




        void DestroyScreen()
        {
            // The main menu or the gameplay scene's manager removes the screen; a missing manager
            // is only logged.
            if (GlobalGameManager.instance.GetSceneName() == GameScenes.MainMenu)
            {
                if (MainMenuController.instance == null)
                {
                    Debug.LogError("Null reference exception found mainmenu controller instance is null.. ");
                }
                else
                {
                    MainMenuController.instance.DestroyOldScreens(ScreenType.MESSAGE, false);
                }

            }
            else if (GlobalGameManager.instance.GetSceneName() == GameScenes.GamePlayTeenPatti)
            {

                if (InGameManagerUITeenPatti.instance != null)
                {
                    InGameManagerUITeenPatti.instance.DestroyOldScreen(InGameScreensTeenPatti.MessageScreen, false);
                }
                else
                {
                    Debug.LogError("Null reference exception found InGameUiManager instance is null.. ");
                }

            }


        }


    }
}
