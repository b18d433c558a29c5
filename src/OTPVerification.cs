/// <summary>
/// Serializable pair of a mobile number and the one-time code to check for it.
/// </summary>
[System.Serializable]
public class OTPVerification
{
    public string mobile;
    public string otp;
}
