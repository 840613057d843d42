/*
 * Serializable status symbol states, from unavailable and locked to available and owned.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GameSparks.Core;


[System.Serializable]
public enum StatusSymbolState {
	UNAVAILABLE, LOCKED, AVAILABLE, OWNED
}
