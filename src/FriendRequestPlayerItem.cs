/*
 * Shows one friend request row. A received request gets accept and decline buttons, and a sent
 * request gets a cancel button. Accepting and cancelling call the friend request manager directly
 * and lock the buttons used. Declining goes through DeclineConfirmationMenu, which receives this
 * row's buttons so it can lock them once the player confirms. The avatar is replaced whenever the
 * friend manager reports one loaded for this request's player id.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendRequestPlayerItem : MonoBehaviour
{
    [SerializeField]
    private Image m_ProfilePicture;
    
    [SerializeField]
    private Text m_ProfileName;

    [SerializeField]
    private GameObject m_AcceptButton;
    
    [SerializeField]
    private GameObject m_DeclineButton;
    
    [SerializeField]
    private GameObject m_CancelButton;

    [SerializeField]
    private Image m_Line;

    private FriendRequestItem m_CurrentPlayer;

    public void Init(FriendRequestItem playerItem, bool sentRequest = false, bool isLastItem = false)
    {
        m_CurrentPlayer = playerItem;
        m_ProfileName.text = playerItem.displayName;
        m_ProfilePicture.sprite = playerItem.facebookAvatar;

        if (sentRequest)
        {
            m_AcceptButton.SetActive(false);
            m_DeclineButton.SetActive(false);
            m_CancelButton.SetActive(true);
        }
        else
        {
            m_AcceptButton.SetActive(true);
            m_DeclineButton.SetActive(true);
            m_CancelButton.SetActive(false);
        }

        // Init only hides the separator under the last row and never turns it back on.
        if (isLastItem)
        {
            m_Line.gameObject.SetActive(false);
        }
        
        gameObject.SetActive(true);
    }

    public void OnClick()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
    }

    public void OnClickAccept()
    {
        // Each click handler ignores clicks while the row is not active in the hierarchy.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        
        Debug.Log("Accept Friend Request");
        // Completes the request as accepted; the two buttons are then locked so the same request
        // cannot be answered twice from this row.
        FriendRequestManager.Instance.BackendCompleteFriendRequest(m_CurrentPlayer.challengeId, true);

        m_AcceptButton.GetComponent<Button>().interactable = false;
        m_DeclineButton.GetComponent<Button>().interactable = false;
    }

    public void OnClickDecline()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        
        Debug.Log("Decline Friend Request");
        
        // The argument order must match DeclineConfirmationMenu.Show: request item first, then the
        // accept button, then the decline button.
        MenuManager.Instance.Show<DeclineConfirmationMenu>(m_CurrentPlayer, m_AcceptButton, m_DeclineButton);
    }

    public void OnClickCancel()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        
        Debug.Log("Cancel Friend Request");
        FriendRequestManager.Instance.BackendWithdrawFriendRequest(m_CurrentPlayer.challengeId);
        
        // Only the cancel button is locked, because the accept and decline buttons are hidden for
        // sent requests.
        m_CancelButton.GetComponent<Button>().interactable = false;
    }
    
    private void Awake()
    {
        FriendManager.OnFriendAvatarLoaded += OnFriendAvatarLoaded;
    }

    private void OnDestroy()
    {
        FriendManager.OnFriendAvatarLoaded -= OnFriendAvatarLoaded;
    }

    private void OnFriendAvatarLoaded(Sprite facebookAvatar, string playerId)
    {
        if (playerId != m_CurrentPlayer.id)
        {
            return;
        }
        m_ProfilePicture.sprite = facebookAvatar;
    }
}
