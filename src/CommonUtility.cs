using System;
using System.Collections.Generic;
using CasinoGames;
using UnityEngine;

/// <summary>
/// Shared helpers; every method accepts unassigned (null) objects.
/// </summary>
public static class CommonUtility
{
    private static readonly string[] RED_NUMBERS = "1_3_5_7_9_12_14_16_18_19_21_23_25_27_30_32_34_36".Split('_');

    /// <summary>
    /// Compares dotted versions part by part, a missing part counting as 0, so "1.0" is up to date
    /// against "1.0.0" and out of date against "1.0.1".
    /// </summary>
    public static bool IsAppUpToDate(string latestVersion)
    {
        if (string.IsNullOrEmpty(latestVersion))
        {
            return true;
        }
        string[] current = Application.version.Split('.');
        string[] latest = latestVersion.Split('.');
        for (int i = 0; i < Math.Max(current.Length, latest.Length); i++)
        {
            int currentPart = i < current.Length && int.TryParse(current[i], out int c) ? c : 0;
            int latestPart = i < latest.Length && int.TryParse(latest[i], out int l) ? l : 0;
            if (currentPart != latestPart)
            {
                return currentPart > latestPart;
            }
        }
        return true;
    }

    /// <summary>
    /// Cards 1..52 run suit by suit, 13 ranks each, so card 2 gives 2, 15, 28 and 41.
    /// </summary>
    public static List<int> GetAllSuitNumbers(int cardNumber)
    {
        int rank = (cardNumber - 1) % 13 + 1;
        return new List<int> { rank, rank + 13, rank + 26, rank + 39 };
    }

    public static void SetActiveStatus(GameObject gameObject, bool isActive)
    {
        if (gameObject != null)
        {
            gameObject.SetActive(isActive);
        }
    }

    public static void Toggle(GameObject gameObject, bool isShow)
    {
        SetActiveStatus(gameObject, isShow);
    }

    public static void Toggle(Behaviour behaviour, bool isShow)
    {
        if (behaviour != null)
        {
            behaviour.enabled = isShow;
        }
    }

    public static void DeleteAllChild(Transform parent)
    {
        if (parent == null)
        {
            return;
        }
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            UnityEngine.Object.Destroy(parent.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// The wheels number zero as 37 (and double zero as 38 in American roulette); every other value is
    /// shown as it is.
    /// </summary>
    public static string ConvertWheelNumberIntoLocalValue(string number, Scenes scene)
    {
        if (scene == Scenes.AmericanRoulette || scene == Scenes.RouletteTimer || scene == Scenes.FunCasino)
        {
            if (number == "37")
            {
                return "0";
            }
            if (number == "38" && scene == Scenes.AmericanRoulette)
            {
                return "00";
            }
        }
        return number;
    }

    /// <summary>
    /// Roulette colours: green for zero (37, 38), red for the red numbers, black otherwise.
    /// </summary>
    public static TextProperties GetTextProperties(string number)
    {
        if (number == "37" || number == "38")
        {
            return new TextProperties(Color.green);
        }
        return new TextProperties(Array.IndexOf(RED_NUMBERS, number) >= 0 ? Color.red : Color.black);
    }

    public static string ParseQuizAnswer(object answer)
    {
        return answer == null ? "" : answer.ToString();
    }

    public static string ParseRemainingTime(int seconds)
    {
        return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
    }

    public static bool TryGetComponentInChild<T>(this Transform parent, string childPath, out T component)
    {
        component = default;
        Transform child = parent != null ? parent.Find(childPath) : null;
        if (child == null)
        {
            return false;
        }
        component = child.GetComponent<T>();
        return component != null;
    }

    public static bool TryGetGameObjectInChild(Transform parent, string childPath, out GameObject gameObject)
    {
        Transform child = parent != null ? parent.Find(childPath) : null;
        gameObject = child != null ? child.gameObject : null;
        return gameObject != null;
    }
}
