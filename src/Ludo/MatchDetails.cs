using System;
using System.Collections.Generic;

namespace Ludo
{
    // One match as the menu sets it up (mode, seats, colour, room, entry) and as the game fills it in (table, players,
    // finishing order).
    [Serializable]
    public class MatchDetails
    {
        private const float COMMISSION = 0.10f;

        public GameMode gameMode;
        public int numberOfPlayers = 4;
        public bool isRoomCreator;
        public float entryAmount;
        public float winnigAmount;
        public string roomId = "";
        public string tableId = "";
        public bool isQuickMode;
        public BoardColors userChoosenColor;
        public List<string> winnersList = new List<string>();
        public PlayerDetails[] playerDetails;

        public string GetChoosenColor()
        {
            return userChoosenColor.ToString();
        }

        // The winner takes every seated player's entry, less the commission.
        public void UpdateWinningAmount()
        {
            winnigAmount = entryAmount * playerDetails.Length * (1 - COMMISSION);
        }
    }

    // What is kept on this device to take a dropped match up again.
    [Serializable]
    public class PlayerProgressData
    {
        public PlayerProgress data = new PlayerProgress();
    }

    [Serializable]
    public class PlayerProgress
    {
        public MatchDetails matchDetails;
    }
}
