/*
 * Keeps per-player action counts: a MemoryTotals for each RoundState plus an overall total, each
 * counting every PokerAction. Missing entries are created on first access. Helper rounds doubles
 * to nine decimals, and Logger appends text to the system clipboard.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerMemory
{
    public Dictionary<RoundState, MemoryTotals> stateMemory = new Dictionary<RoundState, MemoryTotals>();

    public MemoryTotals this[RoundState roundState]
    {
        get
        {
            // Reading an unknown state adds an empty MemoryTotals, so lookups alone grow the
            // dictionary.
            if (!stateMemory.ContainsKey(roundState))
            {
                stateMemory.Add(roundState, new MemoryTotals());
            }

            return stateMemory[roundState];
        }
        set
        {
            if (!stateMemory.ContainsKey(roundState))
            {
                stateMemory.Add(roundState, new MemoryTotals());
            }

            stateMemory[roundState] = value;
        }
    }

    public MemoryTotals total = new MemoryTotals();
}

public class MemoryTotals
{
    public int total;
    private Dictionary<PokerAction, int> totalPerAction = new Dictionary<PokerAction, int>();

    public int this[PokerAction pokerAction]
    {
        get
        {
            // A missing action reads as 0 and is stored, so memory[state][action]++ works on a new
            // key.
            if (!totalPerAction.ContainsKey(pokerAction))
            {
                totalPerAction.Add(pokerAction, 0);
            }

            return totalPerAction[pokerAction];
        }
        set
        {
            if (!totalPerAction.ContainsKey(pokerAction))
            {
                totalPerAction.Add(pokerAction, 0);
            }

            totalPerAction[pokerAction] = value;
        }
    }
}

public class MemoryInfo
{
    public float average;
    public float averageAsked;
    public float amount;
}

public class MemoryAverageRaisedObject
{
    public int total;
    public float perc;
}

public class Helper
{
    public static double Round(double number)
    {
        return Math.Round(number, 9);
    }

    public static string RoundToString(double number)
    {
        // F9 gives nine decimals before trailing zeros are trimmed, e.g. 1.25 becomes 1.250000000
        // and then 1.25.
        string rndString = number.ToString("F9");
        while (rndString.Length > 0 && rndString.Substring(rndString.Length - 1, 1) == "0")
            rndString = rndString.Substring(0, rndString.Length - 1);
        return rndString;
    }
}

class Logger
{
    public static void Log(string message)
    {
        // Messages accumulate in the clipboard one per line; the newline is only added when the
        // clipboard already holds text.
        if (GUIUtility.systemCopyBuffer != "")
        {
            GUIUtility.systemCopyBuffer = GUIUtility.systemCopyBuffer + "\n" + message;
        }
        else
        {
            GUIUtility.systemCopyBuffer += message;
        }
    }
}

public class MemoryObject
{
    public double average;
    public double averageAsked;
}
