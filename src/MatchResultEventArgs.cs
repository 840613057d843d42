/*
 * Event arguments carrying one MatchResult, given to the constructor.
 */
using System;
using UnityEngine;

public class MatchResultEventArgs : EventArgs
{
    public MatchResult matchResult;

    public MatchResultEventArgs(MatchResult m)
    {
        matchResult = m;
    }
}
