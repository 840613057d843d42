using System;
using DG.Tweening;
using GameSparks.Api.Responses;
using UnityEngine;

/// <summary>
/// Defines the prize type.
/// </summary>
public enum SpinnerPrizeType
{
    /// <summary>
    /// Values are implicit from zero, so append new prize types at the end.
    /// </summary>
    Chips, Tickets, Reputation
}

/// <summary>
/// Defines the type which defines the prize pool
/// </summary>
[Serializable]
public enum SpinnerType
{
    /// <summary>
    /// Serializable; reordering changes values saved in the inspector.
    /// </summary>
    SmallSpinner,
    PaidSpinner1,
    PaidSpinner10,
    PaidSpinner30,
    JackpotSpinner
}

/// <summary>
/// Defined the direction which the spinner is spinning or hast to spin
/// </summary>
public enum SpinDirection
{
    /// <summary>
    /// Up is zero, so an unset field defaults to Up.
    /// </summary>
    Up, Down
}
