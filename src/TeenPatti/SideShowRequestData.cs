/*
 * Serializable request body for a side-show call; coins is its only numeric field and is held as a
 * double.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using BestHTTP;
using Newtonsoft.Json;
using TeenPatti;
using UnityEngine.Networking;
using Random = UnityEngine.Random;
using Newtonsoft.Json.Serialization;

namespace TeenPatti
{
    [Serializable]
    public class SideShowRequestData
    {
        public string userId;
        public string tableId;
        public string sideShowUserId;
        public double coins;
        public string type;
        public string showingMessage;
    }
}
