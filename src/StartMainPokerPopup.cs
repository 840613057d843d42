/*
 * Intro popup for a main-event poker spot that slides in a title, a subtitle and a line about
 * unlocking or completing a region, then the prize sections. The gold prize section is always
 * shown; the silver and bronze sections are shown only when the spot can be completed without
 * finishing first. Show runs ShowRoutine, which ends by starting a seven-second auto-hide. Hide
 * runs HideRoutine, which animates everything out, resumes the game through
 * PokerEventHandler.Continue, hides the menu and restores the starting layout with Reset.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StartMainPokerPopup : BaseMenu
{
	public Text title;
	public Text subTitle;
	public Text accessText;
	
	[Header ("Animation")]
	public RectTransform goldSection;
	[SerializeField] RectTransform silverSection;
	[SerializeField] RectTransform bronzeSection;
	[SerializeField] CanvasGroup lines;
	public CanvasGroup background;
	public Image blackOverlayTop;
	public Image blackOverlayBottom;

	[Space]
	public UIRewards goldRewards;
	public GameObject goldenTrophy;
	
	[SerializeField] UIRewards silverRewards;
	[SerializeField] GameObject silverTrophy;

	[SerializeField] UIRewards bronzeRewards;
	[SerializeField] GameObject bronzeTrophy;

	[SerializeField] GameObject lineHolder;

	public override void Show(params object[] args)
	{
		base.Show (args);

		StartCoroutine (ShowRoutine ());
	}

	IEnumerator ShowRoutine()
	{
		Spot spot = MatchManager.Instance.CurrentSpot;
		MatchInfo matchInfo = spot.matchInfo;

		// A spot that needs no gold and was already finished in places 1 to 3 counts as completed,
		// which blanks the access text below.
		if(MatchManager.Instance.CanCompleteMainSpotWithoutGold (spot) && spot.data.finishedAtPosition >= 1 && spot.data.finishedAtPosition <= 3)
		{
			spot.mainSpotAlreadyCompleted = true;
		}
		//Initial Setup
		title.rectTransform.DOAnchorPosX (-500, 0);
		subTitle.rectTransform.DOAnchorPosX (500, 0);
		accessText.rectTransform.DOAnchorPosX (-500, 0);

		goldSection.DOAnchorPosY (-1000, 0);
		silverSection.DOAnchorPosY (-1000, 0);
		bronzeSection.DOAnchorPosY (-1000, 0);

		//CanvasGroups
		title.DOFade (0, 0);
		subTitle.DOFade (0, 0);
		accessText.DOFade (0, 0);
		lines.DOFade (0, 0);
		background.DOFade (1, 0);

		yield return new WaitForSeconds (1f);

		//Titles
		title.text = LanguageManager.GetText ("WELCOME_TO_X").Replace ("{name}", LanguageManager.GetText (matchInfo.spotId)).ToUpper ();
		title.rectTransform.DOAnchorPosX (0, 0.33f).SetEase (Ease.OutBack);
		title.DOFade (1, 0.33f);

		subTitle.text = matchInfo.players + " " + LanguageManager.GetText ("PLAYERS").ToUpper () + " - " + LanguageManager.GetText ("MAIN_EVENT").ToUpper ();
		subTitle.rectTransform.DOAnchorPosX (0, 0.33f).SetEase (Ease.OutBack);
		subTitle.DOFade (1, 0.33f);

		// For clusterId below 6 the text names the next region (clusterId 0 gives REGION_1);
		// otherwise it names the current region (clusterId 6 gives REGION_6).
		if(spot.matchInfo.clusterId < 6)
		{
			var region = LanguageManager.GetText("REGION_"+(spot.matchInfo.clusterId+1));
			// Spots that need no gold promise access to the next region unless already completed;
			// other spots say that first place is required.
			if(MatchManager.Instance.CanCompleteMainSpotWithoutGold(spot))
			{
				if(!spot.mainSpotAlreadyCompleted)
				{
					accessText.text = LanguageManager.GetText("WIN_ACCESS").Replace("{cluster}", region).ToUpper();
				}
				else
				{
					accessText.text = "";
				}
			}
			else
			{
				accessText.text = LanguageManager.GetText("FINISH_FIRST_ACCESS").Replace("{cluster}", region).ToUpper();
			}
		}
		else
		{
			var region = LanguageManager.GetText("REGION_"+(spot.matchInfo.clusterId));
			accessText.text = LanguageManager.GetText("FINISH_FIRST_COMPLETE").Replace("{cluster}", region).ToUpper();
		}

		accessText.rectTransform.DOAnchorPosX (0, 0.33f).SetEase(Ease.OutBack);
		accessText.DOFade(1, 0.33f);

		//Rewards
		yield return new WaitForSeconds (0.25f);

		// Gold prizes are always for position 1; silver and bronze below use positions 2 and 3.
		goldRewards.Show (MatchManager.Instance.GetChipsPrize (spot, 1), MatchManager.Instance.GetTicketPrize (spot, 1), MatchManager.Instance.GetReputationPrize(spot, 1));
		goldSection.DOAnchorPosY (-132, 0.33f).SetDelay (0.2f).SetEase (Ease.OutBack);
		SoundManager.Instance.PlaySound ("StartPokerTrophy", 0.3f);

		// Delays of 0.2, 0.1 and 0 seconds make bronze land first, then silver, then gold.
		if(MatchManager.Instance.CanCompleteMainSpotWithoutGold(spot))
		{
			lines.DOFade (1, 0.33f).SetDelay (0.33f);

			silverTrophy.gameObject.SetActive (true);
			silverRewards.gameObject.SetActive (true);
			silverSection.DOAnchorPosY (-132, 0.33f).SetDelay (0.1f).SetEase (Ease.OutBack);
			silverRewards.Show (MatchManager.Instance.GetChipsPrize (spot, 2), MatchManager.Instance.GetTicketPrize (spot, 2), MatchManager.Instance.GetReputationPrize(spot, 2));

			bronzeTrophy.gameObject.SetActive (true);
			bronzeRewards.gameObject.SetActive (true);
			bronzeSection.DOAnchorPosY (-132, 0.33f).SetEase (Ease.OutBack);
			bronzeRewards.Show (MatchManager.Instance.GetChipsPrize (spot, 3), MatchManager.Instance.GetTicketPrize (spot, 3), MatchManager.Instance.GetReputationPrize(spot, 3));

			lineHolder.SetActive(true);
		}
		else
		{
			silverTrophy.gameObject.SetActive (false);
			silverRewards.gameObject.SetActive (false);
			bronzeTrophy.gameObject.SetActive (false);
			bronzeRewards.gameObject.SetActive (false);

			lineHolder.SetActive(false);
		}

		// The auto-hide is started by name so that stopping it by name, here and in
		// OnBackgroundClick, cancels it and avoids a second Hide.
		StopCoroutine ("DelayedHide");
		StartCoroutine ("DelayedHide");
	}

	public void OnBackgroundClick()
	{
		// Stopping the timer keeps it from calling Hide again after this manual close.
		StopCoroutine ("DelayedHide");
		Hide ();
	}

	IEnumerator DelayedHide()
	{
		yield return new WaitForSeconds(7);
		Hide();
	}

	public override void Hide ()
	{
		StartCoroutine (HideRoutine ());
	}

	IEnumerator HideRoutine()
	{
		// Running tweens are killed without completing, so leftover entrance animations do not
		// pull elements back while they slide out.
		DOTween.Kill(title, false);
		DOTween.Kill(subTitle, false);
		DOTween.Kill(accessText, false);
		DOTween.Kill(goldSection, false);
		DOTween.Kill(silverSection, false);
		DOTween.Kill(bronzeSection, false);
		DOTween.Kill(lines, false);

		title.rectTransform.DOAnchorPosX (500, 0.25f).SetEase (Ease.InBack);
		subTitle.rectTransform.DOAnchorPosX (-500, 0.25f).SetEase (Ease.InBack);
		accessText.rectTransform.DOAnchorPosX (-500, 0.25f).SetEase (Ease.InBack);

		goldSection.DOAnchorPosY (-1000, 0.25f).SetEase (Ease.InBack);
		silverSection.DOAnchorPosY (-1000, 0.25f).SetEase (Ease.InBack);
		bronzeSection.DOAnchorPosY (-1000, 0.25f).SetEase (Ease.InBack);

		title.DOFade(0, 0.25f);
		subTitle.DOFade(0, 0.25f);
		accessText.DOFade(0, 0.25f);
		lines.DOFade(0, 0.1f);
		background.DOFade(0, 0.25f);
		blackOverlayTop.DOFade(0f, 0.25f);
		blackOverlayBottom.DOFade(0f, 0.25f);

		// The wait is slightly longer than the 0.25-second exit tweens so they finish before the
		// menu is hidden.
		yield return new WaitForSeconds (0.3f);

		PokerEventHandler.Continue();
		base.Hide ();
		// Reset runs after hiding so the next Show begins off-screen and transparent.
		Reset ();
	}

	/// <summary>
	/// Applies the same start state as ShowRoutine and also makes both black overlays opaque again,
	/// since HideRoutine faded them out.
	/// </summary>
	void Reset()
	{
		title.rectTransform.DOAnchorPosX (-500, 0);
		subTitle.rectTransform.DOAnchorPosX (500, 0);
		accessText.rectTransform.DOAnchorPosX (-500, 0);

		goldSection.DOAnchorPosY (-1000, 0);
		silverSection.DOAnchorPosY (-1000, 0);
		bronzeSection.DOAnchorPosY (-1000, 0);

		//CanvasGroups
		title.DOFade (0, 0);
		subTitle.DOFade (0, 0);
		accessText.DOFade (0, 0);
		lines.DOFade (0, 0);
		background.DOFade (1, 0);
		blackOverlayTop.DOFade(1f, 0);
		blackOverlayBottom.DOFade(1f, 0);
	}
}
