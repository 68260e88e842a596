/*
 * Fills three dropdowns with day, month and year choices and turns the picks into a DateTime or a
 * day/month/year string. Start builds the month and year lists once and then calls LoadData, which
 * rebuilds the day list for the chosen month and year. OnValueChange repeats that rebuild whenever
 * a selection changes. Dropdown values are zero-based indices, so each reader adds one to the
 * month and day and looks the year up in yearOptions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class DateManager : MonoBehaviour
{
    public Dropdown dateField, monthField, yearField;

    /// <summary>
    /// Days 1 to 28, which every month has; LoadData appends the rest.
    /// </summary>
    private List<string> dateOptions = new List<string>();
    private List<string> yearOptions = new List<string>();

    // Use this for initialization
    void Start()
    {
        List<string> monthOptions = new List<string>();
        for (int i = 1; i <= 28; i++)
        {
            dateOptions.Add("" + i);
            if (i <= 12)
                monthOptions.Add("" + i);
        }

        // Years run from twelve years ago down to ninety-one years ago, newest first. That makes
        // 80 entries, and yearField index 0 is the current year minus 12.
        int lastIndex = DateTime.Now.Year - 92;
        for (int i = DateTime.Now.Year - 12; i > lastIndex; i--)
        {
            yearOptions.Add("" + i);
        }

        yearField.ClearOptions();
        monthField.ClearOptions();

        yearField.AddOptions(yearOptions);
        monthField.AddOptions(monthOptions);

        yearField.value = 0;
        monthField.value = 0;

        LoadData();
    }

    private void LoadData()
    {
        int totalDays = GetTotalDateCount(monthField.value, int.Parse(yearOptions[yearField.value]));

        List<string> days = new List<string>(dateOptions);

        // In February of a year divisible by 4, totalDays is 29, so only "29" is added; a 31-day
        // month adds 29 to 31. A 0 from the default case leaves just the 28 base days.
        for (int i = dateOptions.Count + 1; i <= totalDays; i++)
        {
            days.Add("" + i);
        }

        dateField.ClearOptions();
        dateField.AddOptions(days);
    }

    private int GetTotalDateCount(int monthNo, int year)
    {
        switch (monthNo)
        {
            case 0://Jan
                return 31;
            case 1://Feb
                //Check leap value
                if (year % 4 == 0) //Leap year
                    return 29;
                else
                    return 28;
            case 2://March
                return 31;
            case 3://Apr
                return 30;
            case 4://May
                return 31;
            case 5://Jun
                return 30;
            case 6://Jul
                return 31;
            case 7://Aug
                return 31;
            case 8://Sep
                return 30;
            case 9://Oct
                return 31;
            case 10://Nov
                return 30;
            case 11://Dec
                return 31;
            default:
                Debug.LogError("Index not found in GetTotalDateCount method..");
                return 0;
        }
    }

    public void OnValueChange()
    {
        LoadData();
    }

    public System.DateTime GetDate()
    {
        // Month index 1 and day index 14 give the 15th of February in the chosen year.
        return new System.DateTime(int.Parse(yearOptions[yearField.value]), monthField.value + 1, dateField.value + 1);
    }

    public string GetDateInString()
    {
        return (dateField.value + 1) + "/" + (monthField.value + 1) + "/" + yearOptions[yearField.value];
    }
}
