/*
 * Serializable pair of a mobile number and the one-time code entered for it.
 */
namespace Ludo
{
    /// <summary>Body of OtpVerification.</summary>
    [System.Serializable]
    public class OTPData
    {
        public string mobile;
        public string otp;
    }
}
