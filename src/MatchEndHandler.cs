/*
 * Settles a finished poker match for the local user. It finds the user's entry by player id and
 * asks MatchManager for the win status and prizes for the current spot and rank. Cash games and
 * leaving the table then override those values. The chips, tickets and reputation are credited to
 * PlayerManager with event notifications, one of five result popups is opened, and the player data
 * is saved.
 */
using System.Collections.Generic;
using UnityEngine;

public class MatchEndHandler
{
	private MatchInfo _matchInfo;

	public void Execute(MatchInfo matchInfo, List<PokerPlayerInfo> players, bool leftTable)
	{
		Debug.Log("MatchEndHandler.Execute leftTable = " + leftTable);
		// Any early return happens before rewards are applied, so a missing input changes no saved
		// state.
		if (matchInfo == null)
		{
			Debug.LogError("[MatchEndHandler] [Line: " + 16 + "] matchInfo is null");
			return;
		}
		_matchInfo = matchInfo;
		PokerPlayerInfo user = GetUser(players);
		if (user == null)
		{
			Debug.LogError("[MatchEndHandler] pokerUserInfo = null & leftTable = " + leftTable);
			return;
		}
		int rank = user.Rank;
		user.IsHuman = true;
		if (Singleton<MatchManager>.Instance == null)
		{
			Debug.LogError("[MatchEndHandler] MatchManager.Instance = null");
			return;
		}

		Spot currentSpot = Singleton<MatchManager>.Instance.CurrentSpot;
		bool matchWon = Singleton<MatchManager>.Instance.CheckMatchWon(currentSpot, rank);
		long chipsPrize = Singleton<MatchManager>.Instance.GetChipsPrize(currentSpot, rank);
		int ticketPrize = Singleton<MatchManager>.Instance.GetTicketPrize(currentSpot, rank);
		float reputationPrize = Singleton<MatchManager>.Instance.GetReputationPrize(currentSpot, rank);

		// In a cash game the user takes their current stack as the chip win and always counts as
		// winning, so a stack of 5000 gives chipsPrize 5000.
		if (matchInfo.pokerType == PokerType.CASH_GAME)
		{
			chipsPrize = user.Stack;
			ticketPrize = 0;
			reputationPrize = 0f;
			matchWon = true;
		}
		// This runs after the cash-game override, so leaving any table gives rank -1, no prizes
		// and a loss popup.
		if (leftTable)
		{
			matchWon = false;
			rank = -1;
			chipsPrize = 0L;
			ticketPrize = 0;
			reputationPrize = 0f;
		}
		long chipsWon = chipsPrize;
		if (PlayerManager.Instance == null)
		{
			Debug.LogError("[MatchEndHandler] PlayerManager.Instance = null");
			return;
		}

		UserInfo userInfo = PlayerManager.Instance.UserInfo;
		// Reputation is added as a float, but the event receives it truncated, so 7.8 reports as
		// 7.
		PlayerManager.Instance.UserReputation += reputationPrize;
		GameEvents.UserReputationWon((int)reputationPrize);
		userInfo.matchesPlayed++;
		PlayerManager.Instance.UserChips += chipsWon;
		GameEvents.UserChipsWon((int)chipsWon);
		// Source events fire only for positive amounts on the listed spot types; other spot types
		// still credit the chips without one.
		if (chipsWon > 0)
		{
			switch (currentSpot.spotType)
			{
			case SpotType.Normal:
			case SpotType.MainSpot:
				GameEvents.Source(SourceType.WIN_TOURNAMENT, ShopProductCurrencyType.CHIPS, (int)chipsWon);
				break;
			case SpotType.NotoriousSpot:
				GameEvents.Source(SourceType.WIN_WORLD_TOP10, ShopProductCurrencyType.CHIPS, (int)chipsWon);
				break;
			case SpotType.DailyChallengeSpot:
				GameEvents.Source(SourceType.WIN_DAILY_CHALLENGE, ShopProductCurrencyType.CHIPS, (int)chipsWon);
				break;
			}
		}
		PlayerManager.Instance.UserTickets += ticketPrize;
		GameEvents.UserTicketsWon(ticketPrize);
		if (ticketPrize > 0)
		{
			switch (currentSpot.spotType)
			{
			case SpotType.Normal:
			case SpotType.MainSpot:
				GameEvents.Source(SourceType.WIN_TOURNAMENT, ShopProductCurrencyType.TICKET, ticketPrize);
				break;
			case SpotType.NotoriousSpot:
				GameEvents.Source(SourceType.WIN_WORLD_TOP10, ShopProductCurrencyType.TICKET, ticketPrize);
				break;
			case SpotType.DailyChallengeSpot:
				GameEvents.Source(SourceType.WIN_DAILY_CHALLENGE, ShopProductCurrencyType.TICKET, ticketPrize);
				break;
			}
		}

		Spot currentSpot2 = Singleton<MatchManager>.Instance.CurrentSpot;
		// A win on a notorious spot opens EndNotoriousPokerPopup and any other win opens
		// EndPokerPopup. A loss opens the notorious, main or generic lost popup by spot type. The
		// argument order must match each popup's casts, and the main and generic lost popups get
		// no win flag.
		if (matchWon)
		{
			if (currentSpot2.spotType == SpotType.NotoriousSpot)
			{
				MenuManager.Instance.Show<EndNotoriousPokerPopup>(chipsWon, reputationPrize, ticketPrize, rank, Singleton<MatchManager>.Instance.CurrentSpot, matchWon);
			}
			else
			{
				MenuManager.Instance.Show<EndPokerPopup>(chipsWon, reputationPrize, ticketPrize, rank, Singleton<MatchManager>.Instance.CurrentSpot, matchWon);
			}
		}
		else if (currentSpot2.spotType == SpotType.NotoriousSpot)
		{
			MenuManager.Instance.Show<EndNotoriousPokerLostPopup>(chipsWon, reputationPrize, ticketPrize, rank, Singleton<MatchManager>.Instance.CurrentSpot, matchWon);
		}
		else if (currentSpot2.spotType == SpotType.MainSpot)
		{
			MenuManager.Instance.Show<EndMainPokerLostPopup>(chipsWon, reputationPrize, ticketPrize, rank, Singleton<MatchManager>.Instance.CurrentSpot);
		}
		else
		{
			MenuManager.Instance.Show<EndPokerLostPopup>(chipsWon, reputationPrize, ticketPrize, rank, Singleton<MatchManager>.Instance.CurrentSpot);
		}
		// Saving happens after all credits are applied and the popup is requested.
		PlayerManager.Instance.Save();
	}

	/// <summary>
	/// A linear search that returns the first entry whose PlayerId matches the user's. It returns
	/// null for an empty list or when no entry matches.
	/// </summary>
	private PokerPlayerInfo GetUser(List<PokerPlayerInfo> players)
	{
		for (int i = 0; i < players.Count; i++)
		{
			if (players[i].PlayerId == PlayerManager.Instance.UserInfo.PlayerId)
			{
				return players[i];
			}
		}
		return null;
	}
}
