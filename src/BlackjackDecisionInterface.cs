/*
 * Holds the four blackjack action buttons and shows or hides them as a group. ShowActiveButtons
 * lets each button decide from the list of allowed actions. Split and double also get the game
 * data they need for their chip check on click.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlackjackDecisionInterface : MonoBehaviour
{
    [SerializeField]
    HitButton m_HitButton;
    [SerializeField]
    StandButton m_StandButton;
    [SerializeField]
    SplitButton m_SplitButton;
    [SerializeField]
    DoubleButton m_DoubleButton;

    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    /// <summary>
    /// Each button turns itself on only if its own action is in the list. Split and double must get
    /// gameData here before they are clicked, since their click handlers read the current hand's
    /// bet from it.
    /// </summary>
    public void ShowActiveButtons(List<BlackjackAction> actions, BlackjackPlayerInfo playerInfo, BlackjackGameData gameData)
    {
        m_HitButton.ActivateButton(actions);
        m_StandButton.ActivateButton(actions);
        m_SplitButton.ActivateButton(actions, gameData);
        m_DoubleButton.ActivateButton(actions, gameData);
    }

    public void DeactivateButtons()
    {
        m_HitButton.gameObject.SetActive(false);
        m_StandButton.gameObject.SetActive(false);
        m_SplitButton.gameObject.SetActive(false);
        m_DoubleButton.gameObject.SetActive(false);
    }
}
