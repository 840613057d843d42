/*
 * Shows a dialog filled from positional Show arguments: title, subtitle, message, a button
 * callback and a chip amount. Values from any earlier showing are cleared first. Hiding the dialog
 * credits the chip amount, reports it as a refer-a-friend chip source and plays chip particles.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ReferFriendMenu : BaseMenu
{
    public Action buttonAction;
    public Text titleText;
    public Text subTitleText;
    public Text messageText;

    private int _amountToAdd;
    private bool _clicked;

    public override void Show(params object[] args)
    {
        base.Show(args);

        _clicked = false;
        titleText.text = "";
        subTitleText.text = "";
        messageText.text = "";
        buttonAction = null;
        _amountToAdd = 0;

        if (args == null)
        {
            Debug.LogError("ReferFriendMenu has no arguments");
            return;
        }

        if (args.Length > 0) titleText.text = (string) args[0];
        if (args.Length > 1) subTitleText.text = (string) args[1];
        if (args.Length > 2) messageText.text = (string) args[2];
        if (args.Length > 3) buttonAction = (Action) args[3];
        // Each argument must have the exact type cast here; for example, an amount passed as a
        // long throws InvalidCastException.
        if (args.Length > 4) _amountToAdd = (int) args[4];

        AnimateInFromCenter();
    }

    public override void Hide()
    {
        base.Hide();

        if (_amountToAdd > 0)
        {
            PlayerManager.Instance.UserChips += _amountToAdd;
            GameEvents.Source(SourceType.FREE_REFER_FRIEND, ShopProductCurrencyType.CHIPS, _amountToAdd);
            MenuParticleManager.Instance.SpawnParticles(Vector2.zero, ParticleTarget.Chips, _amountToAdd, 0.5f);
            
        }
    }

    public void OnClick()
    {
        if (_clicked)
            return;

        // The flag blocks repeated clicks from calling Hide or the callback again until the next
        // Show resets it.
        _clicked = true;

        Hide();
        buttonAction?.Invoke();
    }
}
