/// <summary>
/// Names four Teenpatti game variants, valued 0 to 3 in declared order.
/// </summary>
public enum Teenpatti_Games
{
    NormalTeenpatti,
    AK47,
    Muflish,
    Joker
}
