/*
 * Fills an offer's reward display according to the currency. Chips get a formatted amount and a
 * sprite picked by amount threshold. Tickets get their count and a ShopTickets layout. Spin tokens
 * get a localized offer text, a sprite chosen by product id and a two- or three-icon group. Any
 * other currency clears the text and tickets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OfferReward : MonoBehaviour
{
    [SerializeField]
    private List<Sprite> images;

    /// <summary>
    /// These are thresholds parallel to images. The scan in Show expects them in ascending order.
    /// </summary>
    [SerializeField]
    private long[] amounts;

    [SerializeField]
    private Image image;

    [SerializeField]
    private Text text;

    [SerializeField]
    private ShopTickets tickets;

    [SerializeField]
    private Sprite[] spinSprites;

    [SerializeField]
    private GameObject buyTwoAmount;

    [SerializeField]
    private Image[] buyTwoAmountImages;

    [SerializeField]
    private GameObject buyThreeAmount;

    [SerializeField]
    private Image[] buyThreeAmountImages;

    public void Show(long amount, ShopProductCurrencyType currencyType, string productId = "")
    {
        if (currencyType == ShopProductCurrencyType.CHIPS)
        {
            text.text = UITools.ShortFormatNumber(amount) + " " + LanguageManager.GetText("CHIPS").ToUpper();
            // Scans from the largest threshold down and takes the first one the amount reaches.
            // With thresholds {1000, 10000, 100000}, 50000 picks index 1. An amount below every
            // threshold leaves the sprite unchanged.
            for (int i = amounts.Length - 1; i >= 0; i--)
            {
                if (amount >= amounts[i])
                {
                    image.sprite = images[i];
                    image.SetNativeSize();
                    break;
                }
            }
        }
        else if (currencyType == ShopProductCurrencyType.TICKET)
        {
            text.text = amount + " " + LanguageManager.GetText("TICKETS").ToUpper();
            // The count is cast to int before being passed to the ticket layout.
            tickets.SetTickets((int)amount, ShopTicketAlignment.Center);
        }
        else if (currencyType == ShopProductCurrencyType.SPIN_TOKEN)
        {
            // Everything is hidden first, so an amount of zero or less leaves the whole reward
            // hidden.
            base.gameObject.SetActive(false);
            buyTwoAmount.SetActive(false);
            buyThreeAmount.SetActive(false);
            if (amount > 0)
            {
                base.gameObject.SetActive(true);
                text.text = LanguageManager.GetText("BUY_SPINS_OFFER").Replace("{x}", (amount / amount) + "").Replace("{y}", (amount) + "").ToUpper();
                Sprite sprite = null;
                // An unknown product id leaves sprite null, and that null is assigned to every
                // image below.
                switch (productId)
                {
                    case "superSpinToken":
                        sprite = spinSprites[0];
                        break;
                    case "megaSpinToken":
                        sprite = spinSprites[1];
                        break;
                    case "ultraSpinToken":
                        sprite = spinSprites[2];
                        break;
                }
                image.sprite = sprite;
                // Only an amount of exactly 2 uses the two-icon group. Every other positive
                // amount, including 1, shows the three-icon group.
                switch (amount)
                {
                    case 2:
                        for (int j = 0; j < buyTwoAmountImages.Length; j++)
                        {
                            buyTwoAmountImages[j].sprite = sprite;
                        }
                        buyTwoAmount.SetActive(true);
                        break;
                    case 3:
                        for (int k = 0; k < buyThreeAmountImages.Length; k++)
                        {
                            buyThreeAmountImages[k].sprite = sprite;
                        }
                        buyThreeAmount.SetActive(true);
                        break;
                    default:
                        for (int l = 0; l < buyThreeAmountImages.Length; l++)
                        {
                            buyThreeAmountImages[l].sprite = sprite;
                        }
                        buyThreeAmount.SetActive(true);
                        break;
                }
            }
        }
        else
        {
            text.text = "";
            tickets.ResetTickets();
        }
    }
}
