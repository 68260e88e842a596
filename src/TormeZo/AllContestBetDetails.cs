/*
 * Copies the grid's amounts once for each chosen contest, with new BetField objects, so later
 * edits to the grid do not change a bet already built. GetTotalBet and ParseIntoServerReadableForm
 * both price a cell as its quantity times the multiplier that the contest's last digit selects.
 * m_multiplier therefore needs an entry for every last digit in use.
 */
using System.Collections.Generic;

namespace TormeZo
{
    // The grid as it is bet on each selected contest. Contest c covers the numbers c*100 to
    // c*100+99, and the server knows number n as position n+1.
    [System.Serializable]
    public class AllContestBetDetails
    {
        public List<Bet> bets = new List<Bet>();

        [System.Serializable]
        public class Bet
        {
            public int contestNo;
            public List<double> columnList = new List<double>();
            public List<double> rowList = new List<double>();
            /// <summary>
            /// These cell copies hold only amounts and no input field.
            /// </summary>
            public List<List<BetField>> fieldMattrix = new List<List<BetField>>();

            public Bet(int m_contestNo, BettingFields m_bettingFields)
            {
                contestNo = m_contestNo;
                m_bettingFields.columns.ForEach(x => columnList.Add(x.enteredAmount));
                m_bettingFields.rows.ForEach(x => rowList.Add(x.enteredAmount));
                for (int i = 0; i < m_bettingFields.fieldMattrix.Count; i++)
                {
                    fieldMattrix.Add(new List<BetField>());
                    for (int j = 0; j < m_bettingFields.fieldMattrix[i].Count; j++)
                    {
                        BetField field = m_bettingFields.fieldMattrix[i][j];
                        fieldMattrix[i].Add(new BetField { enteredAmount = field.enteredAmount, rowAmount = field.rowAmount, columnAmount = field.columnAmount });
                    }
                }
            }
        }

        public AllContestBetDetails(List<int> m_contests, BettingFields m_bettingFields)
        {
            // Every contest gets its own copy of the same grid.
            m_contests.ForEach(x => bets.Add(new Bet(x, m_bettingFields)));
        }

        // A contest's points per unit come from its row: m_multiplier[contestNo % 10].
        public double GetTotalBet(int[] m_multiplier)
        {
            double total = 0;
            foreach (Bet bet in bets)
            {
                // Example: contest 12 uses m_multiplier[2], and a cell with 5 typed plus 10 from
                // its row adds 15 times that. Every cell counts here, and zero cells add nothing.
                bet.fieldMattrix.ForEach(x => x.ForEach(y => total += y.GetQuantity() * m_multiplier[bet.contestNo % 10]));
            }
            return total;
        }

        // Same shape BetUtility gives Win100: every bet under "0" as {position: amount}.
        public Dictionary<object, object> ParseIntoServerReadableForm(int[] m_multiplier)
        {
            List<object> allBets = new List<object>();
            foreach (Bet bet in bets)
            {
                for (int i = 0; i < bet.fieldMattrix.Count; i++)
                {
                    for (int j = 0; j < bet.fieldMattrix[i].Count; j++)
                    {
                        double quantity = bet.fieldMattrix[i][j].GetQuantity();
                        // Cells whose total is zero or less are left out of the payload.
                        if (quantity <= 0) continue;
                        // Example: in contest 3, row 4, column 7 of a 10-wide row is number 347.
                        // It is sent under the key "0348".
                        int number = bet.contestNo * 100 + i * bet.fieldMattrix[i].Count + j;
                        // The cast to long drops any fraction: a quantity of 2.5 times a
                        // multiplier of 3 sends 7.
                        allBets.Add(new Dictionary<object, object> { { (number + 1).ToString("0000"), (long)(quantity * m_multiplier[bet.contestNo % 10]) } });
                    }
                }
            }
            return new Dictionary<object, object> { { "0", allBets } };
        }
    }
}
