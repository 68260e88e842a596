/*
 * Holds one rummy seat's identity, cards and round status, filled either from constructor
 * arguments or from a LitJson object sent for that player. The JSON constructor sets identity,
 * picture and drop and block flags. UpdateDetails later refreshes the flags plus the point, turn,
 * bonus-time and round counters on the same instance. IsDropped folds the two drop flags into one
 * answer.
 */
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using UnityEngine;

namespace Rummy
{
    [System.Serializable]
    public class PlayerData
    {
        public List<Card> cards;
        public string userName, userId;
        public string profilePictureIndex;
        public bool IsFirstDrop;
        public bool IsMiddleDrop;
        public bool IsBlock;
        public bool IsOutOfGame;
        public bool IsWrongShow;
        public bool IsLeft;
        public bool IsDealer;
        public int BonusTime;
        public int TotalPoints;
        public int TotalTurnCount;
        public int MaxRoundPlayed;

        public PlayerData(string userId, string userName, string m_profileIndex)
        {
            this.userName = userName;
            this.userId = userId;
            profilePictureIndex = m_profileIndex;
        }

        /// <summary>
        /// True if either drop flag is set.
        /// </summary>
        public bool IsDropped()
        {
            return IsFirstDrop || IsMiddleDrop;
        }

        /// <summary>
        /// Each flag becomes true only when its field equals true, so false or any other value
        /// clears it. Counters are read by parsing the field's text. A missing required key throws
        /// at that point, and the fields after it keep their old values.
        /// </summary>
        public void UpdateDetails(JsonData data)
        {
            IsFirstDrop = data["isFirstDrop"].Equals(true);
            IsMiddleDrop = data["isMiddleDrop"].Equals(true);
            IsBlock = data["isBlocked"].Equals(true);
            IsOutOfGame = data["isGameBlock"].Equals(true);
            IsLeft = data["isLeft"].Equals(true);
            IsDealer = data["isDealer"].Equals(true);
            TotalPoints = int.Parse(data["totalPoints"].ToString());
            TotalTurnCount = int.Parse(data["totalTurn"].ToString());
            // isWrongShow is optional: when it is absent or null, the previous value is kept
            // rather than reset to false.
            if (data.Keys.Contains("isWrongShow") && data["isWrongShow"] != null)
            {
                IsWrongShow = data["isWrongShow"].Equals(true);
            }

            BonusTime = int.Parse(data["bonusTime"].ToString());
            MaxRoundPlayed = int.Parse(data["matchRound"].ToString());
        }

        public PlayerData()
        {
        }

        /// <summary>
        /// Reads identity and flags only, so the counters stay zero until UpdateDetails runs. Float
        /// style on the id also accepts an exponent, so "4.2E1" becomes "42".
        /// </summary>
        public PlayerData(JsonData data)
        {
            // The id goes through decimal and is printed with no decimals, so "42" and "42.0" both
            // become "42".
            userId = decimal.Parse(data["userId"].ToString(), NumberStyles.Float).ToString("0") ?? "";
            userName = data["userName"].ToString();
            Debug.LogError("PROFILE PICTURE INDEX " + profilePictureIndex);
            // A missing or null profileImage leaves an empty picture key.
            profilePictureIndex =
                data.Keys.Contains("profileImage") && data["profileImage"] != null
                    ? data["profileImage"].ToString()
                    : "";
            IsFirstDrop = data["isFirstDrop"].Equals(true);
            IsMiddleDrop = data["isMiddleDrop"].Equals(true);
            IsBlock = data["isBlocked"].Equals(true);
            IsOutOfGame = data["isGameBlock"].Equals(true);
            if (data.Keys.Contains("isWrongShow") && data["isWrongShow"] != null)
            {
                IsWrongShow = data["isWrongShow"].Equals(true);
            }
        }
    }
}
