/// <summary>
/// Per-player action settings: a bluff label defaulting to goodFuture and a slowPlay switch.
/// </summary>
public class PlayerAction
{
    public string bluff = "goodFuture";
    public bool slowPlay;
}
