/*
 * Plain data holder pairing a player's PlayerDataTeenPatti with a turn flag and a check flag, both
 * false by default, and a player type string.
 */
using DG.Tweening;
using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using TMPro;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using System.Linq.Expressions;
using Random = UnityEngine.Random;
using static UnityEngine.EventSystems.EventTrigger;


namespace TeenPatti 
{
    public class MatchMakingPlayerData
    {
        public PlayerDataTeenPatti playerData;
        public bool isTurn = false;
        public bool isCheckAvailable = false;
        public string playerType;
    }

}
