using System;
using System.Collections.Generic;

namespace CasinoGames
{
    /// <summary>
    /// The bets of one server bet type, as ParseBetIntoServerReadableForm groups them.
    /// </summary>
    [Serializable]
    public class BetLocalData
    {
        public string betType;
        public List<BetHistory> betHistory = new List<BetHistory>();
    }
}
