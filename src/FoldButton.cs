/*
 * Sends a fold for the local user with amount 0 and hides their cards; the button path plays the
 * full fold animation, while the gesture path only fades out the closed card backs. ActivateButton
 * shows the button only when FOLD is among the offered actions.
 */
using System.Collections.Generic;
using UnityEngine;

public class FoldButton : MonoBehaviour
{
    public UserCards userCards;

    void Start()
    {
    }

    void Update()
    {
    }

    public void ButtonClicked()
    {
        PokerEventHandler.PokerDecision(PlayerManager.Instance.UserInfo.PlayerId, PokerAction.FOLD, 0);
        userCards.FoldCards();
    }

    public void GestureFold()
    {
        PokerEventHandler.PokerDecision(PlayerManager.Instance.UserInfo.PlayerId, PokerAction.FOLD, 0);

        userCards.HideClosedCards();
    }

    public void ActivateButton(List<PokerAction> actions)
    {
        bool activate = false;

        for (int i = 0, len = actions.Count; i < len; i++)
        {
            if (actions[i] == PokerAction.FOLD)
            {
                activate = true;
                break;
            }
        }

        gameObject.SetActive(activate);
    }
}
