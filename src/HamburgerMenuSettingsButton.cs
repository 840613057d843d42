/*
 * Closes the hamburger menu and opens SettingsMenu through MenuManager.
 */
using UnityEngine;

public class HamburgerMenuSettingsButton : HamburgerMenuBaseButton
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
        MenuManager.Instance.Show<SettingsMenu>();
    }
}
