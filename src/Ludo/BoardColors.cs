namespace Ludo
{
    /// <summary>The four token colours, BLUE first; the value indexes the board's colour arrays.</summary>
    public enum BoardColors
    {
        BLUE,
        RED,
        GREEN,
        YELLOW
    }
}
