using System;

/// <summary>
/// Ludo's match counts in PlayerProgressData: a row a GameMode; columns classic win, quick win, classic
/// loss, quick loss. Kept as one flat list, which every JSON library the game uses can store.
/// </summary>
[Serializable]
public class LudoMatchCounts
{
    public int columns;
    public int[] counts;

    public LudoMatchCounts()
    {
    }

    public LudoMatchCounts(int rows, int columns)
    {
        this.columns = columns;
        counts = new int[rows * columns];
    }

    public int this[int row, int column]
    {
        get { return counts[row * columns + column]; }
        set { counts[row * columns + column] = value; }
    }
}
