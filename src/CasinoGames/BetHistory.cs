using System;

namespace CasinoGames
{
    [Serializable]
    public class BetHistory
    {
        public string betPosition;
        public double betAmount;

        public BetHistory(string m_betPosition, double m_betAmount)
        {
            betPosition = m_betPosition;
            betAmount = m_betAmount;
        }

        public BetHistory(BetData m_betData) : this(m_betData.betNumber, m_betData.totalBetAmt)
        {
        }
    }
}
