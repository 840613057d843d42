/*
 * Explains that a spot is locked by player level and shows the spot's required user level. OnClick
 * scrolls the camera to the cheapest active spot and then hides the popup. ShowBuddyMessage queues
 * the same buddy message as the other level-locked popups.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SpotLockedByLevelAndLinkInfoPopup : InfoPopup
{
    [SerializeField]
    private LanguageText topText;

    [SerializeField]
    private Text levelAmount;

    public override void Show(Spot spot)
    {
        // The text fields are filled before base.Show runs.
        topText.ShowText(spot.spotId, false);
        levelAmount.text = spot.matchInfo.userLevelLock.ToString();
        base.Show(spot);
    }

    public void OnClick()
    {
        CameraControl.Instance.ScrollTo(((Component)WorldManager.Instance.GetCheapestActiveSpot()).transform, 1f, Ease.OutSine);
        Hide();
    }

    public void ShowBuddyMessage()
    {
        Singleton<PersonalMessageManager>.Instance.EnqueueMessage(new PersonalMessageParams(PersonalMessageType.Buddy, "NOT_HIGH_ENOUGH_LEVEL_MESSAGE", null, "GET_MORE", Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.OpenStatusSymbolMenu], "NO_THANKS", Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage]));
    }
}
