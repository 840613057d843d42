/*
 * Confirmation popup for leaving blackjack, whose subtitle depends on whether a round is in
 * progress. A bet action sets m_IsInGame and a round end clears it; both arrive through static
 * BlackjackEventHandler events hooked in Awake and removed in OnDestroy. Show reads the flag to
 * choose the message, and Leave ends the tournament through BlackJackManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaveBlackjackMenu : BaseMenu
{
    [SerializeField] private Text m_MenuSubTitle;
    /// <summary>
    /// Starts false, so a menu shown before any bet shows the plain message.
    /// </summary>
    private bool m_IsInGame = false;

    void Awake()
    {
        BlackjackEventHandler.BlackjackPlayerBetActionEvent += BlackjackPlayerBetActionEvent;
        BlackjackEventHandler.BlackjackEndRoundEvent += BlackjackEndRoundEvent;
    }

    void OnDestroy()
    {
        BlackjackEventHandler.BlackjackPlayerBetActionEvent -= BlackjackPlayerBetActionEvent;
        BlackjackEventHandler.BlackjackEndRoundEvent -= BlackjackEndRoundEvent;
    }

    void BlackjackPlayerBetActionEvent(BlackjackHandInfo handInfo, BlackjackPlayerInfo playerInfo)
    {
        m_IsInGame = true;
    }

    void BlackjackEndRoundEvent(BlackjackGameData obj)
    {
        m_IsInGame = false;
    }

    public override void Show(params object[] args)
    {
        base.Show(args);

        AnimateInFromCenter();
    
        if(m_IsInGame)
        {
            m_MenuSubTitle.text = LanguageManager.GetText("LEAVE_BLACKJACK_MESSAGE_IN_GAME");
        }
        else
        {
            m_MenuSubTitle.text = LanguageManager.GetText("LEAVE_BLACKJACK_MESSAGE");
        }
    }

    public void LeaveClicked()
    {
        Hide();
        BlackJackManager.Instance.EndTournament();
    }

    public void StayClicked()
    {
        Hide();
    }
}
