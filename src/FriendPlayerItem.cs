/*
 * Displays one player's row with avatar, name, level and level leaderboard rank. Init fills the
 * row from a PlayerItem and activates it. Avatars can arrive later, so every row listens for the
 * friend manager's avatar-loaded event and reacts only when the player id matches its own.
 * Clicking opens the social menu on the user's own profile or, for another player, on that
 * player's profile tab.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FriendPlayerItem : MonoBehaviour
{
    [SerializeField]
    private Image m_ProfilePicture;
    
    [SerializeField]
    private Text m_ProfileName;
    
    [SerializeField]
    private Text m_ProfileLevel;
    
    [SerializeField]
    private Text m_ProfileRanking;

    private PlayerItem m_CurrentPlayer;

    public void Init(PlayerItem playerItem)
    {
        m_CurrentPlayer = playerItem;
        m_ProfileRanking.text = playerItem.leaderboardRankings.levelLeaderboardRank.ToString();

        m_ProfileLevel.text = playerItem.scriptData.playerData.Level.ToString();
        
        // The current user gets the localized "YOU" label and the highlight colour (255, 181, 15).
        // The level shown comes from the level manager and replaces the stored player data level
        // set just above.
        if (playerItem.isUser)
        {
            m_ProfilePicture.sprite = PlayerManager.Instance.UserAvatar;
            m_ProfileName.text = LanguageManager.GetText("YOU").ToUpper();
            m_ProfileName.color = new Color32(255, 181, 15, 255);
            m_ProfileRanking.color = new Color32(255, 181, 15, 255);
            m_ProfileLevel.text = LevelManager.Instance.GetUserLevel().ToString();
        }
        else
        {
            m_ProfileName.text = playerItem.displayName;
            // Other players show the Facebook avatar when their avatar setting equals the Facebook
            // avatar name or when no user avatar is loaded; otherwise they show their own avatar.
            if (playerItem.scriptData.playerData.Avatar == PlayerManager.FACEBOOK_AVATAR_NAME || playerItem.userAvatar == null)
            {
                m_ProfilePicture.sprite = playerItem.facebookAvatar;
            }
            else
            {
                m_ProfilePicture.sprite = playerItem.userAvatar;
            }
        }

        gameObject.SetActive(true);
    }

    public void OnClick()
    {
        if (!m_CurrentPlayer.isUser)
        {
            GameEvents.ButtonClicked("friendProfileMenuOpenedFriendMenu");
            // Passes the player and the sprite already on screen to the FriendProfile tab; the
            // friend-of-friend flag is not passed, so it stays false.
            MenuManager.Instance.GetBottomMenu<SocialMenu>().Show(SocialMenuTab.FriendProfile, m_CurrentPlayer, m_ProfilePicture.sprite);
        }
        else
        {
            MenuManager.Instance.Show<SocialMenu>(SocialMenuTab.Profile);
        }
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
        // The event reaches every row, so rows for other players ignore it; the check relies on
        // Init having set the current player first.
        if (playerId != m_CurrentPlayer.id)
        {
            return;
        }
        if (m_CurrentPlayer.isUser)
        {
            m_ProfilePicture.sprite = PlayerManager.Instance.UserAvatar;
        }
        else
        {
            if (m_CurrentPlayer.scriptData.playerData.Avatar == PlayerManager.FACEBOOK_AVATAR_NAME || m_CurrentPlayer.userAvatar == null)
            {
                m_ProfilePicture.sprite = facebookAvatar;
            }
            else
            {
                m_ProfilePicture.sprite = m_CurrentPlayer.userAvatar;
            }
        }
    }
}
