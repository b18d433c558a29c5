/// <summary>
/// Ranks from TWO (0) to ACE (12), then JOKER; a card's face value is its index plus 2.
/// </summary>
public enum CardNumber
{
    TWO,
    THREE,
    FOUR,
    FIVE,
    SIX,
    SEVEN,
    EIGHT,
    NINE,
    TEN,
    JACK,
    QUEEN,
    KING,
    ACE,
    JOKER
}
