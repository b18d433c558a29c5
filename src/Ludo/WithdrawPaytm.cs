/*
 * Serializable Paytm withdrawal request: player, amount and mobile number.
 */
namespace Ludo
{
    /// <summary>Body of WithdrawPaytm.</summary>
    [System.Serializable]
    public class WithdrawPaytm
    {
        public string userId;
        public string withdrawAmount;
        public string userMobileNo;
    }
}
