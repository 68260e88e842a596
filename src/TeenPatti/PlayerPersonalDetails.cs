/*
 * Holds a player's account and contact fields, plus one game-points string per GameType member,
 * which makes one slot.
 */
using System;

namespace TeenPatti
{
    [Serializable]
    public class PlayerPersonalDetails
    {
        public string userName;
        public string password;
        public string emailId;
        public string mobileNo;
        public string socialId;
        public string countryCode;
        public bool IsOtpVerified;
        public string[] gamePoints = new string[Enum.GetNames(typeof(GameType)).Length];
    }
}
