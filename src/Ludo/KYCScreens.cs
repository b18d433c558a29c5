/*
 * KYC screens for Ludo; BankDetails, numbered zero, is the only value.
 */
namespace Ludo
{
    public enum KYCScreens
    {
        BankDetails
    }
}
