using UnityEngine;

/// <summary>
/// Defines the action to do when the message box' button is clicked.
/// </summary>
public enum PersonalMessageButtonAction
{
    /// <summary>
    /// CloseMessage is zero and is the default action.
    /// </summary>
    CloseMessage, OpenNotoriousMenu, ChallengeNotoriousPlayer, OpenFAQ, OpenShopOnChips, OpenShopOnTickets, OpenStatusSymbolMenu, OpenObjectivesMenu, CloseMessageWithAnimation
}
