/*
 * Builds fixed-width text grids of bet matrices for logging. Each grid has a header line of column
 * values, then one line per row with its label and each cell's entered, row and column amounts.
 */
using UnityEngine;
using static TormeZo.AllContestBetDetails;

public static class DebuggingClass 
{
    /// <summary>
    /// Row labels are taken from rowList by matrix row index, so rowList needs at least as many
    /// entries as fieldMattrix has rows. The blank leading cell keeps the header aligned over the
    /// cells.
    /// </summary>
    public static string Print(this Bet bet)
    {
        string str = "  ";
        string final_str = "\n"+GetStringWithFixLength("")+str;

        for (int j = 0; j < bet.columnList.Count; j++)
        {
            final_str = final_str + GetStringWithFixLength(bet.columnList[j] + "") + str;
        }
        final_str += "\n";
        for (int i = 0; i < bet.fieldMattrix.Count; i++)
        {
            final_str = final_str + GetStringWithFixLength(bet.rowList[i] + "") + str;
            for (int j = 0; j < bet.fieldMattrix[i].Count; j++)
            {
                final_str = final_str + GetStringWithFixLength(bet.fieldMattrix[i][j].enteredAmount + "," + bet.fieldMattrix[i][j].rowAmount + "," + bet.fieldMattrix[i][j].columnAmount) + str;
            }
            final_str += "\n";
        }
       
        return final_str;
    }
    /// <summary>
    /// Builds the same grid as the Bet overload, but the header and row labels are the
    /// enteredAmount of each columns and rows entry.
    /// </summary>
    public static string Print(this TormeZo.BettingFields bet)
    {
        string str = "  ";
        string final_str = "\n"+GetStringWithFixLength("")+str;

        for (int j = 0; j < bet.columns.Count; j++)
        {
            final_str = final_str + GetStringWithFixLength("" + bet.columns[j].enteredAmount) + str;
        }
        final_str += "\n";
        for (int i = 0; i < bet.fieldMattrix.Count; i++)
        {
            final_str = final_str + GetStringWithFixLength("" + bet.rows[i].enteredAmount) + str;
            for (int j = 0; j < bet.fieldMattrix[i].Count; j++)
            {
                final_str = final_str + GetStringWithFixLength(bet.fieldMattrix[i][j].enteredAmount + "," + bet.fieldMattrix[i][j].rowAmount + "," + bet.fieldMattrix[i][j].columnAmount) + str;
            }
            final_str += "\n";
        }

        return final_str;
    }
    /// <summary>
    /// Left-pads with spaces up to maxLength and never truncates: "42" becomes eight spaces
    /// followed by "42", while an 11-character string is returned unchanged.
    /// </summary>
    public static string GetStringWithFixLength(string str, int maxLength = 10)
    {
        if (str.Length >= maxLength)
            return str;
        else
        {
            int remaningLength = maxLength - str.Length;
            for (int i = 0; i < remaningLength; i++)
            {
                str = " " + str;
            }
            return str;
        }
    }
}
