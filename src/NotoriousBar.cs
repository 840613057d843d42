/*
 * Fills one row of the notorious ranking with an avatar, a bold name, a laurel and a ticket reward
 * count. The row takes the user colour when the name matches the localized "YOU" text, ignoring
 * case. The latest message, the ticket count from the player's spot, the divider animation and the
 * click-through all happen only in the "WorldSceneNewV3" scene. UpdateInfo sets _isUser, which
 * Clicked reads, so a row must be filled before it is clicked.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class NotoriousBar : MonoBehaviour
{
    public Image laurel;
    public Image avatar;
    public Text playerName;
    public Image border;
    public Button challengeButton;

    public TicketRewardImages ticketRewardImages;

    [Space]
    public GameObject messageHolder;
    public Text message;

    public GameObject line;

    [Space]
    public Color notoriousColor;
    public Color userColor;

    /// <summary>
    /// NotoriousMenu passes -1 here for the user's own row, which skips every NotoriousList lookup
    /// below.
    /// </summary>
    public int notoriousIndex;
    /// <summary>
    /// NotoriousMenu sets this before filling the rows, and UpdateInfo reads it to decide whether
    /// to draw the divider line.
    /// </summary>
    public bool isLastInList;

    private bool _isUser;

    public void UpdateInfo(int placement, int notoriousIndex, Sprite avatarSprite, string name)
    {
        // This re-enables the parts that NotoriousMenu.HideBars may have turned off. It also turns
        // on the challenge button, which is hidden again further down.
        ShowContent(true);

        this.notoriousIndex = notoriousIndex;
        avatar.sprite = avatarSprite;
        playerName.text = "<b>" + name + "</b>";
        messageHolder.SetActive(false);
        line.SetActive(false);

        // Both sides are uppercased, so "You" and "YOU" both mark the user's row, and so would any
        // player whose name matches that text.
        _isUser = name.ToUpper() == LanguageManager.GetText("YOU").ToUpper();

        Color color = (_isUser) ? userColor : notoriousColor;
        playerName.color = color;
        laurel.color = color;

        // Placement is 1-based, so ranks 1 to 10 get a laurel chosen by position, and rank 11 from
        // the extra row gets none.
        if (placement > 10)
        {
            laurel.gameObject.SetActive(false);
        }
        else
        {
            laurel.sprite = NotoriousList.Instance.GetLaurelForPosition(placement);

            if (!_isUser)
            {
                // Only opponents with a real list index can have a message, and it is shown only
                // when the message is non-empty.
                if (notoriousIndex >= 0)
                {
                    if (SceneManager.GetActiveScene().name == "WorldSceneNewV3")
                    {
                        var lastMessage = NotoriousList.Instance.GetLatestNotoriousMessage(notoriousIndex);
                        if (!string.IsNullOrEmpty(lastMessage))
                        {
                            messageHolder.SetActive(true);
                            message.text = lastMessage;
                        }
                    }
                }
            }
        }

        // The button starts hidden, and NotoriousMenu turns it on afterwards with
        // ShowChallengeButton for the one row it picks.
        challengeButton.gameObject.SetActive(false);

        if (notoriousIndex >= 0 && SceneManager.GetActiveScene().name == "WorldSceneNewV3")
        {
            NotoriousPlayer player = NotoriousList.Instance.GetPlayer(notoriousIndex);
            Spot spot = WorldManager.Instance.GetSpot(player.spotId);
            // The number of ticket icons comes from the match info of the spot that the player's
            // spotId points to, while the user's row shows zero.
            ticketRewardImages.Show(spot.matchInfo.ticketReward);
        }
        else
        {
            ticketRewardImages.Show(0);
        }

        if (SceneManager.GetActiveScene().name == "WorldSceneNewV3")
        {
            // The last visible bar has no divider below it.
            if (isLastInList)
            {
                line.SetActive(false);
            }
            else
            {
                line.SetActive(true);
            }
            // The divider starts collapsed on X and grows to full width over 0.5 s, after a 0.5 s
            // delay.
            line.transform.localScale = new Vector3(0, 1, 1);
            line.transform.DOScaleX(1, 0.5f).SetDelay(0.5f).SetEase(Ease.OutExpo);
        }
    }

    public void AnimateLaurel()
    {
        laurel.transform.localScale = Vector3.zero;
        laurel.transform.DOScale(1, 0.666f).SetEase(Ease.OutBack);
    }

    public void ShowChallengeButton(bool show)
    {
        challengeButton.gameObject.SetActive(show);
    }

    public void Challenge()
    {
        Clicked();
    }

    public void ShowContent(bool showContent)
    {
        this.gameObject.SetActive(true);

        laurel.gameObject.SetActive(showContent);
        avatar.gameObject.SetActive(showContent);
        border.gameObject.SetActive(showContent);
        playerName.gameObject.SetActive(showContent);
		challengeButton.gameObject.SetActive(showContent);
    }

    public void Clicked()
    {
        // Challenge also comes through here, so the user's own row never opens a spot.
        if (_isUser)
        {
            return;
        }

        if (SceneManager.GetActiveScene().name != "WorldSceneNewV3")
        {
            return;
        }
        // The menu is hidden before the player's spot is looked up and its ClickedSpot is called.
        MenuManager.Instance.Hide("NotoriousMenu");

        NotoriousPlayer player = NotoriousList.Instance.GetPlayer(notoriousIndex);
        Spot spot = WorldManager.Instance.GetSpot(player.spotId);
        spot.ClickedSpot();
    }
}
