/*
 * Shows one button whose label becomes Call, Check or All-in from the actions the player is
 * offered, and hides it when none applies. Whatever label is shown, a click reports a CALL
 * decision for the local player with the last stored call amount.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CheckButton : MonoBehaviour
{
    public GameObject checkText;
    public GameObject callText;
    public GameObject allinText;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ButtonClicked()
    {
        PokerEventHandler.PokerDecision(PlayerManager.Instance.UserInfo.PlayerId, PokerAction.CALL, _callAmount);
    }

    /// <summary>
    /// Set only when CALL matches; a CHECK or ALLIN match leaves the earlier value in place.
    /// </summary>
    long _callAmount;

    public void ActivateButton(List<PokerAction> actions, long callAmount)
    {
        bool found = false;
        // The first of the three actions in list order wins; for example, [CHECK, CALL] shows the
        // Check label.
        for (int i = 0, l = actions.Count; i < l; ++i)
        {
            if(actions[i] == PokerAction.CALL)
            {
                found = true;
                callText.SetActive(true);
                checkText.SetActive(false);
                allinText.SetActive(false);
                _callAmount = callAmount;
                break;
            }
            else if(actions[i] == PokerAction.CHECK)
            {
                found = true;
                gameObject.SetActive(true);
                callText.SetActive(false);
                checkText.SetActive(true);
                allinText.SetActive(false);
                break;
            }
            else if (actions[i] == PokerAction.ALLIN)
            {
                found = true;
                gameObject.SetActive(true);
                checkText.SetActive(false);
                callText.SetActive(false);
                allinText.SetActive(true);
                break;
            }
        }

        // Hides the button when the list holds none of the three actions, including when it is
        // empty.
        gameObject.SetActive(found);
    }
}
