/*
 * Shows a daily-challenge notice that grows open from a thin strip, stays for 6 s and then
 * collapses. Show fills in the texts with ShowTexts, resets the size to 85×0, stops earlier
 * coroutines and size tweens, then starts AnimateShow. AnimateShow ends by calling Hide, which
 * runs AnimateHide. For countdown messages, HeartBeat repeats every second to put the remaining
 * time into the {time} placeholder. OnDisable cancels the countdown.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FreeChipsMessage : MonoBehaviour
{
    public Text title;
    public Text message;
    [Header("Title Colors")]
    public Color expireColor;
    public Color availableColor;

    private string _message;
    private DailyChallengeData _challengeData;

    public GameObject content;

    private RectTransform rectTransform;

    /// <summary>
    /// These are the fully open size; the collapsed strip is 85 wide.
    /// </summary>
    int tipWidth = 800;
    int tipHeight = 240;

    void HeartBeat()
    {
        // Remaining time is the challenge end minus TimeManager.RealTime. For example, an end of
        // 1000 at a current time of 940 formats 60 seconds.
        message.text = _message.Replace("{time}", UITools.FormatTimeSeconds(_challengeData.dailyChallengeEndTime - Singleton<TimeManager>.Instance.RealTime));
    }

    void ShowTexts(DailyChallengeNotificationType dailyNotificationType, DailyChallengeData challengeData)
    {
        _challengeData = challengeData;
        // The index is made one-based for display, so challenge 0 is shown as 1.
        int challengeIndex = challengeData.challengeIndex + 1;

        // Cancelling first stops a previous countdown from overwriting the new message every
        // second.
        CancelInvoke("HeartBeat");
        switch(dailyNotificationType)
        {
            case DailyChallengeNotificationType.AVAILABLE_AND_ALMOST_EXPIRED:
            case DailyChallengeNotificationType.AVAILABLE:
                title.text = LanguageManager.GetText("DAILY_CHALLENGE_AVAILABLE");
                title.color = UITools.COLOR_BLUE;

                // Challenges after the first get a live countdown message; the first gets static
                // text.
                if (_challengeData.challengeIndex > 0)
                {
                    _message = LanguageManager.GetText("X_TO_PLAY_Y_CHALLENGE") + " " + challengeIndex;
                    InvokeRepeating("HeartBeat", 1f, 1f);
                    // This is called once immediately so the text does not wait a second for the
                    // first repeat.
                    HeartBeat();
                }
                else
                {
                    _message = LanguageManager.GetText("CAN_PLAY_CHALLENGE_X") + " " + challengeIndex;
                    message.text = _message;
                }
                
                break;

            case DailyChallengeNotificationType.AVAILABILITY_ALMOST_EXPIRED:
                title.text = LanguageManager.GetText("CHALLENGE_ALMOST_EXPIRE");
                title.color = UITools.COLOR_RED;
                _message = LanguageManager.GetText("CHALLENGE_EXPIRE_IN");
                // {0} is filled once here with the challenge number, and {time} is left for
                // HeartBeat to fill each second.
                _message = _message.Replace("{0}", challengeIndex.ToString());

                InvokeRepeating("HeartBeat", 1f, 1f);
                HeartBeat();

                break;
        }
    }

    public void Show(DailyChallengeNotificationType dailyNotificationType, DailyChallengeData challengeData)
    {
        ShowTexts(dailyNotificationType, challengeData);

        gameObject.SetActive(true);
        content.SetActive(false);
        // The cached RectTransform is used by AnimateShow and AnimateHide, so Show must run before
        // an animated Hide.
        rectTransform = this.GetComponent<RectTransform>();

        rectTransform.sizeDelta = new Vector2(85f, 0f);

        StopAllCoroutines();
        // Killing tweens on the RectTransform stops a half-finished hide from fighting the new
        // show.
        DG.Tweening.DOTween.Kill(GetComponent<RectTransform>());
        StartCoroutine("AnimateShow");
        
        SoundManager.Instance.PlaySound("SponsorshipNotification");
    }

    /// <summary>
    /// The notice opens in two stages: first the height goes to 240 at width 85 over 0.22 s, then
    /// the width goes to 800 over 0.33 s. The content appears only once the notice is fully open.
    /// </summary>
    IEnumerator AnimateShow()
    {
        float animTime = 0.22f;

        rectTransform.DOSizeDelta(new Vector2(85f, tipHeight), animTime);

        yield return new WaitForSeconds(animTime);

        animTime = 0.33f;

        rectTransform.DOSizeDelta(new Vector2(tipWidth, tipHeight), animTime);
        yield return new WaitForSeconds(animTime);

        content.SetActive(true);

        yield return new WaitForSeconds(6f);

        Hide();
    }

    public void Hide(bool animate = true)
    {
        // Stopping coroutines also stops a running AnimateShow, so its pending Hide call does not
        // run a second time.
        StopAllCoroutines();
        DG.Tweening.DOTween.Kill(GetComponent<RectTransform>());

        if (animate)
        {
            StartCoroutine("AnimateHide");
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The closing runs in reverse order: the content is hidden first, the width shrinks back to 85
    /// over 0.33 s, then the height to 0 over 0.22 s.
    /// </summary>
    IEnumerator AnimateHide()
    {
        content.SetActive(false);

        float animTime = 0.33f;

        rectTransform.DOSizeDelta(new Vector2(85f, tipHeight), animTime);
        yield return new WaitForSeconds(animTime);

        animTime = 0.22f;

        rectTransform.DOSizeDelta(new Vector2(85f, 0f), animTime);
        yield return new WaitForSeconds(animTime);

        gameObject.SetActive(false);
    }

    void OnDisable()
    {
        // The notice is hidden without animation, since a disabled object cannot run the hide
        // coroutine.
        Hide(false);
        CancelInvoke("HeartBeat");
    }
}
