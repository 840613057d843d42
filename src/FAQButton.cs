/*
 * Opens the help address from the game config through Application.OpenURL when clicked.
 */
using UnityEngine;

public class FAQButton : MonoBehaviour
{
    public void OnClick()
    {
        Application.OpenURL(GameConfig.HELPSHIFT_URL);
    }
}
