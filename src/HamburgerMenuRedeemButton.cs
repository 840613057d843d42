/*
 * Closes the hamburger menu and opens CouponMenu, passing the localized REDEEM_TITLE text.
 */
using GameSparks.Api.Requests;
using UnityEngine;

public class HamburgerMenuRedeemButton : HamburgerMenuBaseButton
{
    public override void OnClick()
    {
        base.OnClick();
        MenuManager.Instance.Show<CouponMenu>(LanguageManager.GetText("REDEEM_TITLE"));
    }
}
