/*
 * Base hamburger menu button whose OnClick hides the assigned menu; subclasses call it before
 * their own action.
 */
using UnityEngine;

public class HamburgerMenuBaseButton : MonoBehaviour
{
    [SerializeField] private HamburgerMenu _hamburgerMenu;

    void Start()
    {
    }

    void Update()
    {
    }

    public virtual void OnClick()
    {
        _hamburgerMenu.HideHamburgerMenu();
    }
}
