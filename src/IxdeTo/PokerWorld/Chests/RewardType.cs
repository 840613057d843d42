namespace IxdeTo.PokerWorld.Chests
{
    /// <summary>
    /// How a chest item is paid out and shown (see ChestManager.GetRewardType).
    /// </summary>
    public enum RewardType
    {
        CHIPS,
        TICKETS,
        AVATARS,
        ITEMS
    }
}
