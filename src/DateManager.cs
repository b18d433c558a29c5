/*
 * Drives three dropdowns for a birth date. Start fills days 1 to 28, months 1 to 12, and years
 * from the current year minus 12 down to the current year minus 91, then calls LoadData. LoadData
 * adds days 29 to 31 as the selected month and year allow; OnValueChange runs it again when a
 * selection changes. GetDate and GetDateInString build the date from the selected indices.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
public class DateManager : MonoBehaviour
{
    public Dropdown dateField;
    public Dropdown monthField;
    public Dropdown yearField;
    List<string> dateOptions = new List<string>();
    List<string> yearOptions = new List<string>();
    void Start()
    {
        List<String> monthOptions = new List<string>();
        for (int j = 1; j <= 28; j++)
        {
            dateOptions.Add(j + "");
            if (j <= 12)
            {
                monthOptions.Add(j + "");
            }
        }


        // The loop stops above endYear, so for a current year Y the list runs Y-12 down to Y-91,
        // which is 80 entries. Index 0 is the most recent year.
        int endYear = DateTime.Now.Year - 92;
        for (int k = DateTime.Now.Year - 12; k > endYear; k--)
        {
            yearOptions.Add(k + "");
        }
        yearField.ClearOptions();
        monthField.ClearOptions();

        yearField.AddOptions(yearOptions);
        monthField.AddOptions(monthOptions);
        yearField.value = 0;
        monthField.value = 0;
        LoadData();
    }

    public DateTime GetDate()
    {
        // Month and day come from index plus one; the year comes from the option text.
        return new DateTime(int.Parse(yearOptions[yearField.value]), monthField.value + 1, dateField.value + 1);
    }

    public string GetDateInString()
    {
        return (dateField.value + 1) + "/" + (monthField.value + 1) + "/" + yearOptions[yearField.value];
    }

    int GetTotalDateCount(int monthNo, int year)
    {
        switch (monthNo)
        {
            case 0:     //Jan
            case 2:     //Mar
            case 4:     //May
            case 6:     //July
            case 7:     //Aug
            case 9:     //Oct
            case 11:    //Dec
                return 31;
            case 1:     //Feb
                // Every year divisible by 4 gets 29 days in February.
                if (year % 4 == 0)
                {
                    return 29;
                }
                else
                {
                    return 28;
                }
            case 3:     //Apr
            case 5:     //June
            case 8:     //Sep
            case 10:    //Nov
                return 30;
            default:
                Debug.LogError("Index not found in GetTotalDateCount method..");
                return 0;

        }
    }

    void LoadData()
    {
        int daysInMonth = GetTotalDateCount(monthField.value, int.Parse(yearOptions[yearField.value]));
        List<string> totalDates = new List<string>(dateOptions);
        // Counting starts at 29, after the 28 base days. For example, April adds 29 and 30, and
        // January adds 29 to 31.
        for (int i = dateOptions.Count + 1; i <= daysInMonth; i++)
        {
            totalDates.Add(i + "");
        }
        // The day index is saved before the rebuild and set again afterwards, so the chosen day
        // survives a change of month or year.
        int selectedDate = dateField.value;
        dateField.ClearOptions();
        dateField.AddOptions(totalDates);
        dateField.value = selectedDate;
    }

    public void OnValueChange()
    {
        LoadData();
    }
}
