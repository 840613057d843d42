/*
 * Shows a level-locked spot's name and required user level, then the base popup. ShowBuddyMessage
 * queues a buddy message whose buttons open the status symbol menu or close the message.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpotLockedByLevelInfoPopup : InfoPopup
{
    [SerializeField]
    private LanguageText topText;

    [SerializeField]
    private Text levelAmount;

    public override void Show(Spot spot)
    {
        topText.ShowText(spot.spotId, false);
        levelAmount.text = spot.matchInfo.userLevelLock.ToString();
        base.Show(spot);
    }

    public void ShowBuddyMessage()
    {
        Singleton<PersonalMessageManager>.Instance.EnqueueMessage(new PersonalMessageParams(PersonalMessageType.Buddy, "NOT_HIGH_ENOUGH_LEVEL_MESSAGE", null, "GET_MORE", Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.OpenStatusSymbolMenu], "NO_THANKS", Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage]));
    }
}
