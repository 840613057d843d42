/*
 * Closes the hamburger menu and raises GameEvents.EscapeClicked.
 */
using UnityEngine;

public class HamburgerMenuQuitButton : HamburgerMenuBaseButton
{
    public override void OnClick()
    {
        base.OnClick();
        GameEvents.EscapeClicked();
    }
}
