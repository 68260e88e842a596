/*
 * Lists the in-game screens as pairs of an InGameScreens name and a GameObject, and manages them
 * for the super-over table. On Start it hides every screen, switches the main camera to
 * perspective, rescales the root object to the device aspect ratio, shows the balance and keeps it
 * updated through a profile event, and fills in the room's win ratio. ToggleScreen and both
 * ShowMessage overloads look screens up by name, and the close click event is passed to
 * SuperOverGameManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CasinoGames;
using DG.Tweening;
using TMPro;
using UnityEngine;
namespace SuperOverGame
{
    [Serializable]
    public class Screens
    {
        public InGameScreens screenName;
        public GameObject screenObject;
    }

    public class SuperOverInGameUiManager : MonoBehaviour
    {
        public static SuperOverInGameUiManager instance;

        [SerializeField]
        private Canvas _canvas;
        [SerializeField]
        private GameObject _rootObject;
        [SerializeField]
        private List<Screens> screens;

        [SerializeField]
        private TMP_Text _userBalanceText;
        [SerializeField]
        private TMP_Text[] _winRatioTexts;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            for (int i = 0; i < screens.Count; i++)
            {
                screens[i].screenObject?.SetActive(false);
            }

            Camera.main.orthographic = false;
            AdjustCanvasForPerspectiveCamera();

            OnUserBalanceUpdated();
            // The handler is removed in OnDestroy, so a destroyed manager gets no balance events.
            PlayerDataManager.OnProfileDataUpdate_Event += OnUserBalanceUpdated;

            // Formatted to two decimals, so 1.9 shows as "1.90".
            string winRatioText = GameManager.instance.GetCurrentRoomData().winRatio.ToString("0.00");

            for (int i = 0; i < _winRatioTexts.Length; i++)
            {
                _winRatioTexts[i].text = winRatioText;
            }
        }

        private void OnDestroy()
        {
            PlayerDataManager.OnProfileDataUpdate_Event -= OnUserBalanceUpdated;
        }

        //Current Container Balance
        public void OnUserBalanceUpdated()
        {
            _userBalanceText.text = UIUtility.MakeString(PlayerDataManager.GetPlayerGameDetails().GetTotalBalance());
        }

        /// <summary>
        /// Rescales the canvas x scale from the 1366x768 design ratio to the device ratio and
        /// applies it to the root object. y and z keep the canvas values. For example, x 1 on a 4:3
        /// screen gives 1 / 1.7786 * 1.3333, which is about 0.75.
        /// </summary>
        private void AdjustCanvasForPerspectiveCamera()
        {
            _canvas.worldCamera = Camera.main;
            Vector3 canvasScale = _canvas.transform.localScale;
            float targetAspectRatio = 1366f / 768f;
            float deviceAspectRatio = (float)Screen.width / Screen.height;
            float targetHeight = canvasScale.x / targetAspectRatio;
            canvasScale.x = targetHeight * deviceAspectRatio;
            _rootObject.transform.localScale = canvasScale;
        }

        /// <summary>
        /// Only the first entry with a matching name is changed; a name with no entry does nothing.
        /// </summary>
        public void ToggleScreen(InGameScreens screenName, bool isShow)
        {
            for (int i = 0; i < screens.Count; i++)
            {
                if (screens[i] != null && screens[i].screenName == screenName)
                {
                    if (screens[i].screenObject != null)
                    {
                        screens[i].screenObject.SetActive(isShow);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Uses the first Message screen. Its object must carry a MessageScript; if no such screen
        /// is set up, the message is not shown.
        /// </summary>
        public void ShowMessage(string message, Action callBack = null, string okButtonText = "Ok")
        {
            Screens screen = screens.Where(x => x.screenName == InGameScreens.Message).FirstOrDefault();
            if (screen != null && screen.screenObject != null)
            {
                screen.screenObject.SetActive(true);
                screen.screenObject.GetComponent<MessageScript>().ShowSingleButtonPopUp(message, callBack, okButtonText);
            }
        }
        public void ShowMessage(string message, Action yesButton, Action noButton, string yesButtonText = "Yes", string noButtonText = "No")
        {
            Screens screen = screens.Where(x => x.screenName == InGameScreens.Message).FirstOrDefault();
            if (screen != null && screen.screenObject != null)
            {
                screen.screenObject.SetActive(true);
                screen.screenObject.GetComponent<MessageScript>().ShowDualButtonPopUp(message, yesButton, noButton, yesButtonText, noButtonText);
            }
        }

        /// <summary>
        /// Only "close" is handled; it returns to the main menu through the leave routine, and
        /// other event names are ignored.
        /// </summary>
        public void HandleClickEvent(string eventName)
        {
            if (eventName == "close")
            {
                SuperOverGameManager.instance.LoadMainMenu();
            }
        }
    }
}
