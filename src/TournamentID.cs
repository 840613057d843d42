/*
 * IDs for the blackjack and slots tournaments, each with a zero suffix.
 */
using UnityEngine;
using TMPro;

public enum TournamentID
{
	BLACKJACK_0,
	SLOTS_0
}
