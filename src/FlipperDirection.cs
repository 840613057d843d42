/*
 * Serializable left or right direction for a flipper, with Left at zero.
 */
using System;  
using UnityEngine;
using UnityEngine.EventSystems;

[Serializable]
public enum FlipperDirection {
    Left,
    Right
}
