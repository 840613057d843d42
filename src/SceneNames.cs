/// <summary>
/// String constants for the names of the game's scenes, used when loading them.
/// </summary>
public class SceneNames
{
    public const string WORLD_SCENE = "WorldSceneNewV3";
    public const string POKER_SCENE = "Poker";
    public const string START_SCENE = "StartScreen";
    public const string BLACKJACK_SCENE = "Blackjack";
    public const string SLOTS_SCENE = "Slots";
}
