namespace IxdeTo.PokerWorld.Chests.Spines
{
    /// <summary>
    /// Chest Spine skins; each name must match a skin in the skeleton data.
    /// </summary>
    public enum SkinName
    {
        black,
        black_ribbon,
        black_ribbon_ornament,
        gold,
        gold_ribbon_ornament
    }
}
