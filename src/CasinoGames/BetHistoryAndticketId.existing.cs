/*
 * Pairs a list of bet history records with one ticket identifier, marked serializable.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CasinoGames {
    [System.Serializable]
    public class BetHistoryAndticketId 
    {
        public List<BetHistory> betHistories;
        public string ticketId;
    }
}
