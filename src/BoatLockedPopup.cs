/*
 * Fills and shows an info popup for a boat spot the player cannot enter yet. The title comes from
 * the spot's tournament type, and the level field shows the spot's user level lock.
 * ShowBuddyMessage queues a buddy message whose buttons either open the status symbol menu or
 * close the message.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoatLockedPopup : InfoPopup
{
    [SerializeField]
    private Text _title;

    [SerializeField]
    private Text _userLevel;

    public override void Show(BoatSpot boatSpot)
    {
        TournamentInfo boatTournament = Singleton<TournamentManager>.Instance.GetBoatTournament(boatSpot.TournamentID);
        _title.text = LanguageManager.GetText(boatTournament.tournamentType).ToUpper();
        _userLevel.text = boatSpot.UserLevelLock.ToString();
        base.Show(boatSpot);
    }

    public void ShowBuddyMessage()
    {
        Debug.Log((object)"BoatLockedPopup ShowBuddyMessage ");
        // The message is queued, not shown directly. Both button actions come from the message
        // manager's shared action table.
        Singleton<PersonalMessageManager>.Instance.EnqueueMessage(new PersonalMessageParams(PersonalMessageType.Buddy, "NOT_HIGH_ENOUGH_LEVEL_MESSAGE", null, "GET_MORE", Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.OpenStatusSymbolMenu], "NO_THANKS", Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage]));
    }
}
