/*
 * States for a mini menu sub-button, with NONE at zero as the default.
 */
using UnityEngine;
using UnityEngine.UI;

public enum MiniMenuSubButtonState {
	NONE,
	LOCKED,
	UNLOCKED,
	ALERT
}
