/*
 * Static helpers for two-digit numbers and history text. They derive a set of related two-digit
 * numbers, split an index into tens and units, zero-pad numbers to four characters, and merge two
 * history lists into display strings. AdvanceBetData is a plain property bag with no behaviour of
 * its own.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class JalnotraUtility
{
    /// <summary>
    /// Only 0 to 99 is accepted; anything else logs and returns null. Digits a and b are shifted by
    /// five (mod 10) into c and d, and the list collects, without duplicates, the number itself,
    /// cd, ad and bc, plus the reverses of ab, cd, ad and bc. For 23 this gives 23, 78, 28, 37, 32,
    /// 87, 82, 73; for 5 it gives only 5, 50, 0, 55.
    /// </summary>
    public static List<int> FindFamilyNumbers(int number)
    {
        if (number < 0 || number > 99)
        {
            Debug.LogError("");
            return null;
        }

        int a = 0, b = 0;
        if (number < 10)
        {
            a = 0;
            b = number;
        }
        else
        {
            a = int.Parse(number.ToString()[0] + "");
            b = int.Parse(number.ToString()[1] + "");
        }

        int c = GetAddedValue(a);
        int d = GetAddedValue(b);

        List<int> familyNumbers = new List<int>();
        List<int> addedFamily = new List<int>();

        string letter1 = a + "" + b;
        string letter2 = c + "" + d;
        string letter3 = a + "" + d;
        string letter4 = b + "" + c;

        familyNumbers = AddIntoList(familyNumbers, number);
        familyNumbers = AddIntoList(familyNumbers, int.Parse(letter2));
        familyNumbers = AddIntoList(familyNumbers, int.Parse(letter3));
        familyNumbers = AddIntoList(familyNumbers, int.Parse(letter4));
        familyNumbers = AddIntoList(familyNumbers, ReverseNumber(letter1));
        familyNumbers = AddIntoList(familyNumbers, ReverseNumber(letter2));
        familyNumbers = AddIntoList(familyNumbers, ReverseNumber(letter3));
        familyNumbers = AddIntoList(familyNumbers, ReverseNumber(letter4));

        return familyNumbers;
    }

    static List<int> AddIntoList(List<int> families, int numberToAdd)
    {
        if (!families.Any(x => x == numberToAdd))
            families.Add(numberToAdd);
        return families;
    }

    /// <summary>
    /// Adds five and keeps the last digit, so 3 gives 8, and 7 gives 12 and then 2.
    /// </summary>
    static int GetAddedValue(int num)
    {
        if (num < 5)
            return num + 5;
        else
        {
            string str = "" + (num + 5);
            return int.Parse(str[str.Length - 1] + "");
        }
    }

    /// <summary>
    /// Reverses the characters and then parses, so leading zeros vanish: "70" becomes 7.
    /// </summary>
    static int ReverseNumber(string numInString)
    {
        string newString = "";
        for (int i = numInString.Length - 1; i >= 0; i--)
        {
            newString += numInString[i];
        }
        return int.Parse(newString);
    }

    /// <summary>
    /// Returns {tens, units}: 47 gives {4, 7} and 6 gives {0, 6}.
    /// </summary>
    public static int[] FindRowColumnIndex(int index)
    {
        int[] rowColumn = new int[2];
        if (index < 10)
            return new int[] { 0, index };
        else
        {
            int row = index / 10;
            int column = index % 10;
            return new int[] { row, column };
        }
    }

    /// <summary>
    /// Pads strings of one to three characters to four with leading zeros; empty or longer strings
    /// are returned as they are.
    /// </summary>
    public static string ParseHistoryNumber(this string num)
    {
        if (num.Length == 1)
            num = "000" + num;
        else if (num.Length == 2)
            num = "00" + num;
        else if (num.Length == 3)
            num = "0" + num;

        return num;
    }

    /// <summary>
    /// Each value in the first list, minus one and padded, becomes an entry. Each value v in the
    /// second list is appended with "/" and a newline to entry (v-1)/100, so 250 goes to entry 2
    /// and 200 to entry 1. Targets outside the first list are dropped.
    /// </summary>
    public static List<string> ParseHistoryTexts(this List<List<int>> histories)
    {
        List<string> newHistory = new List<string>();
        if (histories.Count > 0)
        {
            for (int i = 0; i < histories[0].Count; i++)
            {
                newHistory.Add(((histories[0][i] - 1)+"").ParseHistoryNumber());
            }
        }

        if (histories.Count > 1)
        {
            for (int i = 0; i < histories[1].Count; i++)
            {
                int index = (int)(histories[1][i] / 100f);
                if (histories[1][i] % 100 == 0)
                    index--;
                if (index >= 0 && index < newHistory.Count)
                    newHistory[index] = newHistory[index] + "/\n" + ((histories[1][i] - 1)+"").ParseHistoryNumber();
            }
        }
        return newHistory;
    }
}

public class AdvanceBetData
{

    public int roulleteAdvanceBetId { get; set; }
    public string playerId { get; set; }
    public int roulleteRoomId { get; set; }
    public string handId { get; set; }
    public DateTime slotStartDatetime { get; set; }
    public DateTime slotEndDatetime { get; set; }
    public int mainDeduct { get; set; }

    public int winDeduct { get; set; }

    public int totalBet { get; set; }

    public string bets { get; set; }
    public string numberArray { get; set; }
    public string multiplier { get; set; }
    public DateTime created { get; set; }

}
