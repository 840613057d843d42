/*
 * Direction in which text slides: in from one side and out the other.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using UnityEngine.SceneManagement;

public enum TextMoveDirection {
    LeftInRightOut,
    RightInLeftOut
}
