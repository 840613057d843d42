/*
 * Base for slide-in notifications. Show drops the panel in from its own height over 0.33 seconds,
 * plays a sound and schedules a slide-out after args[3] seconds. A click runs OnClick once and
 * starts the slide-out early. The slide-out tween calls Hide when it completes, and Hide tells
 * NotificationManager the notification closed. Each Show resets _slidingOut and _clicked, and
 * these flags stop a second click or slide-out. Any scene unload hides an active notification.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GameSparks.Api.Messages;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NotificationMenu : BaseMenu
{
    protected int maxMessageLength = 160;

    public Text title;
    public Text message;
    public Action clickAction;

    private bool _slidingOut;
    private bool _clicked;

    void Awake()
    {
        SceneManager.sceneUnloaded += OnSceneUnloaded;
    }

    void OnDestroy()
    {
        SceneManager.sceneUnloaded -= OnSceneUnloaded;
    }

    protected void ShowTexts(string titleText, string messageText)
    {
        title.text = titleText;
        // Text longer than maxMessageLength is cut to that length plus an ellipsis, so 200
        // characters become 160 plus three dots.
        if (messageText.Length > maxMessageLength)
        {
            message.text = messageText.Substring(0, maxMessageLength) + "...";
        }
        else
        {
            message.text = messageText;
        }
    }

    private void OnSceneUnloaded(Scene arg0)
    {
        if (!gameObject.activeSelf) return;
        Hide();
    }


    public override void Show(params object[] args)
    {
        base.gameObject.SetActive(true);

        _slidingOut = false;
        _clicked = false;

        // args[3] must be a boxed float; a boxed int there fails the unboxing cast.
        SlideIn((float) args[3]);
    }

    public void Click()
    {
        if (_clicked) return;
        _clicked = true;
        OnClick();

        if (!_slidingOut)
        {
            DOTween.Kill(menuPanel);
            _slidingOut = false;
            SlideOut();
        }
    }

    protected virtual void OnClick()
    {
    }

    private void SlideIn(float showFor)
    {
        menuPanel.anchoredPosition = new Vector2(menuPanel.anchoredPosition.x, menuPanel.sizeDelta.y);
        menuPanel.DOAnchorPosY(0, .33f);
        SoundManager.Instance.PlaySound("ReceivedMessage");

        StartCoroutine(DelayedSlideOut(showFor));
    }

    private IEnumerator DelayedSlideOut(float showFor)
    {
        yield return new WaitForSeconds(showFor);
        SlideOut();
    }

    private void SlideOut()
    {
        if (_slidingOut) return;
        menuPanel.DOAnchorPosY(menuPanel.sizeDelta.y, .33f).OnComplete(Hide)
            .SetEase(Ease.Linear);

        _slidingOut = true;
    }

    public override void Hide()
    {
        base.Hide();
        NotificationManager.Instance.NotificationClosed();
    }
}
