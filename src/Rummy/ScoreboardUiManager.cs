/*
 * Shows past-round scores for the current table. Start takes the game instance from the screen
 * parameters, registers itself with it, clears both grid containers and asks the socket server for
 * the last round results of this table. OnScoreBoardDataFound takes the JSON reply and
 * GetScoreBoardData parses it into rounds of per-player points. From those it builds a header
 * column of names, one row per round and a totals row. ResultData is a separate serializable
 * per-player result record whose isSplit and isReJoin setters turn text into booleans.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Rummy
{
    [System.Serializable]
    public class ResultData
    {
        public string name;
        public bool isWinner;
        public bool isFirstDrop;
        public bool isMiddleDrop;
        public int totalPoints;
        public int matchRound;
        public int gamePoints;
        public int round;
        public int rejoinCount;
        public int splitRequestType;
        public string userId;
        public List<ServerCardObject> cards;
        /// <summary>
        /// Excluded from serialization, so it is never filled from the payload.
        /// </summary>
        [System.NonSerialized]
        public ResultStatus cardGroup;
        public double winningAmount;
        public double splitAmount;
        public bool _isSplit,_isReJoin;

        /// <summary>
        /// Write-only setters. Text containing "yes" in any case sets true, so "Yes" gives true and
        /// "no" gives false; null gives false.
        /// </summary>
        public string isSplit { set => _isSplit = value is not null ? value.ToLower().Contains("yes") : false; }
        public string isReJoin { set => _isReJoin = value is not null ? value.ToLower().Contains("yes") : false; }
    }

    public class ScoreboardUiManager : MonoBehaviour,BackClickHandller
    {
        /// <summary>
        /// Set in Start only when screen parameters are found. OnDestroy, the back button and
        /// RequestForData all use it.
        /// </summary>
        private GameInstance _gameInstance;

        [SerializeField] private GameObject loadingScreen, noRecordsText;
        [SerializeField] private Transform playerNameContainer, playerRecordContainer;
        [SerializeField] private GameObject playerNamePrefab, scorePrefab, playerElementPrefab;
        [SerializeField] private GameObject totalScoreContainer;
        [SerializeField] private GameObject roundNoPrefab;
        [SerializeField] private Color totalStripColor;

        private void Start()
        {
            if (UtilityScript.GetScreenParameters(gameObject, out ScreenParameters screenParameters))
            {
                _gameInstance = screenParameters._gameInstances;
                // Registers this screen with the game instance. OnDestroy clears the reference
                // again.
                _gameInstance.InGame.ScoreboardUiManager = this;
            }
            
            // Removes leftover cells so the grid starts empty.
            UtilityScript.DestroyAllChild(playerNameContainer);
            UtilityScript.DestroyAllChild(playerRecordContainer);
            loadingScreen.SetActive(true);
            RequestForData();
        }

        private void OnDestroy()
        {
            _gameInstance.InGame.ScoreboardUiManager = null;
        }

        public void OnClickedOnBackButton()
        {
            _gameInstance.InGame.inGameUiManager.DestroyScreen(InGameScreens.Scoreboard);
        }

        public void RequestForData()
        {
            // Serialized to an object holding userId and tableId.
            var requestData = new
            {
                userId = PlayerDataManager.GetPlayerGameDetails().userId,
                tableId = _gameInstance.InGame.inGameManager.GetGameData().GetSocketTableId()
            };
            _gameInstance.InGame.socketController.SendToSocketServer(RequestEvents.ON_LAST_ROUND_RESULT_FOUND,JsonUtility.ParseIntoString(requestData));
        }

        public void OnScoreBoardDataFound(string socketResponse)
        {
            loadingScreen.SetActive(false);
            // A reply of 10 characters or fewer, such as "[]" or "null", counts as no records.
            if (socketResponse.Length<=10)
            {
                noRecordsText.SetActive(true);
                return;
            }
            noRecordsText.SetActive(false);
            var scoreBoard = GetScoreBoardData(socketResponse);
            // Header cell above the names column.
            var roundNo = Instantiate(roundNoPrefab, playerNameContainer).transform.Find("Text")
                .GetComponent<Text>();
            roundNo.text = "Deal #";
            roundNo.color = Color.black;

            // Column order follows listOfPlayers, which is the order in which each player first
            // appears.
            for (int i = 0; i < scoreBoard.listOfPlayers.Count; i++)
            {
                var item = Instantiate(playerNamePrefab, playerNameContainer).transform.Find("Text")
                    .GetComponent<Text>();
                item.text = scoreBoard.listOfPlayers[i].userName;
            }

            for (int i = 0; i < scoreBoard.roundList.Count; i++)
            {
                // One row per round: the round number (starting at 1), then one cell per player.
                var parent = Instantiate(playerElementPrefab, playerRecordContainer).transform.Find("Container");
                var temp = Instantiate(roundNoPrefab, parent);
                temp.transform.Find("Text").GetComponent<Text>().text = (i + 1).ToString();
                temp.GetComponent<Image>().enabled = false;
                for (int j = 0; j < scoreBoard.listOfPlayers.Count; j++)
                {
                    PlayerData pData = scoreBoard.roundList[i].playersList
                        .Where(x => x.userId == scoreBoard.listOfPlayers[j].userId).FirstOrDefault();
                    var item = Instantiate(scorePrefab, parent);
                    
                    // A player missing from this round gets "--".
                    if(pData==null)
                        item.transform.Find("Text").GetComponent<Text>().text = "--";
                    else
                        item.transform.Find("Text").GetComponent<Text>().text = UtilityScript.MakeString(pData.score);
                }
            }
            // Totals row: a "Score" label, then each player's sum over all rounds, all tinted with
            // totalStripColor.
            Transform container = totalScoreContainer.transform.Find("Container");
            var scoreRoundText = Instantiate(roundNoPrefab, container);
            scoreRoundText.transform.Find("Text").GetComponent<Text>().text = "Score";
            scoreRoundText.transform.Find("Text").GetComponent<Text>().color = totalStripColor;
            scoreRoundText.GetComponent<Image>().enabled = false;
            for (int i = 0; i < scoreBoard.listOfPlayers.Count; i++)
            {
                var item = Instantiate(scorePrefab, container);
                item.transform.Find("Text").GetComponent<Text>()
                    .text = UtilityScript.MakeString(scoreBoard.GetTotalScore(scoreBoard.listOfPlayers[i].userId));
                item.transform.Find("Text").GetComponent<Text>().color = totalStripColor;
            }
        }

        /// <summary>
        /// Expects an array of rounds, each an array of player objects with userId, name and
        /// gamePoints. gamePoints is parsed with double.Parse.
        /// </summary>
        private ScoreBoardData GetScoreBoardData(string socketResponse)
        {
            var scoreBoard = new ScoreBoardData
            {
                roundList = new List<RoundData>()
            };
            JsonData dataObject = JsonUtility.ParseIntoJsonObject(socketResponse);
            
            for (int i = 0; i < dataObject.Count; i++)
            {
                var roundData = new RoundData
                {
                    playersList = new List<PlayerData>()
                };
                for (int j = 0; j < dataObject[i].Count; j++)
                {
                    var playerData = new PlayerData
                    {
                        userId = dataObject[i][j]["userId"].ToString(),
                        userName = dataObject[i][j]["name"].ToString(),
                        score = double.Parse(dataObject[i][j]["gamePoints"].ToString())
                    };
                    roundData.playersList.Add(playerData);
                    // Adds the player to the de-duplicated column list as well as to the round.
                    scoreBoard.AddPlayerData(playerData);
                }
                scoreBoard.roundList.Add(roundData);
            }
            
            return scoreBoard;
        }

        [System.Serializable]
        public class ScoreBoardData
        {
            public List<RoundData> roundList;
            public List<PlayerData> listOfPlayers;

            /// <summary>
            /// Returns Player Total Score
            /// </summary>
            public double GetTotalScore(string userId)
            {
                if (roundList==null)
                    return 0;
                
                double totalScore = 0;
                for (int i = 0; i < roundList.Count; i++)
                {
                    for (int j = 0; j < roundList[i].playersList.Count; j++)
                    {
                        if (roundList[i].playersList[j].userId == userId)
                        {
                            totalScore += roundList[i].playersList[j].score;
                            break;
                        }
                    }
                }

                return totalScore;
            }

            /// <summary>
            /// Keeps players unique by userId. The first record seen is kept, so a name in a later
            /// round is ignored.
            /// </summary>
            public void AddPlayerData(PlayerData pData)
            {
                if (listOfPlayers is null)
                {
                    listOfPlayers = new List<PlayerData>();
                    listOfPlayers.Add(pData);
                }

                else
                {
                    for (int i = 0; i < listOfPlayers.Count; i++)
                    {
                        if (listOfPlayers[i].userId == pData.userId)
                            return;
                    }
                    
                    listOfPlayers.Add(pData);
                }
            }
        }

        [System.Serializable]
        public class RoundData
        {
            public List<PlayerData> playersList;
        }

        public class PlayerData
        {
            public string userName;
            public double score;
            public string userId;
        }
    }
}
