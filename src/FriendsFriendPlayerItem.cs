/*
 * Fills one row of a friends list from a player record and routes the row's taps. Init handles
 * three cases: the local user, an existing friend, and a non-friend whose add button depends on
 * the request state recorded by the request manager. The row listens for avatars that finish
 * loading and swaps its picture when the player id matches. Adding a friend updates the row before
 * the backend request is sent.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FriendsFriendPlayerItem : MonoBehaviour
{
    [SerializeField]
    private Image m_ProfilePicture;
    [SerializeField]
    private Text m_ProfileName;
    [SerializeField]
    private Button m_AddFriendButton;
    [SerializeField]
    private GameObject m_PendingRequestText;
    [SerializeField]
    private GameObject m_PlayerLevel;
    [SerializeField]
    private Text m_ProfileLevel;
    PlayerItem m_CurrentPlayer;

    public void Init (PlayerItem playerItem)
    {
        m_CurrentPlayer = playerItem;
        if (playerItem.isUser)
        {
            // The local user always shows their own avatar, a highlighted name and their level,
            // and never an add button.
            m_ProfilePicture.sprite = PlayerManager.Instance.UserAvatar;
            m_ProfileName.text = LanguageManager.GetText("YOU").ToUpper ();
			m_ProfileName.color = new Color32 (255, 181, 15, 255);
            m_AddFriendButton.gameObject.SetActive(false);
            m_PlayerLevel.gameObject.SetActive(true);
            m_ProfileLevel.text = LevelManager.Instance.GetUserLevel().ToString();
        }
        else
        {
            m_ProfileName.text = playerItem.displayName;
            // The Facebook picture is used when the player's chosen avatar is the Facebook one, or
            // when no custom avatar sprite is loaded.
            if (playerItem.scriptData.playerData.Avatar == PlayerManager.FACEBOOK_AVATAR_NAME || playerItem.userAvatar == null)
            {
                m_ProfilePicture.sprite = playerItem.facebookAvatar;
            }
            else
            {
                m_ProfilePicture.sprite = playerItem.userAvatar;
            }
            if (playerItem.isUserFriend)
            {
                m_AddFriendButton.gameObject.SetActive(false);
                m_PlayerLevel.gameObject.SetActive(true);
                m_ProfileLevel.text = playerItem.scriptData.playerData.Level.ToString();
            }
            else
            {
                // The button and the pending text are reset first, so the state checks below start
                // from a known state. A declined request hides the button and shows no pending
                // text. A sent request hides the button and shows the pending text.
                m_AddFriendButton.gameObject.SetActive(true);
                m_PendingRequestText.SetActive(false);
                if (FriendRequestManager.Instance.IsRequestDeclined(playerItem.id))
                {
                    m_AddFriendButton.gameObject.SetActive(false);
                }
                else if (FriendRequestManager.Instance.IsRequestSent(playerItem.id))
                {
                    m_AddFriendButton.gameObject.SetActive(false);
                    m_PendingRequestText.SetActive(true);
                }
                m_PlayerLevel.gameObject.SetActive(false);
            }
        }
        gameObject.SetActive(true);
    }

    public void OnClick()
    {
        if (m_CurrentPlayer.isUser == false)
        {
            // If the player is in the friend list, the friend's own record is shown. Otherwise the
            // row's player is passed, together with an extra true argument.
            PlayerItem friendProfile = FriendManager.Instance.GetFriend (m_CurrentPlayer.id);
            if (friendProfile == null)
            {
                MenuManager.Instance.GetBottomMenu<SocialMenu>().Show(SocialMenuTab.FriendProfile, m_CurrentPlayer, m_ProfilePicture.sprite, true);
            }
            else
            {
                MenuManager.Instance.GetBottomMenu<SocialMenu>().Show(SocialMenuTab.FriendProfile, friendProfile, m_ProfilePicture.sprite);
            }
        }
        else
        {
            MenuManager.Instance.Show<SocialMenu>(SocialMenuTab.Profile);
        }
    }

    void Awake ()
    {
        FriendManager.OnFriendAvatarLoaded += OnFriendAvatarLoaded;
    }

    void OnDestroy ()
    {
        FriendManager.OnFriendAvatarLoaded -= OnFriendAvatarLoaded;
    }
    void OnFriendAvatarLoaded (Sprite facebookAvatar, string playerId)
    {
        // The event fires for every player's avatar, so the row ignores ids other than its own.
        if (playerId != m_CurrentPlayer.id)
        {
            return;
        }
        if (m_CurrentPlayer.isUser)
        {
            m_ProfilePicture.sprite = PlayerManager.Instance.UserAvatar;
            return;
        }

        // This repeats Init's choice between the Facebook picture and the custom one, using the
        // sprite that just loaded.
        if (m_CurrentPlayer.scriptData.playerData.Avatar == PlayerManager.FACEBOOK_AVATAR_NAME || m_CurrentPlayer.userAvatar == null)
        {
            m_ProfilePicture.sprite = facebookAvatar;
        }
        else
        {
            m_ProfilePicture.sprite = m_CurrentPlayer.userAvatar;
        }
    }

    public void OnAddFriendClicked()
    {     
        // The button is hidden and the pending text shown before the backend call, so the row
        // reads as pending at once.
        m_AddFriendButton.gameObject.SetActive(false);
        m_PendingRequestText.SetActive(true);
        FriendRequestManager.Instance.BackendSendFriendRequest(m_CurrentPlayer.id);
    }
}
