/*
 * Lists one panel per status-symbol category, each cloned from a template panel into
 * contentHolder. Show raises the static active-state event with true, scrolls to the top, tells
 * StatusSymbolManager the menu opened and clears StatusNotificationMenu notifications. It then
 * builds the panels if the holder is empty or refreshes the existing ones. OnDisable raises the
 * event with false, and Hide reports the close to the manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class StatusSymbolMenu : BaseMenu
{
    /// <summary>
    /// This caches contentHolder's children as they stand after Awake's Init, and Animate uses
    /// them.
    /// </summary>
    private List<Transform> statusSymbolMenus = new List<Transform>();

    public StatusSymbolMenuTypePanel statusSymbolMenuToCopy;
    public Transform contentHolder;
    public ScrollRectEx scrollRect;
    public delegate void StatusSymbolMenuActiveStateChanged(bool changedToState);
    /// <summary>
    /// This static delegate is shared by every instance, and it is checked for null because nothing
    /// may be subscribed.
    /// </summary>
    public static StatusSymbolMenuActiveStateChanged OnStatusSymbolMenuActiveStateChanged;

    void Awake()
    {
        Init();

        for (int i = 0; i < contentHolder.childCount; i++)
        {
            statusSymbolMenus.Add(contentHolder.GetChild(i));
        }
    }

    public override void Show(params object[] args)
    {
        if (OnStatusSymbolMenuActiveStateChanged != null)
        {
            OnStatusSymbolMenuActiveStateChanged(true);
        }
        scrollRect.verticalNormalizedPosition = 1;

        StatusSymbolManager.Instance.MenuOpened();

        base.Show(args);
        NotificationManager.Instance.RemoveNotifications(typeof(StatusNotificationMenu));

        statusSymbolMenuToCopy.gameObject.SetActive(false);

        // Panels are built only when the holder is empty, so showing the menu again refreshes the
        // panels instead of duplicating them.
        if (contentHolder.childCount == 0)
        {
            Init();
        }
        else
        {
            UpdateInfo();
        }
    }

    /// <summary>
    /// Each panel is reset to zero scale, with its "content" child moved to the origin, and the
    /// panels then pop in 0.1 s apart.
    /// </summary>
    IEnumerator Animate()
    {
        for (int i = 0; i < statusSymbolMenus.Count; i++)
        {
            statusSymbolMenus[i].localScale = Vector3.zero;
            statusSymbolMenus[i].Find("content").localPosition = Vector2.zero;
        }

        yield return new WaitForSeconds(.1f);

        for (int i = 0; i < statusSymbolMenus.Count; i++)
        {
            statusSymbolMenus[i].DOScale(1, .5f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(.1f);
        }
    }

    public void Init()
    {
        var list = StatusSymbolManager.Instance.CategoryList;
        for (int i = 0; i < list.Count; i++)
        {
            // Each clone is activated before being attached because the template itself is
            // inactive. Passing false to SetParent keeps the clone's local layout values.
            var obj = Instantiate(statusSymbolMenuToCopy, Vector3.zero, Quaternion.identity);
            obj.gameObject.SetActive(true);
            obj.transform.SetParent(contentHolder, false);
            obj.Init(list[i].type);
        }
    }

    public void UpdateInfo()
    {
        for (int i = 0; i < contentHolder.childCount; i++)
        {
            contentHolder.GetChild(i).GetComponent<StatusSymbolMenuTypePanel>().UpdateInfo();
        }
    }

    private void OnDisable()
    {
        if (OnStatusSymbolMenuActiveStateChanged != null)
        {
            OnStatusSymbolMenuActiveStateChanged(false);
        }
    }

    public override void Hide()
    {      
        base.Hide();
        StatusSymbolManager.Instance.MenuClosed();
    }
}
