/*
 * Titles the popup with the notorious player's name and position, keeping the player so the button
 * can hide the popup and open the notorious menu for them.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NotoriousNotReadyPopup : InfoPopup
{
	public Text title;

	private NotoriousPlayer player;

	public override void Show(Spot spot)
	{
		base.Show(spot);

		player = NotoriousList.Instance.GetPlayer(spot.spotId);
		int position = player.notoriousListPosition + 1;

		title.text = LanguageManager.GetText("NOTORIOUS_POPUP_TITLE").Replace("{name}", player.playerName).Replace("{position}", position.ToString());
	}


	public void ButtonPressed()
	{
		Hide();
		MenuManager.Instance.Show<NotoriousMenu>(false, player);
	}
}
