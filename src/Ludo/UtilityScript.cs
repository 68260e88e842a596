using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Ludo
{
    public static class UtilityScript
    {
        // Avatars are the sprites of the "user_icon" set; an unknown or empty name gives the set's first one.
        public static Sprite LoadLocalSprite(string spriteName)
        {
            Sprite[] sprites = Resources.LoadAll<Sprite>("user_icon");
            foreach (Sprite sprite in sprites)
            {
                if (sprite.name == spriteName)
                    return sprite;
            }
            return sprites.Length > 0 ? sprites[0] : null;
        }

        // Amounts without trailing zeros: 180 stays "180", 12.5 gives "12.5".
        public static string MakeString(double amount)
        {
            return amount.ToString("0.##", CultureInfo.InvariantCulture);
        }

        // A match against the computer has no table.
        public static string GetTableIdText(MatchDetails matchDetails)
        {
            return string.IsNullOrEmpty(matchDetails.tableId) ? "" : "Table ID: " + matchDetails.tableId;
        }
    }

    public static class ValidationsScript
    {
        // Fisher-Yates, in place; the same list is returned.
        public static List<T> ShuffleList<T>(List<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                T item = list[i];
                list[i] = list[j];
                list[j] = item;
            }
            return list;
        }
    }
}
