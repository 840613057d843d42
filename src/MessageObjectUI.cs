/*
 * Renders one message-center entry: sender avatar, laurel and coloured name, localized text and an
 * optional call-to-action button. Its MessageObject keeps the key, sender index and action, so the
 * text can be rebuilt when the language changes and the button can be hidden once the linked map
 * spot is completed. SetMessageWithObject fills in the text, then the shown flag, then the button,
 * in that order.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageObjectUI : MonoBehaviour
{
    public NotoriousPlayer playerReference;
    public Image avatar;
    public Text messageText;
    public Button callToActionButton;
    public Image laurel;
    public Image border;
    internal bool shown = false;
    internal MessageObject messageData;
    public CanvasGroup alphaGroup;

    void Awake()
    {
        MapEvents.OnSpotCompleted += SpotCompleted;
        LanguageManager.OnLanguageChanged += LanguageChanged;
    }

    void OnDestroy()
    {
        MapEvents.OnSpotCompleted -= SpotCompleted;
        LanguageManager.OnLanguageChanged -= LanguageChanged;
    }

    void LanguageChanged()
    {
        if (messageData != null)
        {
            SetMessageText(messageData.messageKey, messageData.playerIndex);
        }
    }

    void SpotCompleted(Spot spot)
    {
        if (messageData != null && messageData.action == spot.spotId)
        {
            DisableButton();
        }
    }

    /// <summary>
    /// A negative index means the buddy, with a blue name and the laurel hidden; any other index
    /// means a notorious-list player, with a gold name and its small laurel. The text is replaced
    /// with just the name, and the stored index comes from the player's notoriousListPosition
    /// rather than from the argument.
    /// </summary>
    public void SetPlayer(int playerIndex)
    {
        NotoriousPlayer player = null;
        string color = "";

        if (playerIndex >= 0)
        {
            player = NotoriousList.Instance.GetPlayer(playerIndex);
            color = "#FFDD69FF";

            this.laurel.sprite = NotoriousList.Instance.GetSmallLaurelForIndex(playerIndex);
        }
        else
        {
            player = BuddyManager.Instance.buddy;
            color = "#51AEFAFF";

            this.laurel.gameObject.SetActive(false);
        }

        this.avatar.sprite = player.avatar;
        this.messageText.text = "<color=" + color + "><b>" + player.playerName + "</b></color>";

        if (messageData == null)
        {
            messageData = new MessageObject();
        }

        this.messageData.playerIndex = player.notoriousListPosition;
    }

    /// <summary>
    /// SetPlayer must run first because it overwrites the text; the localized message is then
    /// appended after the name, giving "Name - message".
    /// </summary>
    public void SetMessageText(string messageKey, int playerIndex)
    {
        SetPlayer(playerIndex);
        this.messageText.text += " - " + LanguageManager.GetText(messageKey);

        if (messageData == null)
        {
            messageData = new MessageObject();
        }

        this.messageData.messageKey = messageKey;
    }

    public void LinkCallToAction(string action)
    {
        if (string.IsNullOrEmpty(action))
        {
            DisableButton();
            return;
        }

        if (messageData == null)
        {
            messageData = new MessageObject();
        }

        this.messageData.action = action;
        // Clearing the listeners first stops repeated calls from stacking several Clicked handlers
        // on the button.
        this.callToActionButton.onClick.RemoveAllListeners();
        this.callToActionButton.onClick.AddListener(delegate { Clicked(); });
        this.callToActionButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Non-menu actions are spot ids, so the button is hidden if that spot is already completed. An
    /// entry that was already shown is dimmed to half alpha while there are new messages.
    /// </summary>
    void OnEnable()
    {
        if (messageData != null && messageData.action != MessageAction.NOTORIOUS_MENU && messageData.action != MessageAction.STATUSSYMBOL_MENU && !string.IsNullOrEmpty(messageData.action) && WorldManager.Instance.GetSpot(messageData.action).state == SpotState.Completed)
        {
            DisableButton();
        }

        if (MessageCenterMenu.Instance.newMessages > 0 && shown)
        {
            alphaGroup.alpha = .5f;
        }
        else
        {
            alphaGroup.alpha = 1f;
        }
    }

    internal void Shown()
    {
        this.messageData.shown = true;
        shown = true;
    }

    /// <summary>
    /// Hides the message center, then opens the named menu; any other action is treated as a spot
    /// id, and that spot is clicked.
    /// </summary>
    public void Clicked()
    {
        if (string.IsNullOrEmpty(this.messageData.action))
        {
            return;
        }

        MessageCenterMenu.Instance.Hide();

        switch (messageData.action)
        {
            case MessageAction.NOTORIOUS_MENU:
                MenuManager.Instance.Show<NotoriousMenu>();
                break;
            case MessageAction.STATUSSYMBOL_MENU:
                MenuManager.Instance.Show<StatusSymbolMenu>();
                break;
            default:
                WorldManager.Instance.GetSpot(this.messageData.action).ClickedSpot();
                break;
        }
    }

    public void DisableButton()
    {
        this.callToActionButton.onClick.RemoveAllListeners();
        this.callToActionButton.gameObject.SetActive(false);
    }

    public void SetMessageWithObject(MessageObject messageObject)
    {
        if (!string.IsNullOrEmpty(messageObject.messageKey))
        {
            this.SetMessageText(messageObject.messageKey, messageObject.playerIndex);
        }
        else
        {
            // With no key, the raw message goes through the same lookup and is stored as the key.
            this.SetMessageText(messageObject.message, messageObject.playerIndex);
        }

        this.shown = messageObject.shown;
        this.messageData.shown = this.shown;


        if (!string.IsNullOrEmpty(messageObject.action))
        {
            this.LinkCallToAction(messageObject.action);
        }
        else
        {
            this.DisableButton();
        }
    }
}
