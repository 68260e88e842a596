/*
 * Runs the in-game screen layer of a Ludo match on top of ScreenLoader. Awake registers the
 * singleton, loads the in-game screen prefabs and attaches the canvas to the main camera. Start
 * then picks the opening screen from the match's game mode and rotates the board to the player's
 * colour. The remaining methods open or close screens, toggle overlays and answer button presses,
 * while CanClickOnToken lets tokens take clicks only while no screen is stacked above the board.
 * NetworkStrengthData draws a row of signal bars from an integer level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Ludo
{
    public class InGameUiManager : ScreenLoader
    {
        /// <summary>
        /// Singleton set in Awake; PlayerScript.UpdateLife reads the life sprites through it, so
        /// this object must exist before any player's lives are drawn.
        /// </summary>
        public static InGameUiManager instance;
        public Sprite emptyLifeSprite, filledLifeSprite;
        public GameObject gameHidePanel, leaveRoomButton, diceGlowEffect, giftObject;

        [SerializeField] TextScript tableIdText;
        [SerializeField] NetworkStrengthData _networkStrength;

        [SerializeField]
        private Transform boardBgTransform;

        private void Awake()
        {
            instance = this;
            Init(PrefabContainer.Prefabs.inGame.GetPrefabsAsScreen());
            Canvas canvas = GetCanvas();
            // Skipped when the base returns no canvas; otherwise the canvas renders in camera
            // space through the main camera.
            if (canvas != null)
            {
                canvas.worldCamera = Camera.main;
                canvas.renderMode = RenderMode.ScreenSpaceCamera;
            }
        }

        private void Start()
        {
            diceGlowEffect.SetActive(false);
            // The hide panel covers the board in every mode except play-with-friends;
            // DestroyGameHidePanel removes it later.
            if (GlobalGameManager.instance.GetMatchDetails().gameMode != GameMode.PlAY_WITH_FRIENDS)
            {
                if (gameHidePanel != null)
                {
                    gameHidePanel.SetActive(true);
                }
            }
            if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.ONLINE)
            {
                // A resumed game skips the lobby screens: the searching screen for online play,
                // the friend screen for play-with-friends.
                if (!GlobalGameManager.instance.IsLoadingPreviousGame)
                {
                    ScreenUtility.ShowScreen(InGameScreens.SearchingScreen);
                }
            }
            else if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.PlAY_WITH_FRIENDS)
            {
                if (!GlobalGameManager.instance.IsLoadingPreviousGame)
                {
                    ScreenUtility.ShowScreen(InGameScreens.PlayWithFriends);
                }
            }
            ToggleLeaveRoomButton(false);

            SetBoardOrientation(GlobalGameManager.instance.GetMatchDetails().userChoosenColor);
        }

        /// <summary>
        /// Rotates the board background about Z in 90° steps keyed on the player's colour: blue 0°,
        /// yellow 90°, green 180°, red 270°. Any other value leaves the current rotation unchanged.
        /// </summary>
        private void SetBoardOrientation(BoardColors m_boardcolor)
        {
            Debug.LogError(m_boardcolor);
            switch (m_boardcolor)
            {
                case BoardColors.BLUE:
                    boardBgTransform.eulerAngles = new Vector3(0f, 0f, 0f);
                    break;
                case BoardColors.YELLOW:
                    boardBgTransform.eulerAngles = new Vector3(0f, 0f, 90f);
                    break;
                case BoardColors.GREEN:
                    boardBgTransform.eulerAngles = new Vector3(0f, 0f, 180f);
                    break;
                case BoardColors.RED:
                    boardBgTransform.eulerAngles = new Vector3(0f, 0f, 270f);
                    break;
            }
        }

        /// <summary>
        /// The enum value is cast to the int index that the ScreenLoader base uses for its screens.
        /// </summary>
        public void ShowScreen(InGameScreens screenName, ScreenParameters parameters = null)
        {
            SpawnScreen((int)screenName, parameters);
        }

        public void DestroyScreen(InGameScreens screenName)
        {
            DestroyScreen((int)screenName);
        }


        public NetworkStrengthData GetNetworkStrength()
        {
            return _networkStrength;
        }

        public void SetTableIdText(string str)
        {
            tableIdText.GetText().text = str;
        }

        public void OnClickOnButton(string eventName)
        {
            // The back path skips this sound because OnClickedOnBackButton plays its own click, so
            // one press gives one click.
            if (eventName != "back")
            {
                SoundManager.instance.PlaySound(Sounds.Click);
            }
            switch (eventName)
            {
                case "leaveRoom":
                    {
                        // Yes goes to the winner screen through InGameManager; No has an empty
                        // callback.
                        MessageUtilities.ShowDoubleButtonPopUP("Do you want to leave this game?", () =>
                        {
                            InGameManager.instance.ShowWinnerScreen();
                        }, () =>
                        {
                        }, "Yes", "No");


                        break;
                    }
                case "back":
                    {
                        OnClickedOnBackButton();
                        break;
                    }
                case "settings":
                    {
                        ScreenUtility.ShowScreen(InGameScreens.Settings);
                        break;
                    }
            }
        }


        public void DestroyGameHidePanel()
        {
            // The panel is destroyed after a one-second delay, so the board stays covered briefly
            // after this call. Once it is destroyed, later calls find null and do nothing.
            StartCoroutine(WaitAndDestroyGameHidePanel(1));
        }

        IEnumerator WaitAndDestroyGameHidePanel(float waitingTime)
        {
            yield return new WaitForSeconds(waitingTime);
            if (gameHidePanel != null)
            {
                Destroy(gameHidePanel);
            }
        }

        public void ToggleLeaveRoomButton(bool isShow)
        {
            if (leaveRoomButton != null)
            {
                leaveRoomButton.SetActive(isShow);
            }
        }

        public void ToggleDiceGlowEffect(bool isShow)
        {
            diceGlowEffect.SetActive(isShow);
        }

        /// <summary>
        /// True only while no screen is on top of the board.
        /// </summary>
        public bool CanClickOnToken()
        {
            if (GetTopLayerScreen() == null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override void OnClickedOnBackButton()
        {
            SoundManager.instance.PlaySound(Sounds.Click);
            // Yes loads the main menu; No has no callback.
            MessageUtilities.ShowDoubleButtonPopUP("Are you sure you wants to exit?", () => { InGameManager.instance.LoadMainMenu(); }, null, "Yes", "No");
        }

        public int customNumber=-1;
        private void Update()
        {
            // In Unity the Android back button also reports as Escape; the press goes to the base
            // class's OnClickOnBack.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnClickOnBack();
            }
        }
    }

    /// <summary>
    /// Shows connection strength as a row of bars: the first N bars are shown, all tinted with the
    /// colour for level N.
    /// </summary>
    [Serializable]
    public class NetworkStrengthData
    {
        [SerializeField]
        private Image[] bars;

        [SerializeField]
        private Color[] barColors;

        /// <summary>
        /// The level is clamped to 0..bars.Length. Example with 4 bars and a value of 2: bars 0 and
        /// 1 are shown in barColors[1], and bars 2 and 3 are hidden. A value of 0 or less hides
        /// every bar and reads no colour. barColors needs at least as many entries as bars.
        /// </summary>
        public void ShowStrength(int strengthValue)
        {
            if (strengthValue <= 0)
            {
                strengthValue = 0;
            }
            else if (strengthValue > bars.Length)
            {
                strengthValue = bars.Length;
            }

            for (int i = 0; i < bars.Length; i++)
            {
                if (i < strengthValue)
                {
                    bars[i].color = barColors[strengthValue - 1];
                    bars[i].gameObject.SetActive(true);
                }
                else
                {
                    bars[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
