/// <summary>
/// Three game formats, POINT, POOL and BEST_OF, numbered zero to two.
/// </summary>
public enum GameType
{
    POINT,
    POOL,
    BEST_OF
}
