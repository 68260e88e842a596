using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using System.Collections.Generic;

namespace Rummy
{
    public class InGameUiManager : ScreenLoader
    {
        [SerializeField] GameInstance _gameInstance;
        [SerializeField] GameLayers gameLayers;
        [SerializeField] Table_Cards tableCards;
        [SerializeField] Button backButton;
        [SerializeField] GameObject chatButton;
        [SerializeField] GameObject addGameButton;
        [SerializeField] GameObject playerPositionTemplate;
        [SerializeField] TableText _tableText;
        [SerializeField] Text _pointText;
        [SerializeField] PlayerUiManager[] playerUiManagers;
        [SerializeField] InteractionButtons interactionButtons;
        [SerializeField] RectTransform blockCardBg;
        [SerializeField] TopUI _topUi;
        [SerializeField] Image tableImage;
        public Toggle autoSortToggle;

        public string lastRoundNumber;
        public float _entryAmt;
        [SerializeField] Text _deckCountText;

        [SerializeField] GameObject _startGameButton;
        #region UiConroller
        void Awake()
        {
            GetCanvas().GetComponent<CanvasScaler>().matchWidthOrHeight = GameConstants.ResolutionDetails.HORIZONTAL_CANVAS_SCALER_VALUE;
        }

        void Start()
        {
            Init(PrefabsContainer.Prefabs.inGame.GetPrefabsAsScreen());
            GetTableText().SetText("");
            SetPointText("---");
            autoSortToggle.isOn = false;
            interactionButtons.HideAllButtons();
            interactionButtons.ToggleDropButton(false);

            GameType gameType = _gameInstance.InGame.inGameManager.GetGameData().roomData.type;

            for (int i = 0; i < playerUiManagers.Length; i++)
            {
                playerUiManagers[i].Init(gameType);
            }

            GetTopUI().UpdateDetails(_gameInstance.InGame.inGameManager.GetGameData().roomData, _gameInstance.InGame.inGameManager.GetGameData().playerDetails);
            _entryAmt = _gameInstance.InGame.inGameManager.GetGameData().roomData.entryFee;
            RefreshPlayerPosition(_gameInstance.InGame.inGameManager.GetGameData().roomData.GetPlayersCount());
            ToggleChatButton(false);
            StartCoroutine(WaitAndHideLeaveButton());
            ToggleBlockCardBg(false, null);
            PlayerDataManager.OnProfileDataUpdate_Event += OnUserBalanceUpdated;
            OnUserBalanceUpdated();
            UpdateTableSprite();
            if (_deckCountText != null) {
                _deckCountText.text = _gameInstance.InGame.inGameManager.GetGameData().roomData.numberOfDeck.ToString() + " Decks";
            }
            ToggleStartGameButton(false);


        }

        void OnDestroy()
        {
            PlayerDataManager.OnProfileDataUpdate_Event -= OnUserBalanceUpdated;
        }

        public void RefreshPlayerPosition(int m_playerCount = -1)
        {
            for (int i = 0; i < playerUiManagers.Length; i++)
            {
                playerUiManagers[i].ResetPos();
            }

            int playerCount = _gameInstance.InGame.inGameManager.GetGameData().roomData.GetPlayersCount();

            if (m_playerCount > 0)
            {
                playerCount = m_playerCount;
            }
            else if (_gameInstance.InGame.inGameManager.GetGameData().players != null && _gameInstance.InGame.inGameManager.GetGameData().players.Count > 0) {
                playerCount = _gameInstance.InGame.inGameManager.GetGameData().players.Count;
            }
            
            if (playerCount < 2)
            {
                playerCount = 2;
            }

            if (playerCount > playerUiManagers.Length)
            {
                playerCount = playerUiManagers.Length;
                Debug.LogError("player count is more than available UI design");
            }
            GameObject spawnedPlayerPositionObject = Instantiate(playerPositionTemplate, playerUiManagers[0].transform.parent.parent);
            Transform spawnedPlayerPositions = spawnedPlayerPositionObject.transform.GetChild(playerCount - 2);
            for (int i = 1; i < playerUiManagers.Length; i++)
            {
                if (i < playerCount)
                {
                    playerUiManagers[i].ToggleUI(true);
                    playerUiManagers[i].transform.position = spawnedPlayerPositions.GetChild(i - 1).position;
                }
                else
                {
                    playerUiManagers[i].ToggleUI(false);
                }
            }
            Destroy(spawnedPlayerPositionObject);
#if PRE_RELEASE || DEVELOPMENT_BUILD || UNITY_EDITOR
            DebugLogGame.Log("refreshed", this);
#endif
        }

        public void ToggleStartGameButton(bool isShow) {
            _startGameButton.SetActive(isShow);
        }

        public void OnUserBalanceUpdated()
        {
            _topUi.UpdateBalanceText();
        }

        void UpdateTableSprite() {
        }
        IEnumerator WaitAndHideLeaveButton()
        {
            Vector3 scale = backButton.transform.localScale;
            backButton.transform.localScale = Vector3.zero;
            yield return new WaitForSeconds(2);
            backButton.transform.localScale = scale;
        }
        #endregion
        #region Buttons


        /// <summary>
        /// for button In Scrollview
        /// </summary>
        /// <param name="selectedIndex"></param>
        public void ChangeTable(int selectedIndex)
        {
            if (PrefabsContainer.Prefabs.inGame.tableSprites != null && PrefabsContainer.Prefabs.inGame.tableSprites.Length  > selectedIndex)
            {
                tableImage.sprite = PrefabsContainer.Prefabs.inGame.tableSprites[selectedIndex];
            }
        }





        public void ToggleChatButton(bool isShow)
        {
            chatButton.SetActive(isShow);
        }

        public void ToggleBackButton(bool isShow)
        {
            if (backButton != null)
            {
                backButton.interactable = isShow;
            }
        }

        #endregion

        #region Getters

        public TopUI GetTopUI()
        {
            return _topUi;
        }

        #region EmojiAndMessages

        public void CheckIfEmojiLayerIsOverlapping()
        {
            gameLayers.emojiAndMessageLayer.gameObject.SetActive(_gameInstance.InGame.GetResultScreenUiManager() != null);
        }



        public void ToggleBlockCardBg(bool isShow, List<Card> cards = null)
        {
            if (blockCardBg != null && blockCardBg.transform.localScale.x > 0)
            {
                blockCardBg.gameObject.SetActive(isShow);
                if (isShow)
                {
                    UtilityScript.MatchSizeToCard(blockCardBg, cards, GetCanvas());
                }
                if (cards == null || cards.Count <= 0)
                {
                    blockCardBg.gameObject.SetActive(false);
                }
            }
        }

        public void HideBlockCardBg()
        {
            if (blockCardBg != null)
            {
                blockCardBg.gameObject.SetActive(false);
            }
        }

        public InteractionButtons GetInteractionButtons()
        {
            return interactionButtons;
        }

        #endregion
        #endregion



        #region PopUps


        #endregion

        public override void OnClickedOnBackButton()
        {
            if (backButton.interactable)
            {
                ShowMessage(new MessageParameters(
                    "Are you sure you want to leave this table?", () => {
                        LoadMainMenu();
                    }, () => {
                   
                }, "Yes", "No"));
            }
        }


        public void HandleClickEvent(string eventName)
        {
            SoundController.PlaySound(SoundType.Click);
            switch (eventName)
            {
                case "back":
                    ShowDoubleButtonPopUP("Are you sure you want to leave this table?", () => {
                        LoadMainMenu();
                    });
                    break;
                case "drop":
                    if (!_gameInstance.InGame.inGameManager.MyPlayer.IsTimeAvailableToPlayTurn()) { return; }
                    int dropPoints = _gameInstance.InGame.inGameManager.GetGameData().roomData.middleDropPoint;

                    if (_gameInstance.InGame.inGameManager.MyPlayer != null && _gameInstance.InGame.inGameManager.MyPlayer.GetPlayerData().TotalTurnCount <= 0) {
                        dropPoints = _gameInstance.InGame.inGameManager.GetGameData().roomData.firstDropPoint;
                    }

                    if (_gameInstance.InGame.inGameManager.GetGameData().roomData.gameMode == GameMode.Practice || _gameInstance.InGame.inGameManager.GetGameData().roomData.gameMode == GameMode.Cash)
                    {
                        if (_gameInstance.InGame.inGameManager.GetGameData().roomData.type == GameType.Point) {
                            ShowMessage(new MessageParameters(
                           "Are you sure you want to drop this game? Your score will be " + dropPoints.ToString() + " for this round", () => {
                               interactionButtons.HideAllButtons();
                               _gameInstance.InGame.inGameManager.MyPlayer.OnClickOnDropRound();
                           }, () => {
                               interactionButtons.HideAllButtons();
                               _gameInstance.InGame.inGameManager.MyPlayer.OnClickOnDropRound();
                               _gameInstance.InGame.inGameManager.Rematch();
                           }, "Drop", "Drop & Move",true));
                            return;
                        }
                    }
                    ShowMessage(new MessageParameters("Are you sure you want to drop this game? Your score will be " + dropPoints.ToString() + " for this round", () => {
                        interactionButtons.HideAllButtons();
                        _gameInstance.InGame.inGameManager.MyPlayer.OnClickOnDropRound();
                    }, () => {
                    }, "Yes", "No"));
                    break;
                case "discard":
                    DebugLogGame.Log("Discard ");
                    if (!_gameInstance.InGame.inGameManager.MyPlayer.IsTimeAvailableToPlayTurn()) { return; }
                    _gameInstance.InGame.inGameManager.MyPlayer.DiscardCard();
                    interactionButtons.HideAllButtons();
                    break;
                case "group":
                    SoundController.PlaySound(SoundType.Click);
                    _gameInstance.InGame.inGameManager.MyPlayer.MakeGroupOfSelectedCard();
                    interactionButtons.HideAllButtons();
                    break;
                case "show":
                    if (!_gameInstance.InGame.inGameManager.MyPlayer.IsTimeAvailableToPlayTurn()) { return; }
                    ShowMessage(new MessageParameters(
                        "Are you sure you want to show?", () => {
                            interactionButtons.HideAllButtons();
                            _gameInstance.InGame.inGameManager.MyPlayer.ShowCardForSubmission();
                        }, () => { }, "Yes", "No"
                    ));
                    break;
                case "settings":
                    if (IsScreenActive((int)InGameScreens.Settings))
                    {
                        return;
                    }
                    ShowScreen(InGameScreens.Settings);
                    break;
                case "chat":
                    if (_gameInstance.InGame.inGameManager.Flags().IsCardDistributionAnimationEnded) {
                        ShowScreen(InGameScreens.Chat);
                    }
                    break;
                case "info":
                    ShowScreen(InGameScreens.GameInfo);
                    break;
                case "addGame":
                  if(_gameInstance.InGame.inGameManager.GetGameData().roomData.gameMode == GameMode.Practice
                        || _gameInstance.InGame.inGameManager.GetGameData().roomData.gameMode == GameMode.PrivateTable
                        || _gameInstance.InGame.inGameManager.GetGameData().roomData.gameMode == GameMode.Tournament)
                    {
                        ShowSingleButtonPopUP("You cannot add table while playing Private Table , Tournament or Practice. ");
                        return;
                    }
                    ShowScreen(InGameScreens.AddGame);
                    break;
                case "scoreBoard":
                    ShowScreen(InGameScreens.Scoreboard);
                    break;
                case "lastDeal":
                    ShowScreen(InGameScreens.LastHand);
                    break;
                case "startGame":
                    ToggleStartGameButton(false);
                    string jsonData = JsonUtility.ParseIntoString(new UGSData<string>(_gameInstance.InGame.inGameManager.GetGameData().GetSocketTableId()));
                    _gameInstance.InGame.socketController.SendToSocketServer(RequestEvents.START_PRIVATE_TABLE_GAME, jsonData);
                    break;
            }
        }

        #region Message/Popups

        public void SetPointText(string txt)
        {
            _pointText.text = txt;
        }

        public void ShowMessage(MessageParameters message)
        {
            ShowScreen(InGameScreens.Message, message);
        }

        public void ShowSingleButtonPopUP(string m_messageToShow,
             System.Action m_callBack = null,
            string m_okButtonText = "OK",
            bool m_isConvertToLocalLanguege = true)
        {

                MessageParameters gameMessage = new MessageParameters();
            gameMessage.isShowingSingleButtonPopUp = true;
            gameMessage.isShowingDrop = false;
            gameMessage.messageToShow = m_messageToShow;      
            gameMessage.onClickOnOk = m_callBack;
           
            gameMessage.okButtonText = m_okButtonText;
            ShowMessage(gameMessage);
        }

        public void ShowDoubleButtonPopUP(string m_messageToShow,
                System.Action m_yes_callBack = null, System.Action m_no_callBack = null, 
                string m_yesButtonText = "Yes",
                string m_noButtonText = "No",
                bool m_isConvertToLocalLanguege = true,
                bool isShowDrop = false)
        {

            MessageParameters gameMessage = new MessageParameters();
            gameMessage.isShowingSingleButtonPopUp = false;
            gameMessage.isShowingDrop = isShowDrop;
            gameMessage.messageToShow = m_messageToShow; 
            gameMessage.onClickOnYes = m_yes_callBack;
            gameMessage.onClickOnNo = m_no_callBack;

            gameMessage.yesButtonText = m_yesButtonText;
            gameMessage.noButtonText = m_noButtonText;
            ShowMessage(gameMessage);
        }

        #endregion

        #region Screens
        public void DestroyScreen(InGameScreens screenName)
        {
            base.DestroyScreen((int)screenName);
        }
        public void ShowScreen(InGameScreens screenName, params object[] parameters)
        {
            ScreenParameters _screenParameters = new ScreenParameters(parameters);
            _screenParameters._gameInstances = _gameInstance;

            base.SpawnScreen((int)screenName, _screenParameters);
        }
        #endregion

        #region Dispose Operations

        public TableText GetTableText()
        {
            return _tableText;
        }

        public PlayerUiManager[] GetPlayerUIManager()
        {
            return playerUiManagers;
        }



        public GameLayers GetAllGameLayers()
        {
            return gameLayers;
        }

        public Table_Cards GetTableCards()
        {
            return tableCards;
        }

        public void LoadMainMenu()
        {
            _gameInstance.InGame.inGameManager.LoadMainMenu();
        }

        #endregion






        public void ActivateButtonsAccordingToCardSelection(int selectedCardCount, PlayerAction playerActionToBeHappen, Card lastSelectedCard)
        {
            if (selectedCardCount == 0)
            {
                interactionButtons.HideAllButtons();
            }
            else if (selectedCardCount == 1)
            {
                if (playerActionToBeHappen == PlayerAction.Discard)
                {
                    interactionButtons.ShowButton(InteractionButtons.ButtonType.ShowAndDiscard, lastSelectedCard);
                }
                else
                {
                    interactionButtons.HideAllButtons();
                }
            }
            else
            {
                interactionButtons.ShowButton(InteractionButtons.ButtonType.Group, lastSelectedCard);
            }
        }
    }



    [System.Serializable]
    public class GameLayers
    {
        public RectTransform allCardsParent;
        public RectTransform topLayerCardParent, stripsLayer, emojiAndMessageLayer;
    }

    [System.Serializable]
    public class Table_Cards
    {
        public TableCards deck, show, discards, wildJoker;
    }

    [System.Serializable]
    public class InteractionButtons
    {
        public Button groupButton, discardButton, showButton, dropButton;
        public Transform buttonPosTemplate;

        

        [System.Serializable]
        public enum ButtonType
        {
            Group, Discard, Show, ShowAndDiscard
        }

        public void HideAllButtons()
        {
            groupButton.gameObject.SetActive(false);
            discardButton.gameObject.SetActive(false);
            showButton.gameObject.SetActive(false);
        }

        public void ToggleDropButton(bool isShow,
            GameType gameType = GameType.Deal,
            PlayerScript m_MyPlayerOject = null,
            RoomData m_roomData = null)
        {
            if (isShow && gameType == GameType.Deal)
            {
                if (m_roomData == null || !m_roomData.isTournament) {
                    isShow = false;
                }
            }


            if (isShow && gameType == GameType.Pool) {
                if (m_MyPlayerOject != null && m_roomData != null) {

                    int roomPoolPoint = (int)m_roomData.gameOrPoint;
                    if (m_MyPlayerOject.GetPlayerData().TotalTurnCount > 0) {
                        roomPoolPoint = roomPoolPoint - (m_roomData.middleDropPoint + 1);
                    }  else {
                        roomPoolPoint = roomPoolPoint - (m_roomData.firstDropPoint + 1);
                    }


                    if (m_MyPlayerOject.GetPlayerData().TotalPoints > roomPoolPoint) {
                        isShow = false;
                    }
                    else {
                        isShow = true;
                    }
                }
                DebugLogGame.Log("PoolPointDrop:::: " + isShow);
            }

            dropButton.gameObject.SetActive(isShow);
        }



        public void ShowButton(ButtonType buttonType, Card lastSelectedCard)
        {
            HideAllButtons();
            switch (buttonType)
            {
                case ButtonType.Group:
                    groupButton.gameObject.SetActive(true);
                    break;
                case ButtonType.Discard:
                    discardButton.gameObject.SetActive(true);
                    break;
                case ButtonType.Show:
                    showButton.gameObject.SetActive(true);
                    break;
                case ButtonType.ShowAndDiscard:
                    showButton.gameObject.SetActive(true);
                    discardButton.gameObject.SetActive(true);
                    break;
                default: break;
            }
        }
    }

    [System.Serializable]
    public class TopUI
    {
        public GameObject pointModeUI, otherModeUI;
        public Text gameName, balanceText, entryFeePointMode, entryFeeOtherMode, winAmtOtherMode;
        public GameObject scoreboardBtn;
        public GameObject lastDealBtn;

        public void UpdateBalanceText()
        {
            balanceText.text = UtilityScript.GetRound(PlayerDataManager.GetPlayerGameDetails().GetTotalBalance());
        }

        public void UpdateDetails(RoomData roomData, List<GameData.PlayerDetails> playerDetails)
        {
            if (roomData.gameMode == GameMode.Practice)
            {
                entryFeePointMode.text = entryFeeOtherMode.text = "Free";
                winAmtOtherMode.text = "Free";
            }
            else
            {
                entryFeePointMode.text = entryFeeOtherMode.text = UtilityScript.GetRound(roomData.GetEntryAmount());
            }
            gameName.text = roomData.GetRoomName();
            if (roomData.type == GameType.Point)
            {
                pointModeUI.SetActive(true);
                otherModeUI.SetActive(false);
                lastDealBtn.SetActive(false);
                scoreboardBtn.SetActive(false);
            }
            else
            {
                pointModeUI.SetActive(false);
                otherModeUI.SetActive(true);
                scoreboardBtn.SetActive(true);
                lastDealBtn.SetActive(true);
            }
        }

        public void UpdateRoundDetails(RoomData roomData, int roundNo, string tableID, List<GameData.PlayerDetails> playerDetails, bool isShowWinAmt, string playerNos) {
            if (roundNo <= 0)
            {
                roundNo = 1;
            }
            if (roomData.type == GameType.Point)
            {
                gameName.text = "#" + tableID + "-" + playerNos +  " PL. " + roomData.GetRoomName();
            }
            else {
                gameName.text = "#" + tableID + "-" + playerNos + " PL. " + roomData.GetRoomName() + "-" + roundNo.ToString();
            }
            if (isShowWinAmt && roomData.gameMode != GameMode.Practice)
            {
                winAmtOtherMode.text = roomData.GetWinningAmount(playerDetails);
            }
            else
            {
                winAmtOtherMode.text = "--";
            }
        }
    }
}
