/*
 * Holds serialized betting-round flags; setting either betting flag recomputes whether the
 * BetHandller instance, if present, allows betting.
 */
using System;
using UnityEngine;

namespace CasinoGames
{
    [Serializable]
    public class Flags
    {
        [SerializeField] bool _isBetSubmited;
        public bool IsBetSubmited
        {
            get => _isBetSubmited;
            set
            {
                _isBetSubmited = value;
                // Betting is enabled only while time remains and no bet is submitted, e.g. time
                // true and submitted false enables it.
                if (BetHandller.instance != null) BetHandller.instance.ToggleBetting(_isTimeAvailableToBet && !_isBetSubmited);
            }
        }
        public bool IsRewardAvailableToClaim;
        public bool IsJustEnterOrResume;

        [SerializeField] bool _isTimeAvailableToBet;
        public bool IsTimeAvailableToBet
        {
            get => _isTimeAvailableToBet;
            set
            {
                _isTimeAvailableToBet = value;
                if (BetHandller.instance != null)
                {
                    BetHandller.instance.ToggleBetting(_isTimeAvailableToBet && !IsBetSubmited);
                    // BetData is updated only when a handler instance exists; otherwise it keeps
                    // its previous value.
                    BetData.IsTimeAvailableToBet = _isTimeAvailableToBet;
                }
            }
        }
    }
}
