using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Messages the notorious players and the buddy sent to the player, newest on top. newMessages
/// counts those not seen yet; closing the menu marks everything listed as seen.
/// </summary>
public class MessageCenterMenu : BaseMenu
{
    public static MessageCenterMenu Instance;

    private const string SAVE_KEY_MESSAGES = "MessageCenterMessages";

    public MessageObjectUI messagePrefab;
    public Transform messageHolder;

    public int newMessages;

    private MessageCenterSaveData _saveData;
    private List<MessageObjectUI> _messagesInMenu = new List<MessageObjectUI>();

    private void Awake()
    {
        Instance = this;
        Load();
        messagePrefab.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stores the message and, with showNotification, also shows it as a MessageNotification
    /// banner for showFor seconds.
    /// </summary>
    public void AddMessage(NotoriousPlayer player, string messageKey, bool showNotification, float showFor)
    {
        _saveData.messages.Add(new MessageObject() { messageKey = messageKey, playerIndex = player.notoriousListPosition });
        newMessages++;
        Save();

        if (showNotification)
        {
            NotificationManager.Instance.AddNotification(new Notification(typeof(MessageNotification), player.avatar, player, LanguageManager.GetText(messageKey), showFor, null));
        }
    }

    public override void Show(params object[] args)
    {
        base.Show(args);

        for (int i = _saveData.messages.Count - 1; i >= 0; i--)
        {
            MessageObjectUI messageObject = Instantiate(messagePrefab, messageHolder);
            messageObject.SetMessageWithObject(_saveData.messages[i]);
            // Activated after its data is set, so OnEnable can dim the messages seen before.
            messageObject.gameObject.SetActive(true);
            _messagesInMenu.Add(messageObject);
        }

        AnimateInFromCenter();
    }

    public override void Hide()
    {
        base.Hide();

        for (int i = 0; i < _messagesInMenu.Count; i++)
        {
            Destroy(_messagesInMenu[i].gameObject);
        }
        _messagesInMenu.Clear();

        foreach (MessageObject message in _saveData.messages)
        {
            message.shown = true;
        }
        newMessages = 0;
        Save();
    }

    #region SAVE & LOAD

    private void Load()
    {
        string content = SaveAndLoadProxy.Instance.Load(SAVE_KEY_MESSAGES);
        _saveData = string.IsNullOrEmpty(content) ? new MessageCenterSaveData() : JsonUtility.FromJson<MessageCenterSaveData>(content);
        newMessages = _saveData.messages.FindAll(message => !message.shown).Count;
    }

    private void Save()
    {
        SaveAndLoadProxy.Instance.Save(SAVE_KEY_MESSAGES, JsonUtility.ToJson(_saveData));
    }
    #endregion
}

[System.Serializable]
public class MessageCenterSaveData
{
    public List<MessageObject> messages = new List<MessageObject>();
}
