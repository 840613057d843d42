/*
 * Marks a menu as the bottom or top one.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public enum MenuType{BOTTOM, TOP}
