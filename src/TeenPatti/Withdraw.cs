/*
 * Serializable request bodies for a redeem request and for reading or updating a user's table
 * sessions; the session bodies carry table ids as string arrays.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.Networking;


namespace TeenPatti
{
    [Serializable]
    public class RedeemRequestData
    {
        public string userId;
        public string redeemAmount;
        public string withdrawAmountLimit;
        public string gameType;
    }

    [Serializable]
    public class PreviousTableSessionData
    {
        public string[] tableIds;
        public string userId;
    }
    [Serializable]
    public class UpdateSessionTableData
    {
        public string[] lastGameTableId;
        public string userId;
    }
}
