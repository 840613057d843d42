/*
 * Shows the title and raw reputation requirement of a locked spot before calling base.Show.
 * ShowBuddyMessage queues a buddy message whose GET_MORE button opens the status symbol menu and
 * whose NO_THANKS button closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class SpotLockedByReputationInfoPopup : InfoPopup
{
    public LanguageText topText;
    public Text reputationAmount;

    public override void Show(Spot spot)
    {
        topText.ShowText(spot.spotId);
        reputationAmount.text = spot.matchInfo.reputationLock.ToString();
        base.Show(spot);
    }

    public void ShowBuddyMessage()
    {
        PersonalMessageManager.Instance.EnqueueMessage(
            new PersonalMessageParams(
                PersonalMessageType.Buddy,
                "NOT_ENOUGH_REPUTATION_MESSAGE",
                null,
                "GET_MORE",
                PersonalMessageManager.Instance.ButtonActions[PersonalMessageButtonAction.OpenStatusSymbolMenu],
                "NO_THANKS",
                PersonalMessageManager.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage]
                ));
    }
}
