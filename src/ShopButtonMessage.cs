/*
 * Pop-up message on the shop button whose title and text depend on the message type. Clicking it
 * opens the shop on the chips tab and hides it. While enabled, any menu being shown through
 * GameEvents.OnMenuShown deactivates it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ShopButtonMessage : ButtonMessage
{
    public Button shopChipButton;
    /// <summary>
    /// Set true by each Show; OnClick does nothing while it is false.
    /// </summary>
    public bool Interactable { get; set; }
    private void OnEnable()
    {
        GameEvents.OnMenuShown += Close;
    }

    private void OnDisable()
    {
        GameEvents.OnMenuShown -= Close;
    }

    public void Show(ShopButtonMessageType type, int increasePercentage=0)
    {
        Interactable = true;
        Show();

        switch (type)
        {
            case ShopButtonMessageType.SHOP_UPDATE:
                _titleText.text = LanguageManager.GetText("SHOP_UPDATED");
                // Replaces the {percentage} placeholder, e.g. 20 becomes "20".
                _messageText.text = LanguageManager.GetText("SHOP_UPDATED_MESSAGE").Replace("{percentage}",increasePercentage.ToString());
                break;
            case ShopButtonMessageType.OFFER_ADDED:
                _titleText.text = LanguageManager.GetText("OFFER_ADDED");
                _messageText.text = LanguageManager.GetText("OFFER_ADDED_MESSAGE");
                break;
            case ShopButtonMessageType.REMOVE_ADS:
                _titleText.text = LanguageManager.GetText("REMOVE_ADS");
                _messageText.text = LanguageManager.GetText("REMOVE_ADS_MESSAGE");
                break;
            // Unlisted types leave the title and message texts as they were.
            default:
                break;
        }
    }

    void Close(string obj)
    {
        // Deactivates the object directly, ignoring the menu name passed by the event.
        gameObject.SetActive(false);
    }

    public override void OnClick()
    {
        if(!Interactable)
        {
            return;
        }
        base.OnClick();
        MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.CHIPS,"ShopButtonMessage");
        Hide(true);
    }
}
