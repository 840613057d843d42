/*
 * Opens the last-hand menu through MenuManager when this button is clicked.
 */
using UnityEngine;

public class LastHandMenuButton : MonoBehaviour
{
    public void OnClick()
    {
        MenuManager.Instance.Show<LastHandMenu>();
    }
}
