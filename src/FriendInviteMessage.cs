/*
 * A clickable notification with two forms: friend requests received, or the friend list grown.
 * Show sets the title and text for the given form, records a game action and remembers the form. A
 * click then opens the social menu on the matching tab before the message hides. While enabled, it
 * listens for any menu opening and deactivates itself when one opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendInviteMessage : ButtonMessage
{
    [SerializeField]
    private Button m_FriendInviteButton;

    private FriendInviteMessageType m_FriendInviteMessageType;

    private void OnEnable()
    {
        BaseMenu.OnMenuOpened += Close;
    }

    private void OnDisable()
    {
        BaseMenu.OnMenuOpened -= Close;
    }
    
    public void Show(FriendInviteMessageType type, int friendRequests, string friendName)
    {
        base.Show();
        m_FriendInviteMessageType = type;

        switch (type)
        {
            case FriendInviteMessageType.FRIEND_INVITE_RECEIVED:
                _titleText.text = LanguageManager.GetText("INVITE_RECEIVED").ToUpper();
                // With one request, the sender's name goes in wrapped in rich-text bold tags. With
                // several, only the count is inserted, so 3 requests put "3" in place of {amount}.
                // With zero or fewer, the message text is left as it was.
                if (friendRequests == 1)
                {
                    _messageText.text = LanguageManager.GetText("INVITE_RECEIVED_CONTENT").Replace("{name}", ("<b>" + friendName + "</b>"));
                }
                else if (friendRequests > 1)
                {
                    _messageText.text = LanguageManager.GetText("INVITE_RECEIVED_CONTENT_2").Replace("{amount}", friendRequests.ToString());
                }
                
                GameEvents.GameActionDone("friendRequest_messageInviteReceived");
                break;
            case FriendInviteMessageType.FRIEND_INCREASED:
                _titleText.text = LanguageManager.GetText("NEW_FRIENDS").ToUpper();
                _messageText.text = LanguageManager.GetText("NEW_FRIENDS_CONTENT");
                GameEvents.GameActionDone("friendRequest_messageFriendListIncreased");
                break;
        }
    }

    /// <summary>
    /// Handles BaseMenu.OnMenuOpened; the menu name it receives is ignored.
    /// </summary>
    void Close(string obj)
    {
        gameObject.SetActive(false);
    }
    
    public override void OnClick()
    {
        base.OnClick();
        
        switch (m_FriendInviteMessageType)
        {
            case FriendInviteMessageType.FRIEND_INVITE_RECEIVED:
                MenuManager.Instance.Show<SocialMenu>(SocialMenuTab.Requests);
                break;
            case FriendInviteMessageType.FRIEND_INCREASED:
                MenuManager.Instance.Show<SocialMenu>(SocialMenuTab.Friends);
                break;
        }
        
        Hide(true);
    }
}
