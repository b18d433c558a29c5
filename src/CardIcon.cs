/// <summary>
/// Four suits plus JOKER; the printed jokers built offline use the JOKER value.
/// </summary>
public enum CardIcon
{
    CLUB,
    DIAMOND,
    HEART,
    SPADE,
    JOKER
}
