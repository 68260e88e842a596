/*
 * A popup that shows a message with either one Ok button or a Yes/No pair, driven by
 * MessageParameters. The parameters arrive either through the screen parameter holder in Start or
 * through a direct ShowScreen call. Every button runs its callback, if one is set, and then
 * destroys the popup. The back key maps to Ok or No and the Enter key to Ok or Yes, depending on
 * the popup kind.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Rummy
{
    public class MessageScript : MonoBehaviour, BackClickHandller
    {
        [SerializeField]
        private Text _descText, _yesButtonText, _noButtonText, _okButtonText;
        private MessageParameters _messageParameters;
        public GameObject yesButton, noButton, okButton, closeBtn;        

        void Start()
        {
            ScreenParameters m_scParameters;
            if (UtilityScript.GetScreenParameters(this.gameObject, out m_scParameters))
            {
                // Takes the first screen parameter as the message settings; the spawner must put a
                // MessageParameters there, or the cast throws.
                ShowScreen((MessageParameters)m_scParameters.objectList[0]);
            }
        }

        public void ShowScreen(MessageParameters m_param)
        {
            _messageParameters = m_param;            
            _descText.text = _messageParameters.messageToShow;
            // The close button appears only for popups built with isShowDrop.
            if(_messageParameters.isShowingDrop)
            {
                closeBtn.SetActive(true);
            }
            else
            {
                closeBtn.SetActive(false);
            }

            if (_messageParameters.isShowingSingleButtonPopUp)
            {
                yesButton.SetActive(false);
                noButton.SetActive(false);
                okButton.SetActive(true);
                _okButtonText.text = _messageParameters.okButtonText;
            }
            else
            {
                yesButton.SetActive(true);
                noButton.SetActive(true);
                okButton.SetActive(false);
                _yesButtonText.text = _messageParameters.yesButtonText;
                _noButtonText.text = _messageParameters.noButtonText;
            }
        }

        public void OnClickOnOk()
        {
            SoundController.PlaySound(SoundType.Click);
            if (_messageParameters != null && _messageParameters.onClickOnOk != null)
            {
                _messageParameters.onClickOnOk();
            }
            DestroyScreen();
        }

        public void OnClickOnYes()
        {
            SoundController.PlaySound(SoundType.Click);
            if (_messageParameters != null && _messageParameters.onClickOnYes != null)
            {
                _messageParameters.onClickOnYes();
            }
            DestroyScreen();
        }

        public void OnClickOnNo()
        {
            SoundController.PlaySound(SoundType.Click);
            if (_messageParameters != null && _messageParameters.onClickOnNo != null)
            {
                _messageParameters.onClickOnNo();
            }
            DestroyScreen();
        }

        /// <summary>
        /// Closes without running any callback.
        /// </summary>
        public void OnClickOnCloseDrop()
        {
            SoundController.PlaySound(SoundType.Click);
            DestroyScreen();
        }

        /// <summary>
        /// Runs the No callback when set, otherwise the Ok callback, so closing a two-button popup
        /// acts like No and closing a single-button popup acts like Ok.
        /// </summary>
        public void OnClickOnClose()
        {
            SoundController.PlaySound(SoundType.Click);
            if (_messageParameters != null && _messageParameters.onClickOnNo != null)
            {
                _messageParameters.onClickOnNo();
            }
            else if(_messageParameters != null && _messageParameters.onClickOnOk != null)
            {
                _messageParameters.onClickOnOk();
            }
            DestroyScreen();
        }

        private void DestroyScreen()
        {
            Destroy(this.gameObject);
        }

        /// <summary>
        /// Needs ShowScreen to have run first, since _messageParameters is read directly.
        /// </summary>
        public void OnClickedOnBackButton()
        {
            if (_messageParameters.isShowingSingleButtonPopUp)
            {
                OnClickOnOk();
            }
            else
            {
                OnClickOnNo();
            }
        }

        public void OnEnterKeyDown()
        {
            if (_messageParameters.isShowingSingleButtonPopUp)
            {
                OnClickOnOk();
            }
            else
            {
                OnClickOnYes();
            }
        }

    }

    /// <summary>
    /// Settings for one popup. SingleButton and the first constructor build an Ok-only popup; the
    /// second constructor builds a Yes/No popup, optionally with the close button.
    /// </summary>
    public class MessageParameters
    {
        public bool isShowSingleButton;
        public string messageToShow;
        public Action onClickOnYes, onClickOnNo, onClickOnOk;
        public bool isShowingSingleButtonPopUp;
        public bool isShowingDrop;
        public string yesButtonText, noButtonText, okButtonText;

        public static MessageParameters SingleButton(string str, Action callBack)
        {
            return new MessageParameters
            {
                messageToShow = str,
                isShowingSingleButtonPopUp = true,
                onClickOnOk = callBack,
                okButtonText = "Ok"
            };
        }

        public MessageParameters(string desc, Action callBack = null, string okButtonTxt = "Ok")
        {   
            messageToShow = desc;
            isShowingSingleButtonPopUp = true;
            isShowingDrop = false;
            onClickOnOk = callBack;
            okButtonText = okButtonTxt;
        }

        /// <summary>
        /// Leaves onClickOnOk null, so closing this popup runs noCallBack when it is set and
        /// otherwise nothing.
        /// </summary>
        public MessageParameters(string desc, Action yesCallBack, Action noCallBack = null, string yesButtonTxt = "Yes", string noButtonTxt = "No", bool isShowDrop = false)
        {            
            messageToShow = desc;
            isShowingSingleButtonPopUp = false;
            isShowingDrop = isShowDrop;
            onClickOnYes = yesCallBack;
            onClickOnNo = noCallBack;
            yesButtonText = yesButtonTxt;
            noButtonText = noButtonTxt;
            
        }

        /// <summary>
        /// Used by object initialisers such as SingleButton; every field starts at its default.
        /// </summary>
        public MessageParameters()
        {

        }
    }
}
