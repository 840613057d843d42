/*
 * Full-screen overlay shown for a won spot. It picks texts for a beaten notorious player, the
 * LASVEGAS final, or a trophy graded by finishing position, then hides the HUD and minimap and
 * pops the texts in one after another. A notification lock keyed by the object's name is taken in
 * Show and released only in Clicked, so the two calls must pair up. The button works only from one
 * second after Show until Hide.
 */
using System;
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TrophyAnimationOverlay : MonoBehaviour
{
    MatchInfo _matchInfo;

    public LanguageText topText;
    public LanguageText bottomText;
    public LanguageText bottomText2;
    public Button button;
    public CanvasGroup miniMap;

    Spot lastSpot;
    public void Show(Spot spot)
    {
        NotificationManager.Instance.AddLock(name);
        gameObject.SetActive(true);
        _matchInfo = spot.matchInfo;
        lastSpot = spot;

        if (spot.spotType == SpotType.NotoriousSpot)
        {
            topText.ShowText("WELL_DONE", true);
            bottomText.ShowText("YOU_DEFEATED", true, ":");
            // The list position is shown plus one, so position 0 reads as number 1, and the whole
            // line is upper-cased.
            bottomText2.GetComponent<Text>().text = (LanguageManager.GetText("NUMBER_ABBREVIATION") + " " + (spot.notoriousPlayer.notoriousListPosition + 1) + ", " + spot.notoriousPlayer.playerName).ToUpper();
        }
        else if (spot.spotId == "LASVEGAS")
        {
            topText.ShowText("CONGRATULATIONS", true);
            bottomText.ShowText("YOU_HAVE_BECOME", true);
            bottomText2.ShowText("WORLD_CHAMPION", true);
        }
        else
        {
            topText.ShowText(spot.spotId, true);
            bottomText.ShowText("YOU_UNLOCKED_A", true);
            // Positions 1, 2 and 3 get gold, silver and bronze; any other value gets a plain
            // trophy.
            switch (spot.data.finishedAtPosition)
            {
                case 1:
                    bottomText2.ShowText("GOLDEN_TROPHY", true);
                    break;
                case 2:
                    bottomText2.ShowText("SILVER_TROPHY", true);
                    break;
                case 3:
                    bottomText2.ShowText("BRONZE_TROPHY", true);
                    break;
                default:
                    bottomText2.ShowText("TROPHY", true);
                    break;
            }
        }

        MenuManager.Instance.Hide("HUD");
        // A zero duration hides the minimap at once; Clicked fades it back in over half a second.
        miniMap.DOFade(0, 0);

        AnimateTexts();
        StartCoroutine(ActivateButton());
    }

    /// <summary>
    /// Enables the button one second after Show. Hide disables it again, and deactivating the
    /// object also stops this coroutine if it is still waiting.
    /// </summary>
    IEnumerator ActivateButton()
    {
        yield return new WaitForSeconds(1f);
        button.enabled = true;
    }

    public void Hide()
    {
        button.enabled = false;
        gameObject.SetActive(false);
    }

    public void Clicked()
    {
        Hide();
        miniMap.DOFade(1, 0.5f);
        MapEvents.ClickedTrophy(lastSpot);
        SoundManager.Instance.FadeIn("WorldMusic", 0.3f);
        NotificationManager.Instance.RemoveLock(name);
    }

    void AnimateTexts()
    {
        topText.transform.localScale = Vector3.zero;
        bottomText.transform.localScale = Vector3.zero;
        bottomText2.transform.localScale = Vector3.zero;
        // Each text grows from zero in a 0.3 second tween, starting at 1.25, 1.75 and 2 seconds,
        // so the last one finishes 2.3 seconds after Show.
        topText.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetDelay(1.25f);
        bottomText.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetDelay(1.75f);
        bottomText2.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetDelay(2f);
    }
}
