using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Single instance notifier; a second copy in the scene is not kept as the instance.
/// </summary>
public class PokerNotifications : MonoBehaviour
{
    public static PokerNotifications Instance;

    [Header("Notification Text Components")]
    [SerializeField]
    private Text _text;

    [Header("Player Busted Components")]
    [Space(2)]
    [SerializeField]
    private Image _image;
    [SerializeField]
    private CanvasGroup _imageCG;
    [SerializeField]
    private Image[] _xSlashes;

    private Coroutine _currentAnimation;

    void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
            Destroy(this.transform);

        // setup animations first values.
        SetAnimationsDefaultValues();
    }

    /// <summary>
    /// Only one notification sequence runs at a time; a new call cancels the running coroutine
    /// first.
    /// </summary>
    public void ShowNotification(PokerNotificationType type, float delay = 0f, List<PlayerInfoPanel> playersBusted = null)
    {
        // cancel the last animation if is playing when new one is displayed.
        if (_currentAnimation != null)
            StopCoroutine(_currentAnimation);

        _currentAnimation = StartCoroutine(StartAnimation(type, delay, playersBusted));
    }

    IEnumerator StartAnimation(PokerNotificationType type, float delay, List<PlayerInfoPanel> playersBusted = null)
    {
        // Tweens are killed by id before resetting, otherwise old tweens would keep moving the
        // text and avatar after the reset.
        KillAnimations();
        SetAnimationsDefaultValues();

        // add delay to animation
        yield return new WaitForSeconds(delay);

        switch (type)
        {
            // for skipping round notification, play skipping round animation
            case PokerNotificationType.SkipRound:
                NotificationTextAnimation(LanguageManager.GetText("SKIPPING_ROUND").ToUpper());
                break;
            case PokerNotificationType.PlayerBusted:
                // for player busted notification, show the busted animation with all players busted in this round.
                if (playersBusted != null)
                {
                    // if there are more than one player in the queue, run this
                    if (playersBusted.Count > 1)
                    {
                        // The queue runs as its own coroutine, so stopping the current animation
                        // does not stop a queue already started.
                        StartCoroutine(PlayerBustedQueue(playersBusted));
                    }
                    // else, only play the single player busted animation
                    else
                    {
                        // A list with exactly one entry lands here; an empty list would fail on
                        // the first element.
                        NotificationTextAnimation(playersBusted [0].playerName.text.ToUpper() + " " + LanguageManager.GetText("BUSTED").ToUpper());
                        PlayerBustedAnimation(PlayerManager.Instance.GetAvatarByName(playersBusted [0].playerName.text));
                    }
                }
                break;
        }
    }

    #region Notification animations
    // text slides horizontally
    void NotificationTextAnimation(string textToAppear = null)
    {
        SetAnimationsDefaultValues();

        if (textToAppear != null)
            _text.text = textToAppear;

        // Timeline: slide in over 0.2s, drift slowly until about 1.7s, then leave to x 2 by about
        // 1.8s while fading out from 1.55s.
        _text.transform.DOMoveX(-0.3f, 0.2f).SetEase(Ease.OutExpo).SetId("NotificationTextAnimation");
        _text.DOFade(1f, 0.2f).SetEase(Ease.InSine).SetId("NotificationTextAnimation");

        _text.transform.DOMoveX(0.3f, 1.5f).SetDelay(0.2f).SetEase(Ease.Linear).SetId("NotificationTextAnimation");
        // The exit delay of 1.5s overlaps the tail of the 1.5s drift, which starts at 0.2s, so
        // both move the text together briefly.
        _text.transform.DOMoveX(2f, 0.3f).SetDelay(1.5f).SetEase(Ease.InExpo).SetId("NotificationTextAnimation");
        _text.DOFade(0f, 0.2f).SetDelay(1.55f).SetEase(Ease.OutSine).SetId("NotificationTextAnimation");
    }
    // avatar slides from down to up
    void PlayerBustedAnimation(Sprite playerAvatar = null)
    {
        SetAnimationsDefaultValues();

        if (playerAvatar != null)
            _image.sprite = playerAvatar;


        // avatar & x slashes
        _image.transform.GetComponent<RectTransform>().DOAnchorPosY(-55, 0.3f).SetEase(Ease.OutExpo).SetId("PlayerBustedAnimation");
        _imageCG.DOFade(1f, 0.3f).SetId("PlayerBustedAnimation");

        // Greying and the two slashes start once the 0.3s slide in ends; the second slash starts
        // when the first fills at 0.5s.
        _image.material.DOFloat(1f, "_GrayscaleAmount", 0.4f).SetDelay(0.3f).SetId("PlayerBustedAnimation");
        _xSlashes[0].DOFillAmount(1f, 0.2f).SetDelay(0.3f).SetId("PlayerBustedAnimation");
        _xSlashes[1].DOFillAmount(1f, 0.2f).SetDelay(0.5f).SetId("PlayerBustedAnimation");
        // The avatar fades out at the same 1.55s mark as the text.
        _imageCG.DOFade(0f, 0.2f).SetDelay(1.55f).SetId("PlayerBustedAnimation");
    }

    // iterate all players busted and aply animations for each one
    IEnumerator PlayerBustedQueue(List<PlayerInfoPanel> playersBusted = null)
    {
        int i = 0;
        while (i < playersBusted.Count)
        {
            // Each entry resets the shared text and avatar, so entries show one after another,
            // never together.
            NotificationTextAnimation(playersBusted [i].playerName.text.ToUpper() + " " + LanguageManager.GetText("BUSTED").ToUpper());
            PlayerBustedAnimation(PlayerManager.Instance.GetAvatarByName(playersBusted [i].playerName.text));

            // wait for the end of animations before next one.
            yield return new WaitForSeconds(1.8f);

            i++;
        }
    }
    #endregion
    #region utils
    // setup all animations initial values.
    void SetAnimationsDefaultValues()
    {
        // notifications
        _text.transform.DOMoveX(-2f, 0f);
        _text.DOFade(0f, 0f);
        // avatar
        _image.transform.GetComponent<RectTransform>().DOAnchorPosY(-20f, 0f);
        _imageCG.alpha = 0f;
        // The grayscale float is written to the image material, so the change reaches every image
        // sharing that material.
        _image.material.SetFloat("_GrayscaleAmount", 0f);
        _xSlashes[0].fillAmount = 0f;
        _xSlashes[1].fillAmount = 0f;
    }
    // stop current animations so the new one can play
    void KillAnimations()
    {
        DOTween.Kill("NotificationTextAnimation");
        DOTween.Kill("PlayerBustedAnimation");
    }
    // translate a colorspace value to an alpha value.
    float CalculateAlpha(float value)
    {
        // Maps a 0 to 255 channel value to 0 to 1, for example 51 gives 0.2.
        float alpha = ((100f) / (255 / value)) / 100f;
        return alpha;
    }
    #endregion
}
