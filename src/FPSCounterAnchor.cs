/*
 * Corners, top left or bottom left, that the FPS counter can anchor to.
 */
using System; using System.Collections; using System.Collections.Generic; using System.Diagnostics; using System.Linq; using UnityEngine;  
using Debug = UnityEngine.Debug;

public enum FPSCounterAnchor {
	TopLeft,
	BottomLeft,
}
