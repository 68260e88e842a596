/*
 * Shared constants for the casino games: a settable platform field, a preferences key enum, hex
 * color strings, a bet lock time, and the set of betting button actions. None of it holds logic.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    /// <summary>
    /// Game constants.
    /// </summary>
    public static class GameConstants
    {
        /// <summary>
        /// This field is neither readonly nor initialized, so it keeps its default value until some
        /// code assigns it.
        /// </summary>
        public static RuntimePlatform currentPlatform;

        public enum PrefsKey
        {
            PlayerPersonalDetails
        }

        public struct ColorCode
        {
            /// <summary>
            /// Each color is a six-digit #RRGGBB hex string with no alpha.
            /// </summary>
            public const string LightGreen = "#45FF00";
            public const string SkyBlue = "#53A2FF";
            public const string Yellow = "#FFEC00";
            public const string Pink = "#F17FFF";
        }

        /// <summary>
        /// This class is used for the in-game timer.
        /// </summary>
        public struct FunTargetTimer
        {
            public const int BetLockTime = 15;
        }
    }

    [Serializable]
    public enum ButtonEvent
    {
        SubmitBet,
        TakeBet,
        PrevBet,
        DoubleUp,
        Clear,
        ClearLastBet
    }
}
