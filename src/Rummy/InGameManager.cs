/*
 * Runs one rummy table on the client. Socket events come in through OnSocketResponseFound, and a
 * switch hands each one to a handler that updates the table piles, the player objects and the UI
 * screens; join, reconnect and last-round requests go back to the server. Start wires the shared
 * GameData to this scene and initializes the socket controller. Each PLAYER_OBJECT event rebuilds
 * the turn order, and once the server reports the match started, StartGame creates the player
 * objects and either animates the deal or skips to its end handler. Turn events are parsed into
 * TurnChangeData and applied by OnPlayerActionEventFound, which moves the turn and animates
 * opponent picks and discards. The GameFlags instance holds the state that handlers share across
 * events.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.Object;

namespace Rummy
{
    /// <summary>
    /// Awake assigns the static Instance, so when several tables are loaded, Instance returns the
    /// manager that woke last. Leaving a table goes through LoadMainMenu, LeaveTableAndDestroyScene
    /// or RemoveTableWithoutSendingLeaveRequest. They differ in whether a leave request is sent and
    /// how long the scene lingers before it is destroyed.
    /// </summary>
    public class InGameManager : MonoBehaviour
    {
        /// <summary>
        /// Gives access to the sibling in-game components: the UI manager, the socket controller
        /// and the result, submission, history and scoreboard screens. Start also stores it in
        /// GameData, so code that holds only GameData reaches the same components.
        /// </summary>
        public GameInstance _gameInstances;

        /// <summary>
        /// Shared state for this table. Start replaces it with the first object of the screen
        /// parameters when there are any. It is passed by ref to GameManager.AddGame and
        /// RemoveGame, so it is the object GameManager tracks for this table.
        /// </summary>
        [SerializeField] private GameData _gameData;
        /// <summary>
        /// Last joker card set by SetWildJoker. It starts as a new CardData, so GetWildJoker().rank
        /// can be read by the pick and discard animations before any JOKER_CARD_DETAILS event has
        /// arrived.
        /// </summary>
        [SerializeField] private CardData _wildJokerCard = new CardData();

        /// <summary>
        /// Player whose turn it is. OnPlayerActionEventFound assigns it from turn events, and the
        /// turn countdown handler reads it to show the timer on that player.
        /// </summary>
        private PlayerScript currentPlayer;
        /// <summary>
        /// User ids in the order they appear in the last PLAYER_OBJECT payload. Turn indexes from
        /// ON_TURN_CHANGE are resolved against this list. A count of one or less when matchmaking
        /// ends means no opponent joined.
        /// </summary>
        private List<string> playerTurnOrder = new List<string>();
        private Table_Cards tableCards;
        /// <summary>
        /// Counts "join again" replies and starts at zero in Start. A join is resent while the
        /// count is below 3. Trace: counts 0, 1 and 2 each resend and then increment, and at 3 the
        /// failure message shows. That gives three resends in all.
        /// </summary>
        private int reJoinRetryCount;
        /// <summary>
        /// Counts turn countdown ticks that arrive with no current player. It is reset only when it
        /// reaches 2 and reconnection starts, so two such ticks far apart also trigger a reconnect.
        /// </summary>
        private int retryCount;
        /// <summary>
        /// Per-table state read and written by many socket handlers through Flags(). Values carry
        /// over between rounds unless a handler or ResetTableForNextRound sets them again.
        /// </summary>
        [SerializeField] private GameFlags _gameFlags = new GameFlags();
        /// <summary>
        /// Cleared in Start. CheckPrivateTableForVideoChat sets it for private video tables with a
        /// paid entry.
        /// </summary>
        public bool isForVideoChat= false;
        [System.Serializable]
        public class GameFlags
        {
            /// <summary>
            /// Last value from TOSS_TIMER, -1 before the first tick. TOSS_DATA acts only when this
            /// is above zero, and animates only at 9 or more. For example, a value of 5 marks the
            /// toss done without animating it.
            /// </summary>
            public int currentTossCountDown = -1;
            public bool IsResultShown;
            /// <summary>
            /// Set when SHOW_CARD_TIME names this user as the show maker. While true, the card
            /// submission screen is not opened again by SHOW_CARD_TIME or
            /// CHECK_CORRECT_SHOW_COUNT_DOWN. StartGame clears it for each round.
            /// </summary>
            public bool IsCardSubmited;
            /// <summary>
            /// Guards GameManager.AddGame, so the table is registered once, on the first
            /// PLAYER_OBJECT that carries a table id.
            /// </summary>
            public bool IsGameAdded;
            /// <summary>
            /// Becomes true in OnCardDistributionAnimationEnded and false in
            /// ResetTableForNextRound. Turn countdown ticks are dropped while it is false. A
            /// successful reconnect while it is false reloads the scene.
            /// </summary>
            public bool IsCardDistributionAnimationEnded;
            /// <summary>
            /// Tells StartGame whether to animate the deal. Start sets it false when GameData is
            /// reconnecting; the round reset and an animated toss set it true.
            /// </summary>
            public bool IsShowCardDistributionAnimation;
            /// <summary>
            /// True after the deal end handler has run. While false, PLAYER_OBJECT refreshes the
            /// round number in the top UI. SetWildJoker passes it to the hand and the piles with
            /// the joker rank.
            /// </summary>
            public bool IsGameInitialized;
            /// <summary>
            /// Set when CONNECT sends a reconnect request instead of a join request.
            /// </summary>
            public bool IsJustReconnected;
            /// <summary>
            /// Set by the first TOSS_DATA that arrives with a positive toss countdown, so later
            /// TOSS_DATA events change nothing. PLAYER_OBJECT also passes it to the top UI round
            /// details.
            /// </summary>
            public bool IsTossAnimationRunningOrDone;
            /// <summary>
            /// Read and cleared by a successful ON_RECONNECTED. When true, a table caught mid-deal
            /// or on a result or submission screen is rebuilt from GameData.
            /// </summary>
            public bool IsReconnectingWhileGameIsRunning;
            /// <summary>
            /// Start sets it true, and so does the end of every turn event processed. The round
            /// reset and a successful reconnect set it false.
            /// </summary>
            public bool IsOpenDeckCardValidatedAfterReconnecting;
            /// <summary>
            /// Cleared by StartGame. When an action event is not animated, because it is this
            /// user's own action or animation is suppressed, a true value is consumed and the
            /// dropped card is placed on the discard pile directly.
            /// </summary>
            public bool IsIamSubmittingCards;
        }

      
        public bool isMinimizing;
        private LitJson.JsonData lastPlayerObjectResponse;
        public string roundNumber = "";
        /// <summary>
        /// Ensures the private-table start button is shown at most once per manager. Nothing here
        /// clears it between rounds.
        /// </summary>
        private bool _isGameStartButtonShown;
        public GameObject infoPopup;
        /// <summary>
        /// Checklist toggles in the info panel. Start switches all four off.
        /// </summary>
        public Toggle pureSequence;
        public Toggle sequence;
        public Toggle setSeq1;
        public Toggle setSeq2;
        public Text scoreText;
        /// <summary>
        /// Tracks whether the info popup is open. OnClickOnInfoButton flips it on each click.
        /// </summary>
        public bool isActive;

        private PlayerScript _myPlayer = null;
        /// <summary>
        /// Finds the first player whose IsMe() is true and caches it. Returns null when GameData,
        /// its player list or a matching player is missing. Because the null check uses the
        /// overloaded == of Unity objects, a cached player that has since been destroyed compares
        /// as null, and the next read searches the current list again.
        /// </summary>
        public PlayerScript MyPlayer
        {
            get
            {
                if (_myPlayer == null && _gameData != null && _gameData.players != null && _gameData.players.Count > 0)
                {
                    List<PlayerScript> myPlayers = _gameData.players.Where(o => o.IsMe()).ToList();
                    if (myPlayers.Count > 0)
                    {
                        _myPlayer = myPlayers[0];
                    }
                }
                return _myPlayer;
            }
        }

        #region US

        public static InGameManager Instance { get; private set; }

        /// <summary>
        /// Runs before Start, so Instance is available to anything Start triggers, such as the
        /// socket controller's initialization.
        /// </summary>
        private void Awake()
        {
            Instance = this;
        }

        #endregion

        #region Player Loading

        /// <summary>
        /// The steps depend on order. GameData must come from the screen parameters before it is
        /// linked to this scene's instances, canvas and table cards. The piles are hidden here and
        /// shown again only by OnCardDistributionAnimationEnded.
        /// </summary>
        private void Start()
        {   
            isActive = false;
            pureSequence.isOn=false;
            sequence.isOn =false;
            setSeq1.isOn=false;
            setSeq2.isOn=false;

            reJoinRetryCount = 0;
            GameManager.instance.IsFirstTimeLoadingMainMenu = false;

            #region Getting Game Data

            // When no screen parameters are found, _gameData keeps its serialized value. Otherwise
            // the first entry of objectList is cast to GameData, so the scene loader has to put it
            // first.
            if (UtilityScript.GetScreenParameters(gameObject, out ScreenParameters screenParameters))
            {
                _gameData = (GameData) screenParameters.objectList[0];
            }

            // Links the shared GameData to this scene, so code that holds only GameData can reach
            // the canvas, the scene object and the in-game instances.
            _gameData.gameInstances = _gameInstances;
            _gameData.sceneObject = gameObject;
            _gameData.canvas = _gameInstances.InGame.inGameUiManager.GetCanvas();
            tableCards = _gameInstances.InGame.inGameUiManager.GetTableCards();
            // Hides all four piles, their glow scaling and the discard history until the deal ends
            // or is skipped.
            tableCards.deck.ToggleCard(false);
            tableCards.wildJoker.ToggleCard(false);
            tableCards.show.ToggleCard(false);
            tableCards.discards.ToggleCard(false);
            tableCards.deck.ToggleGlowEffectScale(false);
            tableCards.discards.ToggleGlowEffectScale(false);
            tableCards.discards.ToggleDiscardHistory(false);
            _gameInstances.InGame.socketController.Init(_gameInstances);

            // When GameData is marked as reconnecting, the deal is not animated, and StartGame
            // calls the end handler directly.
            Flags().IsShowCardDistributionAnimation = !GetGameData().IsReconnecting;
            Flags().IsOpenDeckCardValidatedAfterReconnecting = true;
            #endregion
            
            isForVideoChat=false;
        }
        /// <summary>
        /// Opening the popup first requests last-round data. The reply arrives as
        /// ON_LAST_ROUND_RESULT_FOUND, and OnScoreLastRoundDataForInfo fills scoreText from it.
        /// Closing only hides the popup.
        /// </summary>
        public void OnClickOnInfoButton()
        {
            if(isActive == false)
            {
                RequestForData();
                infoPopup.SetActive(true);
                isActive = true;
            }
            else
            {
                infoPopup.SetActive(false);
                isActive = false;
            }
        }
        /// <summary>
        /// Sends this user's id and the socket table id. The reply is handled by the
        /// ON_LAST_ROUND_RESULT_FOUND case, which updates the scoreboard, the info score and the
        /// last hand screen.
        /// </summary>
        public void RequestForData()
        {
            object dataToSend = new
            {
                userId = PlayerDataManager.GetPlayerGameDetails().userId,
                tableId = _gameInstances.InGame.inGameManager.GetGameData().GetSocketTableId()
            };
            _gameInstances.InGame.socketController.SendToSocketServer(RequestEvents.ON_LAST_ROUND_RESULT_FOUND, JsonUtility.ParseIntoString(dataToSend));
        }
        /// <summary>
        /// Searches the entries of the first array element for this user and shows that entry's
        /// gamePoints. Replies of 10 characters or fewer are treated as empty. When no entry
        /// matches, scoreText keeps its previous text.
        /// </summary>
        public void OnScoreLastRoundDataForInfo(string socketResponse)
        {
            LitJson.JsonData jsonData = JsonUtility.ParseIntoJsonObject(socketResponse);

            if (socketResponse.Length <= 10)
                return;

            for (int i = 0; i < jsonData[0].Count; i++)   // no. of Players 
            {
                if (jsonData[0][i]["userId"].ToString()==PlayerDataManager.GetPlayerGameDetails().userId)
                {
                    scoreText.text = "Score :  "+jsonData[0][i]["gamePoints"].ToString();
                }
            }
        }

        #endregion

        /// <summary>
        /// Destroying the object runs OnDestroy, which calls GameManager.RemoveGame once more with
        /// false.
        /// </summary>
        public void DestroyScene()
        {
            Destroy(gameObject);
        }

        #region Game Logic

        private void OnDestroy()
        {
            // Runs on every destroy path, so RemoveGame is called here even when the leave methods
            // already called it.
            GameManager.instance.RemoveGame(ref _gameData, false);
        }

        /// <summary>
        /// Clears the hand, the piles and the player objects so the next round can be built again.
        /// The socket state returns to WaitingForOpponent, which is one of the states in which a
        /// started-match PLAYER_OBJECT calls StartGame.
        /// </summary>
        public void ResetTableForNextRound()
        {
            if (MyPlayer != null)
            {
                MyPlayer.DestroyAssets();
            }

            // Empties the show and discard piles and hides all piles and the discard history until
            // the next deal ends.
            tableCards.show.SetCard(null);
            tableCards.discards.SetCard(null);
            tableCards.deck.ToggleCard(false);
            tableCards.wildJoker.ToggleCard(false);
            tableCards.show.ToggleCard(false);
            tableCards.discards.ToggleCard(false);
            tableCards.discards.ToggleDiscardHistory(false);
            _gameInstances.InGame.socketController.SetSocketState(SocketState.WaitingForOpponent);
            Flags().IsCardDistributionAnimationEnded = false;
            Flags().IsGameInitialized = false;
            // The next deal is animated and the reconnect flags are cleared, so a reconnected game
            // plays its following round like a fresh one.
            Flags().IsShowCardDistributionAnimation = true;
            GetGameData().IsReconnecting = false;
            Flags().IsOpenDeckCardValidatedAfterReconnecting = false;

            // Each player's turn is reset before its object is destroyed. Destroy takes effect at
            // the end of the frame, and the list is cleared below, so GetPlayer finds no one until
            // StartGame fills the list again.
            for (int i = 0; i < _gameData.players.Count; i++)
            {
                _gameData.players[i].ResetTurn();
                Destroy(_gameData.players[i].gameObject);
            }

            // "--" is shown as the points text until new data arrives.
            _gameInstances.InGame.inGameUiManager.SetPointText("--");

            _gameData.players.Clear();
            // The card block background is hidden again for the next round.
            _gameInstances.InGame.inGameUiManager.ToggleBlockCardBg(false);
        }

        /// <summary>
        /// Builds one entry per element of the first array in the payload: PlayerData is read from
        /// the whole element, and the hand from its cards field. The server's order is kept; the
        /// caller sorts.
        /// </summary>
        private List<PlayersGameDetails> GetPlayerDetails(LitJson.JsonData data)
        {
            List<PlayersGameDetails> details = new List<PlayersGameDetails>();

            for (int i = 0; i < data[0].Count; i++)
            {
                PlayersGameDetails playerDetails = new PlayersGameDetails();
                playerDetails.playerData = new PlayerData(data[0][i]);
                playerDetails.cardData = CardData.ParseServerObjectList(data[0][i]["cards"]);
                details.Add(playerDetails);
            }

            return details;
        }
       
        /// <summary>
        /// Entry i is bound to player UI slot i, so the list order decides the seats. The caller
        /// here passes the list through SortPlayerList first. Submission flags are cleared, and the
        /// start button is hidden for the new round.
        /// </summary>
        public void StartGame(List<PlayersGameDetails> playerGameData)
        {
            Flags().IsIamSubmittingCards = false;
            _gameInstances.InGame.inGameUiManager.ToggleStartGameButton(false);
            _gameInstances.InGame.inGameUiManager.RefreshPlayerPosition(playerGameData.Count);

            // playerDetails lives across rounds. Only user ids not seen before are added, with 0,
            // and the running table is saved only when at least one was added. For example, a
            // second round with the same two players adds nothing and saves nothing.
            if (_gameData.playerDetails == null)
            {
                _gameData.playerDetails = new List<GameData.PlayerDetails>();
            }


            bool isValueChanged = false;

            for (int i = 0; i < playerGameData.Count; i++)
            {
                string userId = playerGameData[i].playerData.userId;

                if (!_gameData.playerDetails.Any(x => x.userId == userId))
                {
                    _gameData.playerDetails.Add(new GameData.PlayerDetails(userId, 0));
                    isValueChanged = true;
                }
            }

            if (isValueChanged)
            {
                GameManager.instance.SaveRunningTableDetails();
            }

            // Player details are fetched again, and the back button and an empty table text are
            // set for the round.
            PlayerDataManager.FetchRummyUserDetails();
            _gameInstances.InGame.inGameUiManager.ToggleBackButton(true);
            Flags().IsResultShown = false;
            Flags().IsCardSubmited = false;
            _gameInstances.InGame.inGameUiManager.GetTableText().SetText("");
            GameObject player = PrefabsContainer.Prefabs.inGame.ChildPrefab.player;
            GameLayers gameLayers = _gameInstances.InGame.inGameUiManager.GetAllGameLayers();
            PlayerUiManager[] playerUiManager = _gameInstances.InGame.inGameUiManager.GetPlayerUIManager();
            // A new list replaces the old one. Between rounds, ResetTableForNextRound has already
            // destroyed the previous objects.
            _gameData.players = new List<PlayerScript>();

            // Each player object is spawned under this manager and initialized with its UI slot,
            // data and cards. playerUiManager needs at least as many slots as there are players.
            for (int i = 0; i < playerGameData.Count; i++)
            {
                PlayerScript tempPlayer = Instantiate(player, transform).GetComponent<PlayerScript>();
                tempPlayer.transform.parent = transform;
                _gameData.players.Add(tempPlayer);
                tempPlayer.Init(playerUiManager[i], playerGameData[i].playerData, playerGameData[i].cardData, _gameInstances);
            }

            // Slots beyond the player count are hidden. For example, 2 players with 6 slots hides
            // slots 2 to 5.
            for (int i = playerGameData.Count; i < playerUiManager.Length; i++)
            {
                playerUiManager[i].ToggleUI(false);
            }

            print("Enter in startGAme = " + JsonUtility.ParseIntoString(Flags()));
            // The deal is animated only when the flag asks for it and this user is seated and not
            // out of the game. Otherwise the end handler runs at once, and the sprites of this
            // user's cards are loaded here.
            if (Flags().IsShowCardDistributionAnimation && MyPlayer != null && !MyPlayer.GetPlayerData().IsOutOfGame)
            {
                CardDistributionAnimationParameters cardDistributionAnimationParameters =
                    new CardDistributionAnimationParameters();
                cardDistributionAnimationParameters.gameData = GetGameData();
                cardDistributionAnimationParameters.myPlayerObject = MyPlayer;
                cardDistributionAnimationParameters.tableCards = _gameInstances.InGame.inGameUiManager.GetTableCards();
                cardDistributionAnimationParameters.cardsContainer = gameLayers.allCardsParent;
                cardDistributionAnimationParameters.canvas = _gameInstances.InGame.inGameUiManager.GetCanvas();
                cardDistributionAnimationParameters.cardPrefab = PrefabsContainer.Prefabs.inGame.ChildPrefab.card;
                CardAnimationController.instance.ShowCardDistributionAnimation(cardDistributionAnimationParameters, OnCardDistributionAnimationEnded);
            }
            else
            {
                OnCardDistributionAnimationEnded();

                if (MyPlayer != null)
                {
                    List<Card> cards = MyPlayer.GetPlayerData().cards;
                    if (cards != null)
                    {
                        CardProperties cardProperties = CardProperties.GetCardProperties;
                        for (int i = 0; i < cards.Count; i++)
                        {
                            cards[i].LoadCardSprites(cardProperties);
                        }
                    }
                }
            }

            // The top bar gets the room, round number, table id and per-player details for the new
            // round.
            _gameInstances.InGame.inGameUiManager.GetTopUI().UpdateRoundDetails(GetGameData().roomData,
                GetGameData().roundNo, GetGameData().GetSocketTableId(), GetGameData().playerDetails, true, GetGameData().roomData.GetPlayersCount().ToString());
        }

        /// <summary>
        /// Shows each result's total points on the seat of the matching player. Results whose user
        /// id is not at the table are skipped.
        /// </summary>
        public void ShowResultData(List<ResultData> m_resultData)
        {
            for (int i = 0; i < m_resultData.Count; i++)
            {
                PlayerScript playerWhoPerformedAction = GetPlayer(m_resultData[i].userId);

                if (playerWhoPerformedAction != null)
                {
                    playerWhoPerformedAction.GetUiManager()
                        .ShowScore((m_resultData[i].totalPoints.ToString()) ?? "");
                }
            }
        }

        /// <summary>
        /// Runs either as the callback of the deal animation or directly from StartGame. It shows
        /// the piles hidden earlier and tells this user's player whether the current turn is
        /// theirs. The socket state moves to Game_Running only when that player exists, but
        /// IsGameInitialized is set in both cases.
        /// </summary>
        private void OnCardDistributionAnimationEnded()
        {
            _gameInstances.InGame.inGameUiManager.ToggleChatButton(true);
            tableCards.deck.ToggleGlowEffectScale(true);
            tableCards.discards.ToggleGlowEffectScale(true);
            tableCards.discards.ToggleDiscardHistory(true);
            tableCards.deck.ToggleCard(true);
            tableCards.discards.ToggleCard(true);
            tableCards.show.ToggleCard(true);
            tableCards.wildJoker.ToggleCard(true);
            Flags().IsCardDistributionAnimationEnded = true;

            if (MyPlayer != null)
            {
                MyPlayer.OnCardAnimationEnded(GetCurrentPlayer() != null && GetCurrentPlayer().IsMe());
                _gameInstances.InGame.socketController.SetSocketState(SocketState.Game_Running);
            }
            else
            {
                Debug.LogError("My Player object is null");
            }

            Flags().IsGameInitialized = true;
            // The emoji and message layer becomes active once the table is playable.
            _gameInstances.InGame.inGameUiManager.GetAllGameLayers().emojiAndMessageLayer.gameObject
                .SetActive(true);
        }

        public GameData GetGameData()
        {
            return _gameData;
        }

        /// <summary>
        /// Sends a leave request and removes the game from GameManager with true. The coroutine
        /// then either switches to another table or loads the main menu before the scene is
        /// destroyed.
        /// </summary>
        public void LoadMainMenu(string tableText = "")
        {
            _gameInstances.InGame.socketController.LeaveTable();
            GameManager.instance.RemoveGame(ref _gameData, true);
            StartCoroutine(WaitAndLeaveTable(tableText));
        }

        /// <summary>
        /// Disconnects without sending a leave message and destroys the scene right away. The
        /// successful-reconnect handler uses this before reloading the in-game scene.
        /// </summary>
        public void RemoveTableWithoutSendingLeaveRequest()
        {
            _gameInstances.InGame.socketController.DisconnectSocket();
            GameManager.instance.RemoveGame(ref _gameData, false);
            DestroyScene();
        }

        /// <summary>
        /// Sends a leave request and removes the game, then hides the table by scaling it to zero
        /// and destroys it 3 seconds later. Rematch calls this after requesting the new game.
        /// </summary>
        public void LeaveTableAndDestroyScene()
        {
            Debug.Log("Leaving table and destroying scene ");
            _gameInstances.InGame.socketController.LeaveTable();
            GameManager.instance.RemoveGame(ref _gameData, false);
            StartCoroutine(WaitAndDestroyCurrentScene());
        }

        private IEnumerator WaitAndDestroyCurrentScene()
        {
            transform.localScale = Vector3.zero;
            yield return new WaitForSeconds(3);
            DestroyScene();
        }

        /// <summary>
        /// Timeline with text: the text shows for 2 s, then the table switches or the menu loads,
        /// the socket disconnects, and 1 s later the scene is destroyed, 3 s in all. Without text,
        /// the loading screen shows for 3 s before the disconnect, 4 s in all.
        /// </summary>
        private IEnumerator WaitAndLeaveTable(string tableText)
        {
            if (!string.IsNullOrEmpty(tableText))
            {
                _gameInstances.InGame.inGameUiManager.GetTableText().SetText(tableText);
                yield return new WaitForSeconds(2);
            }

            GameManager.instance.FetchUserBalanceToCheckWinOrRefundAmount();

            // A true result means another running table takes over, so the main menu is not
            // loaded. This table is hidden in either case.
            bool isSwitched = GameManager.instance.SwitchToOtherTable();
            transform.localScale = Vector3.zero;

            if (!isSwitched)
            {
                SceneManager.instance.LoadScene(Scenes.MainMenu);
            }

            if (string.IsNullOrEmpty(tableText))
            {
                _gameInstances.InGame.inGameUiManager.ShowScreen(InGameScreens.Loading);
                yield return new WaitForSeconds(3);
            }

            _gameInstances.InGame.socketController.DisconnectSocket();
            yield return new WaitForSeconds(1);
            DestroyScene();
        }

        /// <summary>
        /// Linear search by user id over the current players. Returns null when GameData or its
        /// list is missing, or when no player matches.
        /// </summary>
        public PlayerScript GetPlayer(string userId)
        {
            if (_gameData != null && _gameData.players != null)
            {
                for (int i = 0; i < _gameData.players.Count; i++)
                {
                    if (_gameData.players[i].GetPlayerData().userId == userId)
                    {
                        return _gameData.players[i];
                    }
                }
            }

            return null;
        }

        public PlayerScript GetCurrentPlayer()
        {
            return currentPlayer;
        }

        /// <summary>
        /// The player who acted is taken to be the current player as it was before this event. The
        /// turn is reassigned when the event is turn-only, when there is no current player, or when
        /// the server names someone else. All turns are reset first, and the named player is set to
        /// PickCard.
        /// </summary>
        public void OnPlayerActionEventFound(TurnChangeData m_turnChangeData)
        {
            PlayerScript playerWhoPerformedAction = currentPlayer;

            if (m_turnChangeData.isChangeTurnOnly || currentPlayer == null || currentPlayer.GetPlayerData().userId != m_turnChangeData.playerIdWhosTurn)
            {
                if (_gameData != null && _gameData.players != null)
                {
                    for (int i = 0; i < _gameData.players.Count; i++)
                    {
                        _gameData.players[i].ResetTurn();
                    }
                }

                currentPlayer = GetPlayer(m_turnChangeData.playerIdWhosTurn);

                if (currentPlayer != null)
                { 
                    currentPlayer.ChangePlayerAction(PlayerAction.PickCard, m_turnChangeData.totalTurnCount, m_turnChangeData.dropCardData);
                }
                else
                {
                    Debug.LogError("Current player not found ");
                }
            }


            // Turn-only events stop here, so "already_get" events and events without a card event
            // do no animation or submission handling.
            if (m_turnChangeData.isChangeTurnOnly) return;

            // With no previous current player, for example on the first event after a deal, the
            // player just given the turn counts as the actor.
            if (playerWhoPerformedAction == null)
            {
                playerWhoPerformedAction = currentPlayer;
            }

            // After a pick, the player with the turn moves to Discard. For example, a "get" from
            // player B while B holds the turn leaves B current and switches B from PickCard to
            // Discard.
            if (m_turnChangeData.actionPerformed == PlayerAction.PickCard &&
                currentPlayer != null)
            {
                currentPlayer.ChangePlayerAction(PlayerAction.Discard, m_turnChangeData.totalTurnCount, m_turnChangeData.dropCardData);
            }

            // Opponent actions are animated and play the card move sound. This user's actions, or
            // those with animation suppressed, only settle a pending submission by putting the
            // dropped card on the discard pile.
            if (m_turnChangeData.isAvoidAnimation == false && playerWhoPerformedAction != null && !playerWhoPerformedAction.IsMe())
            {
                if (MyPlayer != null) MyPlayer.isOnceStopped = false;
                Debug.LogError("Opponent playerd ");
                ShowPlayerActionAnimation(m_turnChangeData, playerWhoPerformedAction);
                SoundController.PlaySound(SoundType.CardMove);
            }
            else
            {
                if (Flags().IsIamSubmittingCards)
                {
                    Flags().IsIamSubmittingCards = false;
                    if (m_turnChangeData.dropCardData != null)
                    {
                        tableCards.discards.SetCard(m_turnChangeData.dropCardData);
                    }
                }
            }
        }

        public List<string> GetTurnOrder()
        {
            return playerTurnOrder;
        }

        /// <summary>
        /// Starts the coroutine so the socket handler returns at once while the card flies.
        /// </summary>
        public void ShowPlayerActionAnimation(TurnChangeData m_turnChangeData,
            PlayerScript m_playerWhoPerformedAction)
        {
            StartCoroutine(WaitAndShowPlayerActionAnimation(m_turnChangeData, m_playerWhoPerformedAction));
        }

        /// <summary>
        /// Creates a temporary card on the card layer and destroys it after the tween. For a pick,
        /// the card starts at the chosen pile, takes the pile's top with Pick(), and flies to the
        /// player while shrinking to zero. For a discard, it grows from zero at the player to the
        /// discard pile's scale, and the pile shows the card only after the flight.
        /// </summary>
        private IEnumerator WaitAndShowPlayerActionAnimation(TurnChangeData m_turnChangeData,
            PlayerScript m_playerWhoPerformedAction)
        {
            float animationTime = .6f;

            if (m_playerWhoPerformedAction != null)
            {
                Card card = Instantiate(PrefabsContainer.Prefabs.inGame.ChildPrefab.card,
                        _gameInstances.InGame.inGameUiManager.GetAllGameLayers().allCardsParent.transform)
                    .GetComponent<Card>();

                if (m_turnChangeData.actionPerformed == PlayerAction.PickCard)
                {
                    animationTime = .5f;
                    CardData cardData = null;

                    // setting which card is picked
                    if (m_turnChangeData.tableCardType == TableCardType.Discards)
                    {
                        cardData = tableCards.discards.Pick();
                        card.transform.position = tableCards.discards.transform.position;
                        card.transform.localScale = tableCards.discards.transform.localScale;
                    }
                    else
                    {
                        cardData = tableCards.deck.Pick();
                        card.transform.position = tableCards.deck.transform.position;
                        card.transform.localScale = tableCards.deck.transform.localScale;
                    }

                    // The last argument is true for cards taken from the discard pile and false
                    // for deck picks. The joker rank comes from the last SetWildJoker.
                    card.Init(cardData, m_playerWhoPerformedAction, GetWildJoker().rank,
                        m_turnChangeData.tableCardType == TableCardType.Discards);

                    card.Move(m_playerWhoPerformedAction.GetUiManager().GetCardPickTargetPos(), animationTime, null,
                        DG.Tweening.Ease.InFlash);
                    card.Scale(Vector3.zero, animationTime, DG.Tweening.Ease.InFlash);
                    yield return new WaitForSeconds(animationTime);
                    Destroy(card.gameObject);
                }
                else
                {
                    animationTime = .5f;
                    card.Init(m_turnChangeData.dropCardData, m_playerWhoPerformedAction, GetWildJoker().rank, true);
                    card.transform.position = m_playerWhoPerformedAction.GetUiManager().GetCardPickTargetPos();
                    card.transform.localScale = Vector3.zero;

                    // The start and end transforms mirror the pick branch, with OutFlash easing
                    // instead of InFlash.
                    card.Move(tableCards.discards.transform.position, animationTime, null, DG.Tweening.Ease.OutFlash);
                    card.Scale(tableCards.discards.transform.localScale, animationTime, DG.Tweening.Ease.OutFlash);

                    yield return new WaitForSeconds(animationTime);
                    Destroy(card.gameObject);
                    // The discard pile is updated only after the flying card is gone, so the card
                    // does not appear in two places during the tween.
                    tableCards.discards.SetCard(m_turnChangeData.dropCardData);
                }
            }

            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// Stores the joker, shows it on the joker pile, and passes its rank with IsGameInitialized
        /// to this user's hand and to the discard, show and deck piles. When this user's player
        /// does not exist yet, only the piles are updated.
        /// </summary>
        public void SetWildJoker(CardData cardData)
        {
            _wildJokerCard = cardData;
            _gameInstances.InGame.inGameUiManager.GetTableCards().wildJoker.SetWildJokerCard(cardData);

            if (MyPlayer != null)
            {
                MyPlayer.UpdateWildJokerCard(GetWildJoker().rank, Flags().IsGameInitialized);
            }

            tableCards.discards.UpdateWildJoker(_wildJokerCard.rank, Flags().IsGameInitialized);
            tableCards.show.UpdateWildJoker(_wildJokerCard.rank, Flags().IsGameInitialized);
            tableCards.deck.UpdateWildJoker(_wildJokerCard.rank, Flags().IsGameInitialized);
        }

        /// <summary>
        /// Returns false without leaving for tournaments. For cash and private tables, it also
        /// returns false when the total invested across games exceeds the balance: invested 120
        /// against a balance of 100 blocks it, while equal amounts pass. Otherwise it starts a new
        /// game on cloned room data with this table id, leaves this table and returns true.
        /// </summary>
        public bool Rematch()
        {
            if (GetGameData().roomData.gameMode == GameMode.Tournament) return false;

            if (GetGameData().roomData.gameMode == GameMode.Cash ||
                GetGameData().roomData.gameMode == GameMode.PrivateTable)
            {
                if (GameManager.instance.GetTotalAmountInvestedInGame() >
                    PlayerDataManager.GetPlayerGameDetails().GetTotalBalance())
                {
                    return false;
                }
            }

            var newRoomData = GetGameData().roomData.Clone();

            if (GetGameData().roomData.gameMode == GameMode.PrivateTable)
            {
                SceneManager.instance.StartNewGame(newRoomData, GetGameData().GetSocketTableId(), true);
            }
            else
            {
                SceneManager.instance.StartNewGame(newRoomData, GetGameData().GetSocketTableId(), true);
            }

            // This table is left after the new game is requested; it is hidden at once and
            // destroyed 3 seconds later.
            LeaveTableAndDestroyScene();

            return true;
        }

        /// <summary>
        /// Dispatches socket events. Each case parses the data as a LitJson array and reads from
        /// its first element. Events without a case are ignored.
        /// </summary>
        public void OnSocketResponseFound(SocketResponse socketResponse)
        {
            SocketEvents socketEvent = socketResponse.eventType;

            switch (socketEvent)
            {
                // Every tick clears the show card. Ticks that arrive before the deal ends are
                // dropped. The first and third array entries are parsed as floats and truncated;
                // for example, "14.7" gives 14.
                case SocketEvents.PLAYER_TURN_COUNT_DOWN:
                    tableCards.show.SetCard(null);

                    if (currentPlayer != null)
                    {
                        if (!Flags().IsCardDistributionAnimationEnded)
                        {
                            return;
                        }

                        var turnCountDown = LitJson.JsonMapper.ToObject(socketResponse.data);
                        currentPlayer.ShowCountDown((int)float.Parse(turnCountDown[0].ToString()),
                            (int)float.Parse(turnCountDown[2].ToString()));
                    }
                    else
                    {
                        // Two ticks with no current player start reconnection and reset the
                        // counter.
                        retryCount++;

                        if (retryCount >= 2)
                        {
                            _gameInstances.InGame.socketController.StartReconnection();
                            retryCount = 0;
                        }
                    }

                    return;

                case SocketEvents.CONNECT:
                    // A reconnecting game sends its table, user and room ids as a reconnect
                    // request. A fresh connection waits for an opponent and sends a join request.
                    if (GetGameData().IsReconnecting || _gameInstances.InGame.socketController.GetSocketState() == SocketState.ReConnecting)
                    {
                        ReconnectRequest reconnectRequest = new ReconnectRequest(_gameData.GetSocketTableId(),
                            PlayerDataManager.GetPlayerGameDetails().userId, GetGameData().roomData.roomId);
                        Flags().IsJustReconnected = true;
                        _gameInstances.InGame.socketController.SendToSocketServer(RequestEvents.RECONECT_REQUEST,
                            Newtonsoft.Json.JsonConvert.SerializeObject(reconnectRequest));
                    }
                    else
                    {
                        _gameInstances.InGame.socketController.SetSocketState(SocketState.WaitingForOpponent);
                        SendJoiningRequest();
                    }

                    break;

                case SocketEvents.PLAYER_OBJECT:
                    // Each of several server replies calls this with false, which cancels the
                    // tournament reconnect timer set by a tournament join.
                    ToggleReconnectRequest(false);
                    OnPlayerObjectResponseFound(socketResponse.data);
                    break;

                case SocketEvents.MATCH_MAKING_COUNT_DOWN:
                    ToggleReconnectRequest(false);
                    // The counter is parsed as a float and truncated, so "3.9" becomes 3.
                    int counter = (int)float.Parse(LitJson.JsonMapper.ToObject(socketResponse.data)[0].ToString());

                    // The countdown has run out with this user alone, or no one, in the turn
                    // order. Cash rooms with a positive bonus percentage show a credited bonus;
                    // for example, an entry of 50 at 10 percent shows 5. Other cases close the
                    // table with "Opponent not found". Tournament tables also set the tournament
                    // screen as the menu default.
                    if (counter <= 0 && playerTurnOrder.Count <= 1)
                    {
                        if (GetGameData().roomData.isTournament)
                        {
                             GameManager.instance.GetDefaultScreenData().SetDefaultScreen(MainMenuScreens.Tournament);
                        }

                        if (GetGameData().roomData.gameMode == GameMode.Cash &&
                            GameConstants.NO_PLAYER_FOUND_BONUS_PERCENT > 0)
                        {
                            double bonusCash = GetGameData().roomData.GetEntryAmount() *
                                               (GameConstants.NO_PLAYER_FOUND_BONUS_PERCENT / 100f);

                            if (bonusCash > 0)
                            {
                                _gameInstances.InGame.inGameUiManager.ShowSingleButtonPopUP(
                                    string.Format("No player found. {0} bonus credited in your wallet.",
                                        UtilityScript.MakeString(bonusCash)), () => { LoadMainMenu(); });
                            }
                            else
                            {
                                LoadMainMenu("Opponent not found");
                            }
                        }
                        else
                        {
                            LoadMainMenu("Opponent not found");
                        }
                    }

                    // Private tables with 20 or more seconds left show a plain waiting text. Other
                    // tables show the counter; for example, a cash table at 15 shows "Waiting for
                    // opponent 15". Tournament tables show a start countdown instead.
                    if ((GetGameData().roomData.gameMode == GameMode.PrivateTable) && counter >= 20)
                    {
                        if (GetGameData().roomData.isTournament)
                        {
                            _gameInstances.InGame.inGameUiManager.GetTableText()
                                .SetText("Game will start in " + counter);
                        }
                        else
                        {
                            _gameInstances.InGame.inGameUiManager.GetTableText().SetText("Waiting for opponent");
                        }
                    }
                    else
                    {
                        if (GetGameData().roomData.isTournament)
                        {
                            _gameInstances.InGame.inGameUiManager.GetTableText()
                                .SetText("Game will start in " + counter);
                        }
                        else
                        {
                            _gameInstances.InGame.inGameUiManager.GetTableText()
                                .SetText("Waiting for opponent " + counter);
                        }
                    }

                    break;

                case SocketEvents.TOSS_DATA:
                    ToggleReconnectRequest(false);
                    _gameInstances.InGame.inGameUiManager.ToggleStartGameButton(false);

                    // The toss is handled once. The first TOSS_DATA after a positive timer marks
                    // it done, and it is animated only when the timer reads at least 9. For
                    // example, an arrival at 4 is marked done without animating.
                    if (!Flags().IsTossAnimationRunningOrDone && Flags().currentTossCountDown > 0)
                    {
                        if (Flags().currentTossCountDown >= 9) // To handle delayed animation
                        {
                            Flags().IsShowCardDistributionAnimation = true;
                            OnTossResponseFound(socketResponse.data);
                        }

                        Flags().IsTossAnimationRunningOrDone = true;
                    }

                    break;

                case SocketEvents.TOSS_TIMER:
                    // The timer value is stored for the TOSS_DATA check above; integer parsing is
                    // used here, unlike the float parsing of the other countdowns.
                    LitJson.JsonData tossCountDown = LitJson.JsonMapper.ToObject(socketResponse.data);
                    Flags().currentTossCountDown = int.Parse(tossCountDown[0].ToString());
                    break;

                case SocketEvents.JOKER_CARD_DETAILS:
                    // Payloads of 10 characters or fewer are treated as carrying no joker.
                    if (socketResponse.data.Length > 10)
                    {
                        LitJson.JsonData jokerCardDetails = LitJson.JsonMapper.ToObject(socketResponse.data);
                        SetWildJoker(new CardData(jokerCardDetails[0]));
                    }

                    break;

                case SocketEvents.ON_TURN_CHANGE:
                    OnTurnChangeDataFound(socketResponse.data);
                    break;
 
                case SocketEvents.TABLE_RESULT:

                    // An open result screen receives the raw payload. Otherwise the result screen
                    // is opened unless a result has already been shown.
                    if (!string.IsNullOrEmpty(socketResponse.data))
                    {
                        LitJson.JsonData resultData = LitJson.JsonMapper.ToObject(socketResponse.data);

                        if ( _gameInstances.InGame.GetResultScreenUiManager() != null)
                        {
                            _gameInstances.InGame.GetResultScreenUiManager().ShowResult(socketResponse.data);
                        }
                        else if (!_gameInstances.InGame.inGameManager.Flags().IsResultShown)
                        {
                            _gameInstances.InGame.inGameUiManager.ShowScreen(InGameScreens.Result);
                        }
                    }

                    break;

                // Both countdowns share one handler. It picks the table text by event and mode,
                // and forwards the time to an open result screen.
                case SocketEvents.NEXT_ROUND_COUNT_DOWN:
                case SocketEvents.GAME_OVER_COUNT_DOWN:
                {
                    LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(socketResponse.data);
                    bool isGameOverCountDown = socketResponse.eventType == SocketEvents.GAME_OVER_COUNT_DOWN;
                    int time = int.Parse(jsonData[0].ToString());

                    if (isGameOverCountDown)
                    {
                        // Point games in cash or practice rematch when the timer ends, so their
                        // text announces the next match; the other modes announce the end of the
                        // game.
                        if ((GetGameData().roomData.gameMode == GameMode.Cash ||
                             GetGameData().roomData.gameMode == GameMode.Practice) &&
                            GetGameData().roomData.type == GameType.Point)
                        {
                            _gameInstances.InGame.inGameUiManager.GetTableText().SetText("Next match starting in " + time + " Sec");
                        }
                        else
                        {
                            _gameInstances.InGame.inGameUiManager.GetTableText().SetText("Game will over in " + time + " Sec");
                        }

                        // At zero, point games in cash, practice or private mode try a rematch and
                        // fall back to the main menu when Rematch refuses. All other games go to
                        // the main menu.
                        if (time <= 0)
                        {
                            if ((GetGameData().roomData.gameMode == GameMode.Cash ||
                                 GetGameData().roomData.gameMode == GameMode.Practice ||
                                 GetGameData().roomData.gameMode == GameMode.PrivateTable) && GetGameData().roomData.type == GameType.Point)
                            {
                                if (!Rematch())
                                {
                                    LoadMainMenu();
                                }
                            }
                            else
                            {
                                LoadMainMenu();
                            }
                        }
                    }
                    else
                    {
                        _gameInstances.InGame.inGameUiManager.GetTableText()
                            .SetText("Next round will start in " + time);
                    }

                    // The result screen also gets whether this is the final countdown or the one
                    // before the next round.
                    if (_gameInstances.InGame.GetResultScreenUiManager() != null)
                    {
                        _gameInstances.InGame.GetResultScreenUiManager().ShowCountDown(time, isGameOverCountDown);
                    }
                }
                    break;

                case SocketEvents.SHOW_CARD_TIME:
                {
                    LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(socketResponse.data);
                    CardData cardData = null;
                    // The show owner is read from showCardData only when that key is present.
                    string showUserId = "";

                    // The show card comes from showCard when that key is present, and from card
                    // otherwise. It is placed on the show pile.
                    if (jsonData[0].Keys.Contains("showCardData") && jsonData[0]["showCardData"] != null)
                    {
                        showUserId = jsonData[0]["showCardData"]["userId"].ToString();
                        if (jsonData[0]["showCardData"].Keys.Contains("showCard"))
                        {
                            cardData = new CardData(jsonData[0]["showCardData"]["showCard"]);
                        }
                        else
                        {
                            cardData = new CardData(jsonData[0]["showCardData"]["card"]);
                        }

                        _gameInstances.InGame.inGameUiManager.GetTableCards().show.SetCard(cardData);
                    }


                    // When this user made the show, the show card is passed to RemoveExtraCards,
                    // the submission is marked done, and the submission screen is closed.
                    if (MyPlayer != null)
                    {
                        if (showUserId ==
                            PlayerDataManager.GetPlayerGameDetails().userId)
                        {
                            if (cardData != null)
                            {
                                MyPlayer.RemoveExtraCards(cardData);
                            }

                            if (!Flags().IsCardSubmited)
                            {
                                Flags().IsCardSubmited = true;
                            }

                            _gameInstances.InGame.inGameUiManager.DestroyScreen(InGameScreens.CardSubmission);
                        }

                        // Players still in the round, neither dropped nor blocked, get the
                        // submission timer if the screen is open. Otherwise the screen opens for
                        // them if they have not submitted yet.
                        if (!MyPlayer.GetPlayerData().IsDropped() && !MyPlayer.GetPlayerData().IsBlock)
                        {
                            if (_gameInstances.InGame.GetCardSubmissionUiManager() != null)
                            {
                                _gameInstances.InGame.GetCardSubmissionUiManager().ShowTimer(
                                    int.Parse(jsonData[0]["seconds"].ToString()), false,
                                    showUserId);
                            }
                            else if (!Flags().IsCardSubmited)
                            {
                                _gameInstances.InGame.inGameUiManager.ShowScreen(InGameScreens.CardSubmission);
                            }
                        }
                    }
                }

                    break;

                // Only acts when this user is seated. The declaring player regains card
                // interaction, gets the submission screen and a timer, and sees the show card.
                // Whoever declared gets the declare text on their seat.
                case SocketEvents.CHECK_CORRECT_SHOW_COUNT_DOWN:
                {
                    if (MyPlayer != null)
                    {
                        LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(socketResponse.data);
                        CardData cardData = null;
                        string userId = "";

                        if (jsonData[0].Keys.Contains("showCardData") && jsonData[0]["showCardData"] != null)
                        {
                            userId = jsonData[0]["showCardData"]["userId"].ToString();
                            if (jsonData[0]["showCardData"].Keys.Contains("showCard"))
                            {
                                cardData = new CardData(jsonData[0]["showCardData"]["showCard"]);
                            }
                            else
                            {
                                cardData = new CardData(jsonData[0]["showCardData"]["card"]);
                            }
                        }

                        // As with SHOW_CARD_TIME, the show card leaves this user's hand only when
                        // they are the declarer and a card was sent.
                        if (userId == PlayerDataManager.GetPlayerGameDetails().userId && cardData != null)
                        {
                            MyPlayer.RemoveExtraCards(cardData);
                        }

                        // The show request flag is set for the declarer and cleared for everyone
                        // else.
                        MyPlayer.ToggleShowCardRequestBool(userId == MyPlayer.GetPlayerData().userId);

                        if (MyPlayer.GetPlayerData().userId == userId)
                        {
                            MyPlayer.ToggleCardInteraction(true);

                            if (!Flags().IsCardSubmited)
                            {
                                _gameInstances.InGame.inGameUiManager.ShowScreen(InGameScreens.CardSubmission);
                            }

                            if (_gameInstances.InGame.GetCardSubmissionUiManager() != null)
                            {
                                // The seconds value is truncated from a float, so "29.6" gives 29.
                                int timer = (int) float.Parse(jsonData[0]["seconds"].ToString());
                                _gameInstances.InGame.GetCardSubmissionUiManager().ShowTimer(timer,
                                    true, userId);
                            }

                            if (cardData != null)
                            {
                                _gameInstances.InGame.inGameUiManager.GetTableCards().show.SetCard(cardData);
                            }

                            // The card block background is hidden so the declarer can arrange
                            // cards.
                            _gameInstances.InGame.inGameUiManager.ToggleBlockCardBg(false);
                        }

                        PlayerScript playerWhoGotShowCard = GetPlayer(userId);

                        if (playerWhoGotShowCard != null &&
                            playerWhoGotShowCard.GetUiManager() != null)
                        {
                            playerWhoGotShowCard.GetUiManager().ToggleDeclareText(true);
                        }
                    }
                }

                    break;

                case SocketEvents.DISCARDED_CARD_DATA:
                    // Discard history data goes only to an open history screen and is dropped
                    // otherwise.
                    if (_gameInstances.InGame.GetOpenDeckHistoryUiManager() != null)
                    {
                        _gameInstances.InGame.GetOpenDeckHistoryUiManager()
                            .OnSocketResponseFound(socketResponse.data);
                    }

                    break;

                case SocketEvents.ON_LAST_ROUND_RESULT_FOUND:

                    // One last-round payload feeds three consumers: the scoreboard, the info popup
                    // score and the last hand screen, each when present.
                    if (_gameInstances.InGame.ScoreboardUiManager != null)
                    {
                        _gameInstances.InGame.ScoreboardUiManager.OnScoreBoardDataFound(socketResponse.data);
                    }

                    OnScoreLastRoundDataForInfo(socketResponse.data);

                    if (_gameInstances.InGame.lastHandUIManager != null)
                    {
                        _gameInstances.InGame.lastHandUIManager.OnLastHandDataFound(socketResponse.data);
                    }

                    break;

                case SocketEvents.JOIN_ROOM_MESSAGE_FOUND:
                    ToggleReconnectRequest(false);

                    string message = socketResponse.data;

                    // Replies are matched by substring, ignoring case. "success" refreshes user
                    // details; "join again" resends the join within the retry limit. Any other
                    // text is shown in a popup whose button closes the table.
                    if (message.ToLower().Contains("success"))
                    {
                        PlayerDataManager.FetchRummyUserDetails();
                    }
                    else
                    {
                        if (message.ToLower().Contains("join again"))
                        {
                            if (reJoinRetryCount < 3)
                            {
                                SendJoiningRequest();
                            }
                            else
                            {
                                _gameInstances.InGame.inGameUiManager.ShowMessage(new MessageParameters(
                                    "Unable to join table please try later", () => { LoadMainMenu(); }, "Ok"));
                            }

                            reJoinRetryCount++;
                        }
                        else
                        {
                            _gameInstances.InGame.inGameUiManager.ShowSingleButtonPopUP(message,
                                () => { LoadMainMenu(); });
                        }
                    }

                    break;

                case SocketEvents.ON_CHAT_RESPONSE_FOUND:
                    ChatMessage chatMessage =
                        JsonUtility.ParseIntoObject<ChatMessage>(JsonUtility.ParseIntoJsonObject(socketResponse.data)[0]
                            .ToJson());

                    // Only key 0 is handled, as a rejoin notice with the player's name and points.
                    if (chatMessage.key == 0)
                    {
                        _gameInstances.InGame.inGameUiManager.ShowSingleButtonPopUP(
                            chatMessage.userName + " has Re-Joined with " + chatMessage.data + " Point");
                    }

                    break;

                case SocketEvents.ON_RECONNECTED:
                    // A reply without "reconnect success" means the table is closed, and the
                    // player is sent back to the lobby.
                    if (socketResponse.data.ToLower().Contains("reconnect success"))
                    {
                        if (Flags().IsReconnectingWhileGameIsRunning)
                        {
                            // When the game was running and the table was mid-deal or on a result
                            // or submission screen, the scene is torn down without a leave
                            // message. It is reloaded from GameData marked as reconnecting, so the
                            // new Start skips the deal animation.
                            if (!Flags().IsCardDistributionAnimationEnded || _gameInstances.InGame.GetResultScreenUiManager() != null || _gameInstances.InGame.GetCardSubmissionUiManager() != null)
                            {
                                RemoveTableWithoutSendingLeaveRequest();

                                GameData gameData = GetGameData();
                                gameData.IsReconnecting = true;
                                SceneManager.instance.LoadScene(Scenes.InGame, gameData);
                            }
                        }

                        // Both reconnect flags are cleared after any successful reconnect, whether
                        // or not the scene was rebuilt.
                        Flags().IsReconnectingWhileGameIsRunning = false;
                        Flags().IsOpenDeckCardValidatedAfterReconnecting = false;
                    }
                    else
                    {
                        _gameInstances.InGame.inGameUiManager.ShowMessage(new MessageParameters(
                            "This table is closed. Please join another game table from lobby",
                            () => { LoadMainMenu(); }, "Ok"));
                    }

                    break;

                case SocketEvents.SHUFFLE_CARDS:
                    // The shuffle animation gets the card layer, the card prefab and the table
                    // piles.
                    ShuffleCardParameters parameters = new ShuffleCardParameters();
                    parameters.cardLayer = _gameInstances.InGame.inGameUiManager.GetAllGameLayers().allCardsParent;
                    parameters.cardPrefab = PrefabsContainer.Prefabs.inGame.ChildPrefab.card;
                    parameters.tableCards = _gameInstances.InGame.inGameUiManager.GetTableCards();

                    CardAnimationController.instance.ShowCardShuffleAnimation(parameters);

                    break;
                
            }
        }


        /// <summary>
        /// Turns a turnAndCard payload into TurnChangeData and updates the piles according to
        /// cardEvent. No event: refresh the piles and move the turn only. "get": a pick from the
        /// deck or discards. "drop": a discard of the open card. "already_get": a turn move without
        /// animation. Any other value: set the open card and forward with no action. Fields sent as
        /// false mean absent.
        /// </summary>
        private void OnTurnChangeDataFound(string socketResponse)
        {
            LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(socketResponse);

            // A currentTurnIndex of false means no turn is active. Nothing changes, including the
            // reconnect flag at the end.
            if (jsonData[0]["turnAndCard"]["currentTurnIndex"].Equals(false))
            {
                return;
            }

            TurnChangeData turnChangeData = new TurnChangeData();

            // The index is resolved against playerTurnOrder, so the last PLAYER_OBJECT must list
            // players in the server's turn order.
            turnChangeData.playerIdWhosTurn = UtilityScript.GetUserWhosTurn(playerTurnOrder,
                int.Parse(jsonData[0]["turnAndCard"]["currentTurnIndex"]
                    .ToString()));

            turnChangeData.totalTurnCount =
                int.Parse(jsonData[0]["turnAndCard"]["totalTurnCount"]
                    .ToString());

            UtilityScript.GetUserWhosTurn(playerTurnOrder,
                int.Parse(jsonData[0]["turnAndCard"]["currentTurnIndex"]
                    .ToString()));

            string _userId = (int.Parse(jsonData[0]["turnAndCard"]["userId"].ToString()).ToString()) ?? "";
            int _userIndex = int.Parse(jsonData[0]["turnAndCard"]["totalTurnCount"].ToString());
            bool isForServerEvent = _userId == "0";

            // A cardEvent of false becomes an empty string; other values are lowercased before the
            // comparisons below.
            string event_ =
                jsonData[0]["turnAndCard"]["cardEvent"].Equals(false)
                    ? ""
                    : jsonData[0]["turnAndCard"]["cardEvent"].ToString().ToLower();

            // With no card event, the old open card, the deck's next card and the open card are
            // refreshed. A missing open card leaves the discard pile as it is.
            if (string.IsNullOrEmpty(event_))
            {
                if (!jsonData[0]["turnAndCard"]["oldOpenCard"]
                        .Equals(false))
                {
                    CardData cardData =
                        new CardData(jsonData[0]["turnAndCard"]["oldOpenCard"]);
                    tableCards.discards.SetOldCardData(cardData);
                }
                else
                {
                    tableCards.discards.SetOldCardData(null);
                }

                if (!jsonData[0]["turnAndCard"]["nextcard"]
                        .Equals(false))
                {
                    CardData cardData =
                        new CardData(jsonData[0]["turnAndCard"]["nextcard"]);
                    tableCards.deck.SetCard(cardData);
                }
                else
                {
                    tableCards.deck.SetCard(null);
                }

                if (!jsonData[0]["turnAndCard"]["openCard"]
                        .Equals(false))
                {
                    CardData cardData =
                        new CardData(jsonData[0]["turnAndCard"]["openCard"]);
                    tableCards.discards.SetCard(cardData);
                }

                turnChangeData.isChangeTurnOnly = true;
                OnPlayerActionEventFound(turnChangeData);
            }
            else if (event_ == "get")
            {
                // oldOpenCard is applied after previousOldOpenCard, so when both are present the
                // discard pile's old card ends up as oldOpenCard.
                if (!jsonData[0]["turnAndCard"]["previousOldOpenCard"]
                        .Equals(false))
                {
                    CardData cardData =
                        new CardData(
                            jsonData[0]["turnAndCard"]["previousOldOpenCard"]);
                    tableCards.discards.SetOldCardData(cardData);
                }
                else
                {
                    tableCards.discards.SetOldCardData(null);
                }

                if (!jsonData[0]["turnAndCard"]["oldOpenCard"]
                        .Equals(false))
                {
                    CardData cardData =
                        new CardData(
                            jsonData[0]["turnAndCard"]["oldOpenCard"]);
                    tableCards.discards.SetOldCardData(cardData);
                }
                else
                {
                    tableCards.discards.SetOldCardData(null);
                }

                TableCardType tableCardType = TableCardType.Deck;

                // A whichCard value containing "openCard" counts as a pick from the discards; any
                // other value counts as the deck.
                if (jsonData[0]["turnAndCard"]["whichCard"].ToString().Contains("openCard"))
                {
                    tableCardType = TableCardType.Discards;
                }
                else
                {
                    tableCardType = TableCardType.Deck;
                }

                turnChangeData.actionPerformed = PlayerAction.PickCard;
                turnChangeData.tableCardType = tableCardType;
                OnPlayerActionEventFound(turnChangeData);
            }
            else if (event_ == "drop")
            {
                if (!jsonData[0]["turnAndCard"]["oldOpenCard"]
                        .Equals(false))
                {
                    CardData cardData =
                        new CardData(
                            jsonData[0]["turnAndCard"]["oldOpenCard"]);
                    tableCards.discards.SetOldCardData(cardData);
                }
                else
                {
                    tableCards.discards.SetOldCardData(null);
                }

                if (!jsonData[0]["turnAndCard"]["nextcard"]
                        .Equals(false))
                {
                    CardData cardData =
                        new CardData(jsonData[0]["turnAndCard"]["nextcard"]);
                    tableCards.deck.SetCard(cardData);
                }
                else
                {
                    tableCards.deck.SetCard(null);
                }
                // The discard is forwarded only when openCard is present. Otherwise the piles are
                // updated but no action event runs.
                if (!jsonData[0]["turnAndCard"]["openCard"]
                        .Equals(false))
                {
                    CardData dropCardData =
                        new CardData(jsonData[0]["turnAndCard"]["openCard"]);
                    turnChangeData.actionPerformed = PlayerAction.Discard;
                    turnChangeData.tableCardType = TableCardType.Discards;
                    turnChangeData.dropCardData = dropCardData;
                    OnPlayerActionEventFound(turnChangeData);
                }
            }
            else if (event_ == "already_get")
            {
                if (!jsonData[0]["turnAndCard"]["previousOldOpenCard"]
                        .Equals(false))
                {
                    CardData cardData =
                        new CardData(
                            jsonData[0]["turnAndCard"]["previousOldOpenCard"]);
                    tableCards.discards.SetOldCardData(cardData);
                }
                else
                {
                    tableCards.discards.SetOldCardData(null);
                }

                if (!jsonData[0]["turnAndCard"]["oldOpenCard"]
                        .Equals(false))
                {
                    CardData cardData =
                        new CardData(
                            jsonData[0]["turnAndCard"]["oldOpenCard"]);
                    tableCards.discards.SetOldCardData(cardData);
                }
                else
                {
                    tableCards.discards.SetOldCardData(null);
                }

                // An "already_get" event only moves the turn. The animation flag is also set,
                // though the turn-only return comes first.
                turnChangeData.isChangeTurnOnly = true;
                turnChangeData.isAvoidAnimation = true;
                OnPlayerActionEventFound(turnChangeData);
            }
            else
            {
                // An unknown card event updates the open card and forwards the turn data with no
                // action fields filled in.
                if (!jsonData[0]["turnAndCard"]["openCard"]
                        .Equals(false))
                {
                    CardData dropCardData =
                        new CardData(jsonData[0]["turnAndCard"]["openCard"]);
                    tableCards.discards.SetCard(dropCardData);
                }

                OnPlayerActionEventFound(turnChangeData);
            }

            // Every processed turn event ends by setting this flag, which the round reset and a
            // successful reconnect clear.
            Flags().IsOpenDeckCardValidatedAfterReconnecting = true;
        }

        /// <summary>
        /// Builds one TossData per arrayTurn entry and seats the entries with SortTossList relative
        /// to this user. The winner is the first entry with a strictly higher rank, so a tie goes
        /// to the earlier seat: ranks 5, 9, 9 give the second seat. Since the comparison starts
        /// from 0, entries with rank 0 or below never win. Each entry's card is sent to its seat's
        /// toss card position.
        /// </summary>
        private void OnTossResponseFound(string socketResponse)
        {
            _gameInstances.InGame.inGameUiManager.ToggleBackButton(false);
            List<TossData> tossData = new List<TossData>();
            LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(socketResponse);

            for (int i = 0; i < jsonData[0]["arrayTurn"].Count; i++)
            {
                CardData cardData =
                    new CardData(int.Parse(jsonData[0]["arrayTurn"][i]["num"].ToString()),
                        int.Parse(jsonData[0]["arrayTurn"][i]["type"].ToString()));
                TossData data = new TossData(jsonData[0]["arrayTurn"][i]["userId"].ToString(),
                    jsonData[0]["arrayTurn"][i]["userName"].ToString(), cardData);
                tossData.Add(data);
            }

            _gameInstances.InGame.inGameUiManager.RefreshPlayerPosition(tossData.Count);
            tossData = UtilityScript.SortTossList(tossData, PlayerDataManager.GetPlayerGameDetails().userId);
            PlayerUiManager[] playerUiManagers = _gameInstances.InGame.inGameUiManager.GetPlayerUIManager();
            int highestCardRank = 0;
            TossAnimationParameters tossAnimationParameters = new TossAnimationParameters();

            for (int i = 0; i < tossData.Count; i++)
            {
                if ((int) tossData[i].cardData.rank > highestCardRank)
                {
                    highestCardRank = (int) tossData[i].cardData.rank;
                    tossAnimationParameters.winnerPlayerName = tossData[i].userName;
                }

                tossData[i].cardDestinationPos = playerUiManagers[i].GetTossCard();
            }

            tossAnimationParameters.gameData = GetGameData();
            tossAnimationParameters.tossData = tossData;
            tossAnimationParameters.cardPrefab = PrefabsContainer.Prefabs.inGame.ChildPrefab.card;
            // The toss cards start from the show pile's position. The table text is cleared, then
            // handed to the animation to fill.
            tossAnimationParameters.centerPos = _gameInstances.InGame.inGameUiManager.GetTableCards().show.transform
                .position;
            tossAnimationParameters.cardLayer = _gameInstances.InGame.inGameUiManager.GetAllGameLayers().allCardsParent;
            tossAnimationParameters.entryAmount = _gameData.roomData.GetEntryAmount();
            tossAnimationParameters.cardProperties = CardProperties.GetCardProperties;
            tossAnimationParameters.tableText = _gameInstances.InGame.inGameUiManager.GetTableText();
            _gameInstances.InGame.inGameUiManager.GetTableText().SetText("");
            CardAnimationController.instance.ShowTossAnimation(tossAnimationParameters);
        }

        #endregion

        /// <summary>
        /// Gives the rejoined table 2 seconds before the loading screen is removed.
        /// </summary>
        private IEnumerator DestroyLoadingScreenAfterReconnection()
        {
            yield return new WaitForSeconds(2f);
            _gameInstances.InGame.inGameUiManager.DestroyScreen(InGameScreens.Loading);
        }

        /// <summary>
        /// Payloads of 20 characters or fewer are ignored. The first player's tableId becomes the
        /// socket table id and the last room id for this game mode, and the turn order is rebuilt
        /// from the user ids in server order. Once the match has started, players are built if
        /// needed and every player's details are refreshed. Before that, the waiting seats get
        /// placeholder details.
        /// </summary>
        private void OnPlayerObjectResponseFound(string socketResponse)
        {
            if (!string.IsNullOrEmpty(socketResponse) && socketResponse.Length > 20)
            {
                LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(socketResponse);

                lastPlayerObjectResponse = jsonData;
                _gameData.SetSocketTableId(jsonData[0][0]["tableId"].ToString());

                GameManager.instance.LastRoomId.SetRoomId(GetGameData().roomData.gameMode, jsonData[0][0]["tableId"].ToString());
                
                // adding after getting socket id 
                if (Flags().IsGameAdded == false && GameManager.instance != null)
                {
                    GameManager.instance.AddGame(ref _gameData);
                    Flags().IsGameAdded = true;
                }


                // When this response ends a reconnect, the reconnecting screen closes now and the
                // loading screen 2 seconds later.
                if (_gameInstances.InGame.socketController.GetSocketState() == SocketState.ReConnecting)
                {
                    StartCoroutine(DestroyLoadingScreenAfterReconnection());
                    _gameInstances.InGame.inGameUiManager.DestroyScreen(InGameScreens.Reconnecting);
                }

                playerTurnOrder.Clear();

                // adding user turn order
                for (int i = 0; i < jsonData[0].Count; i++)
                {
                    // this userid is sent from server side
                    playerTurnOrder.Add(jsonData[0][i]["userId"].ToString());
                }

                // Until the deal has ended, the round number is derived from the payload and the
                // top bar is refreshed.
                if (!Flags().IsGameInitialized)
                {
                    GetGameData().roundNo = UtilityScript.GetRoundNo(jsonData);

                    // updating top ui from here played count
                    _gameInstances.InGame.inGameUiManager.GetTopUI().UpdateRoundDetails(GetGameData().roomData,
                        GetGameData().roundNo, GetGameData().GetSocketTableId(), GetGameData().playerDetails,
                        _gameFlags.IsTossAnimationRunningOrDone, GetGameData().roomData.GetPlayersCount().ToString());
                }

                if (UtilityScript.IsMatchStarted(jsonData))
                {
                    // Unless the game is reconnecting, StartGame runs once per round. The state
                    // moves to InitializingCards and then to Game_Running, so a later
                    // PLAYER_OBJECT in the same round only refreshes player details.
                    if (_gameInstances.InGame.socketController.GetSocketState() == SocketState.WaitingForOpponent ||
                        GetGameData().IsReconnecting)
                    {
                        _gameInstances.InGame.socketController.SetSocketState(SocketState.InitializingCards);
                        StartGame(UtilityScript.SortPlayerList(GetPlayerDetails(jsonData),
                            PlayerDataManager.GetPlayerGameDetails().userId));
                        GetGameData().IsReconnecting = false;
                    }

                    _gameInstances.InGame.socketController.SetSocketState(SocketState.Game_Running);

                    // Details are matched by user id, so entries for players without an object are
                    // skipped.
                    for (int i = 0; i < jsonData[0].Count; i++)
                    {
                        PlayerScript playerScript = GetPlayer(jsonData[0][i]["userId"].ToString());

                        if (playerScript != null)
                        {
                            playerScript.UpdateDetails(jsonData[0][i], GetGameData().roomData.type);
                        }
                    }
                }
                else
                {
                    List<PlayerData> playersDetails = new List<PlayerData>();
                    // The game number from the first entry drives the start button rule; it stays
                    // 0 when the list is empty.
                    int gameNumber = 0;

                    if (jsonData[0].Count > 0)
                    {
                        gameNumber = int.Parse(jsonData[0][0]["gameNumber"].ToString());
                    }

                    for (int i = 0; i < jsonData[0].Count; i++)
                    {
                        // When profileImage is null, the string "1" is passed as the image
                        // instead.
                        if (jsonData[0][i]["profileImage"] != null)
                        {
                            playersDetails.Add(new PlayerData(jsonData[0][i]["userId"].ToString(),
                                jsonData[0][i]["userName"].ToString(), jsonData[0][i]["profileImage"].ToString()));
                        }
                        else
                        {
                            playersDetails.Add(new PlayerData(jsonData[0][i]["userId"].ToString(),
                                jsonData[0][i]["userName"].ToString(), "1"));
                        }
                    }

                    ShowUsersDummyDetails(UtilityScript.SortPlayerList(playersDetails,
                        PlayerDataManager.GetPlayerGameDetails().userId), gameNumber);
                }
            }
        }

        /// <summary>
        /// Stops any pending timer. When isShow is true, it starts a new one that calls
        /// StartReconnection after 3 seconds. Several server replies call this with false, which
        /// keeps the timer from firing.
        /// </summary>
        public void ToggleReconnectRequest(bool isShow)
        {
            if (_tournamentReconnectRoutine != null)
            {
                StopCoroutine(_tournamentReconnectRoutine);
            }

            if (isShow)
            {
                _tournamentReconnectRoutine = WaitAndSendTournamentReconnectRequest();
                StartCoroutine(_tournamentReconnectRoutine);
            }
        }

        private IEnumerator _tournamentReconnectRoutine;

        private IEnumerator WaitAndSendTournamentReconnectRequest()
        {
            yield return new WaitForSeconds(3f);
            _gameInstances.InGame.socketController.StartReconnection();
        }

        /// <summary>
        /// Tournament rooms join by room id and start the 3-second reconnect timer. Other rooms
        /// send the room id, player count, entry fee, user id, user name, socket table id and
        /// running game ids. Private tables use their own event.
        /// </summary>
        private void SendJoiningRequest()
        {
            if (GetGameData().roomData.gameMode == GameMode.Tournament)
            {
                TournamentJoinRequest joinRequest = new TournamentJoinRequest(_gameData.roomData.roomId);
                _gameInstances.InGame.socketController.SendToSocketServer(RequestEvents.JOIN_TOURNAMENT,
                    Newtonsoft.Json.JsonConvert.SerializeObject(joinRequest));
                ToggleReconnectRequest(true);
            }
            else
            {
                JoinRequest joinRequest = new JoinRequest(_gameData.roomData.roomId,
                    _gameData.roomData.GetPlayersCount(), (float) _gameData.roomData.entryFee,
                    PlayerDataManager.GetPlayerGameDetails().userId,
                    PlayerDataManager.GetPlayerGameDetails().userName, GetGameData().GetSocketTableId(),
                    GameManager.instance.GetListOfRunningGamesId());

                if (GetGameData().roomData.gameMode == GameMode.PrivateTable)
                {
                    _gameInstances.InGame.socketController.SendToSocketServer(RequestEvents.JOIN_PRIVATE_ROOM,
                        Newtonsoft.Json.JsonConvert.SerializeObject(joinRequest));
                }
                else
                {
                    _gameInstances.InGame.socketController.SendToSocketServer(RequestEvents.JOIN_ROOM,
                        Newtonsoft.Json.JsonConvert.SerializeObject(joinRequest));
                }
            }
        }

        /// <summary>
        /// Seats the waiting players before the match starts: entry i fills UI slot i, and the
        /// remaining slots are hidden. The start button appears once, on private tables for more
        /// than 2 players, in game 1 or earlier, with at least two joined and this user first in
        /// the turn order. For example, a 4-seat private table with 2 joined and this user first
        /// shows it.
        /// </summary>
        private void ShowUsersDummyDetails(List<PlayerData> userDetails, int m_gameNumber)
        {
            _gameInstances.InGame.inGameUiManager.RefreshPlayerPosition(userDetails.Count);
            GameLayers gameLayers = _gameInstances.InGame.inGameUiManager.GetAllGameLayers();
            userDetails = UtilityScript.SortPlayerList(userDetails, PlayerDataManager.GetPlayerGameDetails().userId);
            PlayerUiManager[] playerUiManager = _gameInstances.InGame.inGameUiManager.GetPlayerUIManager();

            if (GetGameData().roomData.players > 2 &&
                m_gameNumber <= 1 &&
                _isGameStartButtonShown == false &&
                GetGameData().roomData.gameMode == GameMode.PrivateTable &&
                userDetails.Count >= 2 &&
                playerTurnOrder[0] == PlayerDataManager.GetPlayerGameDetails().userId)
            {
                _isGameStartButtonShown = true;
                _gameInstances.InGame.inGameUiManager.ToggleStartGameButton(true);
            }

            for (int i = 0; i < userDetails.Count; i++)
            {
                playerUiManager[i].ToggleUI(true);
                playerUiManager[i].SetData(userDetails[i]);
            }

            for (int i = userDetails.Count; i < playerUiManager.Length; i++)
            {
                playerUiManager[i].ToggleUI(false);
            }
        }

        public CardData GetWildJoker()
        {
            return _wildJokerCard;
        }

        public GameFlags Flags()
        {
            return _gameFlags;
        }

        /// <summary>
        /// Enables video chat only for private tables whose title contains "Video", when the amount
        /// invested is strictly below the balance and the entry fee is at least 0.01. If either of
        /// the first two checks fails, the flag keeps its previous value.
        /// </summary>
        public void CheckPrivateTableForVideoChat()
        {
             print("game mode = " + GetGameData().roomData.gameMode.ToString());
             if (GetGameData().roomData.gameMode == GameMode.PrivateTable && GetGameData().roomData.roomTitle.Contains("Video"))
             {
                print("inveted amount = "+ GameManager.instance.GetTotalAmountInvestedInGame().ToString());
                print("available amount = "+ PlayerDataManager.GetPlayerGameDetails().GetTotalBalance().ToString());
                if (GameManager.instance.GetTotalAmountInvestedInGame() <
                        PlayerDataManager.GetPlayerGameDetails().GetTotalBalance())
                {
                    print("entry fee = "+ GetGameData().roomData.entryFee.ToString());
                    if(GetGameData().roomData.entryFee >= 0.01f)
                    {
                        isForVideoChat = true;
                    }
                    else
                    {
                        isForVideoChat = false;
                    }
                }
             }
        }

        /// <summary>
        /// Carries one turn event from OnTurnChangeDataFound to OnPlayerActionEventFound.
        /// isChangeTurnOnly stops processing after the turn moves, isAvoidAnimation suppresses the
        /// opponent animation, and dropCardData holds the discarded card for "drop" events.
        /// </summary>
        [System.Serializable]
        public class TurnChangeData
        {
            public int totalTurnCount;
            public string playerIdWhosTurn;
            public bool isChangeTurnOnly;
            public PlayerAction actionPerformed;
            public TableCardType tableCardType;
            public CardData dropCardData;
            public bool isAvoidAnimation;
        }
    }
}
