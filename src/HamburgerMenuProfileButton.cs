/*
 * Closes the hamburger menu and opens SocialMenu, passing SocialMenuTab.Profile as its argument.
 */
using UnityEngine;

public class HamburgerMenuProfileButton : HamburgerMenuBaseButton
{
    void Start()
    {
    }

    void Update()
    {
    }

    public override void OnClick()
    {
        base.OnClick();
        MenuManager.Instance.Show<SocialMenu>(SocialMenuTab.Profile);
    }
}
