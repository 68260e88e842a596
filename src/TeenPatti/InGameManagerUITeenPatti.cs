/*
 * Drives the Teen Patti table's UI. It shows and clears the table banner, the private-match start
 * panel and the in-game menu. It forwards player actions such as pack, see, show and side show to
 * the socket controller and game manager, and it runs the leave and switch-table flows. Popup
 * screens are prefab instances spawned under layer transforms: ToggleScreen picks a layer with
 * GetScreenLayer, closes other screens there with DestroyOldScreen, then spawns the screen or
 * retries later. Message popups pass their text, callbacks and labels as a positional object
 * array, which SpawnScreen unpacks by screen type.
 */
using DG.Tweening;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace TeenPatti {
    /// <summary>
    /// Needs canvas, screenLayers, screens and the serialized table objects assigned in the scene;
    /// Awake reads GlobalGameManager.instance, so that manager must already exist when this object
    /// wakes.
    /// </summary>
    public class InGameManagerUITeenPatti : MonoBehaviour
    {
        /// <summary>
        /// Overwritten in every Awake with no duplicate check, so the last instance to wake is the
        /// one other classes and the popup lambdas reach.
        /// </summary>
        public static InGameManagerUITeenPatti instance;                            //Reference of InGamManagerUI also a singleton class

        public Canvas canvas;                                                       //Reference of canvas  set in the editor 

        /// <summary>
        /// Indexed by casting a UIScreenLayers value to int, so the array must cover every layer
        /// used here; the loops over a layer's children call GetComponent&lt;ScreenScript&gt;() and
        /// use the result without a null check, so every child needs one.
        /// </summary>
        public Transform[] screenLayers;                                            //Reference of all screen layers  

        /// <summary>
        /// Prefabs indexed by casting InGameScreensTeenPatti to int; ToggleScreen logs, rather than
        /// throws, when the index is past the end or the slot is empty.
        /// </summary>
        public GameObject[] screens;

        /// <summary>
        /// Filled by SpawnScreen when the SocketMessage screen is created; ShowSocketMessage writes
        /// through it and respawns the screen when it reads null.
        /// </summary>
        Text socketMessageText;

        /// <summary>
        /// Set by ToggleButtonLock, cleared by UnlockButtonEvents and read through IsButtonLock.
        /// </summary>
        bool isButtonLock = false;

        public GameObject IngameMenuScreen;

        [SerializeField] Text tableText;
        [SerializeField] GameObject tableMsgObj;
        /// <summary>
        /// Fetched from GlobalGameManager each time the in-game menu opens; OnClickOnSounds mutates
        /// it and writes it back, so the menu must have been opened before a toggle is clicked.
        /// </summary>
        SettingsData settingData;
        [SerializeField] private GameObject privateStartMatchObj;
        /// <summary>
        /// The first two entries map to settingData.settings[0] and [1]; each needs a Button whose
        /// child at index 3 is the indicator shown while that setting is off.
        /// </summary>
        public GameObject[] music_vib_OnOffObj;
        [SerializeField] private GameObject switchTableBtn;


        void Awake()
        {
            instance = this;
            // The switch-table button is hidden only in PLAY_WITH_FRIENDS mode and shown in every
            // other mode.
            switchTableBtn.SetActive(GlobalGameManager.instance.GetGameMode() != GameMode.PLAY_WITH_FRIENDS);
        }

        /// <summary>
        /// Clears the banner only when it holds one of the three waiting or next-game texts, so any
        /// other message stays up.
        /// </summary>
        public void ResetTableMessage()
        {
            // Contains is case-sensitive, so the same words in different casing are not matched
            // and are left in place.
            if (tableText.text.Contains("Next game starting") ||
                tableText.text.Contains("Next Match Will Start") || 
                tableText.text.Contains("Waiting for Opponent"))
            {
                ShowTableMessage("");
            }
        }

        void ResetTableMsg()
        {
        }

        /// <summary>
        /// With IsShow false the panel is just hidden; playerCount is read only when the panel is
        /// shown to the room creator.
        /// </summary>
        public void ShowStartMatchOption(bool IsShow, int playerCount = 0)
        {
            print("Pl count " + playerCount + "  start option  " + IsShow);

            privateStartMatchObj.SetActive(IsShow);
            if (IsShow)
            {
                privateStartMatchObj.transform.Find("Text").GetComponent<Text>().text = "Wait for friend to join table";
                // Joiners never get the start button; the creator gets it only with at least two
                // players, e.g. playerCount 1 hides it and 2 shows it.
                if (GlobalGameManager.IsRoomJoiner)
                {
                    privateStartMatchObj.transform.Find("BetBtn").gameObject.SetActive(false);
                }
                else
                {
                    if (playerCount > 1)
                    {
                        privateStartMatchObj.transform.Find("BetBtn").gameObject.SetActive(true);
                    }
                    else
                    {
                        privateStartMatchObj.transform.Find("BetBtn").gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Uses activeInHierarchy, so it reports false when the banner's parent is inactive even if
        /// the banner itself is enabled.
        /// </summary>
        public bool IsTableMsgShowingDuringTurn()
        {
            return tableMsgObj.activeInHierarchy;
        }
        
        public void ShowTableMessage(string messageToShow)
        {
            // An empty string hides the banner and any other text shows it; the text is set either
            // way.
            tableMsgObj.SetActive(messageToShow != "");
            tableText.text = messageToShow;

            // Each call cancels a pending auto-hide first, so a timer started for an older message
            // cannot clear a newer one.
            CancelInvoke("CheckMessageActiveDuration");

            // E.g. "Player pack" schedules a hide 3 s later, while "Packed" does not match because
            // Contains is case-sensitive.
            if (messageToShow.Contains("pack"))
            {
                Invoke("CheckMessageActiveDuration", 3);
            }
        }


        /// <summary>
        /// Reached only through Invoke by its name string, so renaming it silently stops the
        /// auto-hide; it acts only if the banner is still active.
        /// </summary>
        void CheckMessageActiveDuration()
        {
            if (tableMsgObj.activeInHierarchy)
            {
                tableMsgObj.SetActive(false);
                tableText.text = "";
            }
        }


        /// <summary>
        /// When asked to leave, it sends the leave request, waits 2.2 s, waits for the end of the
        /// frame and then clears the table id; without the request it only waits for the end of the
        /// frame before loading the main menu.
        /// </summary>
        IEnumerator WaitAndLeaveTable(bool isSendLeaveTableRequest)
        {
            if (isSendLeaveTableRequest)
            {
                global::SocketControllerTP.instance.SendLeaveMatchRequest();
                yield return new WaitForSeconds(2.2f);
            }
            yield return new WaitForEndOfFrame();
            if (isSendLeaveTableRequest)
            {
                global::SocketControllerTP.instance.SetTableId("");
            }
            GlobalGameManager.instance.LoadScene(GameScenes.MainMenu);
        }

        /// <summary>
        /// Stops with an OK popup when there is no internet, before any flag is set. Otherwise it
        /// stores the current room details back, sets isSwitchingTable and, outside OFFLINE mode,
        /// sends a leave request; the coroutine itself loads no scene.
        /// </summary>
        IEnumerator WaitAndSwitchTable()
        {
            RoomDataTeenPatti roomData = GlobalGameManager.instance.GetTeenPattiRoomDetails();
            if (!WebServices.instance.IsInternetAvailable())
            {
                Debug.LogError("Internet connection not available");
                ShowMessage("Internet connection not available, please check your internet connection and try again.", null, "OK");
                yield break;
            }
            GlobalGameManager.instance.SetTeenPattiRoomData(roomData);
            GlobalGameManager.instance.isSwitchingTable = true;

            // In OFFLINE mode no request is sent, so only the room data and the flag change.
            if (GlobalGameManager.instance.GetGameMode() != GameMode.OFFLINE)
            {
                global::SocketControllerTP.instance.SendLeaveMatchRequest();
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Stops the winning sound before leaving; the coroutine runs on this component, so it
        /// stops early if this object is disabled or destroyed before it finishes.
        /// </summary>
        public void GoToMainMenu(bool isSendLeaveTableRequest)
        {
            SoundManager.instance.ToggleWinningSound(false);
            StartCoroutine(WaitAndLeaveTable(isSendLeaveTableRequest));
        }

        public void OnClickOnHomeButton()
        {
            GoToMainMenu(true);
        }

        /// <summary>
        /// Opening rebinds both toggle buttons and sets each indicator from the saved settings;
        /// closing only hides the panel.
        /// </summary>
        public void ShowIngameMenuScreen(bool isShow)
        {
            IngameMenuScreen.SetActive(isShow);

            if(isShow)
            {

                settingData = GlobalGameManager.instance.GetSettingsData();

                for (int i = 0; i < 2; i++)
                {
                    var btn = music_vib_OnOffObj[i].gameObject.GetComponent<Button>();
                    // Copies i so that each lambda captures its own index; the for-loop variable
                    // is shared across iterations.
                    var index = i;
                    // Listeners are removed before being added, so reopening the menu does not
                    // stack click handlers.
                    btn.onClick.RemoveAllListeners();

                    var gm = btn.transform.GetChild(3).gameObject;
                    btn.onClick.AddListener(() => OnClickOnSounds(index, gm));

                    // A null settings array is only logged, and that indicator keeps its current
                    // state.
                    if (settingData.settings != null)
                    {
                        if (settingData.settings[i])
                        {
                            gm.SetActive(false);
                        }
                        else
                        {
                            gm.SetActive(true);
                        }
                    }
                    else
                    {
                        Debug.LogError("Null Reference Exception found settingData is null ");
                    }
                }
            }
        }
        /// <summary>
        /// Flips the setting, saves the whole SettingsData back to GlobalGameManager, then shows
        /// obj when the setting is now off, e.g. true becomes false and the indicator appears.
        /// </summary>
        public void OnClickOnSounds(int settingsIndex, GameObject obj)
        {
            settingData.settings[settingsIndex] = !settingData.settings[settingsIndex];
            GlobalGameManager.instance.SetSettingsData(settingData);

            Debug.Log("Sound " + settingData.settings[settingsIndex]);
            if (settingData.settings[settingsIndex])
            {
                obj.SetActive(false);
            }
            else
            {
                obj.SetActive(true);
            }

            SoundManager.instance.PlayClickSound();
        }

        /// <summary>
        /// Clears isCardSeen and marks the bet as submitted before the fold request goes out, then
        /// hides the local player's bet panel.
        /// </summary>
        public void SendPackRequest()
        {
            InGameManagerTeenPatti.instance.isCardSeen = false;
            InGameManagerTeenPatti.instance.isBetSubmitted = true;
            global::SocketControllerTP.instance.SendFoldRequest();
            InGameManagerTeenPatti.instance.ToggleMyBetPanal(false);
        }

        /// <summary>
        /// Clears needtoReset, sends the card-seen request and calls ToggleCards(true, true) on the
        /// local player's object at once, without waiting for a reply; HandleUiEvents sets
        /// isCardSeen afterwards.
        /// </summary>
        public void SeeCardRequest()
        {
            InGameManagerTeenPatti.instance.needtoReset = false;
            global::SocketControllerTP.instance.SendCardSeenRequest();
            InGameManagerTeenPatti.instance.GetMyPlayerObject().ToggleCards(true, true);
        }

        public void ShowCardRequest()
        {
            // Coins are cast to int before the comparison; e.g. a bet of 500 with 400 coins stops
            // here with a popup, while 500 with 500 goes on.
            if(InGameManagerTeenPatti.instance.betBar.currentPlayingBet > (int)InGameManagerTeenPatti.instance.GetMyPlayerObject().GetPlayerData().coins)
            {
                ShowMessage("You don't have sufficient balance to send side show request", null, "OK");
                return;
            }
            else
            {
                InGameManagerTeenPatti.instance.betBar.CanWeApplyBet();
            }
            InGameManagerTeenPatti.instance.needtoReset = false;
            InGameManagerTeenPatti.instance.isBetSubmitted = true;
            InGameManagerTeenPatti.instance.ToggleMyBetPanal(false);
            // The bet is read after CanWeApplyBet runs, so any change that call makes to
            // currentPlayingBet is what gets sent.
            global::SocketControllerTP.instance.SendShowCardRequest(InGameManagerTeenPatti.instance.betBar.currentPlayingBet);
        }

        public void SwitchTableRequest()
        {
            StartCoroutine(WaitAndSwitchTable());
        }

        public void HandleUiEvents(InGameUiEventsTeenPatti eventType)
        {
            // Every event plays the click sound first; the Chat case does nothing beyond that.
            SoundManager.instance.PlayClickSound();
            switch (eventType)
            {
                case InGameUiEventsTeenPatti.Leave_Room:
                    {
                        // Yes leaves with a leave request and shows the Loading screen; No only
                        // closes this popup.
                        ShowInGameMessage("Are you sure you want to quit this game?", () =>
                        {
                            SoundManager.instance.PlayClickSound();
                            instance.GoToMainMenu(true);
                            instance.ToggleScreen(InGameScreensTeenPatti.Loading, true);
                        }, () =>
                        {
                            SoundManager.instance.PlayClickSound();
                            instance.ToggleScreen(InGameScreensTeenPatti.InGameMessage, false);
                        }, "Exit Game", "Yes", "No");
                        break;
                    }

                case InGameUiEventsTeenPatti.GoToLobby:
                    {
                        GoToMainMenu(true);
                        break;
                    }

                case InGameUiEventsTeenPatti.Rules:
                    {
                        InGameManagerTeenPatti.instance.ShowRulesScreen();
                        break;
                    }

                case InGameUiEventsTeenPatti.Settings:
                    {
                        // Closes Settings when it is present; when opening it, the in-game menu
                        // panel is also hidden.
                        if (IsScreenActive(InGameScreensTeenPatti.Settings))
                        {
                            Debug.LogError("---------1---------");
                            ToggleScreen(InGameScreensTeenPatti.Settings, false);
                        }
                        else
                        {
                            Debug.LogError("---------2---------");
                            ToggleScreen(InGameScreensTeenPatti.Settings, true);
                            ShowIngameMenuScreen(false);
                        }
                        break;
                    }

                case InGameUiEventsTeenPatti.IngameBack:
                    {
                        // Toggles the in-game menu panel based on its current active state.
                        if (IngameMenuScreen.activeInHierarchy)
                        {
                            ShowIngameMenuScreen(false);
                        }
                        else
                        {
                            ShowIngameMenuScreen(true);
                        }
                        break;
                    }

                case InGameUiEventsTeenPatti.Chat:
                    {
                        break;
                    }

                case InGameUiEventsTeenPatti.Info:
                    {
                        ToggleScreen(InGameScreensTeenPatti.Info, !IsScreenActive(InGameScreensTeenPatti.Info));
                    }
                    break;

                case InGameUiEventsTeenPatti.Pack:
                    {
                        SendPackRequest();
                    }
                    break;

                case InGameUiEventsTeenPatti.SeeCard:
                    {
                        SeeCardRequest();
                        // Set after SeeCardRequest, which does not set this flag itself.
                        InGameManagerTeenPatti.instance.isCardSeen = true;
                    }
                    break;

                case InGameUiEventsTeenPatti.ShowCard:
                    {
                        ShowCardRequest();
                    }
                    break;

                case InGameUiEventsTeenPatti.SideShow:
                    {
                        InGameManagerTeenPatti.instance.sendSideShowBet();
                        break;
                    }

                case InGameUiEventsTeenPatti.SwitchTable:
                    {

                        // Confirming runs SwitchTableRequest; the cancel callback is empty and the
                        // header is an empty string.
                        ShowInGameMessage("Are you sure want to leave the room?", ()=> SwitchTableRequest(), ()=> 
                        {
                        
                        }, "", "Switch Table", "Back To Room");
                        break;
                    }

                case InGameUiEventsTeenPatti.StartMatch:
                    {
                        // Only hides the start panel, and only when the socket controller exists;
                        // no start request is sent from this case.
                        if (global::SocketControllerTP.instance != null)
                        {
                            ShowStartMatchOption(false);
                        }
                        break;
                    }
            }
        }


        #region UI
        /// <summary>
        /// Retries ToggleScreen after 0.2 s; the retry goes through DestroyOldScreen again, so if
        /// other screens are still children of the layer it closes them and defers once more.
        /// </summary>
        IEnumerator WaitForAnimationToEnd(InGameScreensTeenPatti screenType, bool isShow, bool isLockButton = false, object[] messageOptions = null, Vector3 tableButtonPos = default)
        {
            yield return new WaitForSeconds(0.2f);

            ToggleScreen(screenType, isShow, isLockButton, messageOptions, tableButtonPos);
        }

        public void ShowMessage(string messageToShow, Action callBackMethod = null, string okButtonText = "OK")
        {
            // The placeholder objects are overwritten right away; what matters is the slot order
            // that SpawnScreen casts back.
            object[] messageOptions = new object[4]
            {
                new object (),
                new object (),
                new object (),
                new object ()
            };

            // Slot 0 true marks the single-button form, followed by the text, the callback and the
            // button label.
            messageOptions[0] = true;
            messageOptions[1] = messageToShow;
            messageOptions[2] = callBackMethod;
            messageOptions[3] = okButtonText;

            ToggleScreen(InGameScreensTeenPatti.MessageScreen, true, false, messageOptions);
        }

        public void ShowMessage(string messageToShow, Action onClickOnYes, Action onClickOnNo, string yesButtonText = "Yes", string noButtontext = "No")
        {
            object[] messageOptions = new object[6]
            {
                new object (),
                new object (),
                new object (),
                new object (),
                new object (),
                new object ()
            };

            // Slot 0 false marks the two-button form, followed by the text, the yes and no
            // callbacks, and the two labels; this shares MessageScreen with the overload above.
            messageOptions[0] = false;
            messageOptions[1] = messageToShow;
            messageOptions[2] = onClickOnYes;
            messageOptions[3] = onClickOnNo;
            messageOptions[4] = yesButtonText;
            messageOptions[5] = noButtontext;

            ToggleScreen(InGameScreensTeenPatti.MessageScreen, true, false, messageOptions);
        }


        public void ShowInGameMessage(string messageToShow, Action callBackMethod = null, string head = "Message", string okButtonText = "OK")
        {
            object[] messageOptions = new object[5]
            {
                new object (),
                new object (),
                new object (),
                new object (),
                new object ()
            };

            messageOptions[0] = true;
            messageOptions[1] = messageToShow;
            messageOptions[2] = callBackMethod;
            messageOptions[3] = okButtonText;
            // The header is appended at slot 4, after the fields that ShowMessage's single-button
            // form uses.
            messageOptions[4] = head;

            ToggleScreen(InGameScreensTeenPatti.InGameMessage, true, false, messageOptions);
        }

        public void ShowInGameMessage(string messageToShow, Action onClickOnYes, Action onClickOnNo, string head, string yesButtonText = "Yes", string noButtontext = "No")
        {
            object[] messageOptions = new object[7]
            {
                new object (),
                new object (),
                new object (),
                new object (),
                new object (),
                new object (),
                new object ()
            };

            messageOptions[0] = false;
            messageOptions[1] = messageToShow;
            messageOptions[2] = onClickOnYes;
            messageOptions[3] = onClickOnNo;
            messageOptions[4] = yesButtonText;
            messageOptions[5] = noButtontext;
            // The header sits last, at slot 6, after both labels; SpawnScreen reads it from there.
            messageOptions[6] = head;

            ToggleScreen(InGameScreensTeenPatti.InGameMessage, true, false, messageOptions);
        }


        /// <summary>
        /// Sets the button lock, then acts on DestroyOldScreen's status: 0 means the screen is
        /// already present (and hidden if isShow is false), so nothing more happens; 1 means other
        /// screens were just closed, so the call repeats after 0.2 s; 2 means the layer was empty,
        /// so the screen spawns when isShow is true.
        /// </summary>
        public void ToggleScreen(InGameScreensTeenPatti screenType, bool isShow, bool isLockButton = false, object[] messageOptions = null, Vector3 tableButtonPos = default)
        {
            ToggleButtonLock(isLockButton);

            int screenIndex = (int)screenType;

            UIScreenLayers uiLayer = GetScreenLayer(screenType);

            int showAnimationDestroyStatus = DestroyOldScreen(uiLayer, screenType, isShow);

            // E.g. asking for MessageScreen while Loading sits on LAYER_6 closes Loading and gives
            // 1; asking again while MessageScreen is up gives 0.
            if (showAnimationDestroyStatus == 0)
            {
                return;
            }
            else if (showAnimationDestroyStatus == 1)
            {
                StartCoroutine(WaitForAnimationToEnd(screenType, isShow, isLockButton, messageOptions, tableButtonPos));
            }
            else
            {
                if (isShow)
                {
                    // A missing or out-of-range prefab is only logged, and no screen appears.
                    if (screenIndex < screens.Length)
                    {
                        if (screens[screenIndex] != null)
                        {
                            SpawnScreen(uiLayer, screenType, messageOptions, tableButtonPos);
                        }
                        else
                        {

                            Debug.LogError("Null Reference Exception Found screen is null = " + screenType);
                        }
                    }
                    else
                    {
                        Debug.LogError("Index Out of range Exeption please assign screen " + screenType);
                    }
                }
            }
        }

        /// <summary>
        /// Instantiates the prefab under its layer, then sets it up by type: SocketMessage caches
        /// its child Text, and the two message screens unpack messageOptions based on slot 0; other
        /// types get no setup.
        /// </summary>
        void SpawnScreen(UIScreenLayers uiLayer, InGameScreensTeenPatti screenName, object[] messageOptions, Vector3 tableButtonPos)
        {
            GameObject go = Instantiate(screens[(int)screenName], screenLayers[(int)uiLayer]);

            switch (screenName)
            {
                case InGameScreensTeenPatti.SocketMessage:
                    {
                        socketMessageText = go.transform.Find("Text").gameObject.GetComponent<Text>();
                        break;
                    }

                case InGameScreensTeenPatti.MessageScreen:
                    {
                        if (messageOptions != null)
                        {
                            // Length above 2 is the only size check; the casts below still expect
                            // the full arrays built by the ShowMessage overloads.
                            if (messageOptions.Length > 2)
                            {
                                if ((bool)messageOptions[0])
                                {
                                    go.GetComponent<MessageScript>().ShowSingleButtonPopUp((string)messageOptions[1], (Action)messageOptions[2], (string)messageOptions[3]);
                                }
                                else
                                {
                                    go.GetComponent<MessageScript>().ShowDualButtonPopUp((string)messageOptions[1], (Action)messageOptions[2], (Action)messageOptions[3], (string)messageOptions[4], (string)messageOptions[5]);
                                }
                            }
                            else
                            {
                                Debug.LogError("Array index out of range exception found messageOptions array is not valid = " + messageOptions.Length);
                            }
                        }
                        else
                        {
                            Debug.LogError("Null reference exception found messagOptions are null");
                        }
                        break;
                    }

                case InGameScreensTeenPatti.InGameMessage:
                    {
                        if (messageOptions != null)
                        {
                            // Same check as MessageScreen; the single-button form needs five slots
                            // and the two-button form seven.
                            if (messageOptions.Length > 2)
                            {
                                if ((bool)messageOptions[0])
                                {
                                    go.GetComponent<InGameMessageScript>().ShowSingleButtonPopUp((string)messageOptions[1], (Action)messageOptions[2], (string)messageOptions[3], (string)messageOptions[4]);
                                }
                                else
                                {
                                    go.GetComponent<InGameMessageScript>().ShowDualButtonPopUp((string)messageOptions[1], (Action)messageOptions[2], (Action)messageOptions[3], (string)messageOptions[4], (string)messageOptions[5], (string)messageOptions[6]);
                                }
                            }
                            else
                            {
                                Debug.LogError("Array index out of range exception found messageOptions array is not valid = " + messageOptions.Length);
                            }
                        }
                        else
                        {
                            Debug.LogError("Null reference exception found messagOptions are null");
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Closes every screen of this type on its layer through ScreenScript.ToggleScreen(false,
        /// false), then sets the button lock.
        /// </summary>
        public void DestroyOldScreen(InGameScreensTeenPatti screenName, bool isLockButton = false)
        {
            UIScreenLayers uiLayer = GetScreenLayer(screenName);

            for (int i = 0; i < screenLayers[(int)uiLayer].childCount; i++)
            {
                ScreenScript temp = screenLayers[(int)uiLayer].GetChild(i).gameObject.GetComponent<ScreenScript>();
                if ((InGameScreensTeenPatti)temp.GetScreenType() == screenName)
                {
                    temp.ToggleScreen(false, false);
                }
            }

            ToggleButtonLock(isLockButton);
        }

        /// <summary>
        /// Closes every screen on the layer whatever its type, then sets the button lock.
        /// </summary>
        public void DestroyOldScreen(UIScreenLayers uiLayer, bool isLockButton = false)
        {
            for (int i = 0; i < screenLayers[(int)uiLayer].childCount; i++)
            {
                screenLayers[(int)uiLayer].GetChild(i).gameObject.GetComponent<ScreenScript>().ToggleScreen(false, false);
            }

            ToggleButtonLock(isLockButton);
        }

        /// <summary>
        /// Closes the other screens on the layer. Returns 0 if the requested screen is already on the layer, 1 if only other screens were closed, else 2.
        /// </summary>
        public int DestroyOldScreen(UIScreenLayers uiLayer, InGameScreensTeenPatti screenName, bool isShow)
        {
            // Set when any screen of another type was on the layer and has just been closed.
            bool toRetunOne = false;

            // Holds the last child matching the requested type, if there is one.
            ScreenScript screentToDestory = null;

            for (int i = 0; i < screenLayers[(int)uiLayer].childCount; i++)
            {
                ScreenScript obj = screenLayers[(int)uiLayer].GetChild(i).gameObject.GetComponent<ScreenScript>();

                if ((InGameScreensTeenPatti)obj.GetScreenType() != screenName)
                {
                    toRetunOne = true;
                    screenLayers[(int)uiLayer].GetChild(i).gameObject.GetComponent<ScreenScript>().ToggleScreen(false, false);
                    continue;
                }
                screentToDestory = obj;
            }

            if (!isShow && screentToDestory != null)
                screentToDestory.ToggleScreen(false, false);

            // E.g. Loading up and MessageScreen requested gives 1; MessageScreen already up alone
            // gives 0; an empty layer gives 2.
            if (toRetunOne)
            {
                if(screentToDestory != null)
                {
                    if (!isShow)
                        screentToDestory.ToggleScreen(false, false);

                    return 0;
                }
                return 1;
            }
            else
            {
                if (screentToDestory != null)
                {
                    if (!isShow)
                       screentToDestory.ToggleScreen(false, false);

                    return 0;
                }
                return 2;
            }
        }

        /// <summary>
        /// Settings goes to LAYER_2, SocketMessage to LAYER_4 and Info to LAYER_5; every other
        /// type, listed or not, goes to LAYER_6, and nothing maps to LAYER_1 or LAYER_3.
        /// </summary>
        public UIScreenLayers GetScreenLayer(InGameScreensTeenPatti screenName)
        {
            switch (screenName)
            {
                case InGameScreensTeenPatti.Settings:
                    {
                        return UIScreenLayers.LAYER_2;
                    }

                case InGameScreensTeenPatti.SocketMessage:
                    {
                        return UIScreenLayers.LAYER_4;
                    }

                case InGameScreensTeenPatti.Info:
                    {
                        return UIScreenLayers.LAYER_5;
                    }

                case InGameScreensTeenPatti.Loading:
                case InGameScreensTeenPatti.MessageScreen:
                case InGameScreensTeenPatti.InGameMessage:
                case InGameScreensTeenPatti.SideShowPopUp:
                    {
                        return UIScreenLayers.LAYER_6;
                    }

                default:
                    return UIScreenLayers.LAYER_6;
            }
        }

        /// <summary>
        /// Looks only on the layer that GetScreenLayer gives, so what counts is being a child
        /// there.
        /// </summary>
        public bool IsScreenActive(InGameScreensTeenPatti screenName)
        {
            UIScreenLayers uiLayer = GetScreenLayer(screenName);

            for (int i = 0; i < screenLayers[(int)uiLayer].childCount; i++)
            {
                if ((InGameScreensTeenPatti)screenLayers[(int)uiLayer].GetChild(i).gameObject.GetComponent<ScreenScript>().GetScreenType() == screenName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Each loop returns on its first child, so this gives the type of the first child of
        /// LAYER_6, else LAYER_4, else LAYER_1, else LAYER_2, else NULL; LAYER_5, where Info lives,
        /// is not checked.
        /// </summary>
        public InGameScreensTeenPatti GetDestroyableActiveScreen()
        {
            for (int i = 0; i < screenLayers[(int)UIScreenLayers.LAYER_6].childCount; i++)
            {
                return (InGameScreensTeenPatti)screenLayers[(int)UIScreenLayers.LAYER_6].GetChild(i).gameObject.GetComponent<ScreenScript>().GetScreenType();
            }

            for (int i = 0; i < screenLayers[(int)UIScreenLayers.LAYER_4].childCount; i++)
            {
                return (InGameScreensTeenPatti)screenLayers[(int)UIScreenLayers.LAYER_4].GetChild(i).gameObject.GetComponent<ScreenScript>().GetScreenType();
            }

            for (int i = 0; i < screenLayers[(int)UIScreenLayers.LAYER_1].childCount; i++)
            {
                return (InGameScreensTeenPatti)screenLayers[(int)UIScreenLayers.LAYER_1].GetChild(i).gameObject.GetComponent<ScreenScript>().GetScreenType();
            }

            for (int i = 0; i < screenLayers[(int)UIScreenLayers.LAYER_2].childCount; i++)
            {
                return (InGameScreensTeenPatti)screenLayers[(int)UIScreenLayers.LAYER_2].GetChild(i).gameObject.GetComponent<ScreenScript>().GetScreenType();
            }

            return InGameScreensTeenPatti.NULL;
        }

        /// <summary>
        /// Returns the first matching child on the screen's layer, or null when there is none.
        /// </summary>
        public GameObject GetScreen(InGameScreensTeenPatti screenName)
        {
            UIScreenLayers uiLayer = GetScreenLayer(screenName);

            for (int i = 0; i < screenLayers[(int)uiLayer].childCount; i++)
            {
                ScreenScript screen = screenLayers[(int)uiLayer].GetChild(i).gameObject.GetComponent<ScreenScript>();
                if ((InGameScreensTeenPatti)screen.GetScreenType() == screenName)
                {
                    return screen.gameObject;
                }
            }
            return null;
        }

        public void ShowSocketMessage(string message)
        {
            // Unity's overloaded null check also treats a destroyed screen's Text as null, which
            // leads to a respawn.
            if (socketMessageText != null)
            {
                socketMessageText.text = message;
            }
            else
            {
                // SpawnScreen fills socketMessageText during this call only when LAYER_4 was
                // empty; if a SocketMessage screen is already there, the text stays null and the
                // branch below logs.
                ToggleScreen(InGameScreensTeenPatti.SocketMessage, true);
                if (socketMessageText != null)
                {
                    socketMessageText.text = message;
                }
                else
                {
                    ToggleScreen(InGameScreensTeenPatti.SocketMessage, true);
                    Debug.LogError("Null Reference Exception found socketMessageText is null ");
                }
            }
        }


        #endregion UI

        #region BUTTON_LOCK

        /// <summary>
        /// Cancels any pending unlock and sets the flag; when locking, it schedules
        /// UnlockButtonEvents with a 0 s delay, so the lock lasts only until Unity next runs
        /// pending invokes.
        /// </summary>
        public void ToggleButtonLock(bool isLockButtons)
        {
            if (IsInvoking("UnlockButtonEvents"))
            {
                CancelInvoke("UnlockButtonEvents");
            }

            isButtonLock = isLockButtons;

            if (isLockButtons)
            {
                Invoke("UnlockButtonEvents", 0);
            }
        }

        public bool IsButtonLock()
        {
            return isButtonLock;
        }

        /// <summary>
        /// Reached through Invoke by name, so the string in ToggleButtonLock must match this
        /// method's name.
        /// </summary>
        void UnlockButtonEvents()
        {
            isButtonLock = false;
        }
        #endregion BUTTON_LOCK

    }
}
