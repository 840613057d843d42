/*
 * A button that opens HandRankingMenu, and the menu itself, which on each enable replays a cascade
 * where every child entry fades in and scales up 0.03 s after the previous one.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HandRankingMenuButton : MonoBehaviour
{
    public void OnClick()
    {
        MenuManager.Instance.Show<HandRankingMenu>();
    }
}

public class HandRankingMenu : BaseMenu
{
    private List<CanvasGroup> _entries = new List<CanvasGroup>();
    [SerializeField] private Transform _entryParent = null;

    /// <summary>
    /// Collects the CanvasGroup of each direct child of _entryParent once, so children added later
    /// are not animated.
    /// </summary>
    private void Awake()
    {
        for (int i = 0; i < _entryParent.childCount; i++)
        {
            _entries.Add(_entryParent.GetChild(i).GetComponent<CanvasGroup>());
        }
    }

    private void OnEnable()
    {
        // Started by name so that StopCoroutine with the same name can stop it.
        StartCoroutine("AnimateMenu");
    }

    private void OnDisable()
    {
        StopCoroutine("AnimateMenu");

        // Every entry's tween shares one of two ids, so these calls kill all of them at once,
        // including tweens already running.
        DOTween.Kill("fadeTween");
        DOTween.Kill("scaleTween");
    }

    private IEnumerator AnimateMenu()
    {
        for (int i = 0; i < _entries.Count; i++)
        {
            _entries[i].gameObject.transform.localScale = Vector3.zero;
            _entries[i].alpha = 0;
        }

        for (int i = 0; i < _entries.Count; i++)
        {
            _entries[i].DOFade(1, 0.3f).SetId("fadeTween");
            _entries[i].gameObject.transform.DOScale(1, 0.5f).SetId("scaleTween").SetEase(Ease.OutBack);

            yield return new WaitForSeconds(0.03f);
        }
    }
}
