/*
 * Shows the popup for a notorious player's spot with only a localized title, filled with the
 * player's name and one-based list position.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NotoriousDefeatenPopup : InfoPopup
{
	public Text title;

	public override void Show(Spot spot)
	{
		base.Show(spot);

		NotoriousPlayer notoriousPlayer = NotoriousList.Instance.GetPlayer(spot.spotId);
		int position = notoriousPlayer.notoriousListPosition + 1;

		title.text = LanguageManager.GetText("NOTORIOUS_POPUP_TITLE").Replace("{name}", notoriousPlayer.playerName).Replace("{position}", position.ToString());
	}
}
