/*
 * Closes the hamburger menu and opens BuddyMessagesMenu through MenuManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class HamburgerMenuGameHelpButton : HamburgerMenuBaseButton
{
    public override void OnClick()
    {
        base.OnClick();
        MenuManager.Instance.Show<BuddyMessagesMenu>();
    }
}
