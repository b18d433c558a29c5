namespace Ludo
{
    /// <summary>A dice face: the value plus one is the number of steps.</summary>
    public enum DiceNumber
    {
        ONE,
        TWO,
        THREE,
        FOUR,
        FIVE,
        SIX
    }
}
