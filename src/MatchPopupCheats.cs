/*
 * Debug popup control that ends a match instantly with a chosen or random finishing place, hidden
 * in release builds or when cheats are off. Clicked records the popup's spot and match info on
 * MatchManager, checks the spot may be played, charges the buy-in, then hands a four-player
 * ranking to PokerEventHandler.EndGame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MatchPopupCheats : MonoBehaviour
{

    void Start()
    {
        if (GameManager.Instance.releaseBuild)
        {
            gameObject.SetActive(false);
            return;
        }

        if (GameManager.Instance.cheatsEnabled)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void Update()
    {

    }

    public void Clicked(int placement)
    {
        Spot spot = GetComponentInParent<InfoPopup>().spot;
        Singleton<MatchManager>.Instance.CurrentSpot = spot;
        MatchInfo info = spot.matchInfo;
        Singleton<MatchManager>.Instance.CurrentMatchInfo = info;

        // A placement of -1 asks for a random place weighted by spot type; any other value is used
        // as given and must be 1 to 4 to index the player list below.
        if (placement == -1) placement = GetRandomPlacement(spot);

        // Returns after the current spot and match have been recorded but before any currency is
        // taken.
        if (!Singleton<MatchManager>.Instance.CheckAllowedToPlayMatch(spot))
            return;

        PlayerManager.Instance.UserTickets -= info.buyinTickets;

        // Chips are charged only when the match has no ticket buy-in; tickets are subtracted
        // either way, which changes nothing when the buy-in is zero.
        if (info.buyinTickets == 0)
            PlayerManager.Instance.UserChips -= info.buyinChips;

        //do the actual setting of points and move on
        var players = new List<PokerPlayerInfo>()
        {
            new PokerPlayerInfo { PlayerId = 6 },
            new PokerPlayerInfo { PlayerId = 6 },
            new PokerPlayerInfo { PlayerId = 6 },
            new PokerPlayerInfo { PlayerId = 6 }
        };

        var player = new PokerPlayerInfo();
        player.PlayerId = PlayerManager.Instance.UserInfo.PlayerId;

        // The user takes the slot for the chosen place, so placement 3 replaces index 2; the other
        // three entries keep PlayerId 6.
        players[placement - 1] = player;

        for (int i = 0; i < players.Count; i++)
        {
            // Rank follows list order, so index 0 gets rank 1 and index 3 gets rank 4.
            players[i].Rank = i + 1;
        }

        PokerEventHandler.EndGame(players, false);
    }

    private int GetRandomPlacement(Spot spot)
    {
        int first = 30;
        int second = 60;
        int third = 80;
        int fourth = 100;
        int[] chances = new int[4] { first, second, third, fourth };

        if(spot.spotType == SpotType.NotoriousSpot)
        {
            first = 50;
            second = 100;
            third = 100;
            fourth = 100;
            chances = new int[4] { first, second, third, fourth };
        }else if(spot.spotType == SpotType.MainSpot)
        {
            first = 30;
            second = 100;
            third = 100;
            fourth = 100;
            chances = new int[4] { first, second, third, fourth };
        }

        // The thresholds are cumulative. This integer overload returns 0 to 98, so with the
        // default table 0-29 gives 1st, 30-59 2nd, 60-79 3rd and 80-98 4th; a NotoriousSpot yields
        // only 1st (below 50) or 2nd, and a MainSpot 1st below 30, else 2nd.
        int rnd = Random.Range(0, 99);

        if( rnd < chances[0] )
        {
            return 1;
        }
        else if( rnd < chances[1] ) {
            return 2;
        }
        else if( rnd < chances[2] )
        {
            return 3;
        }
        else
        {
            return 4;
        }
    }
}
