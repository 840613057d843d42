/*
 * Popup that announces a scheduled discount with either a downloaded image or a local percentage,
 * keeps a live countdown, and leads the player to the shop.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScheduledDiscountMenu : BaseMenu
{
    [Header("Remote Visuals")]
    [SerializeField] private Image discountImage;
    [Header("Local Visuals")]
    [SerializeField] private GameObject localDiscountPanel;
    [SerializeField] private Text localDiscountPercentage;

    [SerializeField] Text discountTimerText;

    public override void Show(params object[] args)
    {
        base.Show();
        // Two or more arguments mean remote mode, with the sprite at index 1; otherwise index 0 is
        // the percentage, so 25 shows as "25%".
        if (args.Length > 1) // remote
        {
            discountImage.sprite = (Sprite)args[1];
            discountImage.SetNativeSize();
            discountImage.gameObject.SetActive(true);
            localDiscountPanel.SetActive(false);
            AnimateInFromCenter();
        }
        else // local
        {
            localDiscountPercentage.text = args[0] + "%";
            discountImage.gameObject.SetActive(false);
            localDiscountPanel.SetActive(true);
        }
        // Show subscribes to time ticks and Hide removes the handler, so the countdown refreshes
        // on each tick in between.
        TimeManager.OnTimeValueUpdated += OnTimeValueUpdated;
    }

    void OnTimeValueUpdated()
    {
        discountTimerText.text = UITools.FormatTimeSeconds(ScheduledDiscountManager.Instance.GetDiscountActiveTimer);
    }

    public override void Hide()
    {
        TimeManager.OnTimeValueUpdated -= OnTimeValueUpdated;
        base.Hide();
    }

    public void OnClickExit()
    {
        Hide();
    }    

    public void OnClickCheckItOut()
    {
        Hide();
        // The calendar menu is closed first if it is still open, then the shop opens.
        string calendarMenuName = typeof(CalendarMenu).Name;
        if (MenuManager.Instance.MenuOpen(calendarMenuName))
            MenuManager.Instance.Hide(calendarMenuName);

        MenuManager.Instance.Show<ShopMenu>();
    }
}
