/*
 * Raises GameEvents.EscapeClicked when the hamburger menu's quit entry is pressed.
 */
using UnityEngine;

public class QuitGameButton : MonoBehaviour
{
    public void HamburgerQuitPressed()
    {
        GameEvents.EscapeClicked();
    }
}
