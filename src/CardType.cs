/// <summary>
/// holds card color "names" as constants for use in code.
/// </summary>
public class CardType
{
    /// <summary>
    /// Suit numbers run 0–3 in alphabetical order.
    /// </summary>
    public const int CLUBS = 0;
    public const int DIAMONDS = 1;
    public const int HEARTS = 2;
    public const int SPADES = 3;
}
