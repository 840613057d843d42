/*
 * Confirmation popup that animates in from the center; Leave hides it and force-ends the poker
 * game for the current match's players, Stay only hides it.
 */
using UnityEngine;

public class LeavePokerMenu : BaseMenu
{
	public LanguageText loseChipsValueText;

	public override void Show (params object [] args)
	{
		base.Show (args);

		AnimateInFromCenter();
	}

	public void LeaveClicked()
	{
		Hide();
		PokerController.Instance.ForceEndPokerGame(MatchManager.Instance.CurrentMatchInfo.players, true);
	}

	public void StayClicked()
	{
		Hide();
	}
}
