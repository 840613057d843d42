/*
 * Four button components for blackjack actions: hit, stand, split and double. Each ActivateButton
 * scans the allowed actions and shows its button only when its own action is present. A click
 * sends that action with the local player's id through BlackjackEventHandler. Split and double
 * keep the game data from their last ActivateButton call. On click they compare the user's chips
 * with the bet on the current hand of Players[0], and when the chips are short they open a
 * not-enough-chips DecisionMenu instead of sending the action.
 */
using UnityEngine;
using System.Collections.Generic;

public class HitButton : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void ButtonClicked()
    {
        BlackjackEventHandler.BlackjackPlayerAction(PlayerManager.Instance.UserInfo.PlayerId, BlackjackAction.HIT);
    }

    /// <summary>
    /// An empty list hides the button, and a repeated HIT entry has the same effect as a single
    /// one.
    /// </summary>
    public void ActivateButton(List<BlackjackAction> actions)
    {
        bool b = false;

        for (int i = 0, n = actions.Count; i < n; i++)
        {
            if (actions[i] == BlackjackAction.HIT)
            {
                b = true;
            }
        }

        gameObject.SetActive(b);
    }
}
public class StandButton : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void ButtonClicked()
    {
        BlackjackEventHandler.BlackjackPlayerAction(PlayerManager.Instance.UserInfo.PlayerId, BlackjackAction.STAND);
    }

    public void ActivateButton(List<BlackjackAction> actions)
    {
        bool b = false;

        for (int i = 0, n = actions.Count; i < n; i++)
        {
            if (actions[i] == BlackjackAction.STAND)
            {
                b = true;
            }
        }

        gameObject.SetActive(b);
    }
}
public class SplitButton : MonoBehaviour
{
    /// <summary>
    /// Set by ActivateButton and read by ButtonClicked, so a click before the first ActivateButton
    /// has no game data to check.
    /// </summary>
    private BlackjackGameData currentGameData;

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
        // The bet of the hand being played (CurrentHandTurn) is the minimum. Example: 500 chips
        // with a 200 bet sends SPLIT; 150 chips opens the split-specific not-enough-chips menu.
        if (CheckEnoughChips(PlayerManager.Instance.UserChips, currentGameData.Players[0].Hands[currentGameData.CurrentHandTurn].Bet))
        {
            BlackjackEventHandler.BlackjackPlayerAction(PlayerManager.Instance.UserInfo.PlayerId, BlackjackAction.SPLIT);
        }
        else
        {
            MenuManager.Instance.Show<DecisionMenu>(DecisionMenuType.NOT_ENOUGH_CHIPS_BLACKJACK_SPLIT);
        }
    }

    public void ActivateButton(List<BlackjackAction> actions, BlackjackGameData gameData)
    {
        currentGameData = gameData;

        bool b = false;

        for (int i = 0, n = actions.Count; i < n; i++)
        {
            if (actions[i] == BlackjackAction.SPLIT)
            {
                b = true;
            }
        }

        gameObject.SetActive(b);
    }

    /// <summary>
    /// The check is inclusive: chips exactly equal to the bet count as enough.
    /// </summary>
    bool CheckEnoughChips(long userChips, long minChips)
    {
        if (userChips >= minChips)
            return true;

        return false;
    }
}
public class DoubleButton : MonoBehaviour
{
    private BlackjackGameData currentGameData;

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
        // Same check as split: the user's chips against the current hand's bet. Too few chips
        // opens the general blackjack menu instead of the split one.
        if (CheckEnoughChips(PlayerManager.Instance.UserChips, currentGameData.Players[0].Hands[currentGameData.CurrentHandTurn].Bet))
        {
            BlackjackEventHandler.BlackjackPlayerAction(PlayerManager.Instance.UserInfo.PlayerId, BlackjackAction.DOUBLE);
        }
        else
        {
            MenuManager.Instance.Show<DecisionMenu>(DecisionMenuType.NOT_ENOUGH_CHIPS_BLACKJACK);
        }
    }

    public void ActivateButton(List<BlackjackAction> actions, BlackjackGameData gameData)
    {
        currentGameData = gameData;

        bool b = false;

        for (int i = 0, n = actions.Count; i < n; i++)
        {
            if (actions[i] == BlackjackAction.DOUBLE)
            {
                b = true;
            }
        }

        gameObject.SetActive(b);
    }

    bool CheckEnoughChips(long userChips, long minChips)
    {
        if (userChips >= minChips)
            return true;

        return false;
    }
}
