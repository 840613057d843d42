/*
 * Shows a ticket reward. It hides itself for zero or negative amounts, and otherwise shows the
 * images with a localized count, using the singular text for exactly one.
 */
using UnityEngine;
using UnityEngine.UI;
public class UITicketReward : MonoBehaviour
{
    public TicketRewardImages images;
    public Text value;

    public void Show(int amount)
    {
        if (amount > 0)
        {
            gameObject.SetActive(true);
            images.Show(amount);
            if (amount == 1)
                value.text = amount.ToString() + " " + LanguageManager.GetText("TICKET");
            else
                value.text = amount.ToString() + " " + LanguageManager.GetText("TICKETS");
        }
        else
            gameObject.SetActive(false);
    }
}
