/*
 * Serializable data holders for the Ludo board: a waypoint position with its layer, a group of
 * tokens sharing one board position, per-user snapshots that map each token id to its position,
 * and match flags for game end, bot winner, board setup and room id storage.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Ludo
{
    [Serializable]
    public class WayPoint
    {
        public Vector3 pos;
        public int layer;
    }

    [Serializable]
    public class PlayersOnSamePos
    {
        public int tokenGlobalPos = 0;
        public List<TokenScript> tokens = null;
        public bool isOnHorizontalLane = false;
    }

    [Serializable]
    public class TokenPos
    {
        public PlayerTokenData[] playerTokenPosData;
    }
 
    [Serializable]
    public class PlayerTokenData
    {
        public string userId;
        public TokenPosData[] tokenPos;
    }

    [Serializable]
    public class TokenPosData
    {
        public int tokenId;
        public int tokenPos;
    }

    [Serializable]
    public class Flags
    {
        public bool isGameEnded;
        public bool isBotWinner;
        public bool _isBoardInitialised = false;
        public bool _isRoomIdStored = false;
    }
}
