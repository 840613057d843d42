/// <summary>
/// Shows a status-symbol notification whose title and message depend on the notification type
/// passed in args[0]. Clicking it opens the status symbol menu.
/// </summary>
public class StatusNotificationMenu : NotificationMenu
{
    public override void Show(params object[] args)
    {
        base.Show(args);

        // args[0] must be a StatusNotificationType, and args[1] must hold the type-specific
        // payload, either a category or an item info.
        StatusNotificationType notificationType = (StatusNotificationType)args[0];
        string title = string.Empty;
        string text = string.Empty;

        switch(notificationType)
        {
            case StatusNotificationType.CATEGORYUNLOCK:
            { 
                StatusSymbolCategory category = (StatusSymbolCategory)args[1];
                title = LanguageManager.GetText("NEW_STATUS_SYMBOL_CATEGORY_TITLE").ToUpper();
                text = LanguageManager.GetText("NEW_STATUS_SYMBOL_CATEGORY_MESSAGE").Replace("{categoryName}", category.type.ToString());
                this.ShowTexts(title, text);
                break;
            }
            case StatusNotificationType.ITEMAVAILABLE:
            {
                StatusSymbolInfo info = (StatusSymbolInfo)args[1];
                title = LanguageManager.GetText("NEW_STATUS_SYMBOL_AVAILABLE_TITLE").ToUpper();
                // The item placeholder is always filled with "RING", and only the chip amount
                // comes from the info.
                text = LanguageManager.GetText("NEW_STATUS_SYMBOL_AVAILABLE_MESSAGE").Replace("{item}", "RING").Replace("{chipsAmount}", info.chips.ToString());
                this.ShowTexts(title, text);
                break;
            }
        }
    }

    protected override void OnClick()
    {
        MenuManager.Instance.Show<StatusSymbolMenu>();
    }
}
