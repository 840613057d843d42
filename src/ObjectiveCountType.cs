using GameSparks.Api.Requests;
using GameSparks.Core;
using UnityEngine;

/// <summary>
/// Defines the type of the count of the objective.
/// INCREMENTAL: The progress always rises.
/// STREAK: If the objective is not successfully, the progress will reset to 0.
/// </summary>
public enum ObjectiveCountType
{
	/// <summary>
	/// Values are implicit from zero, so append new count types at the end.
	/// </summary>
	INCREMENTAL,
	STREAK
}
