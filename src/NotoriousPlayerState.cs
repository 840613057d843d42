/// <summary>
/// The state of the NotoriousPlayer depending on the current rank of the player
/// </summary>
public enum NotoriousPlayerState
{
    /// <summary>
    /// Declared in order of rank distance, from too far ahead to beaten.
    /// </summary>
    TOO_HIGH_ON_THE_LIST, NEXT_ON_THE_LIST, AVAILABLE, BEATEN
}
