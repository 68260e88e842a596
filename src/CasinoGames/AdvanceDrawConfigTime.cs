using System;

namespace CasinoGames
{
    /// <summary>
    /// Draw slots of the lottery rooms: the first slot starts at slotStartTime and a new one follows every
    /// TIME_DIFFERENCE minutes.
    /// </summary>
    [Serializable]
    public class AdvanceDrawConfigTime
    {
        public DateTime slotStartTime;
        public int TIME_DIFFERENCE;
    }
}
