namespace Ludo
{
    /// <summary>RedeemManager's panels: the value is the index in screens.</summary>
    public enum RedeemScreens
    {
        WithdrawalScreen,
        PaytmScreen,
        BanktransferScreen,
        WithdrawalHistoryScreen
    }
}
