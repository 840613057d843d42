using System; using UnityEngine;  
using GameSparks.Core;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Values are implicit from zero, so reordering changes any stored state.
/// </summary>
public enum ChallengeState
{
	Locked,     // Levels don't fit 
	Playable,   // Free to play
	Cooldown,   // Played and need to wait until new challenge is active
	Completed   // Completed -> Weekly challenge
}
