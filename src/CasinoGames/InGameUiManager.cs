/*
 * Drives the in-game table interface as a scene-wide singleton. On Start it hides every registered
 * screen, sets the main camera to orthographic or perspective by scene, and rescales the root UI
 * object to the device aspect ratio. It then prepares the pop-ups, the manual spin controls and
 * the per-platform layout. Other code reaches it through instance to open screens by InGameScreens
 * key, show message dialogs and run timed win and warning pop-ups as coroutines, while the
 * serializable helper classes below hold the inspector-wired parts of each feature.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    public class InGameUiManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so it is usable from any other component's Start; if several managers
        /// exist, the last one to wake is the one kept.
        /// </summary>
        public static InGameUiManager instance;
        [SerializeField] private Canvas _canvas;
        [SerializeField] private GameObject _rootObject;
        /// <summary>
        /// Lookup table from InGameScreens key to scene object; ToggleScreen and ShowMessage act on
        /// the first matching entry only.
        /// </summary>
        [SerializeField] private List<Screens> screens;
        [SerializeField] private Text userName;
        [SerializeField] private WinningPopUP _winningPopUP;
        [SerializeField] private WarningPopUP _warningPopUP;
        [SerializeField] private AndroidExeData _androidExeData;
        [SerializeField] private string userNamePrefix;
        [SerializeField] private ManualModeUI _manualMode;
        [SerializeField] public GameObject ticketHistoryScreen;
        public Transform cardSpawnPos;
        public Transform leftPos;
        public Transform rightPos;
        public GameObject cardDistributionPrefab;
        public bool isLeft;

        /// <summary>
        /// Kept as the IEnumerator itself so the same running count-up can be stopped later with
        /// StopCoroutine.
        /// </summary>
        IEnumerator winAnimationRoutine;

        [SerializeField] private Text _handIdText;

        #region Unity INBUILT Function--
        private void Awake()
        {
            instance = this;

        }
        /// <summary>
        /// Order matters here: every screen is hidden before anything can open one, and
        /// _androidExeData.Init must record scales before UpdateForAndroid or UpdateForExe applies
        /// them.
        /// </summary>
        private void Start()
        {
            for (int i = 0; i < screens.Count; i++)
            {
                screens[i].screenObject?.SetActive(false);
            }

            // Only the RouletteTimer and FunCasino scenes use an orthographic camera; every other
            // scene falls to the perspective branch, which also assigns the canvas camera.
            if (GameManager.instance.GetCurrentScene() == (Scenes.RouletteTimer) || GameManager.instance.GetCurrentScene() == (Scenes.FunCasino))
            {
                Camera.main.orthographic = true;
                AdjustCanvasForOrthoCanvas();
            }
            else
            {
                Camera.main.orthographic = false;
                AdjustCanvasForPerspectiveCamera();
            }

            if (userName != null)
            {
                userName.text = userNamePrefix + PlayerDataManager.GetPlayerGameDetails().userName;
            }
            _winningPopUP.ToggleScreen(false);
            _warningPopUP.ToggleScreen(false);
            // Manual-mode controls are wired only for rooms flagged as manual, and pressing spin
            // submits a bet through OnClickOnSpin.
            if (GameManager.instance.GetCurrentRoomData().isManualMode)
            {
                _manualMode.Init(OnClickOnSpin);
            }
            _androidExeData.Init();
            if (GameConstants.currentPlatform == RuntimePlatform.Android)
            {
                _androidExeData.UpdateForAndroid();
            }
            else
            {
                _androidExeData.UpdateForExe();
            }
            CommonUtility.SetActiveStatus(ticketHistoryScreen, false);
        }
        #endregion

        public ManualModeUI GetManualModeUI()
        {
            return _manualMode;
        }
        private void OnClickOnSpin()
        {
            BetHandller.instance.SubmitBet(false, false);
        }
        /// <summary>
        /// Opens the quiz history for the current room id, parented under this object's transform.
        /// </summary>
        public void ShowQuizHistory()
        {
            GameManager.instance.ShowQuizHistory(transform, GameManager.instance.GetCurrentRoomData().roulleteRoomId.ToString());
        }
        public void ShowHandId(string handId)
        {
            if (_handIdText != null)
            {
                _handIdText.text = handId;
            }
        }
        /// <summary>
        /// This function return the status of any screen is open or not
        /// </summary>
        /// <returns></returns>
        public bool IsAnyScreenActive()
        {
            if (ticketHistoryScreen != null && ticketHistoryScreen.activeInHierarchy)
            {
                return true;
            }
            if (TicketClaimUiManager.instance != null && TicketClaimUiManager.instance.IsUiActive())
            {
                return true;
            }
            for (int i = 0; i < screens.Count; i++)
            {
                if (screens[i].screenObject != null && screens[i].screenObject.activeInHierarchy)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Widens or narrows only the x scale by the difference from a 1366x768 reference ratio
        /// (about 1.7786). At 1920x1080 (about 1.7778) the difference is about -0.0009, so x
        /// becomes roughly 0.9995; a 2400x1080 screen (about 2.222) gives x of roughly 1.2527.
        /// </summary>
        private void AdjustCanvasForOrthoCanvas()
        {
            float referenceAspectRatio = 1366.0f / 768.0f;
            float deviceAspectRatio = (float)Screen.width / Screen.height;
            float aspectRatioDifference = deviceAspectRatio - referenceAspectRatio;
            Vector3 scale = Vector3.one;
            scale.x += aspectRatioDifference * .5695f;
            _rootObject.transform.localScale = scale;
        }

        /// <summary>
        /// Scales the canvas x in proportion to the device ratio while keeping the canvas y and z.
        /// A canvas x of 0.01 on a 2:1 screen gives 0.01 / 1.7786 * 2, about 0.01125, which is
        /// written to the root object.
        /// </summary>
        private void AdjustCanvasForPerspectiveCamera()
        {
            _canvas.worldCamera = Camera.main;
            Vector3 scale = _canvas.transform.localScale;
            float referenceAspectRatio = 1366.0f / 768.0f;
            float deviceAspectRatio = (float)Screen.width / Screen.height;
            float aspectRatioDifference = scale.x / referenceAspectRatio;
            scale.x = aspectRatioDifference * deviceAspectRatio;
            _rootObject.transform.localScale = scale;
        }

        /// <summary>
        /// Unknown event names and "settings" do nothing. "info" opens the info screen only while
        /// betting time is still open.
        /// </summary>
        public void HandleClickEvent(string eventName)
        {
            switch (eventName)
            {
                case "close":
                    InGameManager.instance.LoadMainMenu();
                    break;
                case "settings":
                    break;

                case "info":
                    if (InGameManager.instance.GetFlags().IsTimeAvailableToBet)
                        ToggleScreen(InGameScreens.InfoScreen, true);
                    break;

                case "ticketHistory":
                    CommonUtility.SetActiveStatus(ticketHistoryScreen, true);
                    break;
            }
        }

        /// <summary>
        /// Stops at the first entry with a matching key even when its object is missing, so later
        /// duplicates are never touched.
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
        /// If no Message entry exists, or it has no object, nothing is shown and callBack is never
        /// invoked. The object is activated before MessageScript is called so the pop-up opens on
        /// an active object.
        /// </summary>
        public void ShowMessage(string message, System.Action callBack = null, string okButtonText = "Ok")
        {
            Screens messagescreen = screens.Where(x => x.screenName == InGameScreens.Message).FirstOrDefault();
            if (messagescreen != null && messagescreen.screenObject != null)
            {
                messagescreen.screenObject.SetActive(true);
                messagescreen.screenObject.GetComponent<MessageScript>().ShowSingleButtonPopUp(message, callBack, okButtonText);
            }
        }

        /// <summary>
        /// Two-button variant with the same lookup as the single-button overload; neither callback
        /// runs when the Message screen is not set up.
        /// </summary>
        public void ShowMessage(string message, System.Action yesButton, System.Action noButton, string yesButtonText = "Yes", string noButtonText = "No")
        {
            Screens messagescreen = screens.Where(x => x.screenName == InGameScreens.Message).FirstOrDefault();
            if (messagescreen != null && messagescreen.screenObject != null)
            {
                messagescreen.screenObject.SetActive(true);
                messagescreen.screenObject.GetComponent<MessageScript>().ShowDualButtonPopUp(message, yesButton, noButton, yesButtonText, noButtonText);
            }
        }

        /// <summary>
        /// This Function checks if any screens are overlapping.
        /// </summary>
        /// <returns></returns>
        public bool IsScreenOverlapping()
        {
            for (int i = 0; i < screens.Count; i++)
            {
                if (screens[i].screenObject != null && screens[i].screenObject.activeInHierarchy)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Restarts the animation rather than running two at once: any count-up still in progress
        /// is stopped before the new one begins. Nothing happens when no parent pop-up object is
        /// assigned.
        /// </summary>
        public void ShowWinningPopUpAnimation(int bonus, double winAmount)
        {
            if (_winningPopUP.parentPopUp != null)
            {
                if (winAnimationRoutine != null)
                {
                    StopCoroutine(winAnimationRoutine);
                }
                winAnimationRoutine = WaitAndShowWinPopUpAnim(bonus, winAmount);
                StartCoroutine(winAnimationRoutine);
            }
        }

        /// <summary>
        /// DOKill(true) completes the scale tween instead of leaving it partway. The pop-up is
        /// hidden even when no routine was ever started.
        /// </summary>
        public void StopWinningAnimationRoutine()
        {
            if (winAnimationRoutine != null)
            {
                StopCoroutine(winAnimationRoutine);
                _winningPopUP.parentPopUp.transform.DOKill(true);
            }
            _winningPopUP.ToggleScreen(false);
        }
        /// <summary>
        /// Timeline: a 0.3 s scale-in from zero, then 21 steps (i = 0..20) of 0.05 s counting the
        /// text from 0 to winAmount, then a 3 s hold and the close. For winAmount 50, step 10 shows
        /// "25.00" and step 20 shows "50.00". The text counted is whichever one UpdatePopUp chose
        /// for the bonus.
        /// </summary>
        IEnumerator WaitAndShowWinPopUpAnim(int bonus, double winAmount)
        {
            _winningPopUP.ToggleScreen(true);
            Text winText = _winningPopUP.UpdatePopUp(bonus, winAmount);
            _winningPopUP.parentPopUp.transform.DOKill(true);
            _winningPopUP.parentPopUp.transform.localScale = Vector3.zero;
            _winningPopUP.parentPopUp.transform.DOScale((Vector3.one), .3f);
            yield return new WaitForSeconds(.3f);
            int waitingTime = 20;
            for (int i = 0; i <= waitingTime; i++)
            {
                winText.text = (winAmount * ((float)i / waitingTime)).ToString("0.00");
                yield return new WaitForSeconds(.05f);
            }
            yield return new WaitForSeconds(3);
            StopWinningAnimationRoutine();
        }

        /// <summary>
        /// Always takes the TableTextType branch, since the message passed on is empty; each call
        /// starts its own 2-second show-and-hide coroutine.
        /// </summary>
        public void ShowWarningPopUP(TableTextType textType)
        {
            if (_warningPopUP.popUP != null)
            {
                StartCoroutine(WaitAndShowWarningPopUP("", textType));
            }
        }
        IEnumerator WaitAndShowWarningPopUP(string msg, TableTextType textType)
        {
            _warningPopUP.ToggleScreen(true);
            if (!string.IsNullOrEmpty(msg))
            {
                _warningPopUP.ShowPopUP(msg);
            }
            else
            {
                _warningPopUP.ShowPopUP(textType);
            }
            yield return new WaitForSeconds(2);
            _warningPopUP.ToggleScreen(false);
        }
    }


    [System.Serializable]
    public class Screens
    {
        public InGameScreens screenName;
        public GameObject screenObject;
    }
    #region Class For Win Pop Ups---
    /// <summary>
    /// Two layouts share one parent object: a plain win view and a jackpot view that also shows the
    /// multiplier and the per-unit base win.
    /// </summary>
    [System.Serializable]
    public class WinningPopUP
    {
        public GameObject jackPotPopUP;
        public GameObject winPopUp;
        public GameObject parentPopUp;
        public Text normalWinText;
        public Text jackPotTotalWinText;
        public Text jackPotBaseWinText;
        public Text multiplierText;

        public void ToggleScreen(bool isShow)
        {
            CommonUtility.Toggle(parentPopUp, isShow);
        }
        /// <summary>
        /// Clears all four texts, then fills the multiplier and the base win (totalWin / bonus,
        /// truncated to a whole number). For bonus 3 and totalWin 150 it shows "3X" and "50" and
        /// picks the jackpot view. Any bonus of 1 or lower picks the plain view. The returned Text
        /// is the one the caller animates.
        /// </summary>
        public Text UpdatePopUp(int bonus, double totalWin)
        {
            normalWinText.text = jackPotTotalWinText.text = multiplierText.text = jackPotBaseWinText.text = "";

            multiplierText.text = bonus.ToString() + "X";
            jackPotBaseWinText.text = ((long)(totalWin / bonus)).ToString();
            if (bonus > 1)
            {
                jackPotPopUP.SetActive(true);
                winPopUp.SetActive(false);
                return jackPotTotalWinText;
            }
            else
            {
                jackPotPopUP.SetActive(false);
                winPopUp.SetActive(true);
                return normalWinText;
            }
        }
    }
    [System.Serializable]
    public class WarningPopUP
    {
        public GameObject popUP;
        public Text text;
        public void ToggleScreen(bool isShow)
        {
            CommonUtility.Toggle(popUP, isShow);
        }
        public void ShowPopUP(string msg)
        {
            if (popUP != null && text != null)
            {
                text.text = msg;
            }
        }
        /// <summary>
        /// Only NoMoreBets, LastChance and PlaceYourBets also play a sound. TakeBet leaves the
        /// previous text unchanged, and nothing changes when popUP or text is unassigned.
        /// </summary>
        public void ShowPopUP(TableTextType tableText)
        {
            if (popUP != null && text != null)
            {
                switch (tableText)
                {
                    case TableTextType.NoMoreBets:
                        text.text = "No more bets";
                        SoundManager.instance.PlaySound(SoundTypes.NoMoreBets);
                        break;
                    case TableTextType.LastChance:
                        text.text = "Last chance";
                        SoundManager.instance.PlaySound(SoundTypes.LastChance);
                        break;
                    case TableTextType.PlaceYourBets:
                        text.text = "Place your bets";
                        SoundManager.instance.PlaySound(SoundTypes.PlaceYourBets);
                        break;
                    case TableTextType.InsufficientBalance:
                        text.text = "Insufficient Balance!";
                        break;

                    case TableTextType.NoMorePlayPlease:
                        text.text = "No More Play Please";
                        break;

                    case TableTextType.TakeBet:
                        break;

                }
            }
        }
    }
    #endregion

    [System.Serializable]
    public class ManualModeUI
    {
        /// <summary>
        /// Ordered preset steps that the left and right buttons move remainingSpin between.
        /// </summary>
        readonly int[] SPIN_COUNT = { 3, 10, 20, 50, 100, 200 };
        public GameObject autoSpinTickMark;
        public Text remainingSpinCountText;
        public int remainingSpin;
        public Button leftButton;
        public Button rightButton;
        public Button spinButton;
        public Button autoSpinButton;

        /// <summary>
        /// Does nothing unless autoSpinTickMark is assigned. Listeners are removed before being
        /// added, so a second Init does not double each click. The counter starts at the first
        /// preset, 3, with auto-spin off.
        /// </summary>
        public void Init(System.Action spinButtonCallBack)
        {
            if (autoSpinTickMark != null)
            {
                remainingSpin = 0;
                autoSpinTickMark.SetActive(false);
                leftButton.onClick.RemoveAllListeners();
                rightButton.onClick.RemoveAllListeners();
                autoSpinButton.onClick.RemoveAllListeners();
                autoSpinButton.onClick.AddListener(delegate
                {
                    autoSpinTickMark.SetActive(!autoSpinTickMark.activeInHierarchy);
                });
                leftButton.onClick.AddListener(delegate
                {
                    OnClickOnIncrementOrDecrement(false);
                });
                rightButton.onClick.AddListener(delegate
                {
                    OnClickOnIncrementOrDecrement(true);
                });
                spinButton.onClick.RemoveAllListeners();
                spinButton.onClick.AddListener(delegate
                {
                    spinButtonCallBack?.Invoke();
                });
                remainingSpin = SPIN_COUNT[0];
                remainingSpinCountText.text = remainingSpin.ToString();
            }
        }
        /// <summary>
        /// Spends one auto-spin and returns true only while auto-spin is ticked and spins remain.
        /// Reaching zero unticks auto-spin, so later calls return false.
        /// </summary>
        public bool Spin()
        {
            if (IsAutoSpinActive() && remainingSpin > 0)
            {
                remainingSpin -= 1;
                remainingSpinCountText.text = remainingSpin.ToString();
                if (remainingSpin <= 0)
                {
                    autoSpinTickMark.SetActive(false);
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Ignored once a bet is submitted or betting time is over. Increment moves to the next
        /// larger preset, so 15 becomes 20 and 200 stays 200. Decrement moves to the largest preset
        /// below the value, so 15 becomes 10, while 3 or 2 become 0 because no preset is smaller.
        /// </summary>
        private void OnClickOnIncrementOrDecrement(bool isAdd)
        {
            Flags flags = InGameManager.instance.GetFlags();
            if (flags.IsBetSubmited || !flags.IsTimeAvailableToBet)
            {
                return;
            }
            if (isAdd)
            {
                if (remainingSpin < SPIN_COUNT[SPIN_COUNT.Length - 1])
                {
                    for (int i = 0; i < SPIN_COUNT.Length; i++)
                    {
                        if (remainingSpin < SPIN_COUNT[i])
                        {
                            remainingSpin = SPIN_COUNT[i];
                            break;
                        }
                    }
                }
                else
                {
                    remainingSpin = SPIN_COUNT[SPIN_COUNT.Length - 1];
                }
            }
            else
            {
                if (remainingSpin > 0)
                {
                    bool isDecremented = false;
                    for (int i = SPIN_COUNT.Length - 1; i >= 0; i--)
                    {
                        if (remainingSpin > SPIN_COUNT[i])
                        {
                            isDecremented = true;
                            remainingSpin = SPIN_COUNT[i];
                            break;
                        }
                    }
                    if (!isDecremented)
                        remainingSpin = 0;
                }
                else
                {
                    remainingSpin = 0;
                }
            }
            remainingSpinCountText.text = remainingSpin.ToString();
        }
        public void ToggleSpinButton(bool isShow)
        {
            spinButton.gameObject.SetActive(isShow);
        }
        /// <summary>
        /// Auto-spin state is the tick mark's visibility itself; no separate flag is kept.
        /// </summary>
        public bool IsAutoSpinActive()
        {
            return autoSpinTickMark.activeInHierarchy;
        }
    }
    /// <summary>
    /// Shows or hides objects per platform by scale instead of deactivating them; a hidden object
    /// is scaled to zero and a shown one gets back the scale recorded in Init.
    /// </summary>
    [System.Serializable]
    public class AndroidExeData
    {
        public List<ObectData> objectsList;
        [System.Serializable]
        public class ObectData
        {
            public GameObject gm;
            public bool isActiveInAndroid;
            public bool isActiveInExe;
            /// <summary>
            /// Captured by Init; until then it holds the Vector3 default, so an Update call made
            /// first would restore a zero scale.
            /// </summary>
            private Vector3 initialScale;
            public void Init()
            {
                initialScale = gm.transform.localScale;
            }
            public void UpdateForAndroid()
            {
                if (isActiveInAndroid)
                {
                    gm.transform.localScale = initialScale;
                }
                else
                {
                    gm.transform.localScale = Vector3.zero;
                }
            }
            public void UpdateForExe()
            {
                if (isActiveInExe)
                {
                    gm.transform.localScale = initialScale;
                }
                else
                {
                    gm.transform.localScale = Vector3.zero;
                }
            }
        }

        public void Init()
        {
            for (int i = 0; i < objectsList.Count; i++)
            {
                objectsList[i].Init();
            }
        }
        public void UpdateForAndroid()
        {
            for (int i = 0; i < objectsList.Count; i++)
            {
                objectsList[i].UpdateForAndroid();
            }
        }
        public void UpdateForExe()
        {
            for (int i = 0; i < objectsList.Count; i++)
            {
                objectsList[i].UpdateForExe();
            }
        }
    }
}
