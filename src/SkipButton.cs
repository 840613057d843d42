/*
 * Asks for the round to be skipped and hides itself, ignoring clicks unless its CanvasGroup alpha
 * is exactly 1, as it is not during a fade.
 */
using UnityEngine;
using UnityEngine.UI;


public class SkipButton : MonoBehaviour
{

    void Start()
    {
    }

    void Update()
    {
    }

    public void ButtonClicked()
    {
        if (GetComponent<CanvasGroup>().alpha != 1)
        {
            return;
        }

        PokerEventHandler.SkipRound();

        gameObject.SetActive(false);
    }
}
