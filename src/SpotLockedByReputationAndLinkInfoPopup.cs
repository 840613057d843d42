/*
 * Shows the title and reputation requirement of a spot locked by both reputation and links.
 * OnClick scrolls the camera to the cheapest active spot and closes the popup. ShowBuddyMessage
 * queues a buddy message offering to open the status symbol menu or close.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class SpotLockedByReputationAndLinkInfoPopup : InfoPopup
{
    public LanguageText topText;
    public Text reputationAmount;


    public override void Show(Spot spot)
    {
        topText.ShowText(spot.spotId);
        // The requirement is shown as a raw number, with no short formatting.
        reputationAmount.text = spot.matchInfo.reputationLock.ToString();
        base.Show(spot);
    }

    public void OnClick()
    {
        Spot cheapestSpotFromWorld = WorldManager.Instance.GetCheapestActiveSpot();
          CameraControl.Instance.ScrollTo(cheapestSpotFromWorld.transform, 1f, DG.Tweening.Ease.OutSine);

        Hide();
    }

    public void ShowBuddyMessage()
    {
        PersonalMessageManager.Instance.EnqueueMessage(new PersonalMessageParams(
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
