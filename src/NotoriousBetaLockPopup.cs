/*
 * A spot popup that, after the base Show, fills the title with the player's name and 1-based list
 * position (position 0 shows as 1), and shows fixed locked text.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotoriousBetaLockPopup : InfoPopup
{
    public Text title;
    public Text messageText;

    public override void Show(Spot spot)
    {
        base.Show(spot);

        NotoriousPlayer player = NotoriousList.Instance.GetPlayer(spot.spotId);
        var index = player.notoriousListPosition + 1;
        title.text = LanguageManager.GetText("NOTORIOUS_POPUP_TITLE").Replace("{name}", player.playerName).Replace("{position}", index.ToString());
        messageText.text = "LOCKED FOR BETA";
    }
}
