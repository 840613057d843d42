/*
 * Enumerates the kinds of tip a button can show, numbered from zero.
 */
using UnityEngine;
using UnityEngine.UI;


public enum ButtonTipType {
    Notorious,
    StatusSymbol,
}
