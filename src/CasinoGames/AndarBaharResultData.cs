/*
 * Serializable plain class holding two public integer fields, andar and bahar, with no logic.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    [Serializable]
    public class AndarBaharResultData
    {
        public int andar;
        public int bahar;
    }
}
