/// <summary>
/// Card sources; NextCard, ServedCard and ClosedCard are aliases that share Stack's value.
/// </summary>
public enum CardType
{
    Stack,
    DiscardedCard,
    FinishCard,
    NULL,
    NextCard = Stack,
    ServedCard = Stack,
    ClosedCard = Stack
}
