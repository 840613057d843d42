/*
 * Drives the bet or raise button of the poker decision panel. ActivateButton picks which label to
 * show from the allowed actions and remembers it, ShowAllIn swaps that label for the all-in one
 * and back, and a click reports a decision with the amount set in the decision interface.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BetButton : MonoBehaviour
{
    public GameObject betText;
    public GameObject raiseText;
    public GameObject allinText;
    public GameObject confirmText;
    public DecisionInterface decisionInterface;

    /// <summary>
    /// Label chosen by the last ActivateButton that found BET or RAISE; ShowAllIn turns it back on
    /// when all-in is switched off, and it is null until that first happens.
    /// </summary>
    private GameObject activeText;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ButtonClicked()
    {
        // The click always reports BET, even while the raise label is showing, for the local
        // user's player id.
        PokerEventHandler.PokerDecision(PlayerManager.Instance.UserInfo.PlayerId, PokerAction.BET, (long)decisionInterface.chipBet);
    }

    public void ShowAllIn(bool show)
    {
        if (show)
        {
            if (activeText)
                activeText.SetActive(false);
            allinText.SetActive(true);
        }
        else
        {
            if (activeText)
                activeText.SetActive(true);
            allinText.SetActive(false);
        }
    }

    /// <summary>
    /// The first BET or RAISE in the list decides the label; a list with neither hides both the
    /// button and the raise stack.
    /// </summary>
    public void ActivateButton(List <PokerAction> actions)
    {
        confirmText.SetActive(false);

        bool show = false;
        int count = actions.Count;
        for (int i = 0; i < count; i++)
        {
            if (actions[i] == PokerAction.BET)
            {
                show = true;
                betText.SetActive(true);
                allinText.SetActive(false);
                raiseText.SetActive(false);
                decisionInterface.raiseStack.SetActive(true);
                activeText = betText;
                break;
            }
            else if (actions[i] == PokerAction.RAISE)
            {
                show = true;
                raiseText.SetActive(true);
                betText.SetActive(false);
                allinText.SetActive(false);
                decisionInterface.raiseStack.SetActive(true);
                activeText = raiseText;
                break;
            }
        }

        gameObject.SetActive(show);
        decisionInterface.raiseStack.SetActive(show);
    }
}
