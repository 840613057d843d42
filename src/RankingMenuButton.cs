/*
 * Opens the poker ranking menu on click, and hides itself when enabled during a daily challenge or
 * notorious spot.
 */
using UnityEngine;

public class RankingMenuButton : MonoBehaviour
{
    private void OnEnable()
    {
        // With no MatchManager instance the check is skipped and the button stays visible.
        if (Singleton<MatchManager>.Instance != null)
        {
            SpotType spotType = Singleton<MatchManager>.Instance.CurrentSpot.spotType;
            if (spotType == SpotType.DailyChallengeSpot || spotType == SpotType.NotoriousSpot)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public void OnClick()
    {
        MenuManager.Instance.Show<PokerRankingMenu>();
    }
}
