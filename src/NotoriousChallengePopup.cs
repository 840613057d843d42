/*
 * Fills the challenge popup for a notorious player's spot with a localized title, the ticket, chip
 * and reputation prizes and a buy-in label. Accepting requests the tournament only when the match
 * manager allows the match, and the popup hides either way.
 */
using DG.Tweening;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NotoriousChallengePopup : InfoPopup
{
	public Text title;
	public Text buttonText;

	public TicketRewardImages ticketRewardImages;

	public ChipRewardImages chipRewardImages;
	public Text chipRewardText;
	public Text reputationRewardText;

	public override void Show(Spot spot)
	{
		base.Show(spot);

		NotoriousPlayer notoriousPlayer = NotoriousList.Instance.GetPlayer(spot.spotId);
		// Stored position plus one: a notoriousListPosition of 0 is shown as 1.
		int position = notoriousPlayer.notoriousListPosition + 1;

		title.text = LanguageManager.GetText("NOTORIOUS_POPUP_TITLE").Replace("{name}", notoriousPlayer.playerName).Replace("{position}", position.ToString());

		ticketRewardImages.Show(MatchManager.Instance.GetTicketPrize(spot, 1));
		long chips = MatchManager.Instance.GetChipsPrize(spot, 1);
		chipRewardImages.Show(chips);
		chipRewardText.text = UITools.ShortFormatNumber(chips, true, 10000, 3);
		reputationRewardText.text = MatchManager.Instance.GetReputationPrize(spot, 1).ToString();

		buttonText.text = LanguageManager.GetText("BUYIN").ToUpper() + " " + UITools.ShortFormatNumber(spot.matchInfo.buyinChips, true, 10000, 3);
	}

	public void AcceptPressed()
	{
		if (MatchManager.Instance.CheckAllowedToPlayMatch(spot))
		{
			MapEvents.RequestTournament(spot.matchInfo);
		}

		Hide();
	}
}
