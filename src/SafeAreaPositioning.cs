/*
 * Moves corner-anchored UI elements inward once at Start when the safe area differs from the full
 * screen. Left groups shift right and right groups shift left, each by half the safe area's x
 * offset. Bottom groups also get their y set to the safe area's y, replacing rather than adding to
 * it. Top groups keep their y, and null lists are skipped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SafeAreaPositioning : MonoBehaviour
{
    public List<RectTransform> topLeftButtons;
    public List<RectTransform> topRightButtons;
    public List<RectTransform> bottomLeftButtons;
    public List<RectTransform> bottomRightButtons;

    void Start()
    {
        Rect safeArea = SafeAreaManager.Instance.SafeArea;

        // Compares only size, so a full-size safe area leaves everything in place.
        if (Screen.width == safeArea.width && Screen.height == safeArea.height)
        {
            return;
        }

        // Example: a safe area x of 88 shifts each element by 44.
        float newX = safeArea.x/2;
        Debug.Log("new x:" + newX);
        if (topLeftButtons != null)
        {
            for (int i = 0; i < topLeftButtons.Count; i++)
            {
                topLeftButtons[i].anchoredPosition = new Vector2(topLeftButtons[i].anchoredPosition.x + newX, topLeftButtons[i].anchoredPosition.y);
            }
        }
        if (topRightButtons != null)
        {
            for (int i = 0; i < topRightButtons.Count; i++)
            {
                topRightButtons[i].anchoredPosition = new Vector2(topRightButtons[i].anchoredPosition.x + (newX * -1), topRightButtons[i].anchoredPosition.y);
            }
        }
        if (bottomLeftButtons != null)
        {
            for (int i = 0; i < bottomLeftButtons.Count; i++)
            {
                bottomLeftButtons[i].anchoredPosition = new Vector2(bottomLeftButtons[i].anchoredPosition.x + newX, safeArea.y);
            }
        }
        if (bottomRightButtons != null)
        {
            for (int i = 0; i < bottomRightButtons.Count; i++)
            {
                bottomRightButtons[i].anchoredPosition = new Vector2(bottomRightButtons[i].anchoredPosition.x + (newX * -1), safeArea.y);
            }
        }
    }

}
