/// <summary>
/// Stores a card as plain integers, with cardValue and cardColor as aliases of Value and Suit; the
/// constructors cast poker or blackjack enums into them.
/// </summary>
[System.Serializable]
public class CardInfo
{
    public int Value;
    public int Suit;
    public int cardValue
    {
        get {return Value;}
        set { Value = value;}
    }
    
    public int cardColor
    {
        get {return Suit;} 
        set { Suit = value;}
    }
    
    
    public override string ToString()
    {
        return string.Format("Value:{0}, Suit:{1}",Value, Suit);
    }

    public CardInfo()
    {
    }

    public CardInfo(PokerCardData.CardSuit suit, PokerCardData.CardValue value)
    {
        this.Suit = (int) suit;
        this.Value = (int) value;
    }

     /// <summary>
     /// Blackjack values map to 1 for Ace through 13 for King, with 0 for None.
     /// </summary>
     public CardInfo(BlackjackCardData.CardSuit suit, BlackjackCardData.CardValue value)
    {
        this.Suit = (int) suit;
        this.Value = (int) value;
    }
    
}
