using UnityEngine;
using System;

/// <summary>
/// Handles connection with GameCenter.
/// </summary>
public class GameCenterManager : MonoBehaviour 
{ 
	/// <summary>
	/// Static events start with an empty delegate so they can be raised without a null check.
	/// </summary>
	public static GameCenterManager instance;	
	public static event EventHandler SignedIn = delegate {};
	public static event EventHandler SignedOut = delegate {};
}
