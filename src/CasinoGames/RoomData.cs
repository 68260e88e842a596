/*
 * Holds one room's settings as received from the server, with helpers that derive its round
 * length, description and betting mode.
 */
using System;
using UnityEngine;

namespace CasinoGames
{
    [Serializable]
    public class RoomData
    {
        public int roulleteRoomId;
        public string roomTitle;
        public int bettingSeconds;
        public int resultSeconds;
        public int isTakeBet;

        private string _desc;
        /// <summary>
        /// This property is write-only, and null or empty input is stored as "", so GetDescription
        /// never returns null.
        /// </summary>
        public string description 
        { 
            set
            {
                if(!string.IsNullOrEmpty(value))
                    _desc = value;
                else
                    _desc = "";
            }
        }
        public string status;
        public GameTypes gameType;
        public GameTypes subType;
        public bool isGreenTable;
        public int quiz_questionSeconds;
        public int quiz_totalNoOfQuestions;
        public double betLimit;
        public bool isManualMode;
        public float winRatio;

        public string GetDescription()
        {
            if(string.IsNullOrEmpty(_desc))
            {
                return "";
            }
            else
            {
                return _desc;
            }
        }

        /// <summary>
        /// Gives the full round length, so 20 betting seconds plus 10 result seconds makes 30.
        /// </summary>
        public int roomSecond
        {
            get
            {
               return bettingSeconds + resultSeconds;
            }
        }

        /// <summary>
        /// Returns true for every room, so in SetRoomData only presence in the list and the allowed
        /// game types decide.
        /// </summary>
        public bool IsRoomActive()
        {
            return true;
        }

        /// <summary>
        /// Manual mode overrides the flag; otherwise only a value of exactly 1 means take-bet mode.
        /// </summary>
        public bool IsTakeBetMode()
        {
            if(isManualMode)
            {
                return false;
            }
            return isTakeBet == 1;
        }
    }
}
