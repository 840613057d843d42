/*
 * Asks the player to confirm buying one status symbol, passed in args[0], showing its icon, name,
 * chip cost and reputation gain. Confirming hides the menu and hands the stored info to
 * StatusSymbolManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusSymbolConfirmationMenu : BaseMenu
{
    public Image iconImage;
    public Text statusPointsText;
    public Text subTitleText;
    public Text titleText;

    private StatusSymbolInfo _info;

    public override void Show(params object[] args)
    {
        base.Show(args);

        this._info = (StatusSymbolInfo)args[0];
        this.iconImage.sprite = SpriteLibrary.GetSprite(this._info.id);
        this.titleText.text = LanguageManager.GetText(this._info.type);
        this.subTitleText.text = LanguageManager.GetText("STATUS_BUY", new string[] { LanguageManager.GetText(this._info.type), this._info.chips.ToString() });
        this.statusPointsText.text = "+" + "" + this._info.reputation + " " + LanguageManager.GetText("REPUTATION").ToUpper();
    }

    public void OnYesClicked()
    {
        this.Hide();
        // The menu hides before the purchase is requested.
        StatusSymbolManager.Instance.OwnStatusSymbol(this._info);
    }
}
