/*
 * Serializable reward settings: chest lists, end rewards, and an all-claims reward string.
 */
using System;
using System.Collections.Generic;
using IxdeTo.PokerWorld.Chests;

[Serializable]
public class RewardsSettings
{
	public List<ChestList> rewards;

	public List<Reward> endReward;

	public string allClaimsReward;
}
