/*
 * Intro popup for a daily-challenge poker match that shows both avatars, the match number and the
 * reward for winning. On Show it fills the UI and starts an eight-second auto-hide that runs
 * alongside a four-second intro period. Background clicks close the popup only once that intro
 * period is over. Hide tells the animator the popup was dismissed, clears the intro flag and calls
 * PokerEventHandler.Continue.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StartDailyChallengePokerPopup : BaseMenu
{
	public Text title;
	public Text subTitle;
	public Text description;

	[Space]
	public Image avatarYou;
	public Image avatarOpponent;
	public UIChipReward uiChipsReward;
	public UITicketReward uiTicketReward;
	Animator _animator;
	bool _hasPlayedIntroAnimation = false;

	void Start()
	{
		_animator = GetComponent<Animator>();
	}

	public override void Show(params object[] args)
	{
		base.Show (args);

		StartCoroutine (ShowRoutine ());
	}

	IEnumerator ShowRoutine()
	{
		var matchInfo = MatchManager.Instance.CurrentSpot.matchInfo;
		avatarYou.sprite = PlayerManager.Instance.UserAvatar;
		var allPlayers = PokerController.Instance.GetPlayers();
		// The opponent is taken to be the last entry in the poker player list.
		avatarOpponent.sprite =  PlayerManager.Instance.GetAvatar(allPlayers[allPlayers.Count - 1].PlayerId);

		var challenge = DailyChallengeManager.Instance.GetDailyChallengeData();
		// challengeIndex counts from zero and is shown from one: index 2 of 3 displays "3 / 3",
		// which selects the ticket reward as the final match.
		var currentMatch = challenge.challengeIndex + 1;
		var totalMatches = challenge.challengesTotal;

		subTitle.text = LanguageManager.GetText("MATCH") + " " + currentMatch + " / " + totalMatches;
		if(currentMatch == totalMatches)
		{
			description.text = LanguageManager.GetText("WIN_MATCH_RECEIVE_TICKET");

			uiTicketReward.gameObject.SetActive(true);
			uiChipsReward.gameObject.SetActive(false);
			uiTicketReward.Show(matchInfo.ticketReward);
		}
		else
		{
			description.text = LanguageManager.GetText("WIN_MATCH_UNLOCK_CHALLENGE");

			uiTicketReward.gameObject.SetActive(false);
			uiChipsReward.gameObject.SetActive(true);
			uiChipsReward.Show(matchInfo.chipsReward);
		}

		// The auto-hide timer runs on its own while this routine waits out the intro, so the popup
		// closes after eight seconds even without a click.
		StartCoroutine (DelayedHide ());
		yield return new WaitForSeconds(4f);
		_hasPlayedIntroAnimation = true;
	}

	public void OnBackgroundClick()
	{
		StopCoroutine ("DelayedHide");
		// Clicks during the first four seconds are ignored so the intro animation can finish.
		if(_hasPlayedIntroAnimation)
		{
			Hide ();
		}
	}

	IEnumerator DelayedHide()
	{
		yield return new WaitForSeconds(8f);
		Hide();
	}

	public override void Hide ()
	{
		_animator.SetBool("buttonPressed", true);
		// Clearing the flag makes further background clicks do nothing until the next Show
		// completes its intro.
		_hasPlayedIntroAnimation = false;
		PokerEventHandler.Continue();

		base.Hide ();
	}

	public void HidePanel()
	{
		// Deactivate the popup
		gameObject.SetActive(false);
	}
}
