/*
 * Shows the popup the user sees after beating a listed opponent. Show reads six positional
 * arguments, resets every element to invisible through HideAll, and takes a notification lock
 * under the object's name. It then starts ShowMatchWon, which stages the tweens and starts a chip
 * count-up that Update advances each frame through CountUp. OkClicked starts HideWonRoutine, which
 * sends reward particles off and waits for the level-animation event (subscribed in OnEnable)
 * before it opens NotoriousMenu or exits the match and releases the lock. Hide and OnDisable also
 * remove the lock.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EndNotoriousPokerPopup : BaseMenu
{
	public LanguageText title;

	public LanguageText subtitle;

	public Color winTextColor;

	public Color loseTextColor;

	public Text chipsWonText;

	public Text ticketsWonText;

	public Text reputationWonText;

	public MessageObjectUI messageObj;

	public GameObject chipHolder;

	public GameObject ticketHolder;

	public GameObject reputationHolder;

	public TicketRewardImages ticketRewardImages;

	public ChipRewardImages chipRewardImages;

	public ParticleSystem chipsSparkleParticles;

	public UIReputationReward repReward;

	public Button continueButton;

	public CanvasGroup background;

	public Image darkTop;

	public Image darkBottom;

	/// <summary>
	/// Taken from args[5]; HideWonRoutine reads it to choose between opening NotoriousMenu and
	/// exiting the match.
	/// </summary>
	private bool _matchWon;

	private long currentAmount;

	/// <summary>
	/// Final chip total of the count-up; CountUp stops once the counted value equals it.
	/// </summary>
	private long targetAmount;

	/// <summary>
	/// Seconds accumulated by CountUp, reset to zero when a count finishes so the next count starts
	/// from the beginning.
	/// </summary>
	private float timer;

	/// <summary>
	/// Count-up length in seconds, also passed to repReward.Show and added to the wait before the
	/// continue button appears.
	/// </summary>
	private float duration;

	/// <summary>
	/// Kept so HideWonRoutine can send particle counts that match the shown rewards.
	/// </summary>
	private long chipsWonLast;

	private int ticketsWonLast;

	private long reputationWonLast;

	/// <summary>
	/// While true, Update calls CountUp every frame.
	/// </summary>
	private bool show;

	private bool won;

	/// <summary>
	/// Set by the event handler; HideWonRoutine waits for it and then clears it.
	/// </summary>
	private bool m_ReputationUpdated;

	public override void Show(params object[] args)
	{
		HideAll();
		Singleton<NotificationManager>.Instance.AddLock(base.name);
		// The casts must match the argument order MatchEndHandler passes, or an
		// InvalidCastException is thrown. Reputation arrives as a float and is truncated when
		// passed on, so 12.9 becomes 12.
		long chipsWon = (long)args[0];
		float reputationWon = (float)args[1];
		int ticketsWon = (int)args[2];
		int rank = (int)args[3];
		Spot spot = (Spot)args[4];
		_matchWon = (bool)args[5];
		// Each holder stays hidden unless ShowMatchWon turns it on for a reward that applies.
		chipHolder.SetActive(value: false);
		ticketHolder.SetActive(value: false);
		reputationHolder.SetActive(value: false);
		base.Show(args);
		SoundManager.Instance.PlayMusic("PokerEndWon");
		StartCoroutine(ShowMatchWon(spot, rank, chipsWon, ticketsWon, (int)reputationWon));
	}

	private void OnEnable()
	{
		// Paired with the removal in OnDisable, so the handler is registered only while the object
		// is enabled.
		GameEvents.OnFullLevelAnimationCompleted += OnFullLevelAnimationCompleted;
	}

	private void OnFullLevelAnimationCompleted()
	{
		Debug.Log("[EndPokerPopup] OnFullLevelAnimationCompleted");
		m_ReputationUpdated = true;
	}

	private void HideAll()
	{
		// White with zero alpha, so elements start invisible and later fade in to alpha 1.
		Color transparent = new Color(1f, 1f, 1f, 0f);
		DOTweenModuleUI.DOFade(chipsWonText, 0f, 0f);
		DOTweenModuleUI.DOFade(ticketsWonText, 0f, 0f);
		reputationWonText.color = transparent;
		repReward.image.color = transparent;
		// Zero scale lets these elements grow in later with an OutBack ease.
		continueButton.transform.localScale = Vector3.zero;
		background.alpha = 0f;
		darkTop.color = transparent;
		darkBottom.color = transparent;
		title.transform.localScale = Vector3.zero;
		subtitle.GetComponent<RectTransform>().localScale = Vector3.zero;
		messageObj.GetComponent<CanvasGroup>().alpha = 0f;
	}

	private IEnumerator ShowMatchWon(Spot spot, int placement, long chipsWon, int ticketsWon, int reputationWon)
	{
		// Re-enabled here because OkClicked disables it to block repeated clicks.
		continueButton.interactable = true;
		NotoriousPlayer player = NotoriousList.Instance.GetPlayer(Singleton<MatchManager>.Instance.CurrentMatchInfo.spotId);
		Text titleText = title.GetComponent<Text>();
		// The title shows the opponent's zero-based list position plus one, so position 4 reads as
		// 5.
		NotoriousList.Instance.UserNotoriousPosition--;
		title.ShowText("DEFEATED_NOTORIOUS", true, (player.notoriousListPosition + 1).ToString());
		subtitle.ShowText("CLAIM_PRIZE");
		titleText.color = winTextColor;
		messageObj.SetPlayer(player.notoriousListPosition);
		messageObj.SetMessageText(NotoriousList.Instance.GetMessageKey(NotoriousList.NotoriousMessageType.CHALLENGE_USERWON, player), player.notoriousListPosition);
		yield return new WaitForEndOfFrame();
		DOTweenModuleUI.DOFade(background, 1f, 0.15f);
		DOTweenModuleUI.DOFade(darkTop, 1f, 0.15f);
		DOTweenModuleUI.DOFade(darkBottom, 1f, 0.15f);
		// Background and dark bars fade in over 0 to 0.15 s, the title scales in over 0.15 to 0.4
		// s, and the subtitle over 0.2 to 0.45 s.
		titleText.rectTransform.DOScale(1f, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f);
		subtitle.GetComponent<RectTransform>().DOScale(1f, 0.25f).SetEase(Ease.OutBack).SetDelay(0.2f);
		yield return new WaitForSeconds(0.4f);
		DOTweenModuleUI.DOFade(messageObj.GetComponent<CanvasGroup>(), 1f, 0.4f).SetEase(Ease.OutBack);
		yield return new WaitForSeconds(0.2f);
		chipHolder.SetActive(value: true);
		chipRewardImages.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
		// targetAmount and duration are set before show becomes true because the next Update reads
		// them in CountUp.
		targetAmount = chipsWon;
		chipsWonLast = chipsWon;
		duration = 1f;
		show = true;
		DOTweenModuleUI.DOFade(chipsWonText, 1f, 0.33f);
		// The ticket and reputation rows appear only for positive amounts.
		if (ticketsWon > 0)
		{
			ticketRewardImages.transform.localScale = Vector3.one;
			ticketHolder.SetActive(value: true);
			ticketsWonText.text = ticketsWon + " " + LanguageManager.GetText("TICKETS");
			DOTweenModuleUI.DOFade(ticketsWonText, 1f, 0.33f);
			ticketsWonLast = ticketsWon;
			ticketRewardImages.Animate(ticketsWon, 1f);
		}
		if (reputationWon > 0)
		{
			reputationHolder.SetActive(value: true);
			reputationWonLast = reputationWon;
			DOTweenModuleUI.DOFade(repReward.textField, 1f, 0.33f);
			DOTweenModuleUI.DOFade(repReward.image, 1f, 0.33f);
			repReward.Show(reputationWon, duration);
		}
		// The continue button starts growing 0.5 s after the count-up ends, 1.5 s after the chips
		// appear when duration is 1.
		yield return new WaitForSeconds(duration + 0.5f);
		continueButton.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
	}

	private void Update()
	{
		if (show)
		{
			CountUp();
		}
	}

	/// <summary>
	/// Counts linearly to the target. With a target of 2000 and a duration of 1, the text shows 500
	/// after 0.25 s. Progress is capped at 1, so the last frame shows exactly the target, which
	/// adds the particles and stops further updates. A target of 0 finishes on the first frame.
	/// </summary>
	private void CountUp()
	{
		timer += Time.deltaTime;
		float progress = timer / duration;
		if (progress > 1f)
		{
			progress = 1f;
		}
		long countedAmount = (long)(targetAmount * (double)progress);
		chipsWonText.text = UITools.ShortFormatNumber(countedAmount) + " " + LanguageManager.GetText("CHIPS");
		chipRewardImages.Show(targetAmount);
		if (countedAmount == targetAmount)
		{
			chipRewardImages.AddParticles();
			show = false;
			timer = 0f;
		}
	}

	/// <summary>
	/// Maps 1, 2 and 3 to the ST, ND and RD text keys; any other value, including 0, negatives and
	/// 11, gets TH.
	/// </summary>
	private string GetSuffixOf(int i)
	{
		string suffix = string.Empty;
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

	/// <summary>
	/// Disabling the button makes further clicks do nothing until ShowMatchWon runs again. Queued
	/// reputation animations are allowed to play, and HideWonRoutine waits for the completion
	/// event.
	/// </summary>
	public void OkClicked()
	{
		continueButton.interactable = false;
		SoundManager.Instance.PlaySound("ButtonClick");
		StartCoroutine(HideWonRoutine());
		GameEvents.CanPlayQueuedReputationAnimations();
	}

	private IEnumerator HideWonRoutine()
	{
		title.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack);
		subtitle.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack);
		continueButton.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack);
		chipRewardImages.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack);
		messageObj.GetComponent<CanvasGroup>().DOFade(0f, 0.5f).SetEase(Ease.InBack);
		// Staggered waits make tickets and chip text leave after the title and chips have started
		// shrinking.
		yield return new WaitForSeconds(0.1f);
		ticketRewardImages.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack);
		chipRewardImages.MoveParticles(ParticleTarget.Chips, chipsWonLast);
		DOTweenModuleUI.DOFade(chipsWonText, 0f, 0.5f);
		yield return new WaitForSeconds(0.33f);
		ticketRewardImages.MoveParticles(ParticleTarget.Tickets, ticketsWonLast);
		DOTweenModuleUI.DOFade(ticketsWonText, 0f, 0.5f);
		repReward.Hide(1f, true);
		// If the completion event never fires, the routine does not proceed past this point.
		yield return new WaitUntil(() => m_ReputationUpdated);
		// Cleared so a later run waits for a fresh event.
		m_ReputationUpdated = false;
		yield return new WaitForSeconds(0.3f);
		if (Singleton<MatchManager>.Instance.CurrentSpot.spotType == SpotType.NotoriousSpot && _matchWon)
		{
			MenuManager.Instance.Show<NotoriousMenu>(true);
		}
		else
		{
			Singleton<MatchManager>.Instance.ExitMatch();
		}
		yield return new WaitForSeconds(0.6f);
		// The lock is released last, 0.6 s after the next menu or exit has started.
		Singleton<NotificationManager>.Instance.RemoveLock(base.name);
	}

	public override void Hide()
	{
		Singleton<NotificationManager>.Instance.RemoveLock(base.name);
		base.Hide();
	}

	private void OnDisable()
	{
		GameEvents.OnFullLevelAnimationCompleted -= OnFullLevelAnimationCompleted;
        chipRewardImages.Reset();
		Singleton<NotificationManager>.Instance.RemoveLock(base.name);
	}
}
