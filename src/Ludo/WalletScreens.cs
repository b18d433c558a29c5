namespace Ludo
{
    /// <summary>WalletManager's panels: the value is the index in screens.</summary>
    public enum WalletScreens
    {
        Menu,
        AddMoney,
        WithdrawMoney,
        WebView
    }
}
