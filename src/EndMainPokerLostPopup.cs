/*
 * Shows the popup for a lost poker match. Show hides every animated element, takes a notification
 * lock under the object's name, reads the placement and spot from the argument array and starts
 * ShowMatchLost. ShowMatchLost fades in the backdrop and scales in the title, subtitle, unlock
 * text and continue button on staggered delays. It picks the subtitle and unlock messages from the
 * spot's cluster id and from whether the spot can be completed without gold. OkClicked scales
 * everything out, then releases the lock and exits the match.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EndMainPokerLostPopup : BaseMenu
{
    public LanguageText title;
    public LanguageText subtitle;
    public LanguageText unlock;
    public Color winTextColor;
    public Color loseTextColor;

    public Button continueButton;

    public CanvasGroup background;
    public Image darkTop;
    public Image darkBottom;

    long currentAmount;
    long targetAmount;

    float timer;
    float duration;
    long chipsWonLast;
    int ticketsWonLast;
    long reputationWonLast;
    /// <summary>
    /// Expects an int placement at args[3] and a Spot at args[4]; the casts throw on anything else.
    /// HideAll runs before base.Show so the tweens in ShowMatchLost start from zero scale and
    /// transparent colours.
    /// </summary>
    public override void Show(params object[] args)
    {
        HideAll();

        NotificationManager.Instance.AddLock(name);

        int position = (int)args[3];
        Spot spot = (Spot)args[4];

        base.Show(args);

        SoundManager.Instance.PlayMusic("PokerEndLost");

        StartCoroutine(ShowMatchLost(spot, position));
    }

    void HideAll()
    {
        // White with zero alpha; the later DOFade calls raise only the alpha to 1, so the bars end
        // fully opaque white-tinted.
        Color color = new Color(1f, 1f, 1f, 0f);

        continueButton.transform.localScale = Vector3.zero;

        background.alpha = 0f;
        darkTop.color = color;
        darkBottom.color = color;

        title.transform.localScale = Vector3.zero;
        subtitle.GetComponent<RectTransform>().localScale = Vector3.zero;
        unlock.GetComponent<RectTransform>().localScale = Vector3.zero;
    }

    void Update()
    {
    }

    IEnumerator ShowMatchLost(Spot spot, int placement)
    {
        continueButton.interactable = true;
        Text titleText = title.GetComponent<Text>();

        yield return new WaitForEndOfFrame();

        background.DOFade(1f, 0.15f);
        darkTop.DOFade(1f, 0.15f);
        darkBottom.DOFade(1f, 0.15f);

        titleText.rectTransform.DOScale(1f, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f);
        // Two thirds of the title size using integer division, e.g. fontSize 36 gives 36 - 12 = 24
        // for the ordinal suffix.
        var suffixFontSize = titleText.fontSize - (titleText.fontSize / 3);

        subtitle.GetComponent<RectTransform>().DOScale(1f, 0.25f).SetEase(Ease.OutBack).SetDelay(0.2f);

        // A placement of -1 is shown as last place, taken as the player count of the current
        // match.
        if(placement == -1)
        {
            placement = MatchManager.Instance.CurrentMatchInfo.players;
        }

        title.ShowText("TOO_BAD_X_PLACE", true, "", placement.ToString(), "<size=" + suffixFontSize + ">" + GetSuffixOf(placement) + "</size>");

        titleText.color = loseTextColor;


        // Only clusters below 6 have a next region to name, e.g. clusterId 2 builds the key
        // "REGION_3". Otherwise the unlock line names the current region and the subtitle is
        // cleared.
        if (spot.matchInfo.clusterId < 6)
        {
            if (MatchManager.Instance.CanCompleteMainSpotWithoutGold(spot))
            {

                if (!spot.mainSpotAlreadyCompleted)
                {
                    var nextRegionName = LanguageManager.GetText("REGION_" + (spot.matchInfo.clusterId + 1));

                    subtitle.ShowText("CLUSTER_REMAIN_LOCKED", true, "", nextRegionName);

                    yield return new WaitForSeconds(0.3f);

                    unlock.ShowText("UNLOCK_CLUSTER_TO_WIN", false, "", nextRegionName);
                }
                else
                {
                    // Fourth place in a match of more than five players gets the "so close"
                    // wording; every other placement gets "try again".
                    if (placement == 4 && spot.matchInfo.players > 5)
                    {
                        subtitle.ShowText("SO_CLOSE", true);
                    }
                    else {
                        subtitle.ShowText("TRY_AGAIN", true);
                    }

                    yield return new WaitForSeconds(0.3f);

                    unlock.ShowText("", false);
                }
            }
            else
            {
                var nextRegionName = LanguageManager.GetText("REGION_" + (spot.matchInfo.clusterId + 1));

                subtitle.ShowText("CLUSTER_REMAIN_LOCKED", true, "", nextRegionName);
                yield return new WaitForSeconds(0.3f);
                unlock.ShowText("FINISH_FIRST_TO_UNLOCK_CLUSTER", false, "", nextRegionName);

            }
        }
        else
        {
            var clusterName = LanguageManager.GetText("REGION_" + spot.matchInfo.clusterId);
            unlock.ShowText("FINISH_FIRST_TOURNAMENT_COMPLETE_CLUSTER", false, "", clusterName);
            subtitle.GetComponent<Text>().text = "";
        }


        // Scales in the unlock text after every branch has set its text. It then waits 0.3 s
        // before the continue button grows in.
        unlock.GetComponent<RectTransform>().DOScale(1f, 0.25f).SetEase(Ease.OutBack).SetDelay(0.2f);

        yield return new WaitForSeconds(0.3f);
        continueButton.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Maps 1, 2 and 3 to the ST, ND and RD texts; every other value, including 0, 11 and 22, gets
    /// TH.
    /// </summary>
    string GetSuffixOf(int i)
    {
        string suffix = "";

        if (i == 1)
        {
            suffix = LanguageManager.GetText("ST");
        }
        else if (i == 2)
        {
            suffix = LanguageManager.GetText("ND");
        }
        else if (i == 3)
        {
            suffix = LanguageManager.GetText("RD");
        }
        else
        {
            suffix = LanguageManager.GetText("TH");
        }
        return suffix;
    }

    public void OkClicked()
    {
        // Disabled at once so a second click cannot start another hide routine while the first is
        // running.
        continueButton.interactable = false;

        SoundManager.Instance.PlaySound("ButtonClick");

        StartCoroutine(HideLostRoutine());
    }

    IEnumerator HideLostRoutine()
    {
        title.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack);
        subtitle.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack);
        continueButton.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack);
        unlock.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack);

        // Matches the 0.5 s scale-out tweens, so the lock is released and the match exited only
        // after the elements have shrunk away.
        yield return new WaitForSeconds(0.5f);

        NotificationManager.Instance.RemoveLock(name);

        MatchManager.Instance.ExitMatch();
    }

    public override void Hide()
    {
        // Releases the lock here as well, so closing through Hide does not leave it held.
        NotificationManager.Instance.RemoveLock(name);
        base.Hide();
    }
}
