/*
 * Data classes for a table state message: game state, countdown, room, wallet, match result and
 * history. TableMessageData's write-only matchHistory property sends the raw history to whichever
 * game's UI manager is present: the Win game, the Super Over game, or the generic table history,
 * checked in that order. GetLastHistory then reads the generic history kept by that last branch.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;
using Newtonsoft.Json;
using TormeZo;
using SuperOverGame;

namespace CasinoGames
{
    [System.Serializable]
    public class TableMessageData
    {
        public string currentDateTime;
        public List<QuizDetail> quizDetails;
        public GameState gameState;
        public GameCountDown time;
        public TableRoomDetails roomDetails;
        public PlayerObjectData playerObj;
        public MatchResult matchResult;
        public SuperOver superOver;
        public List<TableHistoryData> _tableHistoryData;
        private bool isMatchOver = false;
        /// <summary>
        /// Having only a setter, this acts as a hook: assigning the value parses and dispatches it
        /// at once, and nothing can be read back. Only the generic branch stores a result, in
        /// _tableHistoryData.
        /// </summary>
        public object matchHistory
        {
            set
            {
                string json = JsonUtility.ParseIntoString(value);
                string validJson = JsonUtility.ConvertToValidJson(json);
                if (WinGameUiManager.instance != null)
                {
                    List<List<int>> listFinal = JsonUtility.ParseIntoObject<List<List<int>>>(JsonUtility.ConvertToValidJson(JsonUtility.ParseIntoString(value)));
                    if (WinGameHistoryUiManager.instance != null && value is not null)
                    {
                        if (listFinal.Count > 0)
                            WinGameHistoryUiManager.instance.SetResultHistory(listFinal.ParseHistoryTexts());
                    }
                }
                else if (SuperOverGame.OverResutUiManager.instance != null)
                {
                    JsonData data = JsonUtility.ParseIntoJsonObject(json);
                    List<string> superOverList = new List<string>();
                    string firstBattingOrder = "";
                    string winner = "";
                    // Each entry's winner is cut to its first letter and upper-cased, and only E,
                    // R or T is kept; a winner of "eng" becomes "E". The batting order, winner and
                    // match-over flag come from the last entry.
                    for (int i = 0; i < data.Count; i++)
                    {
                        string? result = data[i]["winner"].ToString()[0].ToString();
                        result = result.ToUpper();
                        if (result == "E" || result == "R" || result == "T")
                        {
                            superOverList.Add(result);
                        }
                        firstBattingOrder = data[data.Count - 1]["firstBattingTeam"].ToString();
                        winner = data[data.Count - 1]["winner"].ToString();
                        int totalBalls = data[data.Count - 1]["scoreBoard"].Count;
                        // The match counts as over only when the last entry has 12 scoreboard
                        // balls and the current state is "result". With no entries, the flag keeps
                        // its previous value.
                        if (totalBalls == 12 && gameState.state == "result")
                        {
                            isMatchOver = true;
                        }
                        else
                        {
                            isMatchOver = false;
                        }
                    }
                    SuperOverGame.OverResutUiManager.instance.UpdateHistory(superOverList);
                    SuperOverGame.SuperOverGameManager.instance.UpdateFirstBattingOrder(firstBattingOrder);
                    SuperOverGame.SuperOverGameManager.instance.ShowWinnerPopUp(isMatchOver, winner);
                }
                else
                {
                    _tableHistoryData = JsonUtility.ParseIntoObject<List<TableHistoryData>>(validJson);
                    if (HistoryUiManager.instance != null)
                    {
                        HistoryUiManager.instance.SetServerGivenHistoryList(_tableHistoryData);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the number of the last stored history entry, so for numbers 7 then 23 it gives
        /// "23". It returns an empty string when no generic history has been stored.
        /// </summary>
        public string GetLastHistory()
        {
            if (_tableHistoryData != null && _tableHistoryData.Count > 0)
            {
                return _tableHistoryData[_tableHistoryData.Count - 1].number.ToString();
            }
            return "";
        }
    }

    [System.Serializable]
    public class GameCountDown
    {
        public int remainingTime;
        public int totalTime;

        public double timeWhenDataStore;
        /// <summary>
        /// The incoming value is discarded; setting it only records the local realtime clock,
        /// marking when this countdown was received.
        /// </summary>
        public long? currentTimestamp
        {
            set
            {
                timeWhenDataStore = UnityEngine.Time.realtimeSinceStartupAsDouble;
            }
        }
    }

    [System.Serializable]
    public class GameState
    {
        public string state;
    }

    [System.Serializable]
    public class TableRoomDetails
    {
        public string roulleteRoomId;
        public string roomTitle;
        public GameTypes gameType;
        public int bettingSeconds;
        public int resultSeconds;
        public string gameId;
        public string handId;
    }

    [System.Serializable]
    public class TableHistoryData
    {
        public int number;
        public int bonusX;
    }

    [System.Serializable]
    public class PlayerObjectData
    {
        public Wallet wallet;
    }

    [System.Serializable]
    public class Wallet
    {
        public double mainWallet;
        public double winWallet;
        public double totalWallet;
    }

    [System.Serializable]
    public class MatchResult
    {
        public string number;
        public double totalBet;
        public double winAmount;
        public int bonusX;
        public AndarBaharResultData andarBahar;
    }

    [System.Serializable]
    public class MultiBetData
    {
        public string handId;
        public double totalBet;
        public string dateTime;

        /// <summary>
        /// handId must be present in data. When dateTime is absent, the local current time is used,
        /// formatted as day/month/two-digit year with a 12-hour clock and AM/PM designator.
        /// </summary>
        public MultiBetData(JsonData data, double m_totalBet)
        {
            handId = data["handId"].ToString();
            if (data.Keys.Contains("dateTime"))
            {
                dateTime = data["dateTime"].ToString();
            }
            else
            {
                dateTime = DateTime.Now.ToString("dd/MM/yy hh:mm:ss tt");
            }
            totalBet = m_totalBet;
        }

        /// <summary>
        /// Parameterless constructor so serializers can create an empty instance.
        /// </summary>
        public MultiBetData()
        {
        }
    }

    /// <summary>
    /// Team totals and ball-by-ball scoreboard for a Super Over match.
    /// </summary>
    public class SuperOver
    {
        public int totalBall;
        public int totalENGScore;
        public int totalRSAScore;
        public List<ScoreBoard> scoreBoard;
    }

    public class ScoreBoard
    {
        public int ballNo;
        public int run;
        public int wicket;
        public int number;
        public string battingTeam;
    }
}
