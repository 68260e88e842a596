/*
 * Runs one Ludo match scene, both offline against local CPU seats and online against server-driven
 * opponents. Start builds an empty token-position table and either fabricates offline players or
 * joins or rejoins a table over the socket; Init then lays out the board once and, for offline
 * play, hands out the first turn. Online, socket callbacks carry JSON into OnPlayerDataFound,
 * which fills the match roster, calls Init when the server says the match has started, records
 * per-token positions and switches turns; SyncTokenPos then moves tokens to those recorded
 * positions. The seat array playersScript, currentPlayer, the token table and the match details
 * from GlobalGameManager are the state shared across all of these paths.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ludo
{
    public class InGameManager : MonoBehaviour
    {
        /// <summary>
        /// Singleton handle assigned in Awake, so other components can reach this manager from
        /// their own Start.
        /// </summary>
        public static InGameManager instance;
        public static PlayerScript targetPlayerForGift;
        public GameObject tokensHorizontalPosPrefab, tokensVerticalPosPrefab, tokenAnimation, tossAnimationPrefab;
        public Transform tossAnimationLayer;
        /// <summary>
        /// Seat-ordered player slots; InitializeBoard sets unused seats to null, so every loop over
        /// this array skips null entries.
        /// </summary>
        public PlayerScript[] playersScript;
        public Sprite[] tokenSprites, tokenHighLightEffectSprites, leftPlayerSprites;
        public Sprite[] boardSprites;
        public Transform[] playerBoardUI;
        public SpriteRenderer board, background;
        public Transform[] childWayPoint;
        public Transform mainWayPoints;
        /// <summary>
        /// currentPlayer is whoever holds the turn. myPlayerObject is a lazily filled cache of the
        /// local player's seat.
        /// </summary>
        PlayerScript currentPlayer, myPlayerObject;
        /// <summary>
        /// Server-reported token positions, indexed by the order of entries in the server's player
        /// array rather than by seat; filled by ReadPlayerData and applied by SyncTokenPos.
        /// </summary>
        private TokenPos tokenPos;
        /// <summary>
        /// Last dice value from the server, kept 1-based as received; GetPlayerDiceNumber falls
        /// back to it when no entry has the turn.
        /// </summary>
        public int SERVER_GIVEN_DICE_NUMBER;
        /// <summary>
        /// Copy of the most recent token grouping built by ManagePlayersOnSamePos, replaced on
        /// every regrouping.
        /// </summary>
        public List<PlayersOnSamePos> dummyPlayersOnSamePos;
        public string lastPlayerObjectResponse;
        private Flags _flags = new Flags();

        private void Awake()
        {
            instance = this;
        }

        void Start()
        {
           
            // Online only: rejoin a stored table when resuming a previous game, otherwise join a
            // new one, then start the once-a-second response-time check.
            if (GlobalGameManager.instance.GetMatchDetails().gameMode != GameMode.OFFLINE)
            {
                #region Re Connect
                if (GlobalGameManager.instance.IsLoadingPreviousGame && PlayerDataManager.GetPlayerProgressData().data.matchDetails != null)
                {
                    ScreenUtility.ShowScreen(InGameScreens.LoadingScreen);
                    SocketController.instance.SetTableId(PlayerDataManager.GetPlayerProgressData().data.matchDetails.tableId);
                    // The table id is set again inside the callback so that the id stored in
                    // progress data is in place when the match status is requested after the
                    // socket connects.
                    SocketController.instance.ConnectSocket((isAlreadyConnected) =>
                    {
                        SocketController.instance.SetTableId(PlayerDataManager.GetPlayerProgressData().data.matchDetails.tableId);
                        SocketController.instance.SetSocketState(SocketState.WaitingForOpponent);
                        SocketController.instance.RequestForMatchStatus();
                        GlobalGameManager.instance.IsLoadingPreviousGame = false;
                    });
                    InGameUiManager.instance.DestroyGameHidePanel();
                }
                #endregion
                else
                {
                    SocketController.instance.JoinTable();
                }
                StartCoroutine(WaitAndCheckIfSocketIsConnected());
            }
            tokenAnimation.SetActive(false);
            MatchDetails matchDetails = GlobalGameManager.instance.GetMatchDetails();
            matchDetails.winnersList = null;
            // Allocate one row per player with four token slots each; ReadPlayerData writes at
            // most four tokens per row and SyncTokenPos reads them back.
            tokenPos = new TokenPos();
            tokenPos.playerTokenPosData = new PlayerTokenData[matchDetails.numberOfPlayers];
            for (int i = 0; i < tokenPos.playerTokenPosData.Length; i++)
            {
                tokenPos.playerTokenPosData[i] = new PlayerTokenData();
                tokenPos.playerTokenPosData[i].tokenPos = new TokenPosData[4];
                for (int j = 0; j < 4; j++)
                {
                    tokenPos.playerTokenPosData[i].tokenPos[j] = new TokenPosData();
                }
            }
            GlobalGameManager.instance.ToggleFirstTimeLoadBool(false);
           
            AdjustBackground();
            if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.OFFLINE)
            {
                // Offline seat 0 is always the local user; the others become CPU players with ids
                // built from -100 + i, so seat 1 gets "-99" and seat 2 gets "-98", and a random
                // bundled icon.
                matchDetails.playerDetails = new PlayerDetails[matchDetails.numberOfPlayers];
                Sprite[] dummyProfileSprites = Resources.LoadAll<Sprite>("user_icon");
                for (int i = 0; i < matchDetails.numberOfPlayers; i++)
                {
                    PlayerDetails playerDetails = new PlayerDetails();
                    if (i == 0)
                    {
                        playerDetails.userId = PlayerDataManager.GetPlayerGameDetails().userId;
                        playerDetails.userName = "You";
                        playerDetails.profileImage = PlayerDataManager.GetPlayerGameDetails().GetProfilePicture();
                    }
                    else
                    {
                        playerDetails.userId = (-100 + i).ToString();
                        playerDetails.userName = "CPU_" + i.ToString();
                        playerDetails.profileImage = dummyProfileSprites[Random.Range(0, dummyProfileSprites.Length)];
                    }
                    matchDetails.playerDetails[i] = playerDetails;
                }
                Init(matchDetails);
            }
           
            // Online play has not reached InitializeBoard yet at this point, so these checks leave
            // an empty winners list instead of the null set above, ready for OnPlayerWin and
            // OnPlayerDataFound to append to.
            if (matchDetails.winnersList == null)
            {
                matchDetails.winnersList = new List<string>();
            }
            if (GlobalGameManager.instance.GetMatchDetails().winnersList == null)
            {
                GlobalGameManager.instance.GetMatchDetails().winnersList = new List<string>();
            }
            
        }


        public bool IsBoardInitialized() => _flags._isBoardInitialised;

        /// <summary>
        /// Brings a match from roster to play: online it first persists the match details so Start
        /// can rejoin after a restart. The board is laid out only on the first call, and the socket
        /// is put into the running state.
        /// </summary>
        public void Init(MatchDetails matchDetails)
        {
            if (matchDetails.gameMode != GameMode.OFFLINE)
            {
                PlayerProgressData data = PlayerDataManager.GetPlayerProgressData();
                data.data.matchDetails = matchDetails;
                PlayerDataManager.SetPlayerProgressData(data);
                GlobalGameManager.instance.GetMatchDetails().UpdateWinningAmount();
            }

            InGameUiManager.instance.SetTableIdText(UtilityScript.GetTableIdText(GlobalGameManager.instance.GetMatchDetails()));

            if (!_flags._isBoardInitialised)
            {
                // Guarded by the flag so repeated server "start" responses do not rebuild seats or
                // colors.
                InitializeBoard(matchDetails);
            }

            // Offline, currentPlayer is set to the local player and SwitchTurn then advances from
            // it, so the first turn goes to the next available seat after the local user.
            if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.OFFLINE)
            {
                currentPlayer = GetPlayerObject(PlayerDataManager.GetPlayerGameDetails().userId);
                SwitchTurn();
            }

            if (SocketController.instance != null)
            {
                SocketController.instance.SetSocketState(SocketState.Game_Running);
            }
            // Waypoint positions have already been copied into each player's WayPoint array by
            // InitializeBoard, so the scene hierarchy holding them is removed.
            GameObject.Destroy(mainWayPoints.parent.gameObject);
            PlayerDataManager.FetchLudoUserDetails();
        }


        /// <summary>
        /// Polls every second for as long as this component runs, pausing the check while a winning
        /// or searching screen exists so those screens are not interrupted by stale-response
        /// handling.
        /// </summary>
        IEnumerator WaitAndCheckIfSocketIsConnected()
        {
            while (true)
            {
                yield return new WaitForSeconds(1f);
                if (WinningScreenManager.instance != null)
                {
                    continue;
                }
                else if (SearchingScreenManager.instance != null)
                {
                    continue;
                }
                else
                {
                    SocketController.instance.CheckLastResponseTime();
                }
            }
        }

        /// <summary>
        /// Rotate board as per user's choosen color and also set colors for other players accordingly
        /// </summary>
        /// <param name="matchDetails">Match Details</param>
        void InitializeBoard(MatchDetails matchDetails)
        {
            // Seat 0 always shows the local player in the user's chosen color; later seats take
            // the following colors and the following players in match-detail order, wrapping
            // around both lists.
            _flags._isBoardInitialised = true;
            int tokenIndex = (int)matchDetails.userChoosenColor;
            int boardColors = System.Enum.GetNames(typeof(BoardColors)).Length;


            board.sprite = boardSprites[(int)matchDetails.userChoosenColor];

            // With two players the side seats 1 and 3 are removed, leaving players on opposite
            // seats 0 and 2.
            if (matchDetails.playerDetails.Length == 2)
            {
                playersScript[1].DestroyPlayerObject();
                playersScript[3].DestroyPlayerObject();
                playersScript[1] = null;
                playersScript[3] = null;
                Destroy(playerBoardUI[1].gameObject);
                Destroy(playerBoardUI[3].gameObject);
            }
            else if (matchDetails.playerDetails.Length == 3)
            {
                if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.OFFLINE)
                {
                    playersScript[3].DestroyPlayerObject();
                    playersScript[3] = null;
                    Destroy(playerBoardUI[3].gameObject);
                }
                else
                {
                    // For three online players the removed seat depends on where the local user
                    // sits in the server's list: index 0 drops seat 3, index 1 drops seat 2, index
                    // 2 drops seat 1.
                    int localPlayerIndex = 0;
                    for (int i = 0; i < matchDetails.playerDetails.Length; i++)
                    {
                        if (matchDetails.playerDetails[i].userId == PlayerDataManager.GetPlayerGameDetails().userId)
                        {
                            localPlayerIndex = i;
                        }
                    }
                    if (localPlayerIndex == 0)
                    {
                        playersScript[3].DestroyPlayerObject();
                        playersScript[3] = null;
                        Destroy(playerBoardUI[3].gameObject);
                    }
                    else if (localPlayerIndex == 1)
                    {
                        playersScript[2].DestroyPlayerObject();
                        playersScript[2] = null;
                        Destroy(playerBoardUI[2].gameObject);
                    }
                    else if (localPlayerIndex == 2)
                    {
                        playersScript[1].DestroyPlayerObject();
                        playersScript[1] = null;
                        Destroy(playerBoardUI[1].gameObject);
                    }
                }
            }

            int playerDetailsIndex = 0;

            for (int i = 0; i < matchDetails.playerDetails.Length; i++)
            {
                if (matchDetails.playerDetails[i].userId == PlayerDataManager.GetPlayerGameDetails().userId)
                {
                    playerDetailsIndex = i;
                }
            }

            matchDetails.winnersList = new List<string>();

            // tokenIndex advances for every seat, even a removed one, so colors stay fixed to
            // board corners, while playerDetailsIndex advances only for live seats. Example:
            // chosen color 2 of 4, two players, local user at index 1: seat 0 gets player 1 with
            // color 2, seat 2 gets player 0 with color 0, and color 3 is skipped for the empty
            // seat 1.
            for (int i = 0; i < playersScript.Length; i++)
            {
                if (playersScript[i] != null)
                {
                    // The chosen color is written back into the player details so that the stored
                    // match details carry each player's color.
                    matchDetails.playerDetails[playerDetailsIndex].boardColor = (BoardColors)tokenIndex;
                    if (matchDetails.playerDetails.Length > 2)
                    {
                        // Each seat's start square on the shared track is 13 times its seat index,
                        // and its waypoints come from GetWayPoint for the same seat.
                        playersScript[i].Init(matchDetails.playerDetails[playerDetailsIndex], tokenSprites[tokenIndex], 13 * i, GetWayPoint(i), (BoardColors)tokenIndex, playerBoardUI[i], leftPlayerSprites[tokenIndex], tokenHighLightEffectSprites[tokenIndex]);
                    }
                    else
                    {
                        if (i > 0)
                        {
                            playersScript[i].Init(matchDetails.playerDetails[playerDetailsIndex], tokenSprites[tokenIndex], 13 * i, GetWayPoint(i), (BoardColors)tokenIndex, playerBoardUI[i], leftPlayerSprites[tokenIndex], tokenHighLightEffectSprites[tokenIndex]);
                        }
                        else
                        {
                            playersScript[i].Init(matchDetails.playerDetails[playerDetailsIndex], tokenSprites[tokenIndex], 13 * i, GetWayPoint(i), (BoardColors)tokenIndex, playerBoardUI[0], leftPlayerSprites[tokenIndex], tokenHighLightEffectSprites[tokenIndex]);
                        }
                    }
                    playerDetailsIndex++;
                    if (playerDetailsIndex >= matchDetails.playerDetails.Length)
                    {
                        playerDetailsIndex = 0;
                    }
                }
                tokenIndex++;
                if (tokenIndex >= boardColors)
                {
                    tokenIndex = 0;
                }
            }
            InGameUiManager.instance.DestroyGameHidePanel();
            // Stores the match details, now with colors and a fresh winners list, as the global
            // copy.
            GlobalGameManager.instance.SetMatchDetails(matchDetails);
        }

        /// <summary>
        /// Manage way points according to which color is avaible
        /// </summary>
        /// <param name="boardColorIndex">Board color index</param>
        /// <returns>Gets WayPoints</returns>
        WayPoint[] GetWayPoint(int boardColorIndex)
        {
            // Builds a seat's full route: the shared track starting at child 13 * seat and
            // wrapping, followed by that seat's own child waypoints.
            int mainStartPointIndex = 13 * boardColorIndex;
            int i = 0;
            // Only childCount - 1 main waypoints are taken, so the child just before the start
            // index is left out. Example with 53 children and seat 1: children 13 to 52, then 0 to
            // 11.
            int waypointCount = mainWayPoints.childCount - 1;
            WayPoint[] wayPoints = new WayPoint[waypointCount + childWayPoint[boardColorIndex].childCount];
            while (i < waypointCount)
            {
                WayPoint wayPoint = new WayPoint();
                wayPoint.pos = mainWayPoints.GetChild(mainStartPointIndex).position;
                // Each waypoint child's name is its sorting layer; int.Parse throws
                // FormatException if a child is named anything but an integer.
                wayPoint.layer = int.Parse(mainWayPoints.GetChild(mainStartPointIndex).name);
                wayPoints[i] = wayPoint;
                i++;
                mainStartPointIndex++;
                // The index may reach waypointCount, which is the last child, before wrapping to
                // 0.
                if (mainStartPointIndex > waypointCount)
                {
                    mainStartPointIndex = 0;
                }
            }
            // The seat's private lane waypoints follow the shared track in child order.
            for (int j = 0; j < childWayPoint[boardColorIndex].childCount; j++)
            {
                WayPoint wayPoint = new WayPoint();
                wayPoint.pos = childWayPoint[boardColorIndex].GetChild(j).position;
                wayPoint.layer = int.Parse(childWayPoint[boardColorIndex].GetChild(j).name);
                wayPoints[i] = wayPoint;
                i++;
            }
            return wayPoints;
        }

        /// <summary>
        /// Manage background scale according to screen ratio
        /// </summary>
        void AdjustBackground()
        {
            float camRatio = 1.7777778f * ((float)Screen.width / Screen.height);
            background.transform.localScale *= camRatio;

            // The final scale makes the sprite span a height of orthographicSize * 2.5 and a width
            // of that height times the screen aspect. Example: size 5 gives 12.5; on 1920x1080 the
            // width is about 22.2, so a 10-unit-wide sprite scales by about 2.22.
            float spriteWidth = background.sprite.bounds.size.x;
            float spriteHeight = background.sprite.bounds.size.y;
            double camHeight = Camera.main.orthographicSize * 2.5;

            float backgroundFinalScaleX = (float)((camHeight / Screen.height * Screen.width) / spriteWidth);
            float backgroundFinalScaleY = (float)(camHeight / spriteHeight);

            background.transform.localScale = new Vector3(backgroundFinalScaleX * 1, backgroundFinalScaleY * 1, 1);
        }

        /// <summary>
        /// Gets player data from player id
        /// </summary>
        /// <param name="id">player id</param>
        /// <returns>Returns specific player obj</returns>
        public PlayerScript GetPlayerObject(string id)
        {
            // Linear search over live seats returning the first player whose user id matches;
            // returns null when nobody matches, including for an empty id.
            for (int i = 0; i < playersScript.Length; i++)
            {
                if (playersScript[i] != null && playersScript[i].GetPlayerData().userId == id)
                {
                    return playersScript[i];
                }
                
            }
            return null;
        }

        public PlayerScript GetMyPlayerObject()
        {
            // The cache stays null until the local player's seat exists, so calls made before
            // board setup retry the lookup.
            if (myPlayerObject == null)
            {
                myPlayerObject = GetPlayerObject(PlayerDataManager.GetPlayerGameDetails().userId);
            }
            return myPlayerObject;
        }

        /// <summary>
        /// Applies the positions stored by ReadPlayerData: a player marked as left is told so,
        /// otherwise each recorded token is moved to its server position through ValidatePos.
        /// </summary>
        void SyncTokenPos()
        {
            for (int i = 0; i < tokenPos.playerTokenPosData.Length; i++)
            {
                // Rows are matched to players by stored user id, not by row index, because rows
                // follow the server's array order.
                PlayerScript player = GetPlayerObject(tokenPos.playerTokenPosData[i].userId);
                if (player != null)
                {
                    if (player.IsLeft())
                    {
                        player.OnPlayerLeft();
                    }
                    else
                    {
                        TokenScript[] tokens = player.GetAllTokens();
                        for (int j = 0; j < tokens.Length; j++)
                        {
                            if (j < tokenPos.playerTokenPosData[i].tokenPos.Length)
                            {
                                // Token ids from the server are used as indexes into the player's
                                // tokens, so ids outside the token array are ignored.
                                if (tokenPos.playerTokenPosData[i].tokenPos[j].tokenId < tokens.Length)
                                {
                                    tokens[tokenPos.playerTokenPosData[i].tokenPos[j].tokenId].ValidatePos(tokenPos.playerTokenPosData[i].tokenPos[j].tokenPos);
                                }
                            }
                        }
                    }
                    
                }
            }
        }

        /// <summary>
        /// Wait for UI shifting to validate positions of players on same positions
        /// </summary>
        public void ValidateTokensOnSamePos()
        {
            // A 0.1 second delay lets token moves and UI shifts settle before tokens that share a
            // square are regrouped.
            StartCoroutine(WaitAndAdjustTokens());
        }

        IEnumerator WaitAndAdjustTokens()
        {
            yield return new WaitForSeconds(0.1f);
            ManagePlayersOnSamePos();
        }

        /// <summary>
        /// Wait for UI shifting to switch turn
        /// </summary>
        /// <param name="isPlayAgain">When user gets full six dice</param>
        /// <param name="userIdWhosTurn">User id whos turn</param>
        public void SwitchTurn(bool isPlayAgain = false, string userIdWhosTurn = "")
        {
            // isPlayAgain keeps the same offline player on turn; userIdWhosTurn chooses the next
            // player in online play and is ignored offline.
            StartCoroutine(WaitAndSwitchTurn(isPlayAgain, userIdWhosTurn));
        }

        IEnumerator WaitAndSwitchTurn(bool isPlayAgain, string userIdWhosTurn)
        {
            // Offline turns wait half a second so the move can be seen before the next turn;
            // online turns wait 0.1 seconds.
            if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.OFFLINE)
            {
                yield return new WaitForSeconds(0.5f);
            }
            else
            {
                yield return new WaitForSeconds(0.1f);
            }

            // Every live player's turn state is cleared before exactly one player, or none if the
            // lookup fails, is started.
            ResetAllPlayersTurn();

            if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.OFFLINE)
            {
                if (!isPlayAgain)
                {
                    currentPlayer = GetNextTurn();
                }

                if (currentPlayer != null)
                {
                    currentPlayer.OnTurnStarted();
                }
            }
            else
            {
                // An id that matches no seat, such as the empty string from GetPlayerIdWhosTurn,
                // leaves currentPlayer null and starts nobody's turn.
                currentPlayer = GetPlayerObject(userIdWhosTurn);

                if (currentPlayer != null)
                {
                    currentPlayer.OnTurnStarted();
                }
            }
            // Online, the server token positions recorded for this update are applied only after
            // the new turn has started.
            if (GlobalGameManager.instance.GetMatchDetails().gameMode != GameMode.OFFLINE)
            {
                yield return new WaitForSeconds(0.1f);
                SyncTokenPos();
            }
        }

        public void OnTurnTimeEnds()
        {
            // Uses the default arguments: offline this passes the turn to the next player, online
            // it looks up an empty user id.
            SwitchTurn();
        }

        /// <summary>
        /// Reset turn of all players
        /// </summary>
        void ResetAllPlayersTurn()
        {
            for (int i = 0; i < playersScript.Length; i++)
            {
                if (playersScript[i] != null)
                {
                    playersScript[i].ResetTurn();
                }
            }
        }

        /// <summary>
        /// Gets next turn	
        /// </summary>
        /// <returns></returns>
        PlayerScript GetNextTurn()
        {
            // Finds the current player's seat, then checks the following seats with wrap-around,
            // up to one full lap, for the first non-null available player. The last seat checked
            // is the current one, so a sole available player keeps the turn. Example: four seats,
            // current at 3, seat 0 null, seat 1 available returns seat 1.
            for (int i = 0; i < playersScript.Length; i++)
            {
                if (playersScript[i] != null)
                {
                    if (playersScript[i].GetPlayerData().userId == currentPlayer.GetPlayerData().userId)
                    {
                        int nextPlayerIndex = i + 1;
                        if (nextPlayerIndex >= playersScript.Length)
                        {
                            nextPlayerIndex = 0;
                        }
                        int j = 0;
                        while (j < playersScript.Length)
                        {
                            j++;
                            if (playersScript[nextPlayerIndex] != null)
                            {
                                if (playersScript[nextPlayerIndex].IsAvailable())
                                {
                                    return playersScript[nextPlayerIndex];
                                }
                            }
                            nextPlayerIndex++;
                            if (nextPlayerIndex >= playersScript.Length)
                            {
                                nextPlayerIndex = 0;
                            }
                        }
                    }
                }
            }

            // Reached when the current player is not seated or nobody is available.
            return null;
        }

        /// <summary>
        /// Gets tokens at specific location on board
        /// </summary>
        /// <param name="globalPos">Global board position</param>
        /// <returns>Returns all tokens at specific pos</returns>
        public TokenScript[] GetTokensAtPos(int globalPos)
        {
            // Collects tokens from all live players whose global position equals the argument; the
            // result is empty when none match.
            List<TokenScript> tokens = new List<TokenScript>();
            for (int i = 0; i < playersScript.Length; i++)
            {
                if (playersScript[i] != null)
                {
                    TokenScript[] playerTokens = playersScript[i].GetAllTokens();
                    for (int j = 0; j < playerTokens.Length; j++)
                    {
                        if (playerTokens[j].GetGlobalPos() == globalPos)
                        {
                            tokens.Add(playerTokens[j]);
                        }
                    }
                }
            }
            return tokens.ToArray();
        }

        /// <summary>
        /// Wait and then quit match
        /// </summary>
        public void LoadMainMenu()
        {
            StartCoroutine(WaitAndLeaveTable());
        }

        IEnumerator WaitAndLeaveTable()
        {
            // The loading screen is shown again after each wait, so it stays up through leaving
            // the table and the scene change.
            ScreenUtility.ShowScreen(InGameScreens.LoadingScreen);
            yield return new WaitForSeconds(0.5f);
            ScreenUtility.ShowScreen(InGameScreens.LoadingScreen);
            // Online, the table is left and one second is allowed for the request before the scene
            // changes.
            if (GlobalGameManager.instance.GetMatchDetails().gameMode != GameMode.OFFLINE && SocketController.instance != null)
            {
                SocketController.instance.LeaveTable();
                ScreenUtility.ShowScreen(InGameScreens.LoadingScreen);
                yield return new WaitForSeconds(1f);
            }
            if (AIManager.instance != null)
            {
                AIManager.instance.WriteActionParametrs();
            }
            // Waiting for the end of the frame lets the AI parameters be written before the main
            // menu scene loads.
            yield return new WaitForEndOfFrame();
            GlobalGameManager.instance.LoadScene(GameScenes.MainMenu);
        }

        /// <summary>
        /// Adds players in winners list if they forcely leave game
        /// </summary>
        /// <param name="matchData">Match data</param>
        /// <returns>Returns match details with winner list</returns>
        MatchDetails AddRemainingPlayersInToWinnersList(MatchDetails matchData)
        {
            // Appends every seated player not yet listed, in seat order, after the players already
            // in the list. The same match-details object is changed and returned.
            for (int i = 0; i < playersScript.Length; i++)
            {
                if (playersScript[i] != null)
                {
                    bool isWinnerAlreadyAdded = false;
                    for (int j = 0; j < matchData.winnersList.Count; j++)
                    {
                        if (matchData.winnersList[j] == playersScript[i].GetPlayerData().userId)
                        {
                            isWinnerAlreadyAdded = true;
                            break;
                        }

                    }
                    if (!isWinnerAlreadyAdded)
                    {
                        matchData.winnersList.Add(playersScript[i].GetPlayerData().userId);
                    }
                }
            }
            return matchData;
        }

        /// <summary>
        /// Records a finish at most once per player id. Offline, once all but one player have
        /// finished the remaining player is appended and the winner screen is scheduled: with four
        /// players the third finish triggers it, with two the first.
        /// </summary>
        public void OnPlayerWin(string playerId)
        {
            MatchDetails matchDetails = GlobalGameManager.instance.GetMatchDetails();
            bool alreadyAdded = false;
            for (int i = 0; i < matchDetails.winnersList.Count; i++)
            {
                if (matchDetails.winnersList[i] == playerId)
                {
                    alreadyAdded = true;
                }
            }
            if (!alreadyAdded)
            {
                matchDetails.winnersList.Add(playerId);
            }
            
            if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.OFFLINE)
            {
                if (matchDetails.winnersList.Count >= matchDetails.playerDetails.Length - 1)
                {
                    AddRemainingPlayersInToWinnersList(matchDetails);
                    ShowWinnerScreen();
                }
            }
            PlayerScript player = GetPlayerObject(playerId);
            // Offline, when the local user finishes, the leave-room button is turned on.
            if (playerId == PlayerDataManager.GetPlayerGameDetails().userId && GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.OFFLINE)
            {
                InGameUiManager.instance.ToggleLeaveRoomButton(true);
            }
        }

        /// <summary>
        /// Manage players multiple tokens at same pos.
        /// </summary>
        public void ManagePlayersOnSamePos()
        {
            // Groups every token by the square it occupies and passes the groups to AdjustTokens,
            // which lays them out side by side or stacked. A single token on a square also forms
            // its own group.
            List<PlayersOnSamePos> playersOnSamePos = new List<PlayersOnSamePos>();
            for (int i = 0; i < playersScript.Length; i++)
            {
                if (playersScript[i] != null)
                {
                    TokenScript[] allTokens = playersScript[i].GetAllTokens();
                    for (int j = 0; j < allTokens.Length; j++)
                    {
                        int tokenGlobalPos = allTokens[j].GetGlobalPos();
                        bool isOnPath = true;
                        // A negative global position with a positive current position means the
                        // token is on its own lane. It gets a key of current position + the
                        // player's global value + 100, so lane squares get keys separate from
                        // shared-track keys; for example current position 53 with global value 13
                        // gives 166.
                        if (tokenGlobalPos < 0)
                        {
                            if (allTokens[j].GetCurrentPos() > 0)
                            {
                                tokenGlobalPos = allTokens[j].GetCurrentPos() + allTokens[j].GetParentScript().GetGlobalValue() + 100;
                                isOnPath = false;
                            }
                        }
                        // Tokens with a negative global position and no positive current position
                        // are left out of all groups.
                        if (tokenGlobalPos >= 0)
                        {
                            int listIndex = GetListIndex(playersOnSamePos, tokenGlobalPos);
                            if (listIndex >= 0)
                            {
                                playersOnSamePos[listIndex].tokens.Add(allTokens[j]);
                            }
                            else
                            {
                                PlayersOnSamePos playersOnSamePos1 = new PlayersOnSamePos();
                                playersOnSamePos1.tokenGlobalPos = tokenGlobalPos;
                                playersOnSamePos1.tokens = new List<TokenScript>();
                                playersOnSamePos1.tokens.Add(allTokens[j]);
                                // Lane orientation is decided from the first token in a group and
                                // reused for every token added to it later.
                                playersOnSamePos1.isOnHorizontalLane = IsOnHorizontalLane(isOnPath, tokenGlobalPos, playersScript[i].GetGlobalValue());
                                playersOnSamePos.Add(playersOnSamePos1);
                            }
                        }
                    }
                }
            }
            AdjustTokens(playersOnSamePos);
        }

        /// <summary>
        /// Gets whether the token is on horizontal pos or not
        /// </summary>
        /// <param name="isGlobalPos">Whether the token is on global pos or not</param>
        /// <param name="pos">Token Position</param>
        /// <param name="globalValue">Global Value of the token</param>
        /// <returns>Returns whether the token is on horizontal pos or not</returns>
        private bool IsOnHorizontalLane(bool isGlobalPos, int pos, int globalValue)
        {
            // On the shared track, the listed global ranges count as horizontal squares. On a
            // player's own lane, only global values 0 and 26 are horizontal.
            if (isGlobalPos)
            {
                if ((pos >= 1 && pos <= 5) || (pos >= 11 && pos <= 13) || (pos >= 19 && pos <= 24) || (pos >= 26 && pos <= 31) || (pos >= 37 && pos <= 39) ||
                                (pos >= 45 && pos <= 50) || pos >= 52)
                {
                    return true;
                }
                return false;
            }
            else
            {
                if (globalValue == 0 || globalValue == 26)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets a list's specific index
        /// for more than one tokens positions
        /// </summary>
        /// <param name="playersOnSamePos">Players on same pos</param>
        /// <param name="globalPos">Global Pos of the token</param>
        /// <returns>Returns, At which index of the provided list</returns>
        int GetListIndex(List<PlayersOnSamePos> playersOnSamePos, int globalPos)
        {
            // Returns the index of the first group with the given key, or -1 when there is none
            // yet, which tells the caller to create a group.
            for (int i = 0; i < playersOnSamePos.Count; i++)
            {
                if (playersOnSamePos[i].tokenGlobalPos == globalPos)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Show specific prefab on instantiate for
        /// multiple tokens on same pos
        /// </summary>
        /// <param name="playersOnSamePos">Players on same pos</param>
        private void AdjustTokens(List<PlayersOnSamePos> playersOnSamePos)
        {
            // For each group, a layout prefab is created at the square's waypoint, the layout
            // child matching the token count supplies one position, scale and sorting offset per
            // token, and the prefab is then destroyed.
            dummyPlayersOnSamePos = new List<PlayersOnSamePos>(playersOnSamePos);
            for (int i = 0; i < playersOnSamePos.Count; i++)
            {
                // The square's position and sorting layer are taken from the first token's own
                // route, because every token in the group occupies the same square.
                WayPoint[] allWayPoints = playersOnSamePos[i].tokens[0].GetParentScript().GetWayPoint();
                int layer = allWayPoints[playersOnSamePos[i].tokens[0].GetCurrentPos() - 1].layer;
                int wayPointIndex = playersOnSamePos[i].tokens[0].GetCurrentPos();
                // currentPos is treated as 1-based into the waypoint array; position 0 uses the
                // first waypoint.
                if (wayPointIndex > 0)
                {
                    wayPointIndex--;
                }
                Vector3 pos = allWayPoints[wayPointIndex].pos;
                GameObject goToInstantiate = null;
                if (playersOnSamePos[i].isOnHorizontalLane)
                {

                    goToInstantiate = Instantiate(tokensHorizontalPosPrefab, pos, Quaternion.identity);
                }
                else
                {
                    goToInstantiate = Instantiate(tokensVerticalPosPrefab, pos, Quaternion.identity);
                }
                // Child index tokens.Count - 1 selects the arrangement for that many tokens, so
                // the prefab needs one child per possible count, each with at least that many
                // SpriteRenderer children. Example: three tokens use child 2 and its children 0 to
                // 2.
                Transform childGO = goToInstantiate.transform.GetChild(playersOnSamePos[i].tokens.Count - 1);
                for (int j = 0; j < playersOnSamePos[i].tokens.Count; j++)
                {
                    // Moving tokens are skipped so a layout pass does not pull a token off its
                    // move path.
                    if (!playersOnSamePos[i].tokens[j].IsTokenMoving())
                    {
                        playersOnSamePos[i].tokens[j].SetPos(childGO.GetChild(j).position);
                        playersOnSamePos[i].tokens[j].SetScale(childGO.GetChild(j).localScale.x);
                        // A layout child's sorting order is added to the square's layer, so tokens
                        // on the same square draw in a fixed order.
                        playersOnSamePos[i].tokens[j].SetLayer(layer + childGO.GetChild(j).GetComponent<SpriteRenderer>().sortingOrder);
                    }
                }
                Destroy(goToInstantiate);
            }
        }

        public PlayerScript[] GetAllPlayers()
        {
            return playersScript;
        }

        public void StopGame()
        {
            // The ended flag is set first so IsGameEnded reports true while the socket and each
            // player are being stopped.
            _flags.isGameEnded = true;
            if (SocketController.instance != null)
            {
                SocketController.instance.ResetSocketState();
            }

            if (playersScript != null)
            {
                for (int i = 0; i < playersScript.Length; i++)
                {
                    if (playersScript[i] != null)
                    {
                        playersScript[i].StopGame();
                    }
                }
            }
        }

        public void ShowMessageAndChat(string senderId, string receiverId, string title, string desc)
        {
            StartCoroutine(WaitAndShowChatsAndGifts(senderId, receiverId, title, desc));
        }

        /// <summary>
        /// Only shows a message when the sender is the local user or has chat enabled. Title "m"
        /// shows desc as text; title "e" parses desc as an integer emoji type and plays its
        /// sprites. Any other title is logged.
        /// </summary>
        IEnumerator WaitAndShowChatsAndGifts(string senderId, string receiverId, string title, string desc)
        {
            PlayerScript senderPlayer = GetPlayerObject(senderId);
            if (senderPlayer != null)
            {
                if (senderPlayer.IsMe() || senderPlayer.IsChatEnabled())
                {
                    if (title == "m")
                    {
                        senderPlayer.ShowChatMessage(desc);
                    }
                    else if (title == "e")
                    {
                        if (!string.IsNullOrEmpty(desc))
                        {
                            // int.Parse throws FormatException when desc is not an integer.
                            EmojiSpriteHolder.EmojiType emojiType = (EmojiSpriteHolder.EmojiType)int.Parse(desc);
                            Sprite[] emojiSprites = EmojiSpriteHolder.instance.GetEmojiSprites(emojiType);
                            if (emojiSprites != null)
                            {
                                senderPlayer.ShowEmojiAnimation(emojiSprites);
                            }
                            else
                            {
                                Debug.LogError("Null Reference exception");
                            }
                        }
                        else
                        {
                            Debug.LogError("Null Reference exception");
                        }
                    }
                    else
                    {
                        Debug.LogError("Unhandled message title found = " + title);
                    }
                }
            }
            yield return new WaitForEndOfFrame();
        }

        public bool IsBotWinner() => _flags.isBotWinner;

        public bool IsGameEnded() => _flags.isGameEnded;

        #region On Socket Events Found
        public void OnMessageFound(string serverResponse)
        {
            // The server message carries "from", "to", "title" and "desc" fields; a missing key
            // makes the indexer throw.
            var jsonResponse = LitJson.JsonMapper.ToObject(serverResponse);
            ShowMessageAndChat(jsonResponse["from"].ToString(), jsonResponse["to"].ToString(), jsonResponse["title"].ToString(), jsonResponse["desc"].ToString());
        }

        public void OnBotFound(string serverResponse)
        {
            var jsonResponse = LitJson.JsonMapper.ToObject(serverResponse);
            // Matches "Yes" anywhere in the re-serialized JSON, in any key or value, not only in
            // one field.
            if (jsonResponse.ToJson().Contains("Yes"))
            {
                _flags.isBotWinner = true;
            }
            else
            {
                _flags.isBotWinner = false;
            }
        }

        /// <summary>
        /// The server echoes the local user's own roll, which only ends the wait for the roll
        /// response. For other players the 1-based dice value is stored as received, then turned
        /// into a 0-based DiceNumber and checked against the enum size. Example: 6 becomes index 5,
        /// while 0 becomes -1 and is dropped.
        /// </summary>
        public void OnDiceResultFound(string serverResponse)
        {
            var jsonResponse = LitJson.JsonMapper.ToObject(serverResponse);
            string playerId = jsonResponse["userId"].ToString();
            if (playerId != PlayerDataManager.GetPlayerGameDetails().userId)
            {
                int diceNumber = int.Parse(jsonResponse["diceNumber"].ToString());
                SERVER_GIVEN_DICE_NUMBER = diceNumber;
                diceNumber--;
                if (diceNumber >= 0 && diceNumber < System.Enum.GetNames(typeof(DiceNumber)).Length)
                {
                    PlayerScript player = GetPlayerObject(playerId);
                    if (player != null)
                    {
                        player.OnDiceRollEventFound((DiceNumber)diceNumber);
                    }
                }
            }
            else
            {
                SocketController.instance.ToggleSocketResponseWaitingRoutine(false, SocketRequestEvents.RollDice);
            }
        }

        /// <summary>
        /// Same split as for dice results: the echo of the local user's move ends the wait for the
        /// move response, and other players' moves are replayed with their token index and 0-based
        /// dice value.
        /// </summary>
        public void OnTokenMoveEventFound(string serverResponse)
        {
            var jsonResponse = LitJson.JsonMapper.ToObject(serverResponse);
            string playerId = jsonResponse["userId"].ToString();
            if (playerId != PlayerDataManager.GetPlayerGameDetails().userId)
            {
                int tokenIndex = int.Parse(jsonResponse["tokenIndex"].ToString());
                int diceNumber = int.Parse(jsonResponse["diceNum"].ToString());
                diceNumber--;
                if (diceNumber >= 0 && diceNumber < System.Enum.GetNames(typeof(DiceNumber)).Length)
                {
                    PlayerScript player = GetPlayerObject(playerId);
                    if (player != null)
                    {
                        player.OnTokenMoveEventFound(tokenIndex, (DiceNumber)diceNumber);
                    }
                }
            }
            else
            {
                SocketController.instance.ToggleSocketResponseWaitingRoutine(false, SocketRequestEvents.MoveToken);
            }
        }
        public void OnPlayerTurnCountDownFound(string serverResponse)
        {
            // The server's remaining-time value goes only to the player now on turn; the update is
            // ignored when no one holds the turn.
            if (currentPlayer != null)
            {
                currentPlayer.ShowRemainingTime(float.Parse(serverResponse));
            }
        }

        public PlayerScript GetCurrentPlayer() => currentPlayer;

        /// <summary>
        /// Returns the id of the first entry with isturn set to true, or an empty string when none
        /// has the turn.
        /// </summary>
        string GetPlayerIdWhosTurn(LitJson.JsonData data)
        {
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i]["isturn"].Equals(true))
                {
                    return data[i]["userId"].ToString();
                }
            }
            return "";
        }

        /// <summary>
        /// Falls back to the stored dice value, so int.Parse on the result gives back the same
        /// number when no entry has the turn.
        /// </summary>
        string GetPlayerDiceNumber(LitJson.JsonData data)
        {
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i]["isturn"].Equals(true))
                {
                    return data[i]["nextturndice"].ToString();
                }
            }
            return SERVER_GIVEN_DICE_NUMBER.ToString();
        }

        /// <summary>
        /// Returns the first player flagged isWin, or an empty string when nobody has won.
        /// </summary>
        string CheckWinnerId(LitJson.JsonData data)
        {
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i]["isWin"].Equals(true))
                {
                    return data[i]["userId"].ToString();
                }
            }
            return "";
        }



        /// <summary>
        /// Handles each player-state update from the server. It records the table id, notes any
        /// winner and then acts on the socket state. While waiting for opponents it updates the
        /// searching screen and starts the match when the first entry reports isStart; during play
        /// it only refreshes positions and turn.
        /// </summary>
        public void OnPlayerDataFound(string serverResponse)
        {
            lastPlayerObjectResponse = serverResponse;
            var jsonData = LitJson.JsonMapper.ToObject(serverResponse);

            if (jsonData.Count > 0)
            {
                if (jsonData[0].Count > 0)
                {
                    // The table id is refreshed from every non-empty response. Match details are
                    // saved to progress only the first time, so a later restart can rejoin this
                    // table.
                    SocketController.instance.SetTableId(jsonData[0]["tableId"].ToString());

                    if (!_flags._isRoomIdStored)
                    {
                        _flags._isRoomIdStored = true;
                        PlayerProgressData data = PlayerDataManager.GetPlayerProgressData();
                        data.data.matchDetails = GlobalGameManager.instance.GetMatchDetails();
                        PlayerDataManager.SetPlayerProgressData(data);
                    }
                }
            }

            string winnerUserId = CheckWinnerId(jsonData);
            if (winnerUserId != "")
            {
                MatchDetails matchDetails = GlobalGameManager.instance.GetMatchDetails();
                bool alreadyAdded = false;
                for (int i = 0; i < matchDetails.winnersList.Count; i++)
                {
                    if (winnerUserId == matchDetails.winnersList[i])
                    {
                        alreadyAdded = true;
                    }
                }
                if (!alreadyAdded)
                {
                    matchDetails.winnersList.Add(winnerUserId);
                }
                // ShowWinnerScreen is safe to repeat for later responses naming the same winner,
                // because ShowWinning does not open an already active winner screen.
                ShowWinnerScreen();
            }

            if (SocketController.instance.GetSocketState() == SocketState.WaitingForOpponent)
            {
                if (SearchingScreenManager.instance != null)
                {
                    SearchingScreenManager.instance.OnServerResponseFound(jsonData);
                    SearchingScreenManager.instance.ShowMessage("Waiting for opponent");
                }

                // The roster is rebuilt in server order, and playerLife is read as a float and
                // truncated, so "3.0" becomes 3.
                if (jsonData.Count > 0 && jsonData[0].Count > 0 && jsonData[0]["isStart"].Equals(true))
                {
                    MatchDetails matchDetails = GlobalGameManager.instance.GetMatchDetails();
                    matchDetails.playerDetails = new PlayerDetails[jsonData.Count];
                    for (int i = 0; i < jsonData.Count; i++)
                    {
                        PlayerDetails playerDetails = new PlayerDetails();
                        playerDetails.userId = jsonData[i]["userId"].ToString();
                        playerDetails.userName = jsonData[i]["userName"].ToString();
                        playerDetails.profileImage = UtilityScript.LoadLocalSprite(jsonData[i]["image"].ToString());
                        playerDetails.playerLife = (int)float.Parse(jsonData[i]["totalLifes"].ToString());
                        matchDetails.playerDetails[i] = playerDetails;
                    }
                    GlobalGameManager.instance.SetMatchDetails(matchDetails);
                    // Init has to run before ReadPlayerData and SwitchTurn because their player
                    // lookups need seated players. Init also moves the socket to Game_Running, and
                    // this else-if chain ensures the running branch does not handle the same
                    // response a second time.
                    Init(matchDetails);

                    ScreenUtility.DestroyScreen(InGameScreens.SearchingScreen);
                    ReadPlayerData(jsonData);
                    SERVER_GIVEN_DICE_NUMBER = int.Parse(GetPlayerDiceNumber(jsonData));
                    SwitchTurn(userIdWhosTurn: GetPlayerIdWhosTurn(jsonData));
                }
            }

            else if (SocketController.instance.GetSocketState() == SocketState.Game_Running)
            {
                ReadPlayerData(jsonData);

                SERVER_GIVEN_DICE_NUMBER = int.Parse(GetPlayerDiceNumber(jsonData));
                SwitchTurn(userIdWhosTurn: GetPlayerIdWhosTurn(jsonData));
            }
        }

        /// <summary>
        /// For each server entry: active players have their user id and token positions copied into
        /// the row with the same index, skipped if there are more entries than rows or more than
        /// four tokens. Any other status marks the player as left, and every seated player's life
        /// count is updated.
        /// </summary>
        void ReadPlayerData(LitJson.JsonData data)
        {
            for (int i = 0; i < data.Count; i++)
            {
                // The status only needs to contain "Active" as a substring to count as active.
                if (data[i]["status"].ToString().Contains("Active"))
                {
                    if (i < tokenPos.playerTokenPosData.Length)
                    {
                        tokenPos.playerTokenPosData[i].userId = data[i]["userId"].ToString();
                        if (data[i]["fourToken"].Count <= tokenPos.playerTokenPosData[i].tokenPos.Length)
                        {
                            for (int j = 0; j < data[i]["fourToken"].Count; j++)
                            {
                                tokenPos.playerTokenPosData[i].tokenPos[j].tokenId = int.Parse(data[i]["fourToken"][j]["tokenIndex"].ToString());
                                tokenPos.playerTokenPosData[i].tokenPos[j].tokenPos = int.Parse(data[i]["fourToken"][j]["position"].ToString());
                            }
                        }
                    }
                }
                else
                {
                    PlayerScript leftPlayer = GetPlayerObject(data[i]["userId"].ToString());
                    if (leftPlayer != null)
                    {
                        leftPlayer.OnPlayerLeft();
                    }
                }
                PlayerScript playerObject = GetPlayerObject(data[i]["userId"].ToString());
                if (playerObject != null)
                {
                    int totalLifes = (int)float.Parse(data[i]["totalLifes"].ToString());
                    playerObject.UpdateLife(totalLifes);
                }
            }
        }

        public void OnMatchStartCountDownFound(string serverResponse)
        {
            if (SearchingScreenManager.instance != null)
            {
                // A countdown at or below zero starts the match when more than one player is
                // online. Otherwise it reports a timeout and returns to the main menu after two
                // seconds.
                if (float.Parse(serverResponse) <= 0)
                {
                    if (SearchingScreenManager.instance.GetNumberOfOnlinePlayersInRoom() > 1)
                    {
                        SearchingScreenManager.instance.ShowMessage("Waiting for opponnents");
                    }
                    else
                    {
                        SearchingScreenManager.instance.ShowMessage("Opponent waiting time out");
                        Invoke("LoadMainMenu", 2);
                    }
                }
                else
                {
                    SearchingScreenManager.instance.ShowRemainingTime(serverResponse);
                }
            }
            else
            {
                // Without a searching screen the tick is only used to open one, and later ticks
                // update it.
                ScreenUtility.ShowScreen(InGameScreens.SearchingScreen);
            }
        }

        public void ShowWinnerScreen()
        {
            // The winner screen opens after a two-second delay.
            Invoke("ShowWinning", 2);
        }

        void ShowWinning()
        {
            if (InGameUiManager.instance.IsScreenActive((int)InGameScreens.WinnerScreen))
            {
                return;
            }
            ScreenUtility.ShowScreen(InGameScreens.WinnerScreen);
        }


        public void ShowTokenWinAnimation()
        {
            StartCoroutine(WaitAndShowTokenWinAnimation());
        }

        /// <summary>
        /// The token-win animation object is shown for two seconds and then hidden again.
        /// </summary>
        IEnumerator WaitAndShowTokenWinAnimation()
        {
            tokenAnimation.SetActive(true);
            yield return new WaitForSeconds(2f);
            tokenAnimation.SetActive(false);
        }

        /// <summary>
        /// On resume (pause false) the socket is dropped and the resume path is run, so the
        /// connection is rebuilt rather than reused.
        /// </summary>
        void OnApplicationPause(bool pause)
        {
            if (!pause)
            {
                SocketController.instance.DisconnectSocket();
                SocketController.instance.OnResumeGame();
            }
        }

        #endregion
    }
}
