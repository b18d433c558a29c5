/*
 * Serializable bank withdrawal request: player, amount, payment type, mobile number and order id.
 */
namespace Ludo
{
    /// <summary>Body of WithdrawBank.</summary>
    [System.Serializable]
    public class Withdraw
    {
        public string userId;
        public string withdrawAmount;
        public string paymentType;
        public string userMobileNo;
        public string orderId;
    }
}
