namespace Ludo
{
    /// <summary>RegistrationManager's sub-screens: the value is the index of the prefab in screens.</summary>
    public enum RegistrationScreens
    {
        Registration,
        Login,
        OTP_Verification,
        ChangeMobile,
        ForgotPassword,
        EnterMobileScreen
    }
}
