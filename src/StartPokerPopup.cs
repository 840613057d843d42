/*
 * Intro popup for a regular poker spot that slides in a title, a subtitle with the player count
 * and poker type, and the prize sections. The gold prize section is always shown; silver and
 * bronze appear only for SpotType.Normal spots, each with its own trophy sound. Show runs
 * ShowRoutine, which ends by starting a seven-second auto-hide that a background click can cut
 * short. Hide animates everything out, hides the menu and resets the layout, and OnDisable calls
 * PokerEventHandler.Continue.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StartPokerPopup : BaseMenu
{
	public Text title;
	public Text subTitle;
	
	[Header ("Animation")]
	public RectTransform goldSection;
	public RectTransform silverSection;
	public RectTransform bronzeSection;
	public CanvasGroup lines;
	public CanvasGroup background;
	public Image blackOverlayTop;
	public Image blackOverlayBottom;

	[Space]
	public UIRewards goldRewards;
	public UIRewards silverRewards;
	public UIRewards bronzeRewards;
	public GameObject goldenTrophy;
	public GameObject silverTrophy;
	public GameObject bronzeTrophy;

	public AudioSource audioTrophyBronze;
	public AudioSource audioTrophySilver;
	public AudioSource audioTrophyGold;

	public GameObject lineHolder;

	public override void Show(params object[] args)
	{
		base.Show (args);

		StartCoroutine (ShowRoutine ());
	}

	IEnumerator ShowRoutine()
	{
		Spot spot = MatchManager.Instance.CurrentSpot;
		MatchInfo matchInfo = spot.matchInfo;

		//Initial Setup
		title.rectTransform.DOAnchorPosX (-500, 0);
		subTitle.rectTransform.DOAnchorPosX (500, 0);

		goldSection.DOAnchorPosY (-1000, 0);
		silverSection.DOAnchorPosY (-1000, 0);
		bronzeSection.DOAnchorPosY (-1000, 0);

		//CanvasGroups
		title.DOFade (0, 0);
		subTitle.DOFade (0, 0);
		lines.DOFade (0, 0);
		background.DOFade (1, 0);

		yield return new WaitForSeconds (1f);

		//Titles
		title.text = LanguageManager.GetText ("WELCOME_TO_X").Replace ("{name}", LanguageManager.GetText (matchInfo.spotId)).ToUpper ();
		title.rectTransform.DOAnchorPosX (0, 0.33f).SetEase (Ease.OutBack);
		title.DOFade (1, 0.33f);

		// The poker type string doubles as a language key for the subtitle.
		subTitle.text = matchInfo.players + " " + LanguageManager.GetText ("PLAYERS").ToUpper () + " - " + LanguageManager.GetText(matchInfo.pokerType).ToUpper ();
		subTitle.rectTransform.DOAnchorPosX (0, 0.33f).SetEase (Ease.OutBack);
		subTitle.DOFade (1, 0.33f);

		//Rewards
		yield return new WaitForSeconds (0.25f);


		goldRewards.Show (MatchManager.Instance.GetChipsPrize (spot, 1), MatchManager.Instance.GetTicketPrize (spot, 1), MatchManager.Instance.GetReputationPrize(spot, 1));

		// Sections slide from y -1000 to -84.
		goldSection.DOAnchorPosY (-84, 0.33f).SetDelay (0.2f).SetEase (Ease.OutBack);
		SoundManager.Instance.PlaySound (audioTrophyGold, 0.3f);
		// Only Normal spots show silver and bronze; other spot types show the gold prize alone.
		if (spot.spotType == SpotType.Normal)
		{
			lines.DOFade (1, 0.33f).SetDelay (0.33f);
			silverTrophy.gameObject.SetActive (true);
			silverRewards.gameObject.SetActive (true);
			silverSection.DOAnchorPosY (-84, 0.33f).SetDelay (0.1f).SetEase (Ease.OutBack);
			// Trophy sounds play at falling volumes: gold 0.3, silver 0.2, bronze 0.1.
			SoundManager.Instance.PlaySound (audioTrophySilver, 0.2f);
			silverRewards.Show (MatchManager.Instance.GetChipsPrize (spot, 2), MatchManager.Instance.GetTicketPrize (spot, 2), MatchManager.Instance.GetReputationPrize(spot, 2));

			bronzeTrophy.gameObject.SetActive (true);
			bronzeSection.DOAnchorPosY (-84, 0.33f).SetEase (Ease.OutBack);
			SoundManager.Instance.PlaySound (audioTrophyBronze, 0.1f);
			bronzeRewards.gameObject.SetActive (true);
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

		// Starting the timer by name lets StopCoroutine with the same name cancel it, so Hide is
		// not called twice.
		StopCoroutine ("DelayedHide");
		StartCoroutine ("DelayedHide");
	}

	public void OnBackgroundClick()
	{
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

	/// <summary>
	/// Continue runs whenever this component or its object is disabled, however the popup was
	/// closed.
	/// </summary>
	void OnDisable()
	{
		PokerEventHandler.Continue();
	}

	IEnumerator HideRoutine()
	{
		// Entrance tweens are killed without completing so they do not fight the exit tweens.
		DOTween.Kill(title, false);
		DOTween.Kill(subTitle, false);
		DOTween.Kill(goldSection, false);
		DOTween.Kill(silverSection, false);
		DOTween.Kill(bronzeSection, false);
		DOTween.Kill(lines, false);

		title.rectTransform.DOAnchorPosX (500, 0.25f).SetEase (Ease.InBack);
		subTitle.rectTransform.DOAnchorPosX (-500, 0.25f).SetEase (Ease.InBack);

		goldSection.DOAnchorPosY (-1000, 0.25f).SetEase (Ease.InBack);
		silverSection.DOAnchorPosY (-1000, 0.25f).SetEase (Ease.InBack);
		bronzeSection.DOAnchorPosY (-1000, 0.25f).SetEase (Ease.InBack);

		title.DOFade(0, 0.25f);
		subTitle.DOFade(0, 0.25f);
		lines.DOFade(0, 0.1f);
		background.DOFade(0, 0.25f);
		blackOverlayTop.DOFade(0f, 0.25f);
		blackOverlayBottom.DOFade(0f, 0.25f);

		// The wait is slightly longer than the 0.25-second exit tweens.
		yield return new WaitForSeconds (0.3f);

		base.Hide ();
		Reset ();
	}

	/// <summary>
	/// Restores the hidden start state, including opaque overlays, after HideRoutine faded them;
	/// ShowRoutine sets the title position itself.
	/// </summary>
	void Reset()
	{
		subTitle.rectTransform.DOAnchorPosX (500, 0);

		goldSection.DOAnchorPosY (-1000, 0);
		silverSection.DOAnchorPosY (-1000, 0);
		bronzeSection.DOAnchorPosY (-1000, 0);

		//CanvasGroups
		title.DOFade (0, 0);
		subTitle.DOFade (0, 0);
		lines.DOFade (0, 0);
		background.DOFade (1, 0);
		blackOverlayTop.DOFade(1f, 0);
		blackOverlayBottom.DOFade(1f, 0);
	}
}
