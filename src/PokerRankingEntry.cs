/*
 * Displays one ranking row with a name, rank, stack and avatar. The human gets a highlight and a
 * blue "YOU" label. SetInactive reuses SetEntry, then dims the row and shows a busted label
 * instead of the stack.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PokerRankingEntry : MonoBehaviour
{
	public CanvasGroup canvasGroup;
	public Text playerName;
	public Text playerPosition;
	public Text playerStack;
	public Image avatar;
	public Image playerHighlight;
	internal float targetAlpha = 1f;

	private PokerPlayerInfo myPlayer;

	public void SetEntry(PokerPlayerInfo info, int playerPosition = -1)
	{
        gameObject.SetActive(true);

        targetAlpha = 1;

        playerStack.text = UITools.ShortFormatNumber(info.Stack, true, 10000, 3);

        // If the same non-human player is set again, only the stack text, active state and alpha
        // change. A human row always refreshes its name, highlight, rank and avatar.
        if (myPlayer == info && !myPlayer.IsHuman)
            return;

        myPlayer = info;

		if (info.IsHuman)
		{
			playerName.text = "<color=#499BDDFF>" + LanguageManager.GetText("YOU").ToUpper() + "</color>";
			playerHighlight.gameObject.SetActive(true);
		}
		else
		{
			playerName.text = info.Name;
			playerHighlight.gameObject.SetActive(false);
		}

        if (playerPosition != -1 && this.playerPosition != null)
            this.playerPosition.text = playerPosition.ToString();

        avatar.sprite = PlayerManager.Instance.GetPlayerFriendAvatar(avatar.sprite, info.Name, info.PlayerId);
	}

    internal void SetInactive(PokerPlayerInfo info, int playerPosition = -1)
    {
        gameObject.SetActive(true);

        // This call must come first, because SetEntry resets targetAlpha to 1 and rewrites the
        // stack text that the next two lines override.
        SetEntry(info, playerPosition);

        targetAlpha = 0.5f;

        playerStack.text = LanguageManager.GetText("BUSTED");
    }
}
