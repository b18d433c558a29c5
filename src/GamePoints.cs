/// <summary>
/// Names for the player's coin and wallet balances, TotalCoins first at zero.
/// </summary>
public enum GamePoints
{
    TotalCoins,
    MainWallet,
    Reserved,
    DepositWallet,
    Bonus,
    WinWallet
}
