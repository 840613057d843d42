/*
 * Asks the player to confirm declining a received friend request. A request row opens it with
 * three arguments: the request item, that row's accept button object and its decline button
 * object. Confirming completes the request as declined and locks the row's buttons, while
 * cancelling only hides the menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeclineConfirmationMenu : BaseMenu
{
    [SerializeField]
    private Text m_Title;

    [SerializeField]
    private Text m_ConfirmText;
    
    [SerializeField]
    private Text m_LeftButtonText;

    [SerializeField]
    private Text m_RightButtonText;

    FriendRequestItem m_FriendRequestItem;
    GameObject m_AcceptButtonGameObject;
    GameObject m_DeclineButtonGameObject;

    public override void Show(params object[] args)
    {
        if (args.Length > 0)
        {
            m_FriendRequestItem = (FriendRequestItem)args[0];
        }
        if (args.Length > 1)
        {
            m_AcceptButtonGameObject = (GameObject)args[1];
        }
        if (args.Length > 2)
        {
            m_DeclineButtonGameObject = (GameObject)args[2];
        }

        // Fills the {name} placeholder with the requester's display name, so the request item must
        // be passed in this call or in an earlier one.
        m_ConfirmText.text = LanguageManager.GetText("DECLINE_REQUEST").Replace("{name}", m_FriendRequestItem.displayName);

        base.Show(args);
        AnimateInFromCenter();
    }

    public override void Hide()
    {
        base.Hide();
    }

    public void OnCancelClicked()
    {
        Hide();
    }

    public void OnDeclineClicked()
    {
        FriendRequestManager.Instance.BackendCompleteFriendRequest(m_FriendRequestItem.challengeId, false);

        // Locking both row buttons stops the player acting again on a request that has already
        // been sent for completion.
        m_AcceptButtonGameObject.GetComponent<Button>().interactable = false;
        m_DeclineButtonGameObject.GetComponent<Button>().interactable = false;

        Hide();
    }
}
