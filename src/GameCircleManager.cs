/*
 * Holds the GameCircle singleton reference, feature switches and a readiness flag exposed through
 * IsReady.
 */
using UnityEngine;

/// <summary>
/// Handles connection with Amazon GameCircle.
/// </summary>
public class GameCircleManager : MonoBehaviour 
{ 
	public static GameCircleManager instance;
	
	private bool usesLeaderboards = true;
	private bool usesAchievements = true;
	
	public bool IsReady { get { return isReady; } set { isReady = value; } }
	
	private bool isReady;
	private bool usesWhisperSync;
}
