/*
 * Serializable bet payload that holds a roulette room id, a bet dictionary, an advance-slot list
 * and a multiplier string; the constructor stores the given references without copying them.
 */
using CasinoGames;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using TormeZo;

[System.Serializable]
public class BetSubmitData
{
    public int roulleteRoomId;
    public Dictionary<object, object> bets;
    public List<WinBettingHandller.AdvanceBetData> advanceBetSlots;
    public string multiplier;

    public BetSubmitData(int m_rouletteRoomId, Dictionary<object, object> m_bets, List<WinBettingHandller.AdvanceBetData> m_advanceBetSlots = null , string m_multiplier = "")
    {
        this.roulleteRoomId = m_rouletteRoomId;
        this.bets = m_bets;
        this.advanceBetSlots = m_advanceBetSlots;
        this.multiplier = m_multiplier;

        // A payload built without advance slots carries an empty list rather than null.
        if (advanceBetSlots == null)
        {
            advanceBetSlots = new List<WinBettingHandller.AdvanceBetData>();
        }
    }
}
