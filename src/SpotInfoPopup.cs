/*
 * Fills the plain spot popup from the spot's match info: title, player count, poker type, the
 * chip, ticket and reputation prizes, and the buy-in in chips or tickets. base.Show is called
 * last, after every field is filled. StartClicked requests the tournament for the stored spot and
 * hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class SpotInfoPopup : InfoPopup
{
    [Header("Top")]
    public LanguageText topText;
    public LanguageText numberOfPlayers;
    public LanguageText pokerType;

    [Header("Center")]

    public ChipRewardImages stack;
    public Image ticket;
    public Image[] tickets;
    public Transform ticketContainer;
    public Text chipReward;
    public Text repReward;

    [Header("Bottom")]
    public LanguageText buyIn;
    public Image buyinButton;
    public Sprite chipBuyinImage;
    public Sprite ticketBuyinImage;

    public override void Show(Spot spot)
    {
        this.spot = spot;

        MatchInfo matchInfo = spot.matchInfo;

        // Each prize is queried with 1 as the second argument; the reputation value is cast to
        // long for display.
        long chips = MatchManager.Instance.GetChipsPrize(spot, 1);
        int tickets = MatchManager.Instance.GetTicketPrize(spot, 1);
        long reputation = (long)MatchManager.Instance.GetReputationPrize(spot, 1);

        topText.ShowText(spot.spotId, true);
        numberOfPlayers.ShowText("X_PLAYERS", true, "", matchInfo.players.ToString());
        pokerType.ShowText(matchInfo.pokerType.ToString(), true);

        stack.Show(chips);
        stack.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        if (tickets > 0)
        {
            ticketContainer.gameObject.SetActive(true);
            // All ticket icons are hidden first, then the first count of them are shown, so a
            // prize of 2 turns on icons 0 and 1; a count above the array length would index past
            // its end.
            for (int i = 0; i < this.tickets.Length; i++)
            {
                this.tickets[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < tickets; i++)
            {
                this.tickets[i].gameObject.SetActive(true);
            }
        }
        else
        {
            ticketContainer.gameObject.SetActive(false);


        }

		// A ticket buy-in shows the ticket icon and ticket sprite; otherwise the chip sprite is
		// used.
		if (spot.matchInfo.buyinTickets > 0)
		{
			ticket.gameObject.SetActive(true);
            buyinButton.sprite = ticketBuyinImage;
        }
		else
		{
			ticket.gameObject.SetActive(false);
            buyinButton.sprite = chipBuyinImage;
        }

        // The reward line gets no suffix, a singular one or a plural one, depending on the ticket
        // count.
        if (tickets == 0)
            chipReward.text = LanguageManager.GetText("WIN") + " " + UITools.ShortFormatNumber(chips, true, 10000, 3);
        else if (tickets == 1)
            chipReward.text = LanguageManager.GetText("WIN") + " " + UITools.ShortFormatNumber(chips, true, 10000, 3) + " <color=#FDDF7DFF>+ " + tickets + " ticket</color>";
        else
            chipReward.text = LanguageManager.GetText("WIN") + " " + UITools.ShortFormatNumber(chips, true, 10000, 3) + " <color=#FDDF7DFF>+ " + tickets + " tickets</color>";

        repReward.text = "+ " + reputation;

        // The buy-in text shows the ticket count with an x when tickets are needed, otherwise the
        // short-formatted chip price.
        if (matchInfo.buyinTickets == 0)
            buyIn.ShowText("BUYIN", true, " " + UITools.ShortFormatNumber(matchInfo.buyinChips, true, 10000, 3));
        else if (matchInfo.buyinTickets >= 1)
            buyIn.ShowText("BUYIN", true, " " + matchInfo.buyinTickets + "x");

        base.Show(spot);
    }

    public void StartClicked()
    {
        MapEvents.RequestTournament(spot.matchInfo);
        Hide();
    }
}
