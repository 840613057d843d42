/*
 * Serializable list of Reward chests, used as one element of RewardsSettings.rewards.
 */
using System;
using System.Collections.Generic;
using IxdeTo.PokerWorld.Chests;

[Serializable]
public class ChestList
{
	public List<Reward> chests;
}
