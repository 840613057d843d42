/*
 * Shows every status symbol as a tile in an endlessly wrapping horizontal scroll view. Awake
 * spawns one tile per symbol, named by its id. OnEnable then restyles each tile by ownership and
 * scrolls to the highest-priced owned symbol. Update wraps tiles from end to end while the user is
 * not dragging.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ProfileMenuStatusSymbols : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    public GameObject statusSymbolPrefab;
    public RectTransform statusSymbolContainer;

    bool _dragging;
    
    void Awake()
    {
        // Tiles are named by symbol id so OnEnable can find them with Find.
        foreach(StatusSymbolCategory cat in StatusSymbolManager.Instance.CategoryList)
        {
            foreach(StatusSymbolInfo info in cat.items)
            {
                CreateStatusSymbolGameObject(info);
            }
        }

        statusSymbolPrefab.SetActive(false);
    }

    void CreateStatusSymbolGameObject(StatusSymbolInfo statusInfo)
    {
        GameObject ss = Instantiate(statusSymbolPrefab, statusSymbolContainer);
        ss.name = statusInfo.id;
    }

    /// <summary>
    /// Owned tiles get full opacity and their icon; others get a background at alpha 60/255 and no
    /// icon. The price check is strictly greater, so among equal prices the first owned one wins,
    /// and an owned symbol priced 0 is never picked.
    /// </summary>
    void OnEnable()
    {
        List<StatusSymbolCategory> cats = StatusSymbolManager.Instance.CategoryList;

        int index = 0;
        string expensiveOwnedSymbolId = "";
        long mostExpensiveOwnedPrice = 0;

        foreach (StatusSymbolCategory cat in cats)
        {
            foreach (StatusSymbolInfo statusInfo in cat.items)
            {
                Transform statusSymbolTransform = statusSymbolContainer.Find(statusInfo.id);
                Image statusSymbol = statusSymbolTransform.transform.GetChild(0).GetComponent<Image>();
                Image statusSymbolBackground = statusSymbolTransform.GetComponent<Image>();

                statusSymbolBackground.sprite = statusInfo.symbolGlow;

                if (statusInfo.state == StatusSymbolState.OWNED)
                {
                    statusSymbolBackground.color = Color.white;
                    statusSymbol.enabled = true;
                    statusSymbol.sprite = statusInfo.symbol;

                    if (statusInfo.chips > mostExpensiveOwnedPrice)
                    {
                        expensiveOwnedSymbolId = statusInfo.id;
                        mostExpensiveOwnedPrice = statusInfo.chips;
                    }
                }
                else
                {
                    statusSymbolBackground.color = new Color(1, 1, 1, 60f / 255f);
                    statusSymbol.enabled = false;
                }

                index++;
            }
        }

        StartCoroutine(DelayedScroll(expensiveOwnedSymbolId));
    }

    IEnumerator DelayedScroll(string mostExpansiveOwnedId)
    {
        // Waits for layout so the scroll position applies to the built content.
        yield return new WaitForEndOfFrame();

        // An empty id means no owned symbol priced above zero, so nothing scrolls.
        if (mostExpansiveOwnedId == "")
            yield break;

        int index = 0;

        foreach (Transform child in statusSymbolContainer)
        {
            if (child.name == mostExpansiveOwnedId)
            {
                // Index counts the current sibling order, which SwapElements may have rotated; for
                // example, index 12 gives 0.5.
                float pos = index / 24f;
                GetComponent<ScrollRect>().horizontalNormalizedPosition = pos;   // this total is NOT GENERIC, if state symbols are added to the container pos wil need to be changed
                yield break;
            }

            index++;
        }
    }
    void Update()
    {
        // No wrapping while dragging, so tiles do not jump under the finger.
        if (_dragging)
            return;

        SwapElements();
    }

    /// <summary>
    /// Does at most one 280-unit wrap per frame once x passes ±500; larger offsets are worked off
    /// over several frames.
    /// </summary>
    void SwapElements()
    {
        if (statusSymbolContainer.anchoredPosition.x > 500f)
        {
            statusSymbolContainer.GetChild(statusSymbolContainer.childCount - 1).GetComponent<RectTransform>().SetAsFirstSibling();
            statusSymbolContainer.anchoredPosition += new Vector2(-280f, 0);
        }
        else if (statusSymbolContainer.anchoredPosition.x < -500f)
        {
            statusSymbolContainer.GetChild(0).GetComponent<RectTransform>().SetAsLastSibling();
            statusSymbolContainer.anchoredPosition += new Vector2(280f, 0);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _dragging = false;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _dragging = true;
    }
}
