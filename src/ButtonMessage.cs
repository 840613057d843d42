/*
 * Animated tooltip that opens from a thin vertical strip. Show resets the rect to 85x0.
 * AnimateShow then grows its height over 0.22 seconds and its width over 0.33 seconds, reveals the
 * content and calls Hide after _activeTime seconds. AnimateHide plays the same steps backwards
 * before deactivating the object. Show and Hide both stop running coroutines and kill tweens on
 * _message first, so a new animation starts from a clean state. CalendarObjective, also declared
 * here, is a serializable goal that counts as completed once progress reaches target.
 */
using DG.Tweening;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class CalendarObjective
{
    public CalendarObjectiveType type;
    public int target;
    public int progress;
    /// <summary>
    /// A target of 0 or less counts as completed at once.
    /// </summary>
    public bool completed => progress >= target;
}

public class ButtonMessage : MonoBehaviour
{
    [Header("Components")]
    [SerializeField] private GameObject _content;

    [SerializeField] private RectTransform _message;
    [Header("Values")]
    [SerializeField, Space] private int _tipWidth;

    [SerializeField] private int _tipHeight;
    [SerializeField, Range(1, 10), Space] private float _activeTime;
    [SerializeField] protected Text _titleText;
    [SerializeField] protected Text _messageText;

    public void Show()
    {
        // StartCoroutine fails on an object that is inactive in the hierarchy, so nothing is shown
        // while the parent is hidden.
        if (!transform.parent.gameObject.activeInHierarchy)
        {
            return;
        }

        gameObject.SetActive(true);
        _content.SetActive(false);
        _message.sizeDelta = new Vector2(85f, 0f);
        StopAllCoroutines();
        DOTween.Kill(_message, false);
        StartCoroutine("AnimateShow");
    }

    private IEnumerator AnimateShow()
    {
        float time = 0.22f;
        _message.DOSizeDelta(new Vector2(85f, _tipHeight), time);

        yield return new WaitForSeconds(time);
        time = 0.33f;
        _message.DOSizeDelta(new Vector2(_tipWidth, _tipHeight), time);

        yield return new WaitForSeconds(time);
        _content.SetActive(true);

        yield return new WaitForSeconds(_activeTime);
        Hide();
    }

    public void Hide(bool animate = true)
    {
        StopAllCoroutines();
        DOTween.Kill(_message, false);
        if (animate)
        {
            if (gameObject.activeSelf)
            {
                StartCoroutine("AnimateHide");
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private IEnumerator AnimateHide()
    {
        _content.SetActive(false);

        float time = 0.33f;
        _message.DOSizeDelta(new Vector2(85f, _tipHeight), time);

        yield return new WaitForSeconds(time);
        time = 0.22f;
        _message.DOSizeDelta(new Vector2(85f, 0f), time);

        yield return new WaitForSeconds(time);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Deactivation goes through the non-animated path, so an animation that is still running is
    /// cut short instead of finishing.
    /// </summary>
    private void OnDisable()
    {
        Hide(false);
    }

    public virtual void OnClick()
    {
        Hide(false);
    }
}
