namespace IxdeTo.PokerWorld.Chests.Spines
{
    /// <summary>
    /// Chest Spine animations; each name must match an animation in the skeleton data.
    /// </summary>
    public enum AnimationName
    {
        intro,
        idle_closed,
        idle_closed_glow,
        idle_closed_wiggle,
        idle_closed_wiggle_glow,
        open,
        open_glow,
        open_short,
        open_idle,
        open_idle_glow,
        close,
        close_glow,
        ribbon_ornament_fade
    }
}
