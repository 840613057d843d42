/*
 * Titles the popup with the notorious player's name and one-based position, and fills the message
 * with the list's requirement-needed text for that player.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NotoriousRequirementPopup : InfoPopup
{
	public Text title;
	public Text messageText;

	public override void Show(Spot spot)
	{
		base.Show(spot);

		NotoriousPlayer notoriousPlayer = NotoriousList.Instance.GetPlayer(spot.spotId);
		int position = notoriousPlayer.notoriousListPosition + 1;

		title.text = LanguageManager.GetText("NOTORIOUS_POPUP_TITLE").Replace("{name}", notoriousPlayer.playerName).Replace("{position}", position.ToString());
		messageText.text = NotoriousList.Instance.GetMessage(NotoriousList.NotoriousMessageType.REQUIREMENT_NEEDED, notoriousPlayer);
	}
}
