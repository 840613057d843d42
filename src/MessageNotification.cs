/*
 * Slide-in notification for a player message that shows the sender's avatar, a colored bold name,
 * a possibly shortened message and an optional play action. Show expects positional args: 0 is a
 * Sprite, 1 a NotoriousPlayer, 2 the message string, 3 the display time read by the base class,
 * and 4 an action string that may be empty. A click with an action finds the matching world spot
 * and clicks it; without one it opens MessageCenterMenu.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MessageNotification : NotificationMenu
{
    public Image avatar;
    public Color notoriousColor, buddyColor;

    public GameObject actionObj;
    public Text actionText;

    private string action;

    public override void Show(params object[] args)
    {
        base.Show(args);

        var playerInfo = (NotoriousPlayer) args[1];
        var message = (string) args[2];
        action = (string) args[4];

        

        if (!string.IsNullOrEmpty(action))
        {
            actionObj.SetActive(true);
            actionText.text = LanguageManager.GetText("PLAY").ToLower();
        }
        else
        {
            actionObj.SetActive(false);
        }


        // The name color depends only on whether the player's spotId is empty.
        string spotColor = "";
        if (string.IsNullOrEmpty(playerInfo.spotId))
        {
            spotColor = "#51AEFAFF";
        }
        else
        {
            spotColor = "#FFDD69FF";
        }

        if (playerInfo.playerName.Length + message.Length + " - ".Length > maxMessageLength)

        {
            // With maxMessageLength 160 and a 10-character name, a 200-character message fails the
            // check (10 + 200 + 3 > 160) and keeps 150 characters plus an ellipsis. Math.Max stops
            // a negative length when the name alone is longer than the limit.
            var keepLength = Math.Max(0, Math.Min(message.Length, maxMessageLength - playerInfo.playerName.Length));
            message = message.Substring(0, keepLength) + "...";
        }

        this.message.text = "<color=" + spotColor + "><b>" + playerInfo.playerName + " </b></color> - " + message;


        var sprite = (Sprite) args[0];
        avatar.sprite = sprite;
    }

    protected override void OnClick()
    {
        if (!string.IsNullOrEmpty(action))
        {
            var spot = WorldManager.Instance.GetSpot(action);
            if (spot != null)
            {
                spot.ClickedSpot();
            }
        }
        else
        {
            MenuManager.Instance.Show<MessageCenterMenu>();
        }
    }
}
