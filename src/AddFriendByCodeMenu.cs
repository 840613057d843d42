/*
 * A popup where the player types a friend code and sends a friend request with it. While the
 * player types, the code is copied into a separate display text in blocks of four, and the send
 * button turns on once exactly twelve characters are entered. Show subscribes the value-change
 * handler and starts with the button off. Hide clears the field and removes all listeners, so each
 * Show starts from an empty field. Sending either warns the player that the code is their own or
 * passes it to FriendRequestManager, and then the menu closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AddFriendByCodeMenu : BaseMenu
{
    const int m_FriendCodeLength = 12;

    [SerializeField]
    private InputField m_FriendsCode = default;
    [SerializeField]
    private Text m_ShownText = default;
    [SerializeField]
    private Button m_SendInviteButton = default;
    [SerializeField]
    private Image m_SendInviteButtonImage = default;
    [SerializeField]
    private Sprite m_ActiveButton = default;
    [SerializeField]
    private Sprite m_InActiveButton = default;

    /// <summary>
    /// Copy of the interactable state last given to SetButtonState, so typing below twelve
    /// characters only turns the button off after it was turned on.
    /// </summary>
    private bool m_HasReachedMaxLength;

    public override void Show(params object[] args)
    {
        base.Show(args);

        AnimateInFromCenter();

        m_FriendsCode.onValueChanged.AddListener((string a) => { OnValueChanged(); });
        SetButtonState(false, m_InActiveButton);
    }

    public override void Hide()
    {
        m_FriendsCode.text = "";
        m_FriendsCode.onValueChanged.RemoveAllListeners();

        base.Hide();
    }

    public void OnClickSend()
    {
        if (m_FriendsCode.text == Singleton<FriendRequestManager>.Instance.PlayerFriendCode)
        {
            MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("FRIEND_REQUEST").ToUpper(), LanguageManager.GetText("INVITE_YOURSELF"));
        }
        else
        {
            Singleton<FriendRequestManager>.Instance.BackendSendFriendRequestByCode(m_FriendsCode.text);
        }

        Hide();
    }

    private void OnValueChanged()
    {
        if (m_FriendsCode.text.Length > 0)
        {
            // The input field's caret is hidden while it holds text and shown again when it is
            // empty.
            m_FriendsCode.caretWidth = 0;
        }
        else
        {
            m_FriendsCode.caretWidth = 1;
        }

        m_ShownText.text = m_FriendsCode.text;

        // Spaces go after every fourth character. For "ABCDEFGHI" (9 characters), inserting at 4
        // gives "ABCD EFGHI", and inserting at 9 then gives "ABCD EFGH I". Codes of 1–4 characters
        // and codes longer than twelve are shown unchanged.
        if (m_FriendsCode.text.Length >= 5 && m_FriendsCode.text.Length <= 8)
        {
            m_ShownText.text = m_ShownText.text.Insert(4, " ");
        }
        else if (m_FriendsCode.text.Length >= 9 && m_FriendsCode.text.Length <= m_FriendCodeLength)
        {
            m_ShownText.text = m_ShownText.text.Insert(4, " ");
            m_ShownText.text = m_ShownText.text.Insert(9, " ");
        }

        // Turns on only at exactly twelve characters and fewer than three failed sends. In any
        // other case this step leaves the button as it is.
        if (m_FriendsCode.text.Length == m_FriendCodeLength && Singleton<FriendRequestManager>.Instance.FailedFriendRequestsSend < 3)
        {
            SetButtonState(true, m_ActiveButton);
        }

        // Deleting a character after the button was turned on turns it off again.
        if (m_HasReachedMaxLength == true && m_FriendsCode.text.Length < m_FriendCodeLength)
        {
            SetButtonState(false, m_InActiveButton);
        }
    }

    private void SetButtonState(bool interactable, Sprite buttonSprite)
    {
        m_SendInviteButton.interactable = interactable;
        m_SendInviteButtonImage.sprite = buttonSprite;
        m_HasReachedMaxLength = interactable;
    }
}
