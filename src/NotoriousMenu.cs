/*
 * Draws the ranking on a fixed array of bar rows, filled from NotoriousList with the user's row
 * inserted at userPlacement. A normal open fills ten rows and scrolls to the given player or to
 * the user. After a match (args[0] true), it draws the user one row lower, then Animate swaps two
 * floating bars so the user climbs one place, refreshes the list in OnTweenComplete and exits the
 * match. Rows are collapsed and transparent whenever the menu is enabled, and ScrollToPosDelayed
 * rebuilds the layout, scrolls and then expands them. A notification lock keyed by the object name
 * is held during the match path and released on Hide or disable.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NotoriousMenu : BaseMenu
{
    public Transform notoriousBarHolder;
    public ScrollRectEx scrollRect;
    public NotoriousBar notoriousBarUser;
    public NotoriousBar notoriousBarOpponent;
    public GameObject linesHolder;
    public RectTransform linesHolderFirstPos;
    public RectTransform linesHolderRestPos;
    public RectTransform[] lines;
    public ContentSizeFitter holderCSF;
    public CanvasGroup holderAlpha;

    /// <summary>
    /// Rows are indexed by list position, and index 10 is an eleventh row used only when the user
    /// starts from the tenth rank index.
    /// </summary>
    [SerializeField] private RectTransform[] _notoriousBars;

    public int userPlacement;

    /// <summary>
    /// Each activation resets every bar and line to zero scale and alpha and hides the holder until
    /// ScrollToPosDelayed reveals it.
    /// </summary>
    void OnEnable()
    {
        SetDefaultValues();
        holderAlpha.alpha = 0;
    }

    public override void Show(params object[] args)
    {
        if (SceneLoader.Instance == null)
        {
            Debug.LogError("[NotoriousMenu.cs] SceneLoader.Instance == null");
        }
        if (SceneLoader.Instance.GetActiveScene().name == "Poker")
        {
            animateMenu = false;
            dontHideOnQuit = true;
        }
        else
        {
            animateMenu = true;
            dontHideOnQuit = false;
        }

        //show / hide buttons
        var hide = true;
        var comingFromMatch = false;
        // args[0] means "coming from a match". True gives hide = false, which turns off the chips,
        // tickets and profile buttons and sets hideCloseButton. With no args, the buttons stay
        // visible.
        if(args.Length > 0)
        {
            comingFromMatch = (bool)args[0];
            hide = !(bool)args[0];
        }
        showChipsButton = hide;
        showTicketsButton = hide;
        showProfileButton = hide;
        hideCloseButton = !hide;

        base.Show(args);

        NotoriousPlayer player = null;
        // An optional second argument picks the player to scroll to, and when it is absent or
        // null, the view scrolls to the user.
        if (args.Length > 1 && args[1] != null)
        {
            player = (NotoriousPlayer)args[1];
        }

        notoriousBarUser.gameObject.SetActive(false);
        notoriousBarOpponent.gameObject.SetActive(false);
        // Both paths first fill the list in quick mode, which skips the challenge button decision.
        // The normal path then calls CorrectAlignment again without quick mode, so the button
        // above the user is set.
        CorrectAlignment(player, true);

        if (comingFromMatch)
        {
            // The lock uses this GameObject's name, the same key that Hide and OnDisable remove.
            NotificationManager.Instance.AddLock(name);
            SetFakeLinesState(true);
            scrollRect.vertical = false;
            // UserNotoriousPosition is zero-based, so adding one draws the user a row lower than
            // the current rank. For example, position 4 gives userPlacement 5, and Animate then
            // moves the user bar up to row 4.
            userPlacement = NotoriousList.Instance.UserNotoriousPosition + 1;
            // A userPlacement of 10 puts the user on the eleventh row, so eleven rows are filled
            // and the placeholder lines use their first layout position.
            if (userPlacement == 10)
            {
                UpdateList(11, true);
                linesHolder.GetComponent<RectTransform>().localPosition = linesHolderFirstPos.localPosition;
            }
            else
            {
                UpdateList(10, true);
                linesHolder.GetComponent<RectTransform>().localPosition = linesHolderRestPos.localPosition;
            }

            StartCoroutine(ScrollToPosDelayed(userPlacement));
            StartCoroutine(Animate());
        }
        else
        {
            CorrectAlignment(player);
        }
    }

    /// <summary>
    /// This restores a scrollable, fitted layout and sets userPlacement to the user's actual
    /// zero-based position before filling ten rows.
    /// </summary>
    private void CorrectAlignment(NotoriousPlayer notoriousPlayer, bool quickUpdate = false)
    {
        holderCSF.enabled = true;
        scrollRect.vertical = true;
        SetFakeLinesState(false);
        userPlacement = NotoriousList.Instance.UserNotoriousPosition;
        UpdateList(10, false, quickUpdate);

        if (notoriousPlayer != null)
        {
            StartCoroutine(ScrollToPosDelayed(notoriousPlayer.notoriousListPosition));
        }
        else
        {
            StartCoroutine(ScrollToPosDelayed(NotoriousList.Instance.UserNotoriousPosition));
        }
    }

    /// <summary>
    /// The zero-duration tweens act as immediate sets of scale and alpha.
    /// </summary>
    void SetDefaultValues()
    {
        for (int i = 0; i < _notoriousBars.Length; i++)
        {
            _notoriousBars[i].DOScaleY(0, 0);
            _notoriousBars[i].GetComponent<CanvasGroup>().DOFade(0, 0);
        }
        for (int i = 0; i < lines.Length; i++)
        {
            lines[i].DOScaleX(0, 0);
            lines[i].GetComponent<CanvasGroup>().DOFade(0, 0);
        }
    }

    void SetFakeLinesState(bool state)
    {
        linesHolder.SetActive(state);
    }

    /// <summary>
    /// The layout is rebuilt before scrolling, so the normalized position applies to the final
    /// content height. The holder becomes visible a frame later, and the rows expand after another
    /// 0.1 s.
    /// </summary>
    IEnumerator ScrollToPosDelayed(int index)
    {
        yield return StartCoroutine(UpdateMenu());

        ScrollToPos(index);

        yield return new WaitForEndOfFrame();
        holderAlpha.alpha = 1;
        yield return new WaitForSeconds(.1f);
        StartCoroutine(AnimateMenu());
    }

    IEnumerator UpdateMenu()
    {
        // The canvases are updated and a frame passes before the holder is rebuilt, and a further
        // frame lets the rebuilt sizes settle before anyone reads them.
        Canvas.ForceUpdateCanvases();
        yield return new WaitForEndOfFrame();
        LayoutRebuilder.ForceRebuildLayoutImmediate(notoriousBarHolder as RectTransform);
        yield return new WaitForEndOfFrame();
    }

    IEnumerator AnimateMenu()
    {
        yield return new WaitForSeconds(.1f);
        for (int i = 0; i < lines.Length; i++)
        {
            lines[i].DOScaleX(1, 0.4f);
            lines[i].GetComponent<CanvasGroup>().DOFade(1, .5f);
        }
        for (int i = 0; i < _notoriousBars.Length; i++)
        {
            _notoriousBars[i].DOScaleY(1, .5f).SetEase(Ease.OutExpo);
            _notoriousBars[i].GetComponent<CanvasGroup>().DOFade(1, .5f);
        }
    }

    void Start()
    {
    }

    void UpdateList(int playerAmountToShow, bool climbingAnimation, bool quickUpdate = false)
    {
        // Row 10 is turned off before the line flags are set, so it is not counted as the last
        // bar. UpdateInfo turns it back on when eleven rows are requested.
        _notoriousBars[10].gameObject.SetActive(false);
        SetNotoriousBarLineState();

        // notIndex walks NotoriousList and skips the user's row, because it is decremented there
        // and then incremented. With userPlacement 2, rows 0, 1, 2 and 3 show players 0 and 1,
        // then YOU, then player 2.
        int notIndex = 0;
        for (int i = 0; i < playerAmountToShow; i++)
        {
            var bar = _notoriousBars[i].GetComponent<NotoriousBar>();
            if (userPlacement == i) //user
            {
                bar.UpdateInfo(i + 1, -1, PlayerManager.Instance.UserAvatar, LanguageManager.GetText("YOU").ToUpper());
                notIndex--;

                if (climbingAnimation)
                {
                    bar.AnimateLaurel();
                }
            }
            else
            {
                NotoriousPlayer player = NotoriousList.Instance.GetPlayer(notIndex);
                _notoriousBars[i].GetComponent<NotoriousBar>().UpdateInfo(i + 1, notIndex, player.avatar, player.playerName);

                // Only the row directly above the user can get a challenge button, and only on a
                // full update outside the climbing animation.
                if (!climbingAnimation && !quickUpdate && userPlacement == i + 1)
                {
                    if (NotoriousList.Instance.IsChallengeRequirementFulfilled(player))
                    {
                        bar.ShowChallengeButton(true);
                    }
                    else
                    {
                        bar.ShowChallengeButton(false);
                    }
                }
            }

            notIndex++;
        }

        if (climbingAnimation)
            StartCoroutine(UpdateMenu());
    }

    int GetChildIndex(int notIndex)
    {
        return notIndex + 2;
    }

    public IEnumerator Animate()
    {
        // When the user starts on the eleventh row, the tenth line is shown for the swap, and
        // OnTweenComplete hides it again.
        if (userPlacement >= 10)
            lines[9].gameObject.SetActive(true);
        yield return new WaitForSeconds(1);
        // The content of the two rows being swapped is hidden, so only the floating copies move on
        // screen.
        HideBars();

        notoriousBarUser.gameObject.SetActive(true);
        notoriousBarOpponent.gameObject.SetActive(true);

        // The chained assignment places each floating bar over its row and keeps that position as
        // the swap target. This needs a userPlacement of at least 1, because the opponent row is
        // userPlacement - 1.
        var userStartPos = notoriousBarUser.transform.localPosition = _notoriousBars[userPlacement].transform.localPosition;
        notoriousBarUser.UpdateInfo(userPlacement + 1, -1, PlayerManager.Instance.UserAvatar, LanguageManager.GetText("YOU").ToUpper());

        var opponentStartPos = notoriousBarOpponent.transform.localPosition = _notoriousBars[userPlacement - 1].transform.localPosition;
        NotoriousPlayer player = NotoriousList.Instance.GetPlayer(userPlacement - 1);
        notoriousBarOpponent.UpdateInfo(userPlacement, userPlacement, player.avatar, player.playerName);

        yield return new WaitForSeconds(0.666f);

        SoundManager.Instance.PlaySound("NotoriousClimbing");

        // The swap lasts 0.8 s. The user bar rises to the opponent's Y and pulses to 1.05, while
        // the opponent sinks and dips to 0.95. Only the user's move triggers OnTweenComplete.
        var t = .8f;
        notoriousBarUser.transform.DOLocalMoveY(opponentStartPos.y, t).OnComplete(OnTweenComplete).SetEase(Ease.InOutSine);
        notoriousBarUser.transform.DOScale(1.05f, t / 2).SetEase(Ease.InOutSine);
        notoriousBarUser.transform.DOScale(1, t / 2).SetDelay(t / 2).SetEase(Ease.InOutSine);

        notoriousBarOpponent.transform.DOLocalMoveY(userStartPos.y, t).SetEase(Ease.InOutSine);
        notoriousBarOpponent.transform.DOScale(.95f, t / 2).SetEase(Ease.InOutSine);
        notoriousBarOpponent.transform.DOScale(1, t / 2).SetDelay(t / 2).SetEase(Ease.InOutSine);


        if (userPlacement < 10)
        {
            notoriousBarOpponent.GetComponent<CanvasGroup>().DOFade(1, t / 2).SetDelay(t / 2);
        }

        // The two-second wait starts when the tweens start, so the match exits about 1.2 s after
        // the swap ends.
        yield return new WaitForSeconds(2);
        MatchManager.Instance.ExitMatch();
    }

    void ScrollToUser()
    {
        scrollRect.verticalNormalizedPosition = 1f - GetChildIndex(userPlacement) / 12f;
    }

    /// <summary>
    /// Index 1 maps to 1 (the top) and index 10 maps to 0 (the bottom). For example, index 5 gives
    /// 1 - 4/9, about 0.56. Velocity is cleared so scroll inertia does not move the view
    /// afterwards.
    /// </summary>
    void ScrollToPos(int index)
    {
        scrollRect.verticalNormalizedPosition = 1f - (index - 1) / 9f;
        scrollRect.velocity = Vector2.zero;
    }

    void HideBars()
    {
        // With the fitter off, the holder keeps its size while the content of two rows is hidden.
        holderCSF.enabled = false;
        _notoriousBars[userPlacement].GetComponent<NotoriousBar>().ShowContent(false);
        _notoriousBars[userPlacement - 1].GetComponent<NotoriousBar>().ShowContent(false);
    }

    /// <summary>
    /// Only active NotoriousBar children are collected, and the last one is flagged. At least one
    /// bar must be active for the final index to exist.
    /// </summary>
    void SetNotoriousBarLineState()
    {
        var _bars = new List<NotoriousBar>();
        for (int i = 0; i < notoriousBarHolder.childCount; i++)
        {
            NotoriousBar _bar = notoriousBarHolder.GetChild(i).GetComponent<NotoriousBar>();
            if (_bar != null && notoriousBarHolder.GetChild(i).gameObject.activeInHierarchy)
            {
                _bar.isLastInList = false;
                _bars.Add(_bar);
            }
        }
        _bars[_bars.Count - 1].isLastInList = true;
    }

    void OnTweenComplete()
    {
        notoriousBarUser.gameObject.SetActive(false);
        notoriousBarOpponent.gameObject.SetActive(false);
        if (userPlacement >= 10)
            lines[9].gameObject.SetActive(false);

        // The list is redrawn with the user at the real position, after the climb.
        userPlacement = NotoriousList.Instance.UserNotoriousPosition;

        if (userPlacement == 9)
        {
            UpdateList(10, true);
        }
        else
        {
            UpdateList(10, true);
        }
    }

    public override void Hide()
    {
        if (NotificationManager.Instance != null)
        {
            NotificationManager.Instance.RemoveLock(name);
        }
        base.Hide();
    }

    void OnDisable()
    {        
        if (NotificationManager.Instance != null)
        {
            NotificationManager.Instance.RemoveLock(name);
        }
    }
}
